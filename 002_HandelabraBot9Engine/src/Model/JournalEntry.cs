/*
 * Journal records. Each entry captures the game's pitch number and state when it is constructed.
 * Two subclasses also hold the Ability that was used or that took effect.
 */
using System;

namespace Handelabra.Bot9.Engine.Model
{
    [Serializable()]
    public class UseAbilityJournalEntry : JournalEntry
    {
        public Ability Ability
        {
            get;
            set;
        }

        public UseAbilityJournalEntry(Journal journal, Ability ability) : base(journal)
        {
            Ability = ability;
        }

        public override string ToString()
        {
            // The nested Ability text comes from Ability's own ToString.
            return string.Format("[UseAbilityJournalEntry, PitchNumber={0}, Ability={1}]", 
                PitchNumber,
                Ability);
        }
    }

    [Serializable()]
    public class JournalEntry
    {
        /// <summary>
        /// Gets the journal.
        /// </summary>
        /// <value>The journal.</value>
        public Journal Journal
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the pitch number.
        /// </summary>
        /// <value>The pitch number.</value>
        public int PitchNumber
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public State State
        {
            get;
            private set;
        }
        public JournalEntry(Journal journal)
        {
            Journal = journal;
            // Both values are read once, here, so the entry keeps what journal.Game held at
            // creation even as the game moves on. The journal and its Game must be non-null.
            PitchNumber = journal.Game.PitchNumber;
            State = journal.Game.State;
        }
    }

    [Serializable()]
    public class AbilityTakesEffectJournalEntry : JournalEntry
    {
        /// <summary>
        /// A public field rather than a property, unlike UseAbilityJournalEntry.Ability, but it is
        /// set the same way by the constructor.
        /// </summary>
        public Ability Ability;

        public AbilityTakesEffectJournalEntry(Journal journal, Ability ability) : base(journal)
        {
            Ability = ability;
        }
    }
}
