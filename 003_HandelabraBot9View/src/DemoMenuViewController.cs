/*
 * A menu component whose Start hands its prefab set to CardViewFactory, deletes all saved
 * PlayerPrefs, reapplies the music and effects volumes from prefs, and starts the main menu music.
 * Its public click handlers do one of two things. The custom-game handler pushes the "NewGame"
 * view controller. The demo and tutorial handlers build a fresh NewGameDataContainer for the
 * chosen team role and then push "Loading".
 */
using UnityEngine;

using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class DemoMenuViewController : MonoBehaviour
    {
        public CardViewPrefabs CardViewPrefabs;

        public DemoMenuViewController()
        {
        }
        void Start()
        {
            // The factory holds the prefabs statically, so later card views built anywhere use the
            // set assigned on this component.
            CardViewFactory.CardViewPrefabs = CardViewPrefabs;

            // Every saved preference is deleted, and the deletion is saved, before the volume
            // helpers below read prefs, so they see the emptied store.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();

            AudioHelper.UpdateMusicVolumeFromPrefs();
            AudioHelper.UpdateEffectsVolumeFromPrefs();

            MusicHelper.EnsureMainMenuMusicIsPlaying(true);

        }

        void Update()
        {

        }

        public void DemoPitcherClicked()
        {
            StartDemo(TeamRole.Pitching);
        }

        public void DemoBatterClicked()
        {
            StartDemo(TeamRole.Batting);
        }

        public void CustomGameClicked()
        {
            MenuController.PushViewController("NewGame");
        }

        private void StartDemo(TeamRole demoMode)
        {
            // The container is created and configured before "Loading" is pushed, so it is already
            // set up when that view controller is pushed.
            NewGameDataContainer container = NewGameDataContainer.CreateInstance(true);

            container.ConfigureForDemo(demoMode);

            MenuController.PushViewController("Loading");
        }

        public void TutorialPitcherClicked()
        {
            StartTutorial(TeamRole.Pitching);
        }

        public void TutorialBatterClicked()
        {
            StartTutorial(TeamRole.Batting);
        }

        private void StartTutorial(TeamRole tutorialMode)
        {
            NewGameDataContainer container = NewGameDataContainer.CreateInstance(true);

            // The tutorial takes the role plus two further arguments, both passed as null here,
            // while the demo setup takes only the role.
            container.ConfigureForTutorial(tutorialMode, null, null);

            MenuController.PushViewController("Loading");
        }
    }
}
