using System;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Represents the configuration of a card's control pair dice.
    /// Assumed to be of the format: "_ N" where _ is the PitchType and N is the value.
    /// </summary>
    public class PitchDicePair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.PitchDicePair"/> class.
        /// </summary>
        /// <param name="pitchType">Pitch type.</param>
        /// <param name="controlValue">Control value.</param>
        /// <param name="naturalControl">If set to <c>true</c> natural control.</param>
        public PitchDicePair (PitchType pitchType, int controlValue, bool naturalControl)
        {
            PitchType = pitchType;
            Control = controlValue;
            NaturalControl = naturalControl;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.PitchDicePair"/> class.
        /// </summary>
        /// <param name="pairDescription">Pair description.</param>
        public PitchDicePair (string pairDescription)
        {
            // The pitch type is read from the same free text as the control value.
            PitchType = Definition.ConvertStringToPitchType(pairDescription).Value;

            Control = -1;

            // Takes the first value from the bottom of the range that appears anywhere in the
            // text. Text containing both 3 and 5 yields 3, and a multi-digit number matches its
            // smaller digits first.
            for (int i = Constants.MinimumNumericalDieValue; i <= Constants.MaximumNumericalDieValue; i++) {
                if (pairDescription.Contains("" + i)) {
                    Control = i;
                    break;
                }
            }

            // A description with no value is only logged. The object is still built with Control
            // left at -1.
            if (Control == -1) {
                Log.Error ("Attempted to make a PitchDicePair from " + pairDescription + " but it does not provide a value control value.");
            }

            // Natural control needs both square brackets somewhere in the text, in any position.
            if (pairDescription.Contains("[") && pairDescription.Contains("]")) {
                NaturalControl = true;
            }
        }

        /// <summary>
        /// Gets the type of the pitch.
        /// </summary>
        public PitchType PitchType { get; private set; }

        /// <summary>
        /// Gets the control.
        /// </summary>
        public int Control { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this pair has natural control.
        /// </summary>
        /// <value><c>true</c> if natural control; otherwise, <c>false</c>.</value>
        public bool NaturalControl { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.PitchDicePair"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.PitchDicePair"/>.</returns>
        public override string ToString ()
        {
            string typeDescription = "";

            if (PitchType == PitchType.Strike) {
                typeDescription = "{S}";
            } else if (PitchType == PitchType.Corner) {
                typeDescription = "{C}";
            } else if (PitchType == PitchType.Ball) {
                typeDescription = "{B}";
            }

            string controlDescription = "" + Control;

            if (NaturalControl) {
                // Natural control is written with braces here, while the parsing constructor looks
                // for square brackets.
                controlDescription = "{" + Control + "}";
            }

            return typeDescription + controlDescription;
        }
    }
}
