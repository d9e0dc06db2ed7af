/*
 * Builds the lineup screen for one team: one NewGamePlayerItem per layout slot, filled by opening
 * CardSelectionPanel or by random picks. Every pick or removal is written back to the shared
 * NewGameDataContainer. The lists of cards offered come from those same stored lists, so each
 * change affects what later choices offer. In a multiplayer room, the title shows both players'
 * names and ready flags, and a room property decides whether the support slot is shown.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using ExitGames.Client.Photon.LoadBalancing;
using System;

namespace Handelabra.Bot9.View
{
    public class ChoosePlayersPanel : MonoBehaviour
    {
        public TeamType TeamType;
        public CardType CardType;
        public TextMeshProUGUI TitleLabel;
        public RectTransform PlayerContainer;
        public RectTransform[] PlayerLocations;
        public RectTransform PlayerItemPrefab;

        public CardSelectionPanel CardSelectionPanel;
        public RectTransform SupportLocation;
        public UnityEngine.UI.Graphic[] SupportGraphics;
        public UnityEngine.UI.Button RandomizeButton;

        public GameController DummyGameController;
        /// <summary>
        /// Support choices come from this sequence rather than from DummyGameController, whose
        /// controllers are filtered by card type for the other slots.
        /// </summary>
        public IEnumerable<CardController> DummySupportCardControllers;

        List<NewGamePlayerItem> _items = new List<NewGamePlayerItem>();
        /// <summary>
        /// Seeded in Start from the current time; the cast keeps only the low 32 bits of the long.
        /// </summary>
        System.Random _rng;

        void Start()
        {
            _rng = new System.Random((int)DateTime.Now.ToBinary());
            foreach (var location in PlayerLocations)
            {
                // The instance is stretched to fill its slot by zero-to-one anchors and zero
                // offsets, so the slot's RectTransform alone sets its size.
                var go = Instantiate(PlayerItemPrefab, location);
                go.localScale = Vector3.one;
                go.anchorMin = Vector2.zero;
                go.anchorMax = Vector2.one;
                go.offsetMax = Vector2.zero;
                go.offsetMin = Vector2.zero;
                go.gameObject.SetActive(true);
                var item = go.GetComponent<NewGamePlayerItem>();
                item.AddClickHandler(ItemClicked);
                item.AddRemoveCardClickHandler(ItemRemoveCardClicked);
                _items.Add(item);
                // The slot matching SupportLocation becomes the support item, and all other slots
                // use this panel's CardType.
                if (location == SupportLocation)
                {
                    item.Configure(CardType.Support);
                }
                else
                {
                    item.Configure(this.CardType);
                }
            }

            // OnEnable runs before Start, when _items is still empty, so the support visibility is
            // applied again here once the items exist.
            UpdateSupportDisplay();
        }
        void Update()
        {

        }

        void OnEnable()
        {
            UpdateSupportDisplay();
            UpdateTitleLabel();
        }

        /// <summary>
        /// Leaves the label unchanged outside a room or while no opponent is present; otherwise it
        /// lists the away team, then "at", then the home team, each marked when its "rtp" property
        /// is true.
        /// </summary>
        public void UpdateTitleLabel()
        {
            if (MultiplayerManager.IsInRoom)
            {
                var otherPlayer = MultiplayerManager.OpponentPlayer;
                if (otherPlayer != null)
                {
                    string localPlayerName = MultiplayerManager.LocalPlayer.NickName;
                    bool localPlayerReady = MultiplayerManager.LocalPlayer.GetCustomProperty<bool>("rtp");
                    if (localPlayerReady)
                    {
                        localPlayerName += " <b>(ready)</b>";
                    }

                    string otherPlayerName = otherPlayer.NickName;
                    bool otherPlayerReady = otherPlayer.GetCustomProperty<bool>("rtp");
                    if (otherPlayerReady)
                    {
                        otherPlayerName += " <b>(ready)</b>";
                    }

                    // The local player takes the slot matching this panel's TeamType and the
                    // opponent takes the other, so each client shows the same away-at-home order.
                    string homeTeamName = this.TeamType == TeamType.Home ? localPlayerName : otherPlayerName;
                    string awayTeamName = this.TeamType == TeamType.Away ? localPlayerName : otherPlayerName;
                    TitleLabel.text = string.Format("{0}<i><size=50>\nat</size></i>\n{1}", awayTeamName, homeTeamName);
                }
            }
        }

        void UpdateSupportDisplay()
        {
            // In a room the room's "sc" property decides, so both players see the same setting;
            // offline the saved preference decides, with support allowed by default.
            bool allowSupport;
            if (MultiplayerManager.IsInRoom)
            {
                allowSupport = MultiplayerManager.GetRoomProperty<bool>("sc");
            }
            else
            {
                allowSupport = PlayerPrefsX.GetBool("AllowSupportCharacters", true);
            }
            foreach (var item in _items)
            {
                if (item.CardType == CardType.Support)
                {
                    item.gameObject.SetActive(allowSupport);
                }
            }
            foreach (var graphic in SupportGraphics)
            {
                graphic.gameObject.SetActive(allowSupport);
            }

        }

        public void Clear()
        {
            foreach (var item in _items)
            {
                // Configuring with only the type is the same call ItemRemoveCardClicked uses to
                // empty a slot.
                item.Configure(item.CardType);
            }
        }

        /// <summary>
        /// Hides the randomize button and every item's remove button; item clicks still reach
        /// ItemClicked.
        /// </summary>
        public void Lockdown()
        {
            RandomizeButton.gameObject.SetActive(false);
            foreach (var item in _items)
            {
                item.RemoveCardButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Looks only at visible items. If every visible item already has a card, all are
        /// re-rolled; otherwise only the empty ones are filled. For example, with three visible
        /// items of which two hold cards, only the empty item gets a pick.
        /// </summary>
        public void RandomizeClicked()
        {
            var activeItems = _items.Where(i => i.gameObject.activeSelf);
            bool randomizeAll = activeItems.All(i => i.CardIdentifier != null);
            foreach (var item in _items.Where(i => i.gameObject.activeSelf))
            {
                if (randomizeAll || item.CardIdentifier == null)
                {
                    // Each pick runs CardSelected before the next item, so the next lookup reads
                    // the updated lists in NewGameDataContainer.
                    var cards = GetAvailableCards(item, false);
                    // FirstOrDefault gives null for an empty result, and CardSelected then stores
                    // the item with no card.
                    var card = cards.TakeRandom(1, _rng).FirstOrDefault();

                    CardSelected(item, card);
                }
            }
        }

        /// <summary>
        /// Starts from every card of the item's type and keeps those whose identifiers appear in
        /// the selectable list built from the choices already stored for that type.
        /// </summary>
        IEnumerable<CardController> GetAvailableCards(NewGamePlayerItem item, bool allowCurrentSelection = true)
        {
            var type = item.CardType;
            IEnumerable<CardController> cardsInLibrary;
            if (type == CardType.Support)
            {
                cardsInLibrary = this.DummySupportCardControllers;
            }
            else
            {
                cardsInLibrary = DummyGameController.CardControllers.Where(c => c.Card.CardType == type);
            }
            IEnumerable<string> cardListFromPrefs = null;
            IEnumerable<string> unfilteredCardIdentifiers = null;

            IEnumerable<string> possibleIdentifiers = cardsInLibrary.Select(c => c.Card.Identifier);
            NewGameDataContainer data = NewGameDataContainer.Instance;
            if (type == CardType.Pitcher)
            {
                // Pitchers are always read from the away setup and batters from the home setup,
                // the same lists CardSelected writes.
                cardListFromPrefs = data.AwayTeamSetup.PitcherIdentifiers;
                // Only the first item in _items counts as the first pitcher.
                bool isFirstPitcher = item == _items.First();
                unfilteredCardIdentifiers = Game.GenerateListOfSelectablePitchers(isFirstPitcher, possibleIdentifiers, cardListFromPrefs);
            }
            else if (type == CardType.Batter)
            {
                cardListFromPrefs = data.HomeTeamSetup.BatterIdentifiers;
                unfilteredCardIdentifiers = Game.GenerateListOfSelectableBatters(possibleIdentifiers, cardListFromPrefs);
            }
            else if (type == CardType.Support)
            {
                List<string> cardList = new List<string>();
                // The support list holds at most this panel's team's current support, and every
                // support card in the library counts as selectable.
                string current = data.GetTeamSetup(TeamType).SupportIdentifier;
                if (!string.IsNullOrEmpty(current))
                {
                    cardList.Add(current);
                }
                cardListFromPrefs = cardList;
                unfilteredCardIdentifiers = possibleIdentifiers;
            }

            if (allowCurrentSelection)
            {
                cardListFromPrefs = cardListFromPrefs.Where(i => i != item.CardIdentifier);
            }

            cardsInLibrary = cardsInLibrary.Where(c => unfilteredCardIdentifiers.Contains(c.Card.Identifier));
            return cardsInLibrary;
        }

        /// <summary>
        /// A filled item opens its card full size with a Replace button, whose callback opens the
        /// list of alternatives labelled "Replace in Lineup". An empty item opens the selection
        /// list directly with "Add to Lineup". Either path ends in CardSelected.
        /// </summary>
        private void ItemClicked(NewGamePlayerItem item)
        {
            Debug.Log("Clicked new game player item: " + item.name, item);

            bool backToGoMode = false;
            string chooseButtonText = null;
            // Runs only when the Replace button in the full card view is pressed.
            System.Action callback = null;

            if (item.CardIdentifier != null)
            {
                if (MultiplayerManager.IsInRoom && MultiplayerManager.GetPlayerProperty<bool>("rtp"))
                {
                    // this player is ready to play, do not allow any changes
                }
                else
                {
                    backToGoMode = true;
                    chooseButtonText = item.CardType == CardType.Support ? "Replace Support" : "Replace Player";
                    callback = () =>
                    {
                        CardSelectionPanel.FullCardPanel.gameObject.SetActive(false);
                        CardSelectionPanel.Clear();
                        var cards = GetAvailableCards(item);
                        chooseButtonText = "Replace in Lineup";
                        CardSelectionPanel.gameObject.SetActive(true);
                        CardSelectionPanel.ShowCards(cards, item.CardType, true, chooseButtonText, (selectedCard) =>
                        {
                            CardSelected(item, selectedCard);
                        });
                    };
                }
            }
            if (backToGoMode)
            {
                CardController cardController;
                if (item.CardType == CardType.Support)
                {
                    cardController = DummySupportCardControllers.Where(c => c.Card.Identifier == item.CardIdentifier).FirstOrDefault();
                }
                else
                {
                    cardController = DummyGameController.CardControllers.Where(c => c.Card.Identifier == item.CardIdentifier).FirstOrDefault();
                }
                // If no controller matches the stored identifier, nothing is shown.
                if (cardController != null)
                {
                    CardSelectionPanel.FullCardPanel.gameObject.SetActive(true);
                    CardSelectionPanel.FullCardPanel.ShowCard(cardController, false, chooseButtonText, callback);
                }
            }
            else
            {
                CardSelectionPanel.Clear();
                var cards = GetAvailableCards(item);
                chooseButtonText = "Add to Lineup";
                CardSelectionPanel.gameObject.SetActive(true);
                CardSelectionPanel.ShowCards(cards, item.CardType, true, chooseButtonText, (selectedCard) =>
                {
                    CardSelected(item, selectedCard);
                });
            }
        }

        /// <summary>
        /// Updates the item, then rebuilds the stored list for its type from every item of that
        /// type that holds a card, in item order. For example, batter items holding A, nothing and
        /// C store [A, C]. A null card clears the item.
        /// </summary>
        void CardSelected(NewGamePlayerItem item, CardController selectedCard)
        {
            var type = item.CardType;
            var identifier = selectedCard == null ? null : selectedCard.Card.Identifier;
            item.Configure(type, identifier);

            var cardPrefs = _items.Where(i => i.CardType == type && i.CardIdentifier != null).Select(i => i.CardIdentifier).ToList();
            NewGameDataContainer data = NewGameDataContainer.Instance;
            if (type == CardType.Pitcher)
            {
                data.AwayTeamSetup.PitcherIdentifiers = cardPrefs;
            }
            else if (type == CardType.Batter)
            {
                data.HomeTeamSetup.BatterIdentifiers = cardPrefs;
            }
            else
            {
                if (TeamType == TeamType.Away)
                {
                    data.AwayTeamSetup.SupportIdentifier = identifier;
                }
                else
                {
                    data.HomeTeamSetup.SupportIdentifier = identifier;
                }
            }
        }

        /// <summary>
        /// Empties the item and rebuilds the stored list the same way as CardSelected; for support
        /// it clears the identifier of this panel's team.
        /// </summary>
        void ItemRemoveCardClicked(NewGamePlayerItem item)
        {
            var cardType = item.CardType;
            item.Configure(cardType);

            var cardPrefs = _items.Where(i => i.CardType == cardType && i.CardIdentifier != null).Select(i => i.CardIdentifier).ToList();
            NewGameDataContainer data = NewGameDataContainer.Instance;
            switch (cardType)
            {
                case CardType.Batter:
                    data.HomeTeamSetup.BatterIdentifiers = cardPrefs;
                    break;
                case CardType.Pitcher:
                    data.AwayTeamSetup.PitcherIdentifiers = cardPrefs;
                    break;
                case CardType.Support:
                    if (TeamType == TeamType.Away)
                    {
                        data.AwayTeamSetup.SupportIdentifier = null;
                    }
                    else
                    {
                        data.HomeTeamSetup.SupportIdentifier = null;
                    }
                    break;
            }
        }
    }
}
