/*
 * Holds one side of a game: its batting order, pitchers, score, pitch tokens, role and support
 * card. The constructor turns card identifiers into cards through CardFactory but only stores the
 * support card's identifier. CreateSupportCardIfNeeded later creates the card or shares it with
 * the opposing team, so it must run after both teams exist. GetNextBatter reads NextBatterIndex
 * without moving it, UpdateNextBatterIndex advances it past a given batter, and AddNewCard can
 * insert a batter at that index. GetNumericDie and OpposingTeam read from Game.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

	[Serializable]
	public class Team
	{
		#region Fields (4)

		private List<BatterCard> _batters;
        private List<PitcherCard> _pitchers;
        private string _supportCardIdentifier;

		#endregion Fields 

		#region Properties (19)

        public Game Game { get; set; }

		public PitchTokens PitchTokens { get; private set ; }

        public IEnumerable<BatterCard> Batters { get { return _batters; } }

        /// <summary>
        /// Position in _batters where the search for the next batter starts; it is 0 at
        /// construction and is reset to 0 whenever it would pass the last batter.
        /// </summary>
        private int NextBatterIndex { get; set; }

        public IEnumerable<PitcherCard> Pitchers { get { return _pitchers; } }

        public TeamType TeamType { get; private set; }

        public TeamRole TeamRole { get; private set; }

        public int Score { get; private set; }

        public PlayerType PlayerType { get; private set; }

        public bool IsAIPlayer { get { return !IsLocalPlayer && !IsRemotePlayer; } }

        public bool IsLocalPlayer { get { return PlayerType == PlayerType.Local; } }

        public bool IsRemotePlayer { get { return PlayerType == PlayerType.Remote; } }

        public SupportCard SupportCard { get; private set; }

        /// <summary>
        /// Home and away are each other's opposite; this lookup needs Game to be set.
        /// </summary>
        public Team OpposingTeam {
            get { 
                TeamType opposingTeamType = TeamType == TeamType.Away ? TeamType.Home : TeamType.Away;
                return Game.GetTeam(opposingTeamType);
            }
        }

        public bool IsBatting { get { return TeamRole == TeamRole.Batting; } }

        public bool IsPitching { get { return TeamRole == TeamRole.Pitching; } }

        /// <summary>
        /// Once a support card exists, its identifier wins, so after sharing or replacing a card
        /// this reports the card actually in use; before that it reports the identifier given to
        /// the constructor.
        /// </summary>
        public string SupportCardIdentifier {
            get {
                if (SupportCard == null)
                {
                    return _supportCardIdentifier;
                }
                return SupportCard.Identifier;
            }
        }

		#endregion Properties 

        #region Constructors (1)

        public Team(Game game, TeamType teamType, TeamRole initialRole, IEnumerable<string> pitcherIdentifiers, IEnumerable<string> batterIdentifiers,
        	PlayerType playerType, string supportCardIdentifier)
        {
            Game = game;
			TeamType = teamType;
            TeamRole = initialRole;
            PitchTokens = new PitchTokens(this);

            _pitchers = new List<PitcherCard>();
            _batters = new List<BatterCard>();
            PlayerType = playerType;

            if (pitcherIdentifiers != null)
            {
                foreach (string identifier in pitcherIdentifiers)
                {
                    PitcherCard card = CardFactory.CreatePitcherCard(identifier, this);

                    // Identifiers for which CardFactory returns null are skipped, so the lineup
                    // can be shorter than the identifier list; null identifier lists give empty
                    // collections.
                    if (card != null)
                    {
                        _pitchers.Add(card);
                    }
                }
            }

            if (batterIdentifiers != null)
            {
                foreach (string identifier in batterIdentifiers)
                {
                    BatterCard card = CardFactory.CreateBatterCard(identifier, this);

                    if (card != null)
                    {
                        _batters.Add(card);
                    }
                }
            }

            _supportCardIdentifier = supportCardIdentifier;
		}
        #endregion Constructors

		#region Methods (22)
        
		/// <summary>
        /// Returns the next batter from the Batters collection.
        /// </summary>
        /// <returns>The batter identifier.</returns>
        public BatterCard GetNextBatter()
        {
            // Starts at NextBatterIndex and skips benched or ejected batters, wrapping to the
            // start of the lineup. If every batter is benched or ejected, null is returned.
            if (Batters.Count() > 0)
            {
                BatterCard batter = null;

                int index = NextBatterIndex;
                int checkedCount = 0;

                // checkedCount limits the search to one pass over the lineup. Example with three
                // batters, NextBatterIndex 2 and batter 2 benched: index 2 is rejected, then index
                // 3 wraps to 0 with a warning, and batter 0 is returned.
                while (batter == null && checkedCount++ < Batters.Count())
                {
                    if (index >= Batters.Count())
                    {
                        Log.Warning("Ran out of batters in the lineup. Restarting from first batter.");
                        index = 0;
                    }

                    batter = Batters.ElementAt(index++);
                    if (batter.IsBenched || batter.IsEjected)
                    {
                        batter = null;
                    }
                }

                return batter;
            }
            else
            {
                if(TeamRole == TeamRole.Batting)
                {
                    Log.Error("Batting team has no batters to choose from!");
                }
                return null;
            }
        }

        public PitcherCard GetStartingPitcher()
        {
            return Pitchers.FirstOrDefault();
        }

        public void ScoreRuns(int numberOfRuns)
        {
            Score += numberOfRuns;
        }

        public void UpdateNextBatterIndex(BatterCard currentBatter)
        {
            // IndexOf gives -1 for a batter not in the lineup, which makes the index 0. Example:
            // with nine batters, the batter at index 8 gives 9, which is past the end, so the
            // order wraps to index 0.
            NextBatterIndex = _batters.IndexOf(currentBatter) + 1;
            if(NextBatterIndex > _batters.Count() - 1)
            {
                NextBatterIndex = 0;
            }
        }

        public override string ToString()
        {
            return string.Format("[Team: PitchTokens={0}, Batters=[{1}], Pitchers=[{2}], Support={7}, TeamType={3}, TeamRole={4}, Score={5}, PlayerType={6}]",
            	PitchTokens, 
            	Batters.Select(b => b.Identifier).ToCommaList(), 
            	Pitchers.Select(p => p.Identifier).ToCommaList(),
            	TeamType, TeamRole, Score, PlayerType,
                SupportCardIdentifier);

        }

        public NumericalDie GetNumericDie() {
            if(TeamRole == TeamRole.Batting) {
                // Batting teams use the game's swing die and pitching teams its control die; any
                // other role gets null.
                return Game.SwingDie;
            }
            else if (TeamRole == TeamRole.Pitching) {
                return Game.ControlDie;
            }
            else {
                return null;
            }
        }

        public void AddNewCard(ICard card, bool setAsNextUp)
        {
            if(card is BatterCard)
            {
                BatterCard batterCard = (card as BatterCard);
                batterCard.SetTeam(this);
                if (setAsNextUp)
                {
                    // Inserting at NextBatterIndex puts the card where GetNextBatter starts
                    // looking, so it comes up next unless it is benched or ejected. The index
                    // never exceeds the list count, so the insert stays in range.
                    _batters.Insert(NextBatterIndex, batterCard);
                }
                else
                {
                    _batters.Add(batterCard);
                }
            }
            else if(card is PitcherCard)
            {
                PitcherCard pitcherCard = (card as PitcherCard);
                pitcherCard.SetTeam(this);
                _pitchers.Add(pitcherCard);
            }
            else if(card is SupportCard)
            {
                SupportCard supportCard = (card as SupportCard);
                // A support card added here replaces any existing one after a warning;
                // SupportCardIdentifier then reports the new card's identifier.
                if(this.SupportCard != null)
                {
                    Log.Warning(TeamType + "'s support card is being replaced by a new support card!");
                }
                this.SupportCard = supportCard;
            }
            else
            {
                Log.Warning("Tried to add card to " + TeamType + " team but couldn't determine its type: " + card);
            }
        }

        public void CreateSupportCardIfNeeded(Team opposingTeam)
        {
            if (SupportCard != null)
            {
                Log.Error("CreateSupportCard called when support card has already been created!");
                return;
            }

            string supportCardIdentifierToCreate = null;
            // Branches are tried in order. Two different non-empty identifiers give each team its
            // own card. Otherwise the opposing team's card is shared if it already exists.
            // Otherwise the team creates the card for its own identifier, or for the opposing
            // team's identifier when it has none. Example: home has no identifier and away has
            // "A"; home calls first and creates "A", and when away calls the identifiers now
            // match, so away takes home's instance.
            if (!String.IsNullOrEmpty(SupportCardIdentifier) && 
                !String.IsNullOrEmpty(opposingTeam.SupportCardIdentifier) &&
                SupportCardIdentifier != opposingTeam.SupportCardIdentifier)
            {
                Log.Debug(TeamType + " team has a different support card identifier so will create its own support card.");
                supportCardIdentifierToCreate = SupportCardIdentifier;
            }
            else if(opposingTeam.SupportCard != null)
            {
                Log.Debug(TeamType + " team will use the same support card as the other team.");
                SupportCard = opposingTeam.SupportCard;
                _supportCardIdentifier = SupportCard.Identifier;
            }
            else if(!String.IsNullOrEmpty(SupportCardIdentifier))
            {
                Log.Debug(TeamType + " team will create its own support card.");
                supportCardIdentifierToCreate = SupportCardIdentifier;
            }
            else if(!String.IsNullOrEmpty(opposingTeam.SupportCardIdentifier))
            {
                Log.Debug(TeamType + " team will create the shared support card.");
                supportCardIdentifierToCreate = opposingTeam.SupportCardIdentifier;
            }

            // If neither team has an identifier, nothing is created and the team stays without a
            // support card; a factory failure is logged and also leaves SupportCard null.
            if(!String.IsNullOrEmpty(supportCardIdentifierToCreate))
            {
                SupportCard supportCard = CardFactory.CreateSupportCard(supportCardIdentifierToCreate);
                if(supportCard != null)
                {
                    SupportCard = supportCard;
                    _supportCardIdentifier = supportCardIdentifierToCreate;
                }
                else
                {
                    Log.Error(TeamType + " team could not create support card " + supportCardIdentifierToCreate);
                }
            }

            // When both teams call this method, each registers with its card, so a shared card
            // ends up influencing both teams.
            if(SupportCard != null)
            {
                Log.Debug(TeamType + " team adding influence from " + SupportCard.Identifier);
                SupportCard.AddInfluencedTeam(this);
            }
        }
		#endregion Methods
    }
}
