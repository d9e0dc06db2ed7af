/*
 * Answers each decision request by walking a fixed priority list and stopping at the first step
 * that succeeds. While pitch tokens are being chosen, it steps through the offered choices in
 * order across calls and wraps back to the first. In the pitch and swing modification states it
 * only continues. Otherwise it tries rolling dice, choosing handedness, pitcher relief, fatigue,
 * continuing and then any ability, in that order.
 */
using System;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.AI
{
	public class TutorialAIPlayerController : AIPlayerController
	{
		/// <summary>
		/// Index of the next pitch-token choice. It persists across decisions, so successive
		/// pitches cycle through the choices.
		/// </summary>
		private int _pitchTokenIndex = 0;

		public override float RunRollsReactionTime
		{
			get
			{
				return 1f;
			}
		}

		public override PlayerType PlayerType
		{
			get
			{
				return PlayerType.TutorialAI;
			}
		}

		#region Constructor

		public TutorialAIPlayerController(GameController gameController, TeamType teamType, int? randomSeed = null) :
		base(gameController, teamType, randomSeed: randomSeed)
		{
		}

		public TutorialAIPlayerController(TeamType teamType, TeamRole teamRole,
			System.Collections.Generic.IEnumerable<string> selectablePitcherIdentifiers,
			System.Collections.Generic.IEnumerable<string> selectableBatterIdentifiers,
			System.Collections.Generic.IEnumerable<string> selectableSupportIdentifiers,
			int? randomSeed = null):
		base(teamType, teamRole, selectablePitcherIdentifiers, selectableBatterIdentifiers, selectableSupportIdentifiers, randomSeed: randomSeed)
		{
		}

		#endregion Constructor

		protected override void MakeDecision ()
		{
			var decisionMade = false;

			if (IsInState(StateType.ChoosePitchTokens))
			{
				var pitchTokenActivation = FindPitchTokenActivation();

				if (pitchTokenActivation != null)
				{
					// Reset when the index has run past the current choice count. For example,
					// with three choices, calls use indices 0, 1 and 2, and the fourth call goes
					// back to 0.
					if (_pitchTokenIndex >= pitchTokenActivation.PitchTokensPairChoices.Count())
					{
						_pitchTokenIndex = 0;
					}
					var pitchTokensPair = pitchTokenActivation.PitchTokensPairChoices.ElementAt(_pitchTokenIndex);
					pitchTokenActivation.GiveInfo(pitchTokensPair.Location, pitchTokensPair.Direction);
					UseActivation(pitchTokenActivation);
					_pitchTokenIndex++;
					decisionMade = true;
				}
			}
			else if (IsInState(StateType.ModifyPitchRoll))
			{
				// If continuing fails here, the fallback steps below still run.
				decisionMade |= TryToContinue();
			}
			else if (IsInState(StateType.ModifySwingRoll))
			{
				decisionMade |= TryToContinue();
			}
			if (!decisionMade)
			{
				decisionMade |= TryToRollDice();
			}
			if (!decisionMade)
			{
				decisionMade |= TryToChooseHandedness();
			}
			if (!decisionMade)
			{
				var pitcherRelief = FindPitcherReliefActivation();
				if (pitcherRelief != null)
				{
					UseActivation(pitcherRelief);
					decisionMade = true;
				}
			}
			if (!decisionMade)
			{
				decisionMade |= TryToApplyFatigue();
			}
			if (!decisionMade)
			{
				decisionMade |= TryToContinue();
			}
			if (!decisionMade)
			{
				// The predicate admits every ability.
				decisionMade |= TryToUseAbility(a => true);
			}
		}

	}
}
