using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class ForfeitPopup : MonoBehaviour
    {
        public bool Forfeited { get; private set; }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ForfeitClicked()
        {
            // The forfeit counts as a loss for ranking. This is done before disconnecting and
            // leaving the game view.
            Forfeited = true;
            AnalyticsHelper.LogEvent("Forfeit", true, true);

            // Update ranking based on forfeit
            RankingHelper.UpdateScoreFromCurrentGame(false);

            // Disconnect from multiplayer
            MultiplayerManager.DisconnectAndDestroy();

            // Cleanup and go home
            if (NewGameDataContainer.Instance != null)
            {
                // Destroy is given the component, so its GameObject stays in place.
                Destroy(NewGameDataContainer.Instance);
            }
            MenuController.PopToRootViewController();
        }
    }
}
