/*
 * Plays the reveal of the pitcher's and batter's pitch tokens, a direction token and a location
 * token for each. ConfigureWithAction picks each sprite from the token values and hides and resets
 * every token image and both labels. AnimateAction then runs as a coroutine. It shows the
 * pitcher's tokens and then the batter's, fades the losing token of each category along with both
 * labels, and flies each winning token to the winner's summary panel. Finally it refreshes both
 * players' abilities and calls the callback. The animation depends on that reset, because it moves
 * images from wherever they stand and only ever fades them out.
 */
using System;
using System.Collections;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public class StaredownResultPanel : MonoBehaviour
    {
        // Config
        public string SpritePrefix = "PitchToken";

        // Reference
        public ActivePlayersPanel ActivePlayersPanel;
        public TextMeshProUGUI PitcherLabel;
        public TextMeshProUGUI BatterLabel;
        public Image PitcherDirectionImage;
        public Image PitcherLocationImage;
        public Image BatterDirectionImage;
        public Image BatterLocationImage;
        public Image[] TokenImages;
        public SpriteLibrary PitchTokenSpriteLibrary;
        /// <summary>
        /// How far each token slides from its start: x is horizontal, y vertical.
        /// </summary>
        public Vector2 DirectionTokenOffset;
        public Vector2 LocationTokenOffset;

        void Start()
        {
        }

        void Update()
        {
        }

        public void ConfigureWithAction(RevealPitchTokensAction rpta)
        {
            PitcherDirectionImage.sprite = PitchTokenSpriteLibrary.sprites[SpritePrefix + rpta.PitcherPitchTokens.Direction.ToString()];
            PitcherLocationImage.sprite = PitchTokenSpriteLibrary.sprites[SpritePrefix + rpta.PitcherPitchTokens.Location.ToString()];
            BatterDirectionImage.sprite = PitchTokenSpriteLibrary.sprites[SpritePrefix + rpta.BatterPitchTokens.Direction.ToString()];
            BatterLocationImage.sprite = PitchTokenSpriteLibrary.sprites[SpritePrefix + rpta.BatterPitchTokens.Location.ToString()];
            // Undoes the previous reveal's fades, hiding and movement, so every token image starts
            // opaque, hidden and at the origin.
            foreach (Image image in TokenImages)
            {
                image.color = Color.white;
                image.gameObject.SetActive(false);
                image.transform.localPosition = Vector3.zero;
            }
            PitcherLabel.gameObject.SetActive(false);
            PitcherLabel.alpha = 1f;
            BatterLabel.gameObject.SetActive(false);
            BatterLabel.alpha = 1f;
        }

        /// <summary>
        /// Slides the image from its current local position: by y up for High and down otherwise,
        /// and by x left for Inside and right otherwise. Example: an offset of (20, 30) with High
        /// and Inside moves the image 20 left and 30 up.
        /// </summary>
        private void MoveImage(Image image, Direction dir, Location loc, Vector2 tokenOffset, float duration)
        {
            // Adjust location for horizontal & vertical offsets
            Vector3 adjustment = image.transform.localPosition;
            adjustment += tokenOffset.y * ((loc == Location.High) ? Vector3.up : Vector3.down);
            adjustment += tokenOffset.x * ((dir == Direction.Inside) ? Vector3.left : Vector3.right);

            image.transform.DOLocalMove(adjustment, duration);
        }

        public IEnumerator AnimateAction(RevealPitchTokensAction rpta, Action callback)
        {
            GameBackgroundBase bg = GameBackgroundBase.Instance;

            // Prepare the offsets - invert if batter is a lefty
            Vector2 dirOffset = DirectionTokenOffset;
            Vector2 locOffset = LocationTokenOffset;
            // Negating x swaps which side Inside moves toward, mirroring the layout for a
            // left-handed batter.
            if (rpta.GameController.ActiveBatterCardController.BatterCard.ActiveHandedness == Handedness.Left)
            {
                dirOffset.x *= -1;
                locOffset.x *= -1;
            }

            float moveDuration = GameConstants.StaredownResultShowTokensDuration;
            float waitDuration = GameConstants.StaredownResultWaitDuration;

            yield return new WaitForSeconds(waitDuration);

            PitcherLabel.gameObject.SetActive(true);
            PitcherDirectionImage.gameObject.SetActive(true);
            PitcherLocationImage.gameObject.SetActive(true);
            // Both of a side's tokens move by that side's own direction and location, but with
            // different offsets, so they end up apart.
            MoveImage(PitcherLocationImage, rpta.PitcherPitchTokens.Direction.Value, rpta.PitcherPitchTokens.Location.Value, locOffset, moveDuration);
            MoveImage(PitcherDirectionImage, rpta.PitcherPitchTokens.Direction.Value, rpta.PitcherPitchTokens.Location.Value, dirOffset, moveDuration);

            // Waits for the slide to finish, then pauses before the batter's turn.
            yield return new WaitForSeconds(moveDuration);
            yield return new WaitForSeconds(waitDuration);

            BatterLabel.gameObject.SetActive(true);
            BatterDirectionImage.gameObject.SetActive(true);
            BatterLocationImage.gameObject.SetActive(true);
            MoveImage(BatterLocationImage, rpta.BatterPitchTokens.Direction.Value, rpta.BatterPitchTokens.Location.Value, locOffset, moveDuration);
            MoveImage(BatterDirectionImage, rpta.BatterPitchTokens.Direction.Value, rpta.BatterPitchTokens.Location.Value, dirOffset, moveDuration);

            yield return new WaitForSeconds(moveDuration);
            yield return new WaitForSeconds(waitDuration);

            float fadeOutDuration = GameConstants.StaredownResultLoserFadeDuration;

            // Each category is settled on its own. When the pitcher wins it, the batter's token
            // fades, and the reverse.
            Image directionLoserImage = rpta.DirectionWinner.IsPitcher ? BatterDirectionImage : PitcherDirectionImage;
            Image locationLoserImage = rpta.LocationWinner.IsPitcher ? BatterLocationImage : PitcherLocationImage;
            directionLoserImage.DOFade(0, fadeOutDuration);
            locationLoserImage.DOFade(0, fadeOutDuration);
            PitcherLabel.DOFade(0, fadeOutDuration);
            BatterLabel.DOFade(0, fadeOutDuration);

            yield return new WaitForSeconds(fadeOutDuration);

            float moveToWinnerDuration = GameConstants.StaredownResultWinnerMoveDuration;

            // World positions, because DOMove moves in world space rather than local space.
            Vector3 batterTarget = ActivePlayersPanel.BatterSummaryPanel.transform.position;
            Vector3 pitcherTarget = ActivePlayersPanel.PitcherSummaryPanel.transform.position;
            if (rpta.DirectionWinner.IsBatter)
            {
                BatterDirectionImage.transform.DOMove(batterTarget, moveToWinnerDuration);
            }
            else
            {
                PitcherDirectionImage.transform.DOMove(pitcherTarget, moveToWinnerDuration);
            }
            if (rpta.LocationWinner.IsBatter)
            {
                BatterLocationImage.transform.DOMove(batterTarget, moveToWinnerDuration);
            }
            else
            {
                PitcherLocationImage.transform.DOMove(pitcherTarget, moveToWinnerDuration);
            }

            // Halfway through the flight every token image starts fading over the remaining half,
            // so the tokens vanish as they arrive.
            yield return new WaitForSeconds(moveToWinnerDuration * 0.5f);

            foreach (Image image in TokenImages)
            {
                image.DOFade(0, moveToWinnerDuration * 0.5f);
            }

            // Abilities are refreshed only after the tokens reach the summary panels.
            this.ActivePlayersPanel.UpdatePitcherAbilities(rpta.GameController.ActivePitcherCardController, true, true);
            this.ActivePlayersPanel.UpdateBatterAbilities(rpta.GameController.ActiveBatterCardController, true, true);
            yield return new WaitForSeconds(waitDuration);

            callback();
        }
    }
}
