/*
 * Shows one side of a dice contest, chosen by Role: the text stating the winning roll, that side's
 * win button, and a blocker with a label when the side belongs to the remote player.
 * ConfigureForRunRolls and ConfigureForBasePathVariant lay the panel out for the two contest
 * modes, and DisplayMultiplayerResolution covers it while a multiplayer result is pending. Both
 * configure methods place the rule box relative to the position recorded in Awake, so repeated
 * calls never stack the offset.
 */
using UnityEngine;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using TMPro;

namespace Handelabra.Bot9.View
{
    public class RunRollsPlayerPanel : MonoBehaviour
    {
        // Config
        public TeamRole Role;
        /// <summary>
        /// Upward shift of the rule box, in local units, for the base-path variant.
        /// </summary>
        public float BasePathBoxOffset = 200f;

        // Reference
        public Button WinButton;
        public TextMeshProUGUI RequiredRollsLabel;
        public RectTransform RequiredRollsBox;
        public Image MultiplayerBlocker;
        public TextMeshProUGUI MultiplayerLabel;

        // Runtime
        Vector3 _originalRequiredRollsPosition;

        void Awake()
        {
            _originalRequiredRollsPosition = RequiredRollsBox.localPosition;
        }

        void Start()
        {
        }

        void Update()
        {
        }

        public void ConfigureForRunRolls(RunRollsActivation rra)
        {

            Team team = rra.GameController.Game.GetTeam(Role);
            WinButton.gameObject.SetActive(true);
            // The button is visible for every side, but only the local player's button can be
            // pressed.
            WinButton.interactable = team.IsLocalPlayer;
            UpdateRequiredRollsLabel(rra.GameController);

            RequiredRollsBox.localPosition = _originalRequiredRollsPosition;
            // The blocker and its label cover the side only while it is played remotely.
            MultiplayerBlocker.enabled = team.IsRemotePlayer;
            MultiplayerLabel.gameObject.SetActive(team.IsRemotePlayer);
        }

        public void ConfigureForBasePathVariant(RollDiceActivation rda)
        {
            WinButton.gameObject.SetActive(false);

            RequiredRollsBox.localPosition = _originalRequiredRollsPosition + (Vector3.up * BasePathBoxOffset);
            UpdateRequiredRollsLabel(rda.GameController);

            MultiplayerBlocker.enabled = false;
            MultiplayerLabel.gameObject.SetActive(false);
        }

        public void DisplayMultiplayerResolution(string text)
        {
            // Covers the side and disables its button, so no further win can be claimed while the
            // result is pending.
            MultiplayerBlocker.enabled = true;
            MultiplayerLabel.gameObject.SetActive(true);
            MultiplayerLabel.text = text;
            WinButton.interactable = false;
        }

        private void UpdateRequiredRollsLabel(GameController gc)
        {
            if (Role == TeamRole.Batting)
            { 
                RequiredRollsLabel.text = string.Format("Runner is safe on a roll of {0}...", GetWinningRollsText(gc.GetContactMinimumSafeRoll()));
            }
            else // pitcher
            { 
                RequiredRollsLabel.text = string.Format("Runner is out on a roll of {0}...", GetWinningRollsText(gc.GetContactMinimumOutRoll()));
            }
        }

        /// <summary>
        /// Turns a minimum winning roll into text. Any value outside 2 to 6, including 1, reads as
        /// "anything". Example: 4 gives "4, 5, or 6".
        /// </summary>
        private string GetWinningRollsText(int minRoll)
        {
            string result = "anything";
            switch (minRoll)
            {
                case 6:
                    result = "only 6";
                    break;
                case 5:
                    result = "5 or 6";
                    break;
                case 4:
                    result = "4, 5, or 6";
                    break;
                case 3:
                    result = "3 or higher";
                    break;
                case 2:
                    result = "2 or higher";
                    break;
            }
            return result;
        }
    }
}
