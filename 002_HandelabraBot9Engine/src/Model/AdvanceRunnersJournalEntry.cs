using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry to track players moving between bases.
    /// </summary>
    [Serializable]
    public class AdvanceRunnersJournalEntry : JournalEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Engine.Model.AdvanceRunnersJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="reason">Reason.</param>
        /// <param name="batterCard">Batter card.</param>
        /// <param name="baseStateAfterAdvancement">Base state after advancement.</param>
        /// <param name="pitcher">Pitcher card.</param>
        /// <param name="isHit">If set to <c>true</c> is hit.</param>
        /// <param name="numberOfRunsScored">Number of runs scored.</param>
        public AdvanceRunnersJournalEntry (Journal journal, AdvanceRunnersReason reason, BatterCard batterCard, List<BatterCard> baseStateAfterAdvancement, PitcherCard pitcher, bool isHit, int numberOfRunsScored)
            : base(journal)
        {
            // The list is stored as passed in, not copied, so later changes the caller makes to it
            // also show in this entry.
            this.AdvanceRunnersReason = reason;
            this.BatterCard = batterCard;
            // Slot order gives the base: slot 1 is first, 2 second, 3 third, and 4 or more count
            // as home plate. See FindBaseOfRunner.
            this.BaseStateAfterAdvancement = baseStateAfterAdvancement;
            this.PitcherCard = pitcher;
            this.IsHit = isHit;
            // For a walk or a hit-by-pitch, IsHit is set by the caller and not worked out from the
            // reason.
            this.NumberOfRunsScored = numberOfRunsScored;
        }

        /// <summary>
        /// Gets the advance runners reason.
        /// </summary>
        public AdvanceRunnersReason AdvanceRunnersReason { get; private set; }

        /// <summary>
        /// Gets the batter card.
        /// </summary>
        public BatterCard BatterCard { get; private set; }

        /// <summary>
        /// Gets the base state after advancement.
        /// </summary>
        /// <value>The base state after advancement.</value>
        public List<BatterCard> BaseStateAfterAdvancement { get; private set; }

        /// <summary>
        /// Gets the pitcher card.
        /// </summary>
        public PitcherCard PitcherCard { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this is hit.
        /// </summary>
        public bool IsHit { get; private set; }

        /// <summary>
        /// Gets the number of runs scored.
        /// </summary>
        /// <value>The number of runs scored.</value>
        public int NumberOfRunsScored { get; private set; }

        /// <summary>
        /// Maps the runner's slot in BaseStateAfterAdvancement to a base. Returns null when the
        /// runner is absent or sits in slot 0. Every slot from 4 up maps to HomePlate, so slots 5
        /// and 6 both count as scored.
        /// </summary>
        public Base? FindBaseOfRunner (BatterCard batter)
        {
            if (BaseStateAfterAdvancement.Contains (batter)) {
                // IndexOf uses the first match, so if a card appears twice, only its lowest slot
                // counts.
                var index = BaseStateAfterAdvancement.IndexOf (batter);
                if (index == 1) {
                    return Model.Base.FirstBase;
                } else if (index == 2) {
                    return Model.Base.SecondBase;
                } else if (index == 3) {
                    return Model.Base.ThirdBase;
                } else if (index >= 4) {
                    return Model.Base.HomePlate;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Engine.Model.AdvanceRunnersJournalEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Engine.Model.AdvanceRunnersJournalEntry"/>.</returns>
        public override string ToString ()
        {
            return string.Format (
                "[AdvanceRunnersJournalEntry: AdvanceRunnersReason={0}, " +
                "BatterCard={1}, PitcherCard={3}, IsHit={4}, NumberOfRunsScored={5}]", 
                AdvanceRunnersReason, BatterCard, 
                BaseStateAfterAdvancement, PitcherCard, IsHit, NumberOfRunsScored);
        }
    }
}
