/*
 * Shows a turn prompt in one of two modes: one team's turn to pick pitch tokens, or a shared
 * reveal. Both configure calls set the single-player image and the both-players group, so either
 * mode can follow the other.
 */
using UnityEngine;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using TMPro;

namespace Handelabra.Bot9.View
{
    public class YourTurnPanel : MonoBehaviour
    {
        public Text TitleLabel;
        public TextMeshProUGUI DescriptionLabel;
        public Image PlayerImage;
        public Sprite PitcherSprite;
        public Sprite BatterSprite;
        public GameObject BothPlayers;

        public void ConfigureWithPitchTokensActivation(PitchTokensActivation pta)
        {
            UpdateTitle(pta.Team);
            UpdatePlayerImage(pta.Team);
            DescriptionLabel.text = "Prepare to secretly choose your pitch tokens...";
        }
        
        public void ConfigureWithRevealPitchTokensAction(RevealPitchTokensAction rpta)
        {
            TitleLabel.text = "Time to reveal!";
            DescriptionLabel.text = "Each player's pitch tokens will be revealed...";
            PlayerImage.gameObject.SetActive(false);
            BothPlayers.SetActive(true);
        }

        private void UpdateTitle(Team team)
        {
            // A batting team gives "Batter, it's your turn!"; any other team gives "Pitcher, ...".
            TitleLabel.text = string.Format("{0}, it's your turn!", team.IsBatting ? "Batter" : "Pitcher");
        }

        private void UpdatePlayerImage(Team team)
        {
            // This re-shows the single image and hides the group, undoing an earlier reveal.
            PlayerImage.gameObject.SetActive(true);
            BothPlayers.SetActive(false);
            PlayerImage.sprite = team.IsBatting ? BatterSprite : PitcherSprite;
        }
    }
}
