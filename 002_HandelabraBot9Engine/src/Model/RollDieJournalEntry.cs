using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry describing a dice roll event.
    /// </summary>
    [Serializable]
    public class RollDieJournalEntry<T> : JournalEntry
    {
        /// <summary>
        /// Gets the die.
        /// </summary>
        public Die<T> Die { get; private set; }

        /// <summary>
        /// Gets the natural value of the die roll.
        /// </summary>
        /// <value>The natural value.</value>
        public T NaturalValue { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.RollDieJournalEntry`1"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="die">Die.</param>
        /// <param name="naturalValue">Natural value.</param>
        public RollDieJournalEntry (Journal journal, Die<T> die, T naturalValue)
            : base(journal)
        {
            // One entry is kept for each roll, along with the die that produced it.
            Die = die;
            NaturalValue = naturalValue;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.RollDieJournalEntry`1"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.RollDieJournalEntry`1"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[RollDieJournalEntry: Die={0}, NaturalValue={1}]", Die, NaturalValue);
        }
    }
}
