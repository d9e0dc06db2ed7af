using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    public class SupportStats
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.SupportStats"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="support">Support.</param>
        public SupportStats (Journal journal, SupportCard support)
        {
            // Support cards only have an ejection statistic.
            Journal = journal;
            SupportCard = support;
        }

        /// <summary>
        /// Gets the journal.
        /// </summary>
        /// <value>The journal.</value>
        public Journal Journal { get; private set; }

        /// <summary>
        /// Gets the support card.
        /// </summary>
        /// <value>The support card.</value>
        public SupportCard SupportCard { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this SupportStats was ejected.
        /// </summary>
        public bool WasEjected {
            get {
                // True when any eject entry names this support card, however many there are.
                return Journal.FindEjectedCardEntriesWhere (e => e.EjectedSupport == SupportCard).Count () > 0;
            }
        }
    }
}
