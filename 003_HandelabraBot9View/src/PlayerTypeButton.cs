/*
 * Shows and cycles who controls one team on the setup screen. The label is rebuilt every frame
 * from the shared NewGameDataContainer, or from the room's team nicknames in multiplayer, so it
 * follows changes made elsewhere. Offline, clicking rotates the team through local and AI types.
 * In a room, clicking swaps Local and Remote, and the room master also gives the other team the
 * old type and publishes both players' team types.
 */
using Handelabra.Bot9.Engine.Model;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class PlayerTypeButton : MonoBehaviour
    {
        public Text ButtonLabel;
        public TeamType TeamType;
        public UnityEngine.UI.Button Button;

        PlayerType PlayerType
        {
            get
            {
                // Read straight from the shared data container, so this button stores no player
                // type of its own.
                return NewGameDataContainer.Instance.GetTeamSetup(TeamType).PlayerType;
            }
        }

        // Use this for initialization
        void Start()
        {
            this.UpdateLabel();
        }

        // Update is called once per frame
        void Update()
        {
            this.UpdateLabel();
        }

        public void UpdateLabel()
        {
            string label = "Unknown";

            if (MultiplayerManager.IsInRoom)
            {
                string homeTeamNickname = MultiplayerManager.HomeTeamNickname;
                string awayTeamNickname = MultiplayerManager.AwayTeamNickname;
                label = TeamType == TeamType.Home ? homeTeamNickname : awayTeamNickname;

                // When both players share a nickname, (me) or (them) tells the two labels apart.
                if (homeTeamNickname == awayTeamNickname)
                {
                    var type = PlayerType;
                    label += type == PlayerType.Local ? " (me)" : " (them)";
                }
            }
            else
            {
                if (NewGameDataContainer.Instance != null)
                {
                    var type = PlayerType;

                    // Offline, a type with no entry in PlayerTypeNames keeps the label "Unknown".
                    if (GameConstants.PlayerTypeNames.ContainsKey(type))
                    {
                        label = GameConstants.PlayerTypeNames[type];
                    }
                }
            }

            this.ButtonLabel.text = label;
        }

        public void Clicked()
        {
            var oldPlayerType = PlayerType;
            Debug.LogFormat("{0} player type button clicked, old player type was {1}", TeamType, oldPlayerType);

            PlayerType? newPlayerType = PlayerType.Local;
            if (MultiplayerManager.IsInRoom)
            {
                // Multiplayer are forced to be human/remote
                newPlayerType = oldPlayerType == PlayerType.Local ? PlayerType.Remote : PlayerType.Local;
            }
            else
            {
                // Offline cycle: Local, SimpleAI, ManagersChallengeAI, UpperDeckAI, then back to
                // Local; any other type restarts at Local.
                switch (oldPlayerType)
                {
                    case PlayerType.Local:
                        newPlayerType = PlayerType.SimpleAI;
                        break;
                    case PlayerType.SimpleAI:
                        newPlayerType = PlayerType.ManagersChallengeAI;
                        break;
                    case PlayerType.ManagersChallengeAI:
                        newPlayerType = PlayerType.UpperDeckAI;
                        break;
                    case PlayerType.UpperDeckAI:
                        newPlayerType = PlayerType.Local;
                        break;
                    default:
                        newPlayerType = PlayerType.Local;
                        break;
                }
            }

            Debug.LogFormat("Setting {0} team to {1}", TeamType, newPlayerType);

            NewGameDataContainer.Instance.GetTeamSetup(TeamType).PlayerType = newPlayerType.Value;

            // Only the room master touches the opposing team and the player properties; anyone
            // else changes just this team locally.
            if (MultiplayerManager.IsInRoom && MultiplayerManager.IsRoomMaster)
            {
                Debug.LogFormat("Setting the opponent team to {0}", oldPlayerType);
                // Giving the other team the old type keeps one Local and one Remote team. If Home
                // was Local and Away Remote, clicking Home makes Home Remote and Away Local, so
                // the master now plays Away.
                NewGameDataContainer.Instance.GetOppositeTeamSetup(TeamType).PlayerType = oldPlayerType;

                TeamType myTeamType;
                TeamType opposingTeamType;

                // Set the my/opposing team type for players so we know
                if (newPlayerType == PlayerType.Local)
                {
                    myTeamType = TeamType;
                    opposingTeamType = TeamType == TeamType.Home ? TeamType.Away : TeamType.Home;
                }
                else
                {
                    opposingTeamType = TeamType;
                    myTeamType = TeamType == TeamType.Home ? TeamType.Away : TeamType.Home;
                }

                Debug.LogFormat("Setting my team type player property to {0}", myTeamType);
                // Both players' team-type properties are written here; the other device reads them
                // when its properties-changed handler assigns Local and Remote.
                MultiplayerManager.LocalPlayer.SetTeamType(myTeamType);

                var opponentPlayer = MultiplayerManager.OpponentPlayer;
                if (opponentPlayer != null)
                {
                    Debug.LogFormat("Setting opponent team type player property to {0}", opposingTeamType);
                    opponentPlayer.SetTeamType(opposingTeamType);
                }
            }
        }
    }
}
