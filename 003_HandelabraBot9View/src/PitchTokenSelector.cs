/*
 * Shows a two-by-two grid of buttons (high or low, left or right) for choosing a pitch token pair,
 * plus an optional blind button that picks a pair at random. ConfigureWithActivation must run
 * before any press. It works out whether the screen's right side means inside from the batter's
 * handedness and the team role, labels the side images, and enables only the pairs the activation
 * allows. It also marks the ace pitch cell and stores a completion handler. A press maps back to a
 * Direction and Location and calls that handler once, then clears it. After the reveal, the two
 * GetWinning methods use the same right-is-inside mapping to return the image for the winner's
 * choice.
 */
using System;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using DG.Tweening;
using Handelabra.Bot9.View;

namespace Handelabra.Bot9.View
{
    public class PitchTokenSelector : MonoBehaviour
    {
        public Button HighLeftButton;
        public Button HighRightButton;
        public Button LowLeftButton;
        public Button LowRightButton;
        public Button BlindButton;
        public Image HighImage;
        public Image LowImage;
        public Image LeftImage;
        public Image RightImage;
        public Image AceHighRight;
        public Image AceHighLeft;
        public Image AceLowRight;
        public Image AceLowLeft;
        public Sprite InsideSprite;
        public Sprite AwaySprite;
        public Image HighlightImage;

        public float HighlightMaxAlpha = 1;
        public float HighlightFadeDuration = 1f;
        public float ButtonAlpha = 0.8f;

        private bool _rightIsInside = false;
        private Handedness _handedness;
        private TeamRole _role;
        private Action<Direction, Location> _completionHandler;

        void Start()
        {
            // SetLoops(-1) repeats the fade forever, and Yoyo makes it swing back and forth
            // between the starting alpha and HighlightMaxAlpha. The tween keeps running even while
            // ConfigureWithActivation has the highlight object hidden.
            HighlightImage.DOFade(HighlightMaxAlpha, HighlightFadeDuration).SetLoops(-1, LoopType.Yoyo);
        }

        public void ConfigureWithActivation(PitchTokensActivation pta, Action<Direction, Location> completionHandler)
        {
            // configure sprites
            if (pta.GameController.Game.ActiveBatter.ActiveHandedness.HasValue)
            {
                _handedness = pta.GameController.Game.ActiveBatter.ActiveHandedness.Value;
            }
            else
            {
                Debug.LogWarningFormat("Batter does not have an active handedness! {0}", pta.GameController.Game.ActiveBatter);
                // Falls back to right-handed, so a batter with no handedness gets the right-handed
                // side mapping.
                _handedness = Handedness.Right;
            }
            _role = pta.PitchTokens.Team.TeamRole;
            // Right is inside only for the pitching team facing a right-handed batter, or for the
            // batting team facing a left-handed one. For example, the batting team facing a
            // right-handed batter gets false, so the left image shows InsideSprite.
            _rightIsInside = (_role == TeamRole.Pitching && (_handedness == Handedness.Right)) || (_role == TeamRole.Batting && (_handedness == Handedness.Left));
            RightImage.sprite = _rightIsInside ? InsideSprite : AwaySprite;
            LeftImage.sprite = _rightIsInside ? AwaySprite : InsideSprite;

            // Each button's direction is derived from its side and _rightIsInside. ButtonPressed
            // reverses this mapping at the direction step, so the two must be changed together.
            UpdateButtonState(HighLeftButton, pta, _rightIsInside ? Direction.Away : Direction.Inside, Location.High);
            UpdateButtonState(HighRightButton, pta, _rightIsInside ? Direction.Inside : Direction.Away, Location.High);
            UpdateButtonState(LowLeftButton, pta, _rightIsInside ? Direction.Away : Direction.Inside, Location.Low);
            UpdateButtonState(LowRightButton, pta, _rightIsInside ? Direction.Inside : Direction.Away, Location.Low);
            
            // The blind button is shown only when the activation requires a blind pick; otherwise
            // it is hidden.
            BlindButton.gameObject.SetActive(pta.MustSelectBlindly);
            BlindButton.SetDynamicColors(GameConstants.WhiteColor, null, 0.5f, 0.97f);
            this.HighlightImage.gameObject.SetActive(false);
            // The handler is stored last and is consumed by the first press, either a grid button
            // or the blind button.
            _completionHandler = completionHandler;
        }

        /// <summary>
        /// Gives one grid cell its colour and interactivity, and triggers the ace marker if this
        /// cell is the active pitcher's ace pitch.
        /// </summary>
        private void UpdateButtonState(Button button, PitchTokensActivation pta, Direction direction, Location location)
        {
            PitcherCard ap = pta.GameController.Game.ActivePitcher;
            Color buttonColor = GameConstants.PeachColor;
            if (ap.AcePitchDirection == direction && ap.AcePitchLocation == location)
            {
                HighlightAce(location, direction);
            }
            buttonColor.a = ButtonAlpha;
            // A cell can be pressed only if the activation offers this exact location and
            // direction pair.
            button.interactable = pta.HasPitchTokenPairChoice(location, direction);
            button.enabled = false;
            button.SetDynamicColors(buttonColor, null, 0.5f, 0.97f);
            button.enabled = true;
        }

        /// <summary>
        /// Any button other than the first three falls through to low-right.
        /// </summary>
        public void ButtonPressed(Button button)
        {
            Location location;
            bool isRightSide;

            if (button == HighLeftButton)
            {
                location = Location.High;
                isRightSide = false;
            }
            else if (button == HighRightButton)
            {
                location = Location.High;
                isRightSide = true;
            }
            else if (button == LowLeftButton)
            {
                location = Location.Low;
                isRightSide = false;
            }
            else
            {
                location = Location.Low;
                isRightSide = true;
            }

            // A button is inside when its side matches the inside side. For example, HighLeft with
            // _rightIsInside false gives false == false, so the result is Inside, High.
            Direction direction = (isRightSide == _rightIsInside) ? Direction.Inside : Direction.Away;

            // Calling the handler once and then nulling it means repeated or late presses do
            // nothing until the next ConfigureWithActivation.
            if (_completionHandler != null)
            {
                _completionHandler(direction, location);
                _completionHandler = null;
            }
        }

        public void BlindButtonPressed()
        {
            // Random.value lies in [0, 1], and each quarter of that range maps to one pair. For
            // example, r = 0.6 gives Low, Inside; r = 1.0 falls to Low, Away.
            float r = UnityEngine.Random.value;
            Location location;
            Direction direction;
            if (r < 0.25f)
            {
                location = Location.High;
                direction = Direction.Inside;
            }
            else if (r < 0.5f)
            {
                location = Location.High;
                direction = Direction.Away;
            }
            else if (r < 0.75f)
            {
                location = Location.Low;
                direction = Direction.Inside;
            }
            else
            {
                location = Location.Low;
                direction = Direction.Away;
            }

            Debug.LogFormat("Blind selection: {0} {1}", direction, location);

            if (_completionHandler != null)
            {
                _completionHandler(direction, location);
                _completionHandler = null;
            }
        }

        /// <summary>
        /// Uses the direction winner's own tokens. Direction.Value throws if that token has no
        /// direction, so the winner's token must have one set.
        /// </summary>
        public Image GetWinningDirectionImage(RevealPitchTokensAction rpta)
        {
            Direction winningDirection;
            if (rpta.DirectionWinner.IsPitcher)
            {
                winningDirection = rpta.PitcherPitchTokens.Direction.Value;
                Debug.Log("The pitcher won and the winning direction is " + winningDirection);
            }
            else
            {
                winningDirection = rpta.BatterPitchTokens.Direction.Value;
                Debug.Log("The batter won and the winning direction is " + winningDirection);
            }

            if (winningDirection == Direction.Inside)
            {
                // Inside lands on whichever side ConfigureWithActivation marked with InsideSprite,
                // so the returned image matches what the player saw.
                return _rightIsInside ? RightImage: LeftImage;
            }
            else
            {
                return _rightIsInside ? LeftImage : RightImage;
            }
        }

        /// <summary>
        /// High and low do not depend on handedness, so this needs no side mapping. Location.Value
        /// must be set on the winner's token.
        /// </summary>
        public Image GetWinningLocationImage(RevealPitchTokensAction rpta)
        {
            Location winningLocation;
            if (rpta.LocationWinner.IsPitcher)
            {
                winningLocation = rpta.PitcherPitchTokens.Location.Value;
                Debug.Log("The pitcher won and the winning location is " + winningLocation);
            }
            else
            {
                winningLocation = rpta.BatterPitchTokens.Location.Value;
                Debug.Log("The batter won and the winning location is " + winningLocation);
            }

            if (winningLocation == Location.High)
            {
                return HighImage;
            }
            else
            {
                return LowImage;
            }
        }

        /// <summary>
        /// For each of the four location and direction pairs, turns on exactly one ace image and
        /// turns off the other three. The side is chosen with the same rule as the grid buttons:
        /// Away is left when _rightIsInside, and right otherwise.
        /// </summary>
        private void HighlightAce(Location loc, Direction dir)
        {
            // High location
            if (loc == Location.High && dir == Direction.Away)
            {
                if (_rightIsInside)
                {
                    AceHighLeft.gameObject.SetActive(true);
                    AceHighRight.gameObject.SetActive(false);
                    AceLowLeft.gameObject.SetActive(false);
                    AceLowRight.gameObject.SetActive(false);
                }
                else
                {
                    AceHighLeft.gameObject.SetActive(false);
                    AceHighRight.gameObject.SetActive(true);
                    AceLowLeft.gameObject.SetActive(false);
                    AceLowRight.gameObject.SetActive(false);
                }
            }
            else if (loc == Location.High && dir == Direction.Inside)
            {
                if (_rightIsInside)
                {
                    AceHighLeft.gameObject.SetActive(false);
                    AceHighRight.gameObject.SetActive(true);
                    AceLowLeft.gameObject.SetActive(false);
                    AceLowRight.gameObject.SetActive(false);
                }
                else
                {
                    AceHighLeft.gameObject.SetActive(true);
                    AceHighRight.gameObject.SetActive(false);
                    AceLowLeft.gameObject.SetActive(false);
                    AceLowRight.gameObject.SetActive(false);
                }
            }
            // Low location
            else if (loc == Location.Low && dir == Direction.Away)
            {
                if (_rightIsInside)
                {
                    AceHighLeft.gameObject.SetActive(false);
                    AceHighRight.gameObject.SetActive(false);
                    AceLowLeft.gameObject.SetActive(true);
                    AceLowRight.gameObject.SetActive(false);
                }
                else
                {
                    AceHighLeft.gameObject.SetActive(false);
                    AceHighRight.gameObject.SetActive(false);
                    AceLowLeft.gameObject.SetActive(false);
                    AceLowRight.gameObject.SetActive(true);
                }
            }
            else if (loc == Location.Low && dir == Direction.Inside)
            {
                if (_rightIsInside)
                {
                    AceHighLeft.gameObject.SetActive(false);
                    AceHighRight.gameObject.SetActive(false);
                    AceLowLeft.gameObject.SetActive(false);
                    AceLowRight.gameObject.SetActive(true);
                }
                else
                {
                    AceHighLeft.gameObject.SetActive(false);
                    AceHighRight.gameObject.SetActive(false);
                    AceLowLeft.gameObject.SetActive(true);
                    AceLowRight.gameObject.SetActive(false);
                }
            }
        }
    }
}
