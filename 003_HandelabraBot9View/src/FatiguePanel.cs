using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.Bot9.Engine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Shows the active pitcher's location and direction fatigue, and offers the choices of a
    /// fatigue or relief activation as buttons: one per way of splitting the amount between the
    /// two tracks, plus one per relief pitcher. Only the local player's activation can be clicked.
    /// </summary>
    public class FatiguePanel : MonoBehaviour
    {
        public Text LocationFatigueLabel;
        public Text DirectionFatigueLabel;

        // Relief controls: buttons are made from ButtonPrefab under ButtonParent.
        public AbilityButton ButtonPrefab;
        public Transform ButtonParent;

        private List<AbilityButton> _buttons = new List<AbilityButton>();

        public void UpdateFromGame(Game game, bool animate)
        {
            UpdateFatigue(game.ActivePitcher.LocationFatigue, game.ActivePitcher.DirectionFatigue, animate);
        }

        public void UpdateFatigue(int location, int direction, bool animate)
        {
            LocationFatigueLabel.text = location.ToString();
            DirectionFatigueLabel.text = direction.ToString();
        }

        /// <summary>
        /// Each button applies the whole amount, split so neither track goes past the maximum.
        /// </summary>
        public void ConfigureWithFatigueActivation(PitcherFatigueActivation activation, Action<int, int> callback)
        {
            ClearReliefControls();
            PitcherCard pitcher = activation.GameController.Game.ActivePitcher;
            int amount = activation.AmountOfFatigueToApply;
            for (int location = 0; location <= amount; location++)
            {
                int direction = amount - location;
                if (pitcher.LocationFatigue + location <= Constants.MaximumPitcherFatigue && pitcher.DirectionFatigue + direction <= Constants.MaximumPitcherFatigue)
                {
                    int loc = location;
                    AddButton(string.Format("Fatigue: Location +{0}, Direction +{1}", loc, direction), activation.Team.IsLocalPlayer, () => callback(loc, direction));
                }
            }
        }

        /// <summary>
        /// One button per split of up to the whole amount, none included (it keeps the current
        /// pitcher). The relief pitcher is null for the fatigue relief buttons.
        /// </summary>
        public void ConfigureWithReliefActivation(PitcherReliefActivation activation, bool showReliefPitchers, Action<int, int, PitcherCardController> callback)
        {
            ClearReliefControls();
            for (int location = 0; location <= activation.MaximumLocationRelief; location++)
            {
                for (int direction = 0; direction <= activation.MaximumDirectionRelief && location + direction <= activation.AmountOfReliefToUse; direction++)
                {
                    int loc = location, dir = direction;
                    AddButton(string.Format("Relief: Location -{0}, Direction -{1}", loc, dir), activation.Team.IsLocalPlayer, () => callback(loc, dir, null));
                }
            }
            if (showReliefPitchers)
            {
                foreach (PitcherCardController reliefPitcher in activation.ReliefPitchers)
                {
                    PitcherCardController pitcher = reliefPitcher;
                    AddButton(string.Format("Bring in {0}", pitcher.Title), activation.Team.IsLocalPlayer, () => callback(0, 0, pitcher));
                }
            }
        }

        public void ClearReliefControls()
        {
            foreach (AbilityButton button in _buttons)
            {
                Destroy(button.gameObject);
            }
            _buttons.Clear();
        }

        private void AddButton(string text, bool interactable, Action callback)
        {
            AbilityButton button = Instantiate(ButtonPrefab, ButtonParent);
            button.Configure(text, callback);
            button.Button.interactable = interactable;
            button.gameObject.SetActive(true);
            _buttons.Add(button);
        }
    }
}
