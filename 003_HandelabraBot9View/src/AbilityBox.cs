/*
 * Renders one Ability as an "eye" label naming its type and a body label with its text, then sizes
 * the box's LayoutElement to fit that text. ConfigureWithAbility takes default eye text from
 * GetAbilityTypeText and body text from GetAbilityText, overrides them per AbilityType, and
 * prepends the definition title for the taller types. It then runs both strings through
 * TextHelper.ReplaceTemplates and measures the body label to set preferredHeight. GetAbilityText
 * returns the definition's Body when it has one; otherwise it builds a sentence from the
 * definition's class type, choices, number and and/or fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class AbilityBox : MonoBehaviour
    {
        public TextMeshProUGUI EyeLabel;
        public TextMeshProUGUI AbilityLabel;
        public Image TintImage;
        public LayoutElement LayoutElement;
        /// <summary>
        /// Extra height added to the measured label height; with the default 30, a label measuring
        /// 70 gives a preferredHeight of 100.
        /// </summary>
        public float PreferredLabelHeightPadding = 30;
        /// <summary>
        /// Height limit passed to GetPreferredValues when the body label is measured.
        /// </summary>
        public float MaxHeight = 500;
        /// <summary>
        /// Kept out of Unity serialization and set only by ConfigureWithAbility, so it is null
        /// until the first configuration.
        /// </summary>
        [NonSerialized] private Ability _ability;

        /// <summary>
        /// Get the <see cref="Ability"/> this box is configured for.
        /// </summary>
        public Ability Ability
        {
            get
            {
                return _ability;
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        /// <summary>
        /// Configure this box to display information on a given <see cref="Ability"/>.
        /// </summary>
        public void ConfigureWithAbility(Ability ability)
        {
            _ability = ability;
            // These are defaults only; the switch below may replace either one. Trait and Double
            // have no case in GetAbilityTypeText, so their default eye text is "?", and only
            // Double overrides it.
            string eyeText = GetAbilityTypeText(ability.AbilityType);
            string abilityText = GetAbilityText(ability);
            bool useTintImage = false;
            bool increaseHeight = false;

            switch (ability.AbilityType)
            {
                case AbilityType.Double:
                    eyeText = "{R} <size=30>+</size> {W}";
                    break;
                case AbilityType.Red:
                    break;
                case AbilityType.Special:
                    // A pitcher's special shows its ace pitch location and direction on two lines
                    // joined by "&", upper-cased; any other card shows the MVP token.
                    if (ability.PlayerCard is PitcherCard)
                    {
                        PitcherCard pitcher = ability.PlayerCard as PitcherCard;
                        eyeText = string.Format("{0}\n&\n{1}", pitcher.AcePitchLocation, pitcher.AcePitchDirection).ToUpper();
                    }
                    else
                    {
                        eyeText = "{MVP}\nMVP";
                    }
                    increaseHeight = true;
                    useTintImage = true;
                    LayoutElement.flexibleHeight = 1;
                    break;
                case AbilityType.Trait:
                    // The hex value is placed after a literal '#' inside a rich-text color tag, so
                    // RedColorHex is expected without its own '#'.
                    abilityText = string.Format("<b><i><color=#{0}>TRAIT:</color></i></b> {1}", GameConstants.RedColorHex, abilityText);
                    break;
                case AbilityType.White:
                    break;
                case AbilityType.AwayInfluence:
                    increaseHeight = true;
                    useTintImage = true;
                    LayoutElement.flexibleHeight = 1;
                    break;
                case AbilityType.HomeInfluence:
                    increaseHeight = true;
                    LayoutElement.flexibleHeight = 1;
                    break;
            }

            // Add title text for certain types of abilities.
            if (increaseHeight)
            {
                // increaseHeight is set only for Special, AwayInfluence and HomeInfluence, so only
                // those get the bold definition title as their first line.
                abilityText = string.Format("<b>{0}</b>\n{1}", ability.Definition.Title, abilityText);
            }

            // EyeLabel and TintImage are optional and checked for null, but AbilityLabel and
            // LayoutElement are used without checks and must be assigned.
            if(EyeLabel != null)
            {
                EyeLabel.text = TextHelper.ReplaceTemplates(eyeText);
            }

            if (TintImage != null)
            {
                // Only Special and AwayInfluence turn the tint on; every other type hides it, so
                // reconfiguring a box clears an earlier tint.
                TintImage.gameObject.SetActive(useTintImage);
            }

            AbilityLabel.text = TextHelper.ReplaceTemplates(abilityText);

            // Adjust this box's height.
            var preferredWidth = AbilityLabel.rectTransform.rect.width;
            // Measured after the text is set, at the label's current rect width and bounded by
            // MaxHeight, so the result follows the final text and the current layout width.
            Vector2 labelSize = AbilityLabel.GetPreferredValues(preferredWidth, MaxHeight);
            LayoutElement.preferredHeight = labelSize.y + PreferredLabelHeightPadding;
        }

        /// <summary>
        /// Composed text is used only when the definition's Body is null or empty. numberText is
        /// "(choices)" with " or " as the separator when Number is 1, and "any N (choices)" with
        /// spaces otherwise; each class type then wraps it in its own sentence.
        /// </summary>
        private string GetAbilityText(Ability ability)
        {
            // First, try to fetch the text from the definition.
            if (!string.IsNullOrEmpty(ability.Definition.Body))
            {
                return ability.Definition.Body;
            }

            string templateText = "Unknown Ability Text";
            string choicesAndOrText = string.Empty;

            if (ability.Definition.AndOr != null)
            {
                // The AndOr value is lower-cased into the sentence; when it is null, an empty
                // string is used and the formats below leave only an extra space.
                choicesAndOrText = ability.Definition.AndOr.ToString().ToLower();
            }

            IEnumerable<string> choicesText = ability.Definition.AbilityChoices.Select(c => GetAbilityTypeText(c));
            string numberText = null;
            if (ability.Definition.Number == 1)
            {
                numberText = string.Format("({0})", choicesText.ToRecursiveString(" or "));
            }
            else
            {
                numberText = string.Format("any {0} ({1})", ability.Definition.Number, choicesText.ToRecursiveString(" "));
            }

            switch (ability.Definition.AbilityClassType)
            {
                case AbilityClassType.AdjustControl:
                    templateText = "+1/-1 Control";
                    break;
                case AbilityClassType.AdjustSwing:
                    templateText = "+1/-1 Swing";
                    break;
                case AbilityClassType.BlindPitchTokensChooseAny:
                    templateText = string.Format("{0}, {1} the Batter must choose their Pitch Tokens blindly in the next Stare Down.", numberText, choicesAndOrText);
                    break;
                case AbilityClassType.ChooseAny:
                    // Only the "any N" form contains "any", so for Number 1 this yields just the
                    // parenthesised choices without "Choose any".
                    templateText = numberText.Replace("any", "Choose any");
                    break;
                case AbilityClassType.FieldingChooseAny:
                    // The indices are reordered: Adjustment follows "Fielding +", then comes the
                    // and/or word, then numberText.
                    templateText = string.Format("Fielding +{1} {0} {2}", choicesAndOrText, ability.Definition.Adjustment, numberText);
                    break;
                case AbilityClassType.FoulContactChooseAny:
                    templateText = string.Format("Contact is a Foul, {0} {1}", choicesAndOrText, numberText);
                    break;
                case AbilityClassType.GainAbilityVersusHandedness:
                    templateText = string.Format("May always use {0} versus {1} handed batters.", GetAbilityTypeText(ability.Definition.AbilityToGain.Value), ability.Definition.IfHandedness);
                    break;
                case AbilityClassType.LeadOffChooseAny:
                    // This case builds its own counts and ignores numberText, so it always reads
                    // "Choose any N" even when Number is 1.
                    templateText = string.Format("Choose any {0}, or {1} if no one is on base ({2})", ability.Definition.Number, ability.Definition.IfNoOneOnBaseNumber, choicesText.ToRecursiveString(" "));
                    break;
                case AbilityClassType.MvpChooseAny:
                    templateText = string.Format("{0} {1} {2}", "{MVP}", choicesAndOrText, numberText);
                    break;
                case AbilityClassType.NoEjectionChooseAny:
                    templateText = string.Format("No Ejection, {0} {1}", choicesAndOrText, numberText);
                    break;
                case AbilityClassType.NoFatigueChooseAny:
                    templateText = string.Format("No fatigue, {0} {1}", choicesAndOrText, numberText);
                    break;
                case AbilityClassType.RerollPitch:
                    templateText = "Reroll any 1 Pitcher's Die";
                    break;
                case AbilityClassType.RerollSwing:
                    templateText = "Reroll Swing";
                    break;
                case AbilityClassType.UncrushableChooseAny:
                    templateText = string.Format("Uncrushable {0} {1}", choicesAndOrText, numberText);
                    break;
                default:
                    // Unknown class types only log a warning, and the method returns "Unknown
                    // Ability Text".
                    Debug.LogWarningFormat("Unknown ability text: {0}", ability.Definition.AbilityClassType);
                    break;
            }

            return templateText;
        }

        /// <summary>
        /// Maps a type to its template token or word for ReplaceTemplates; any type without a case,
        /// including Double and Trait, gets "?".
        /// </summary>
        private string GetAbilityTypeText(AbilityType type)
        {
            string label = "?";

            switch (type)
            {
                case AbilityType.Red:
                    label = "{R}";
                    break;
                case AbilityType.White:
                    label = "{W}";
                    break;
                case AbilityType.Special:
                    label = "{MVP}";
                    break;
                case AbilityType.AwayInfluence:
                    label = "VISITOR";
                    break;
                case AbilityType.HomeInfluence:
                    label = "HOME";
                    break;
            }

            return label;
        }
    }
}
