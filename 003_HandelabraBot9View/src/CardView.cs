/*
 * Fills a card's UI from a card definition, found by identifier, by type plus identifier, or
 * through a live CardController. Every public Configure overload ends in the private
 * Configure(CardDefinition), which sets the title, team, position or subtitle, player image, team
 * colors, logo, number and fun fact. The CardController overload also fills the AbilitiesPanel,
 * forces its layout and hides the bottom stars when the panel reaches down over them. IsFrontSide
 * must be set before configuring, since it picks the position label format. Optional view
 * references are skipped when null; TitleLabel, PositionLabel and PlayerImage are used unchecked.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
	public class CardView : MonoBehaviour
	{
		[Header("Configuration")]
		public SpriteLibrary PlayerSpriteLibrary;
        /// <summary>
        /// Used in place of PlayerSpriteLibrary when a Configure call passes useSmallSprites.
        /// </summary>
        public SpriteLibrary SmallPlayerSpriteLibrary;
		public ColorLibrary TeamColorLibrary;
		public SpriteLibrary TeamLogoSpriteLibrary;

        public Sprite FunFactPitcherSprite;
        public Sprite FunFactBatterSprite;

        [Header("Views")]
		public Graphic[] TeamColoredGraphics;
		public Image PlayerImage;
		public TextMeshProUGUI TitleLabel;
		public TextMeshProUGUI PositionLabel;
        public Image RookieImage;
		public TextMeshProUGUI TeamNameLabel;
		public Image TeamLogoImage;
		public TextMeshProUGUI CardNumberLabel;
        public Image CardNumberImage;
        public AbilitiesPanel AbilitiesPanel;
        public TextMeshProUGUI FunFactLabel;
        public Image FunFactImage;
        public TextMeshProUGUI TriviaAnswerLabel;
        public Image BottomStarsImage;

        [Header("State")]
        public bool IsFrontSide;
        /// <summary>
        /// Set before the lookup, so it keeps the requested type even when no definition is found.
        /// </summary>
        public CardType CardType { get; private set; }

		/// <summary>
		/// Returns true only when a definition with a title is found and applied; on false no view
		/// is changed.
		/// </summary>
		public bool Configure(CardType type, string identifier, bool useSmallSprites=false) {
            this.CardType = type;

            CardDefinition definition = null;
            // Any other card type leaves definition null, which returns false below.
            switch (type) {
                case CardType.Batter:
                    definition = DefinitionCache.GetBatterCardDefinition(identifier);
                    break;
                case CardType.Pitcher:
                    definition = DefinitionCache.GetPitcherCardDefinition(identifier);
                    break;
                case CardType.Support:
                    definition = DefinitionCache.GetSupportCardDefinition(identifier);
                    break;
            }

            // The null check covers types outside the switch, the Title check covers lookups that
            // found nothing.
            if (definition != null && definition.Title != null) {
                this.Configure(definition, useSmallSprites);
                return true;
            }

            return false;
		}

		/// <summary>
		/// Configures to headshot, star and team info
		/// </summary>
        public bool Configure(string identifier, bool useSmallSprites=false)
		{
			// Note: we can tell if a definition couldn't be found because it'll return
			// a valid-looking CardDefinition subclass, but with a null title.
			// So, we do a null-check on Title, after trying each type.

			// Try players first
			return Configure(CardType.Batter, identifier, useSmallSprites) || Configure(CardType.Pitcher, identifier, useSmallSprites) || 
                Configure(CardType.Support, identifier, useSmallSprites);
		}


        /// <summary>
        /// Configures main image/title based on CardController definition, everything else uses standard helper functions
        /// </summary>
        public bool Configure(CardController cardController, bool useSmallSprites=false)
        {
            // Unlike the identifier overloads, the definition is applied without a Title check, so
            // a card whose definition has no title throws here.
            Configure(cardController.Card.CardDefinition, useSmallSprites);
            if (AbilitiesPanel != null) {
                // Passing false forces a full rebuild of the ability boxes rather than pruning.
                AbilitiesPanel.ConfigureWithCard(cardController, false);

                if (BottomStarsImage != null) {
                    var starsRect = this.BottomStarsImage.rectTransform;
                    var panelRect = this.AbilitiesPanel.GetComponent<RectTransform>();
                    // Rebuilding the layout now makes the world corners below reflect the new
                    // boxes in this frame rather than the previous layout.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(panelRect);

                    // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so
                    // index 1 gives a top edge and index 0 a bottom edge.
                    var corners = new Vector3[4];
                    starsRect.GetWorldCorners(corners);
                    var starsTop = corners[1].y;
                    panelRect.GetWorldCorners(corners);
                    var panelBottom = corners[0].y;

                    // World y grows upward, so a panel bottom at -3 against a stars top at -2
                    // means they overlap and the stars are hidden; this code only ever hides them.
                    if (panelBottom < starsTop) {
                        BottomStarsImage.gameObject.SetActive(false);
                    }
                }
            }
            
            // Always returns true, as there is no failure path here.
            return true;
        }

        /// <summary>
        /// definition and its Title must be non-null, or ToUpperInvariant on the first line throws.
        /// </summary>
        void Configure(CardDefinition definition, bool useSmallSprites=false)
		{
			// Configure labels
			TitleLabel.text = definition.Title.ToUpperInvariant();

			if (TeamNameLabel != null) {
                string teamName = GameConstants.GetTeamName(definition.TeamIdentifier);
				TeamNameLabel.text = teamName.ToUpperInvariant();
			}

            if (definition is PlayerCardDefinition playerCardDefinition) {
                string positionName = GameConstants.GetPositionName(playerCardDefinition.Position, false);
				
				if (IsFrontSide) {
                    PositionLabel.text = positionName.ToUpperInvariant();
                } else {
                    // Stays null for a player definition that is neither pitcher nor batter.
                    string positionLabelText = null;

                    // Display batting handedness or pitching handedness / pitcher type
                    if (definition.CardType == CardType.Pitcher) {
					    PitcherCardDefinition pitcherCardDefinition = definition as PitcherCardDefinition;
                        // Produces text such as "position - handedness - pitcher type", each part
                        // as the definition's values render through ToString.
                        positionLabelText = string.Format("{0} - {1} - {2}", positionName, 
                                                          playerCardDefinition.Handedness,
                                                          pitcherCardDefinition.PitcherType);

                    } else if (definition.CardType == CardType.Batter) {
                        positionLabelText = string.Format("{0} - {1}", positionName,
                                                          playerCardDefinition.Handedness);
                    }

                    PositionLabel.text = positionLabelText;
                }

                if (RookieImage != null) {
                    RookieImage.gameObject.SetActive(playerCardDefinition.IsRookie);
                }
            } else if (definition is SupportCardDefinition supportCardDefinition) {
				var subtitle = supportCardDefinition.Subtitle;

				if (IsFrontSide) {
					// The back side keeps the subtitle's own casing.
					subtitle = subtitle.ToUpperInvariant();
				}

                PositionLabel.text = subtitle;
            }

            // Configure player image
            var playerSpriteLibrary = useSmallSprites ? this.SmallPlayerSpriteLibrary : this.PlayerSpriteLibrary;
            // A missing sprite logs a warning and clears the image, so a sprite from an earlier
            // configuration does not linger.
            if (playerSpriteLibrary != null && playerSpriteLibrary.sprites.ContainsKey(definition.Identifier)) {
                PlayerImage.sprite = playerSpriteLibrary.sprites[definition.Identifier];
            } else {
                Debug.LogWarning("Sprite not found for " + definition.Identifier, this);
                PlayerImage.sprite = null;
            }

            // Configure graphics colors
            if (this.TeamColorLibrary != null) {
                // A missing color leaves the graphics with whatever color they already had.
                if (this.TeamColorLibrary.colors.ContainsKey(definition.TeamIdentifier)) {
                    var teamColor = this.TeamColorLibrary.colors[definition.TeamIdentifier];
                    foreach (var graphic in this.TeamColoredGraphics) {
                        graphic.color = teamColor;
                    }
                } else {
                    Debug.LogWarning("Team color not found for " + definition.TeamIdentifier, this);
                }
            }

            // Display team logo
            if (TeamLogoSpriteLibrary != null && TeamLogoImage != null) {
                if (TeamLogoSpriteLibrary.sprites.ContainsKey(definition.TeamIdentifier)) {
                    TeamLogoImage.sprite = TeamLogoSpriteLibrary.sprites[definition.TeamIdentifier];
                } else {
                    Debug.LogWarning("Team logo sprite not found for " + definition.TeamIdentifier, this);
                    TeamLogoImage.sprite = null;
                }
            }

            // Display card number
            if (CardNumberLabel != null) {
                CardNumberLabel.text = definition.CardNumber;
            }

            // Display fun fact or trivia
            if (FunFactLabel != null)  {
                // A fun fact wins over trivia; with neither, the label keeps its previous text,
                // and the answer label is only ever switched on here.
                if (!string.IsNullOrEmpty(definition.FunFact)) {
                    FunFactLabel.text = string.Format("<b>FUN FACT:</b> {0}", definition.FunFact);
                } else if (!string.IsNullOrEmpty(definition.TriviaQuestion)) {
                    FunFactLabel.text = string.Format("<b>TRIVIA:</b> {0}", definition.TriviaQuestion);

                    if (TriviaAnswerLabel != null) {
                        TriviaAnswerLabel.gameObject.SetActive(true);
                        TriviaAnswerLabel.text = string.Format("<b>ANSWER:</b> {0}", definition.TriviaAnswer);
                    }
                }
            }

            // Fun fact card image
            if (FunFactImage != null) {
                // Support cards leave the fun fact image's sprite unchanged.
                if (definition.CardType == CardType.Batter) {
                    FunFactImage.sprite = FunFactBatterSprite;
                } else if (definition.CardType == CardType.Pitcher) {
                    FunFactImage.sprite = FunFactPitcherSprite;
                }
            }
			
        }
    }
}
