/*
 * Holds the live state of one Bot9 game: the two teams and which of them bats or pitches, the
 * active batter and pitcher, base runners, ball, strike and out counts, the dice, the journal and
 * the ordered phases of a pitch. Both constructors hand off to CreateGame, which sets up one
 * Random that the dice and the starting score share. Play code then moves the game forward through
 * the mutators below, and the capped counters only log a warning at their limits. Static helpers
 * filter which batter and pitcher identifiers may still be picked while a lineup is built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
	/// <summary> Game stores all the information about the Bot9 Game. </summary>
	[System.Serializable]
	public class Game
    {
		/// <summary>
		/// Replaced as a whole by CreatePhases and null until CreateGame runs, which both
		/// constructors do.
		/// </summary>
		private List<Phase> _phases;

		#region Constructors

		/// <summary> Game constructor. </summary>
		/// <param name="pitcherIdentifiers">Identifiers for pitchers in decks.</param>
		/// <param name="batterIdentifiers">Identifiers for batters in decks.</param>
		/// <param name="supportIdentifiers">Identifiers for support.</param>
		/// <param name="homePlayerType">The home team's <see cref="PlayerType"/>.</param>
		/// <param name="awayPlayerType">The away team's <see cref="PlayerType"/>.</param>
		/// <param name="isBasepathVariant">Whether or not a player is playing the basepath variant.</param>
		public Game(IEnumerable<string> pitcherIdentifiers,
					IEnumerable<string> batterIdentifiers,
					Dictionary<TeamType, string> supportIdentifiers,
					PlayerType homePlayerType,
					PlayerType awayPlayerType,
					bool isBasepathVariant = false,
					int? randomSeed = null)
		{
			// Each side's support identifier is optional: a null dictionary or a missing key
			// leaves that team's support as null.
			string homeSupport = null;
			string awaySupport = null;
			if (supportIdentifiers != null)
			{
				if (supportIdentifiers.ContainsKey(TeamType.Home))
				{
					homeSupport = supportIdentifiers[TeamType.Home];
				}
				if (supportIdentifiers.ContainsKey(TeamType.Away))
				{
					awaySupport = supportIdentifiers[TeamType.Away];
				}
			}

			// The home team starts batting and holds only batters, and the away team starts
			// pitching and holds only pitchers. CreateGame relies on this pairing when it assigns
			// BattingTeam and PitchingTeam.
			HomeTeam = new Team(this, TeamType.Home, TeamRole.Batting, null, batterIdentifiers, homePlayerType, homeSupport);
			AwayTeam = new Team(this, TeamType.Away, TeamRole.Pitching, pitcherIdentifiers, null, awayPlayerType, awaySupport);
			IsBasepathVariant = isBasepathVariant;
			RandomSeed = randomSeed;

			CreateGame();
		}

		/// <summary> Game constructor. </summary>
		/// <param name="homeTeam">The team that is Home. Depicted to the right.</param>
		/// <param name="awayTeam">The team that is Away. Depicted to the left.</param>
		public Game(Team homeTeam, Team awayTeam, bool isBasepathVariant = false, int? randomSeed = null)
		{
			// Teams built elsewhere are adopted, and their Game back-reference is pointed at this
			// instance before CreateGame reads them.
			HomeTeam = homeTeam;
			homeTeam.Game = this;
			AwayTeam = awayTeam;
			awayTeam.Game = this;
			IsBasepathVariant = isBasepathVariant;
			RandomSeed = randomSeed;

			CreateGame();
		}

		private void CreateGame()
		{
			// With a seed, the RNG repeats the same sequence from game to game, and so do the dice
			// and the starting runs drawn from it. Without one, the sequence differs on each run.
			if (RandomSeed.HasValue)
			{
				RNG = new Random(RandomSeed.Value);
			}
			else
			{
				RNG = new Random();
			}

			// All three dice are handed the same RNG, so their rolls and every later draw share
			// one sequence.
			PitchDie = DieFactory.CreatePitchDie(RNG);
			ControlDie = DieFactory.CreateRegularDie(RNG, DieType.Control);
			SwingDie = DieFactory.CreateRegularDie(RNG, DieType.Swing);

			BattingTeam = HomeTeam;
			PitchingTeam = AwayTeam;

			// Each support card is created with the opposing team passed in, so both role
			// properties must be assigned first.
			BattingTeam.CreateSupportCardIfNeeded(PitchingTeam);
			PitchingTeam.CreateSupportCardIfNeeded(BattingTeam);

			// Next(8) returns 0 to 7 and both teams receive the same number, so every game opens
			// tied, for example 5 to 5. With a seed, any RNG draw added before this line changes
			// which value that seed produces here.
			var numberOfStartingRuns = RNG.Next(8);
			BattingTeam.ScoreRuns(numberOfStartingRuns);
			PitchingTeam.ScoreRuns(numberOfStartingRuns);

			// The journal is created only after the starting runs are scored, so Journal is still
			// null during that scoring.
			Journal = new Journal(this);

			PitchNumber = 0;

			// No forced next state at the start; SetOverrideNextState is the only other writer.
			OverrideNextState = null;

			CreatePhases();
		}

		#endregion

		#region Current batter

		public BatterCard ActiveBatter { get; private set; }

		#endregion

		#region Current pitcher

		public PitcherCard ActivePitcher { get; private set; }

		#endregion

		#region Bases

		/// <summary>
		/// Play code sets these slots directly. A null slot means an empty base, which Runners and
		/// NumberOfEmptyBases count on.
		/// </summary>
		public BatterCard FirstBaseRunner { get; set; }
		public BatterCard SecondBaseRunner { get; set; }
		public BatterCard ThirdBaseRunner { get; set; }

		#endregion

		#region Pitch count

		public int Balls { get; private set; }
		public int Strikes { get; private set; }
		public int Outs { get; private set; }

		#endregion

		#region Score

		public int HomeScore => HomeTeam.Score;
		public int AwayScore => AwayTeam.Score;

		#endregion

		#region State

		/// <summary>
		/// Current state of game play
		/// </summary>
		public State State { get; private set; }

		#endregion

		#region Dice

		public Die<PitchType?> PitchDie { get; private set; }

		public NumericalDie ControlDie { get; private set; }

		public NumericalDie SwingDie { get; private set; }

		#endregion

		#region Runners

		public IEnumerable<BatterCard> Runners
		{
			get
			{
				// Runners come in base order, first then second then third, with empty bases
				// dropped. For example, runners on first and third give two cards, and
				// NumberOfEmptyBases gives 3 - 2 = 1.
				return new List<BatterCard> { FirstBaseRunner, SecondBaseRunner, ThirdBaseRunner }.Where(c => c != null);
			}
		}

		public int NumberOfEmptyBases => 3 - Runners.Count();

		#endregion

		#region Teams

		public Team HomeTeam { get; private set; }
		public Team AwayTeam { get; private set; }
		public Team BattingTeam { get; private set; }
		public Team PitchingTeam { get; private set; }

		#endregion

		#region History

		public Journal Journal { get; private set; }

		#endregion

		#region Count

		public int PitchNumber { get; private set; }

		#endregion

		#region Variants

		public bool IsBasepathVariant { get; private set; }

		#endregion

		#region OverrideState

		public State OverrideNextState { get; private set; }

		#endregion

		#region ICards

		public IEnumerable<ICard> Cards
		{
			get
			{
				// Gathers only the batting team's batters and the pitching team's pitchers, then
				// the support cards. The reference check keeps a support card shared by both teams
				// from appearing twice. A new list is built on every read.
				var cards = new List<ICard>();
				cards.AddRange(BattingTeam.Batters.Cast<ICard>());
				cards.AddRange(PitchingTeam.Pitchers.Cast<ICard>());

				if (BattingTeam.SupportCard != null)
				{
					cards.Add(BattingTeam.SupportCard);
				}
				if (PitchingTeam.SupportCard != null && PitchingTeam.SupportCard != BattingTeam.SupportCard)
				{
					cards.Add(PitchingTeam.SupportCard);
				}

				return cards;
			}
		}

		#endregion

		#region Rng

		public Random RNG { get; private set; }
        public int? RandomSeed { get; private set; }

        #endregion

        #region Phases

        /// <summary>
        /// Get list of phases in order that they occur in a Pitch.
        /// </summary>
        public IEnumerable<Phase> Phases => _phases;

        #endregion

        #region Results

        /// <summary>
        /// Null until SetRunWinningTeam is called.
        /// </summary>
        public Team RunWinningTeam { get; private set; }

        public string ViewData { get; set; }

        #endregion

        #region Actions

        /// <summary>
        /// Current batter sets the current state.
        /// </summary>
        /// <param name="batter"></param>
        /// <returns>batter parameter</returns>
        private BatterCard SetActiveBatter(BatterCard batter)
		{
			ActiveBatter = batter;
			return batter;
		}

		/// <summary>
		/// Current pitcher sets the current state.
		/// </summary>
		/// <param name="pitcher"></param>
		/// <returns>pitcher parameter</returns>
		public PitcherCard SetActivePitcher(PitcherCard pitcher)
        {
            ActivePitcher = pitcher;
            return pitcher;
        }

        /// <summary>
        /// Increases current ball count by 1.
        /// </summary>
        public void IncreaseBalls()
		{
			// The count stops at Constants.NumberOfBallsForAWalk. A call at the limit only logs a
			// warning and leaves Balls unchanged; only ResetPitchCount or SetPitchCount lower it
			// again.
			if (Balls < Constants.NumberOfBallsForAWalk)
			{
				Balls++;
			}
			else
			{
				Log.Warning("Cannot increase balls past 4!");
			}
		}

		/// <summary>
		/// Increases current strike count by 1.
		/// </summary>
		public void IncreaseStrikes()
		{
			// Capped the same way as IncreaseBalls, with Constants.NumberOfStrikesForAnOut as the
			// ceiling.
			if (Strikes < Constants.NumberOfStrikesForAnOut)
			{
				Strikes++;
			}
			else
			{
				Log.Warning("Cannot increase strikes past 3!");
			}
		}
		#endregion

		#region Misc

		/// <summary> Returns a string that represents the current object. </summary>
		/// <returns> A string that represents the current object. </returns>
		public override string ToString()
		{
			// Runners and Cards are recomputed for this dump, so it reads both team roles and
			// needs CreateGame to have run.
			return $"---Game---\n" +
				$"ActiveBatter={ActiveBatter}\n" +
				$"ActivePitcher={ActivePitcher}\n" +
				$"FirstBaseRunner={FirstBaseRunner}\n" +
				$"SecondBaseRunner={SecondBaseRunner}\n" +
				$"ThirdBaseRunner={ThirdBaseRunner}\n" +
				$"Balls={Balls}\n" +
				$"Strikes={Strikes}\n" +
				$"Outs={Outs}\n" +
				$"HomeScore={HomeScore}\n" +
				$"AwayScore={AwayScore}\n" +
				$"State={State}\n" +
				$"PitchDie={PitchDie}\n" +
				$"ControlDie={ControlDie}\n" +
				$"SwingDie={SwingDie}\n" +
				$"Runners=[{Runners.ToCommaList()}]\n" +
				$"NumberOfEmptyBases={NumberOfEmptyBases}\n" +
				$"HomeTeam={HomeTeam}\n" +
				$"AwayTeam={AwayTeam}\n" +
				$"BattingTeam={BattingTeam}\n" +
				$"PitchingTeam={PitchingTeam}\n" +
				$"Journal={Journal}\n" +
				$"PitchNumber={PitchNumber}\n" +
				$"Cards=[{Cards.ToCommaList()}]\n" +
				$"RND={RNG}\n" +
				$"Phases=[{Phases.ToCommaList()}]]";

		}

		public BatterCard SetNextBatter()
		{
			// The chosen batter is made active before the team's index is updated from it.
			// GetNextBatter on its own never calls UpdateNextBatterIndex; only this method does.
			var nextBatter = SetActiveBatter(GetNextBatter()); 
			BattingTeam.UpdateNextBatterIndex(nextBatter);
			return nextBatter;
		}

		public PitcherCard SetStartingPitcher()
		{
			// Asks the pitching team for its starting pitcher and makes it active; unlike
			// SetNextBatter, no team index is updated.
			return SetActivePitcher(GetStartingPitcher());
		}

		public BatterCard GetNextBatter()
		{
			return BattingTeam.GetNextBatter();
		}

		public PitcherCard GetStartingPitcher()
		{
			return PitchingTeam.GetStartingPitcher();
		}

		/// <summary>
		/// Increases current out count by 1.
		/// </summary>
		public void IncreaseOuts()
		{
			// Capped at Constants.NumberOfOutsInAnInning with a logged warning, like balls and
			// strikes; nothing here resets it.
			if (Outs < Constants.NumberOfOutsInAnInning)
			{
				Outs++;
			}
			else
			{
				Log.Warning("Cannot increase outs past " + Constants.NumberOfOutsInAnInning + "!");
			}
		}

		/// <summary>
		/// Clears balls and strikes together and leaves outs untouched.
		/// </summary>
		public void ResetPitchCount()
		{
			Strikes = 0;
			Balls = 0;
		}

		public void IncreaseRuns(int numberOfRuns)
        {
            // Runs always go to whichever team is batting when this is called.
            BattingTeam.ScoreRuns(numberOfRuns);
        }

		public void IncreasePitchNumber()
		{
			// Journal's ThisPitch queries compare entries against this counter, so entries
			// recorded before the increment count as the earlier pitch.
			PitchNumber++;
		}

		public void SetCurrentState(State state)
		{
			State = state;
		}

        /// <summary>
        /// The list order sets the phase order within a pitch. The first batter of the game is
        /// prepared in AtBat; each later one comes up through BatterSwitch in Cleanup.
        /// </summary>
        public void CreatePhases()
        {
            // Calling this again discards the previous list and builds fresh Phase objects.
            _phases = new List<Phase>();

            Phase atBat = new Phase(PhaseType.AtBat, StateType.PrepareToBat);
            Phase stareDown = new Phase(PhaseType.StareDown, StateType.ChoosePitchTokens, StateType.ComparePitchTokens);
            Phase pitch = new Phase(PhaseType.ThePitch, StateType.PitcherRolls, StateType.ModifyPitchRoll, StateType.UpdateFatigue);
            Phase swing = new Phase(PhaseType.TheSwing, StateType.BatterRolls, StateType.ModifySwingRoll, StateType.ThrowPitch);
            Phase crush = new Phase(PhaseType.Crush, StateType.CrushRoll, StateType.EvaluateCrushRoll, StateType.HomeRunCheck);
            Phase run = new Phase(PhaseType.Run, StateType.RunRolls, StateType.EvaluateRunRolls);
            Phase cleanup = new Phase(PhaseType.Cleanup, StateType.PitcherRelief, StateType.BatterSwitch);
            
            _phases.AddRange(new[] { atBat, stareDown, pitch, swing, crush, run, cleanup });
        }

        public static string GetStackTrace()
        {
            // Returns the call stack as text, captured at the moment of the call.
            return new StackTrace().ToString();
        }

        public void SetRunWinningTeam(Team runWinningTeam)
        {
            RunWinningTeam = runWinningTeam;
        }

        public void SetOverrideNextState(State state)
        {
            OverrideNextState = state;
        }

        public void RemoveRunner(BatterCard runner)
        {
            // Matches by reference and clears only the first base that holds the card; a card that
            // is not on base leaves all three slots unchanged.
            if (FirstBaseRunner == runner)
            {
                FirstBaseRunner = null;
            }
            else if(SecondBaseRunner == runner)
            {
                SecondBaseRunner = null;
            }
            else if(ThirdBaseRunner == runner)
            {
                ThirdBaseRunner = null;
            }
        }

        /// <summary>
        /// Unlike the Increase methods, these setters take any value and check no limits.
        /// </summary>
        public void SetOuts(int outs)
        {
            Outs = outs;
        }

        public void SetPitchCount(int balls, int strikes)
        {
            Balls = balls;
            Strikes = strikes;
        }

        public static IEnumerable<string> GenerateListOfSelectableBatters(IEnumerable<string> availableBatters, IEnumerable<string> chosenBatters)
        {
            // Returns the batters not yet chosen that could still fit the lineup. Chosen batters
            // with a specific infield or outfield position claim that slot and lower the matching
            // open counter. Infield and Outfield wild cards are then matched against their own
            // group, and Utility cards against the openings left in both. Example: with four
            // infield slots, three chosen specific infielders and one Infield wild card, the
            // counter is 1 and equals the wild count, so the wild card takes the last free slot
            // and the counter reaches 0.
            var unchosenPlayers = new List<string>();
            var wildPositionsOpenInTotal = Constants.InfieldPositions.Count();
            var wildOutfieldPositionsOpen = Constants.OutfieldPositions.Count();
            // Select is lazy, so each query over batterDefinitions looks the definitions up again
            // in DefinitionCache.
            var batterDefinitions = chosenBatters.Select(s => DefinitionCache.GetBatterCardDefinition(s));
            var filledPositions = new Dictionary<Position, string>();

            var infielders = batterDefinitions.Where(d => Constants.InfieldPositions.Contains(d.Position));
            foreach (var player in infielders)
            {
                // Dictionary.Add throws if two chosen batters name the same specific position.
                filledPositions.Add(player.Position, player.Identifier);
                wildPositionsOpenInTotal--;
            }

            var outfielders = batterDefinitions.Where(d => Constants.OutfieldPositions.Contains(d.Position));
            foreach (var player in outfielders)
            {
                filledPositions.Add(player.Position, player.Identifier);
                wildOutfieldPositionsOpen--;
            }

            FillUpOpenPositionsIfNeeded(filledPositions, batterDefinitions, Position.Infield, ref wildPositionsOpenInTotal, Constants.InfieldPositions);
            FillUpOpenPositionsIfNeeded(filledPositions, batterDefinitions, Position.Outfield, ref wildOutfieldPositionsOpen, Constants.OutfieldPositions);

            var possibleUtilityPositions = Constants.InfieldPositions.Union(Constants.OutfieldPositions).ToArray();
            // Utility openings are the infield and outfield openings left after the wild fills,
            // and they may take any position from either group.
            var totalUtilityPositionsOpen = wildPositionsOpenInTotal + wildOutfieldPositionsOpen;
            FillUpOpenPositionsIfNeeded(filledPositions, batterDefinitions, Position.Utility, ref totalUtilityPositionsOpen, possibleUtilityPositions);

            foreach (var batter in availableBatters)
            {
                // A candidate is offered when its own specific slot is still free, and separately
                // when its wild position still has openings. Infield, Outfield and Utility cards
                // are offered only while their counter is above zero.
                if (!chosenBatters.Contains(batter))
                {
                    var selectedPosition = DefinitionCache.GetBatterCardDefinition(batter).Position;
                    if (Constants.InfieldPositions.Contains(selectedPosition) ||
                        Constants.OutfieldPositions.Contains(selectedPosition))
                    {
                        if (!filledPositions.ContainsKey(selectedPosition))
                        {
                            unchosenPlayers.Add(batter);
                        }
                    }

                    if (selectedPosition == Position.Infield && wildPositionsOpenInTotal > 0)
                    {
                        unchosenPlayers.Add(batter);
                    }
                    else if (selectedPosition == Position.Outfield && wildOutfieldPositionsOpen > 0)
                    {
                        unchosenPlayers.Add(batter);
                    }
                    else if (selectedPosition == Position.Utility && totalUtilityPositionsOpen > 0)
                    {
                        unchosenPlayers.Add(batter);
                    }
                }
            }

            return unchosenPlayers;
        }

        public static IEnumerable<string> GenerateListOfSelectablePitchers(bool startingPitcher, IEnumerable<string> availablePitchers, IEnumerable<string> chosenPitchers)
        {
            var unchosenPlayers = new List<string>();

            foreach (var pitcher in availablePitchers)
            {
                // Chosen identifiers are skipped. Generic Pitcher cards are always offered,
                // StartingPitcher cards only when the starter is being picked, and ReliefPitcher
                // cards only otherwise.
                if (!chosenPitchers.Contains(pitcher))
                {
                    var selectedPosition = DefinitionCache.GetPitcherCardDefinition(pitcher).Position;

                    if (selectedPosition == Position.Pitcher || 
                        (selectedPosition == Position.StartingPitcher && startingPitcher) ||
                        (selectedPosition == Position.ReliefPitcher && !startingPitcher))
                    {
                        unchosenPlayers.Add(pitcher);
                    }
                }
            }

            return unchosenPlayers;
        }

        private static void FillUpOpenPositionsIfNeeded(Dictionary<Position, string> dictionary,
            IEnumerable<BatterCardDefinition> chosenCards,
            Position wildPosition,
            ref int wildPositionsOpen,
            Position[] wildPositionsPossible)
        {
            var utilityPlayers = chosenCards.Where(d => d.Position == wildPosition);
            // When the wild players exactly fill the openings, each one is assigned to one
            // still-unclaimed position and the counter is reduced for each. Otherwise the counter
            // only drops by the number of wild players, and it can go below zero.
            if (utilityPlayers.Count() == wildPositionsOpen)
            {
                foreach (var player in utilityPlayers)
                {
                    // A slot counts as free only if no chosen card names it and the dictionary
                    // does not already hold it. Take(1) gives each wild player at most one slot,
                    // and if none is free the counter is not lowered for that player.
                    foreach(var position in wildPositionsPossible.Where(p => !chosenCards.Select(pl => pl.Position).Contains(p) && !dictionary.ContainsKey(p)).Take(1))
                    {
                        dictionary.Add(position, player.Identifier);
                        wildPositionsOpen--;
                    }
                }
            }
            else
            {
                wildPositionsOpen -= utilityPlayers.Count();
            }
        }

		public Team GetTeam(TeamRole role)
		{
			// Any role other than Batting yields the pitching team.
			switch (role)
			{
				case TeamRole.Batting:
					return BattingTeam;
				default:
					return PitchingTeam;
			}
		}

		public Team GetTeam(TeamType type)
		{
			// Any type other than Away yields the home team.
			switch (type)
			{
				case TeamType.Away:
					return AwayTeam;
				default:
					return HomeTeam;
			}
		}
		#endregion
	}
}
