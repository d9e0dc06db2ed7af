/*
 * Keeps the local player's Elo-style rating in PlayerPrefsX, starting at 1500, and updates it
 * after ranked games with a K factor of 20. It also holds the window constants that
 * MultiplayerManager uses to widen ranked matchmaking.
 */
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

namespace Handelabra.Bot9.View
{
    public class RankingHelper
    {
        #region Ranking
        public const float RankWindowSize = 100f;
        public const float RankWindowIncreaseFactor = 2f;
        /// <summary>
        /// Window sizes 100 through 3200 are tried by doubling; 6400 goes past this limit and ends
        /// the search.
        /// </summary>
        public const float RankWindowSizeLimit = 3201f; // beyond which, we give up

        const float K = 20f;
        const float DefaultScore = 1500f;

        public static float CurrentScore
        {
            get { return RankingHelper.GetScore(); }
            set { RankingHelper.SetScore(value); }
        }

        public static void UpdateScore(float myScore, float theirScore, bool won)
        {
            float score = RankingHelper.CalculateNewScore(myScore, theirScore, won);
            Debug.LogFormat("UpdateScore: mine = {0}, theirs = {1}, won = {2}, my new score = {3}", myScore, theirScore, won, score);
            RankingHelper.SetScore(score);
        }

        /// <summary>
        /// Changes the rating only inside a room whose "ir" property is true and that has an
        /// opponent; the opponent's "rnk" reads as 0 when missing or not a float.
        /// </summary>
        public static void UpdateScoreFromCurrentGame(bool won)
        {
            if (MultiplayerManager.IsInRoom && MultiplayerManager.GetRoomProperty<bool>("ir"))
            {
                Player opponent = MultiplayerManager.OpponentPlayer;
                if (opponent != null)
                {
                    float theirScore = opponent.GetCustomProperty<float>("rnk");
                    float myScore = RankingHelper.CurrentScore;

                    RankingHelper.UpdateScore(myScore, theirScore, won);
                }
            }
        }

        /// <summary>
        /// Expected result Ea = Qa / (Qa + Qb). Example: 1500 against 1500 gives Ea 0.5, so a win
        /// gives 1500 + 20 × 0.5 = 1510 and a loss gives 1490.
        /// </summary>
        public static float CalculateNewScore(float myScore, float theirScore, bool won)
        {
            float Qa = Mathf.Pow(10, (myScore / 400f));
            float Qb = Mathf.Pow(10, (theirScore / 400f));
            float Ea = Qa / (Qa + Qb);
            float Sa = won ? 1f : 0f;
            float score = myScore + K * (Sa - Ea);
            return score;
        }

        private static float GetScore()
        {
            // Returns 1500 when no score has been saved yet.
            return PlayerPrefsX.GetFloat("CurrentScore", DefaultScore);
        }

        private static void SetScore(float score)
        {
            // Saves at once so a new rating survives an unexpected exit.
            PlayerPrefsX.SetFloat("CurrentScore", score);
            PlayerPrefsX.Save();
        }

        #endregion

        // No score for Casual mode!
    }
}
