/*
 * Handles the in-game menu's quit, help and options buttons. Quitting in a multiplayer room opens
 * a forfeit popup; otherwise it logs analytics and returns to the root screen through
 * MenuController. Help opens the Help screen with a context and topic picked from the current game
 * state, so the page matches the stage of play.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public class MenuPanel : MonoBehaviour
    {
        public GameViewController GameViewController;
        public ForfeitPopup ForfeitPopup;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void QuitClicked()
        {
            // In a room the quit is handed to ForfeitPopup, and none of the analytics or
            // navigation below runs from here.
            if (MultiplayerManager.IsInRoom)
            {
                ForfeitPopup.gameObject.SetActive(true);
            }
            else
            {
                // A tutorial quit is also logged as a skip, with the tutorial mode and the game,
                // before the general Quit event.
                if (GameViewController.IsTutorial)
                {
                    AnalyticsHelper.LogTutorialSkip(GameViewController.TutorialPanel.TutorialManager.TutorialMode, GameViewController.GameController.Game);
                }

                AnalyticsHelper.LogEvent("Quit", true, true);
                MenuController.PopToRootViewController();
            }
        }

        public void HelpClicked()
        {
            // Go to the help screen and present the appropriate help based on the current game stage
            string context = null;
            string topic = null;

            // Several states share a topic, e.g. ModifyPitchRoll and ModifySwingRoll both open
            // "modifiers"; every listed state uses the "gameplay" context.
            switch (GameViewController.GameController.Game.State.StateType)
            {
                case Engine.Model.StateType.ComparePitchTokens:
                case Engine.Model.StateType.PrepareToBat:
                case Engine.Model.StateType.ChoosePitchTokens:
                case Engine.Model.StateType.BatterSwitch:
                    context = "gameplay";
                    topic = "staredown";
                    break;
                case Engine.Model.StateType.UpdateFatigue:
                    context = "gameplay";
                    topic = "staredown-fatigue";
                    break;
                case Engine.Model.StateType.PitcherRolls:
                    context = "gameplay";
                    topic = "pitch";
                    break;
                case Engine.Model.StateType.ModifyPitchRoll:
                case Engine.Model.StateType.ModifySwingRoll:
                    context = "gameplay";
                    topic = "modifiers";
                    break;
                case Engine.Model.StateType.BatterRolls:
                    context = "gameplay";
                    topic = "swing";
                    break;
                case Engine.Model.StateType.ThrowPitch:
                    context = "gameplay";
                    topic = "swing-outcomes";
                    break;
                case Engine.Model.StateType.RunRolls:
                case Engine.Model.StateType.EvaluateRunRolls:
                    context = "gameplay";
                    topic = "run-realtime";
                    break;
                case Engine.Model.StateType.RerollCrushRoll:
                case Engine.Model.StateType.CrushRoll:
                case Engine.Model.StateType.EvaluateCrushRoll:
                    context = "gameplay";
                    topic = "run-crush";
                    break;
                case Engine.Model.StateType.UnopposedRunRoll:
                    context = "gameplay";
                    topic = "run-unopposed";
                    break;
                case Engine.Model.StateType.PitcherRelief:
                    context = "gameplay";
                    topic = "cleanup";
                    break;
                // An unlisted state only logs a warning; context and topic stay null and the Help
                // screen is still presented.
                default:
                    Debug.LogWarning("No help context specified for state: " + GameViewController.GameController.Game.State.StateType);
                    break;
            }

            MenuController.PresentModalViewController("Help", null, context, topic);
        }

        public void OptionsClicked()
        {
            // Options opens with no context or topic.
            MenuController.PresentModalViewController("Options");
        }
    }
}
