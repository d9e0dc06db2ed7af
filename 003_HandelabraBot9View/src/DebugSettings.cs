/*
 * Asset of debug options for starting or continuing a game: user name, save file, rosters and
 * support per side, player types with AI seeds, variant and cheat flags, and fixed or sequenced
 * dice values.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	[CreateAssetMenu]
	public class DebugSettings : ScriptableObject {
		public string UserName;

		public bool ContinueGame;
		public string ContinueFile;

		[Header("New game")]
		public string[] Pitchers;
		public string[] Batters;
		public string HomeSupport;
		public string AwaySupport;

		public PlayerType HomePlayerType;
		public int HomeAISeed;

		public PlayerType AwayPlayerType;
		public int AwayAISeed;

		public bool UseBasePathVariant;
		public bool CheatAtRunRolls;

		[Header("Fix dice all sequences")]
		public bool FixDice;

		public PitchType FixedPitchDie;
		public int FixedControlDie;
		public int FixedSwingDie;

		public PitchType[] FixedPitchDieSequence;
		public int[] FixedControlDieSequence;
		public int[] FixedSwingDieSequence;
	}
}
