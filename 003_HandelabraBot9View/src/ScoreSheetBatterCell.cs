/*
 * A batter cell of the score sheet. After the shared name, image and status update in the base
 * class, it shows the original batter's position and, if a replacement exists, the replacement's
 * position. It then shows ball and strike pips and a score box from journal stats for whichever
 * batter now fills the slot.
 */
using UnityEngine;
using UnityEngine.UI;

using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class ScoreSheetBatterCell : ScoreSheetCell
    {
        public Text PositionLabel;
        public Text ReplacementPositionLabel;

        public Graphic[] BallGraphics;
        public Graphic[] StrikeGraphics;

        public BatterScoreBox ScoreBox;

        void Start()
        {

        }

        void Update()
        {

        }

        public override void UpdateWithCard(CardController card, CardController replacedByCard)
        {
            base.UpdateWithCard(card, replacedByCard);

            var batterController = card as BatterCardController;

            // The position label is read from the original batter before card is swapped for the
            // replacement below.
            PositionLabel.text = GameConstants.GetPositionName(batterController.BatterCard.PlayerCardDefinition.Position, true);

            if (replacedByCard != null)
            {
                Debug.LogFormat("{0} was replaced by {1}", card.Card.Identifier, replacedByCard.Card.Identifier);

                // From here on, card and batterController refer to the replacement, so the stats
                // below describe the batter who took over the slot.
                card = replacedByCard;

                batterController = replacedByCard as BatterCardController;

                ReplacementPositionLabel.text = GameConstants.GetPositionName(batterController.BatterCard.PlayerCardDefinition.Position, true);
            }
            else
            {
                ReplacementPositionLabel.text = null;
            }


            var batterStats = card.GameController.Game.Journal.GenerateBatterStats(batterController.BatterCard);

            // Pips light up to the count: with Balls = 2 and four graphics, indices 0 and 1 are
            // shown and 2 and 3 hidden; a null count hides every pip.
            for(int i=0; i<BallGraphics.Length; i++)
            {
                var isActive = (batterStats.Balls != null) && (batterStats.Balls > i);
                BallGraphics[i].gameObject.SetActive(isActive);
            }

            for (int i = 0; i < StrikeGraphics.Length; i++)
            {
                var isActive = (batterStats.Strikes != null) && (batterStats.Strikes > i);
                StrikeGraphics[i].gameObject.SetActive(isActive);
            }

            // Once the at-bat has a result, the score box shows it and the status text is cleared,
            // overriding anything the base class set, such as "At Bat".
            if (batterStats.AtBatResult.HasValue)
            {
                ScoreBox.UpdateScore(batterStats);
                StatusLabel.text = null;
            }
            else
            {
                ScoreBox.Clear();
            }
        }
    }
}
