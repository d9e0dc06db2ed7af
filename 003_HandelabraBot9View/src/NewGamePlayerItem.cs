/*
 * Drives one slot in the new-game lineup list. Until a card is assigned, the slot shows a tap hint
 * naming the card type to pick. Once Configure receives an identifier, it shows that card's title,
 * a position or subtitle line, and its headshot. The owner supplies the click handlers, and each
 * handler receives the item itself, so one callback can serve many slots and read CardType and
 * CardIdentifier off the item that was tapped.
 */
using System;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class NewGamePlayerItem : MonoBehaviour
    {
        public GameObject PlayerInfo;
        public GameObject SelectionHint;
        public Text SelectionHintLabel;

        [Space(10)]
        public Button Button;

        [Space(10)]
        public Image PlayerImage;
        public TMPro.TextMeshProUGUI TitleLabel;
        public Text PositionLabel;
        public Button RemoveCardButton;
        public SpriteLibrary HeadshotSpriteLibrary;

        [Space(10)]
        public string CardIdentifier;
        public CardType CardType;

        // Use this for initialization
        void Start()
        {
            // Starts in the empty state, with the hint visible and the card details hidden.
            this.SelectionHint.SetActive(true);
            this.PlayerInfo.SetActive(false);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void AddClickHandler(Action<NewGamePlayerItem> clickHandler)
        {
            // Each call adds another listener and earlier handlers stay attached, so calling this
            // twice makes one tap run both.
            this.Button.onClick.AddListener(() =>
            {
                clickHandler(this);
            });
        }

        public void AddRemoveCardClickHandler(Action<NewGamePlayerItem> clickHandler)
        {
            this.RemoveCardButton.onClick.AddListener(() =>
            {
                clickHandler(this);
            });
        }

        /// <summary>
        /// A null identifier returns the slot to its hint state, but the stored CardType still
        /// changes so the hint names the new type.
        /// </summary>
        public void Configure(CardType type, string identifier = null)
        {
            this.CardIdentifier = identifier;
            this.CardType = type;

            if (identifier != null)
            {
                this.SelectionHint.SetActive(false);
                this.PlayerInfo.SetActive(true);

                CardDefinition definition = null;
                bool showRemoveButton = false;

                // The definition lookup and the second label line depend on the type: pitchers
                // show handedness and pitcher type, batters show their position name and
                // handedness, and supports show their subtitle.
                if (type == CardType.Pitcher)
                {
                    PitcherCardDefinition pitcherDefinition = DefinitionCache.GetPitcherCardDefinition(identifier);
                    definition = pitcherDefinition;
                    this.PositionLabel.text = string.Format("{0} - {1}", pitcherDefinition.Handedness, pitcherDefinition.PitcherType);
                }
                else if (type == CardType.Batter)
                {
                    BatterCardDefinition batterDefinition = DefinitionCache.GetBatterCardDefinition(identifier);
                    definition = batterDefinition;
                    string castedPositionName = GameConstants.GetPositionName(batterDefinition.Position, false);
                    this.PositionLabel.text = string.Format("{0} - {1}", castedPositionName, batterDefinition.Handedness);
                }
                else if (type == CardType.Support)
                {
                    SupportCardDefinition supportDefinition = DefinitionCache.GetSupportCardDefinition(identifier);
                    definition = supportDefinition;
                    this.PositionLabel.text = supportDefinition.Subtitle;
                    // Only a support slot shows the remove button; pitcher and batter slots hide
                    // it.
                    showRemoveButton = true;
                }

                this.RemoveCardButton.gameObject.SetActive(showRemoveButton);

                this.TitleLabel.text = definition.Title;

                // A missing headshot clears the sprite instead of leaving the previous card's
                // image in place.
                if (HeadshotSpriteLibrary.sprites.ContainsKey(identifier))
                {
                    this.PlayerImage.sprite = HeadshotSpriteLibrary.sprites[identifier];
                }
                else
                {
                    this.PlayerImage.sprite = null;
                }
            }
            else
            {
                this.SelectionHint.SetActive(true);
                this.PlayerInfo.SetActive(false);

                // The hint comes from the enum name in lower case, so CardType.Batter reads "Tap
                // here to choose a batter."; Support gets its own wording.
                string hintText = type.ToString().ToLowerInvariant();
                if (type == CardType.Support)
                {
                    hintText = "support character (optional)";
                }
                this.SelectionHintLabel.text = string.Format("Tap here to choose a {0}.", hintText);
            }
        }
    }
}
