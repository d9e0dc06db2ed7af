/*
 * Maps a PlayerType to a new AI controller of the matching class through two overloads that mirror
 * the two constructor shapes those classes expose. One overload binds the controller to a running
 * GameController with an optional random seed. The other builds it from a team role and the
 * identifiers of the selectable pitchers, batters and supports.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.AI
{
	public static class AIPlayerControllerFactory
	{
		/// <summary>
		/// Builds a controller attached to an existing game and forwards the seed unchanged to the
		/// chosen class. Any PlayerType outside the four cases leaves the result null, so callers
		/// must check for null before use.
		/// </summary>
		public static AIPlayerController CreateInstance(
			PlayerType playerType, GameController gameController, TeamType teamType, int? randomSeed = null)
		{
			AIPlayerController aiPlayerController = null;

			switch(playerType)
			{
			case PlayerType.SimpleAI:
				aiPlayerController = new SimpleAIPlayerController(gameController, teamType,
					randomSeed: randomSeed);
				break;
			case PlayerType.ManagersChallengeAI:
				aiPlayerController = new ManagersChallengeAIPlayerController(gameController, teamType,
					randomSeed: randomSeed);
				break;
			case PlayerType.UpperDeckAI:
				aiPlayerController = new UpperDeckAIPlayerController(gameController, teamType,
					randomSeed: randomSeed);
				break;
			case PlayerType.TutorialAI:
				aiPlayerController = new TutorialAIPlayerController(gameController, teamType,
					randomSeed: randomSeed);
				break;
			}
			return aiPlayerController;
		}

		/// <summary>
		/// Builds a controller from a team role and candidate identifier lists, which are passed
		/// through as given. This overload takes no seed and passes none on.
		/// </summary>
		public static AIPlayerController CreateInstance(
			PlayerType playerType,
			TeamType teamType, TeamRole teamRole, IEnumerable<string> selectablePitcherIdentifiers,
			IEnumerable<string> selectableBatterIdentifiers, IEnumerable<string> selectableSupportIdentifiers)
		{
			AIPlayerController aiPlayerController = null;

			switch(playerType)
			{
			case PlayerType.SimpleAI:
				aiPlayerController = new SimpleAIPlayerController(teamType, teamRole,
					selectablePitcherIdentifiers: selectablePitcherIdentifiers,
					selectableBatterIdentifiers: selectableBatterIdentifiers,
					selectableSupportIdentifiers: selectableSupportIdentifiers);
				break;
			case PlayerType.ManagersChallengeAI:
				aiPlayerController = new ManagersChallengeAIPlayerController(teamType, teamRole,
					selectablePitcherIdentifiers: selectablePitcherIdentifiers,
					selectableBatterIdentifiers: selectableBatterIdentifiers,
					selectableSupportIdentifiers: selectableSupportIdentifiers);
				break;
			case PlayerType.UpperDeckAI:
				aiPlayerController = new UpperDeckAIPlayerController(teamType, teamRole,
					selectablePitcherIdentifiers: selectablePitcherIdentifiers,
					selectableBatterIdentifiers: selectableBatterIdentifiers,
					selectableSupportIdentifiers: selectableSupportIdentifiers);
				break;
			case PlayerType.TutorialAI:
				aiPlayerController = new TutorialAIPlayerController(teamType, teamRole,
					selectablePitcherIdentifiers: selectablePitcherIdentifiers,
					selectableBatterIdentifiers: selectableBatterIdentifiers,
					selectableSupportIdentifiers: selectableSupportIdentifiers);
				break;
			}
			// This is null when playerType matched none of the four cases.
			return aiPlayerController;
		}

	}
}
