/*
 * Keeps an append-only, in-order list of typed entries for one game and answers queries over it.
 * Each Record method wraps its arguments in an entry object that also receives this journal, then
 * appends it. Each Find method filters the list by the entry's runtime type and a caller's
 * predicate. The queries are deferred LINQ over the live list, so they reflect entries added
 * before they are enumerated, and recording while one is being enumerated makes that enumeration
 * throw. The ThisPitch queries read Game.PitchNumber at enumeration time, so the game's pitch
 * counter decides which entries count as current.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Generates <see cref="Stats"/> as well as queries for 
    /// notable actions that occured during a game.
    /// </summary>
    [Serializable]
    public class Journal
    {
        /// <summary>
        /// Only ever appended to within this class, so entries stay in the order of the Record
        /// calls.
        /// </summary>
        private List<JournalEntry> _entries;

        public Game Game { get; private set; }

        /// <summary>
        /// Hands out the live list itself, so callers also see later appends.
        /// </summary>
        public IEnumerable<JournalEntry> Entries
        {
            get { return _entries; }
        }

        public Journal(Game game)
        {
            // The game is kept so that pitch-scoped queries can read its current PitchNumber.
            Game = game;
            _entries = new List<JournalEntry>();
        }

        public void RecordUseAbilityEntry(Ability ability)
        {
            var entry = new UseAbilityJournalEntry(this, ability);
            RecordEntry(entry);
        }

        public void RecordAbilityTakesEffectEntry(Ability ability)
        {
            var entry = new AbilityTakesEffectJournalEntry(this, ability);
            RecordEntry(entry);
        }

        /// <summary>
        /// Has the same effect as AddJournalEntry. Some Record methods go through this wrapper,
        /// while others call AddJournalEntry or _entries.Add directly.
        /// </summary>
        private void RecordEntry(JournalEntry entry)
        {
            AddJournalEntry(entry);
        }
        public IEnumerable<UseAbilityJournalEntry> FindUseAbilityEntriesWhere(Func<UseAbilityJournalEntry, bool> useAbilityEntries)
        {
            // The type test runs before the cast, so the cast cannot fail and the caller's
            // predicate sees only entries of this type.
            return _entries
                .Where(e => e is UseAbilityJournalEntry)
                .Select(e => (UseAbilityJournalEntry)e)
                .Where(useAbilityEntries);
        }

        public IEnumerable<UseAbilityJournalEntry> FindUseAbilityEntriesThisPitch(Func<UseAbilityJournalEntry, bool> useAbilityEntries)
        {
            // Narrows to the current pitch first, then applies the caller's predicate. For
            // example, when PitchNumber is 3, only entries stamped 3 reach the predicate.
            return FindUseAbilityEntriesWhere(e => e.PitchNumber == Game.PitchNumber)
                .Where(useAbilityEntries);
        }

        public IEnumerable<AbilityTakesEffectJournalEntry> FindAbilityTakesEffectEntriesWhere(Func<AbilityTakesEffectJournalEntry, bool> useAbilityEntries)
        {
            return _entries
                .Where(e => e is AbilityTakesEffectJournalEntry)
                .Select(e => (AbilityTakesEffectJournalEntry)e)
                .Where(useAbilityEntries);
        }

        /// <summary>
        /// Lists every entry, so the text grows as the game goes on.
        /// </summary>
        public override string ToString()
        {
            return string.Format(@"[Journal: Entries={0}]"
                , Entries.ToCommaList());
        }

        public IEnumerable<RollDieJournalEntry<T>> FindRollDieEntriesThisPitch<T>(Func<RollDieJournalEntry<T>, bool> criteria = null)
        {
            // A null criteria matches every entry.
            if(criteria == null)
            {
                criteria = e => true;
            }

            // The type test needs the exact type argument, so entries recorded with a different T
            // are not matched. The criteria runs before the pitch filter, so it also sees entries
            // from earlier pitches.
            return _entries
                .Where(e => e is RollDieJournalEntry<T>
                && criteria((e as RollDieJournalEntry<T>)))
                .Select(e => e as RollDieJournalEntry<T>)
                .Where(e => e.PitchNumber == Game.PitchNumber);
        }

        public void RecordRollDieEntry<T>(Die<T> die, T value)
        {
            var entry = new RollDieJournalEntry<T>(this, die, value);
            RecordEntry(entry);
        }

        public void RecordPitchTokenEntry(Team team, Location location, Direction direction)
        {
            var entry = new PitchTokensJournalEntry(this, team, location, direction);
            RecordEntry(entry);
        }

        public IEnumerable<PitchTokensJournalEntry> FindPitchTokenEntries()
        {
            // Reads through Entries rather than _entries, but both are the same list.
            return Entries.Where(e => e is PitchTokensJournalEntry).Select(e => e as PitchTokensJournalEntry);
        }

        public IEnumerable<PitchTokensJournalEntry> FindPitchTokenEntriesWhere(Func<PitchTokensJournalEntry, bool> criteria)
        {
            return FindPitchTokenEntries().Where(criteria);
        }

        /// <summary>
        /// Generate Stats for a BatterCard
        /// </summary>
        /// <param name="batter">batter card</param>
        /// <returns>Stats for batter</returns>
        public BatterStats GenerateBatterStats(BatterCard batter)
        {
            // Builds a new stats object from this journal on each call; nothing is cached here.
            return new BatterStats(this, batter);
        }

        /// <summary>
        /// Generate PitcherStats for a PitcherCard
        /// </summary>
        /// <param name="pitcher">pitcher card</param>
        /// <returns>PitcherStats for pitcher</returns>
        public PitcherStats GeneratePitcherStats(PitcherCard pitcher)
        {
            return new PitcherStats(this, pitcher);
        }

        /// <summary>
        /// Generate SupportStats for a SupportCard.
        /// </summary>
        public SupportStats GenerateSupportStats(SupportCard support)
        {
            return new SupportStats(this, support);
        }

        public IEnumerable<ThrowPitchJournalEntry> FindThrowPitchEntriesWhere(Func<ThrowPitchJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is ThrowPitchJournalEntry)
                .Select(e => e as ThrowPitchJournalEntry)
                .Where(criteria);
        }

        public void RecordThrowPitchEntry(PitcherCard pitcher, BatterCard batter, PitchResult pitchResult, bool wasStrike)
        {
            var entry = new ThrowPitchJournalEntry(this, pitcher, batter, pitchResult, wasStrike);
            AddJournalEntry(entry);
        }

        public void RecordAdvanceRunnersJournalEntry(AdvanceRunnersReason reason,
            BatterCard batterCard,
            List<BatterCard> baseStateAfterAdvancement,
            PitcherCard pitcher,
            bool isHit,
            int numberOfRunsScored)
        {
            var entry = new AdvanceRunnersJournalEntry(this, reason, batterCard, baseStateAfterAdvancement, pitcher, isHit, numberOfRunsScored);
            AddJournalEntry(entry);
        }

        public IEnumerable<AdvanceRunnersJournalEntry> FindAdvanceRunnersEntriesWhere(Func<AdvanceRunnersJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is AdvanceRunnersJournalEntry)
                .Select(e => e as AdvanceRunnersJournalEntry)
                .Where(criteria);
        }

        public IEnumerable<OutJournalEntry> FindOutEntriesWhere(Func<OutJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is OutJournalEntry)
                .Select(e => e as OutJournalEntry)
                .Where(criteria);
        }

        public void RecordOutJournalEntry(OutReason reason,
            BatterCard playerThatGotOut,
            BatterCard batterWhenOutOccurred,
            Base? baseRunningTo,
            PitcherCard pitcherCard)
        {
            var entry = new OutJournalEntry(this, reason, playerThatGotOut, batterWhenOutOccurred, baseRunningTo, pitcherCard);
            AddJournalEntry(entry);
        }

        public void RecordSetBatterJournalEntry(BatterCard previousBatter, BatterCard newBatter, PitcherCard pitcher)
        {
            var entry = new SetBatterJournalEntry(this, previousBatter, newBatter, pitcher);
            AddJournalEntry(entry);
        }

        public void RecordSetPitcherJournalEntry(PitcherCard previousPitcher, PitcherCard newPitcher, BatterCard batterCard)
        {
            var entry = new SetPitcherJournalEntry(this, previousPitcher, newPitcher, batterCard);
            AddJournalEntry(entry);
        }

        private void AddJournalEntry(JournalEntry entry)
        {
            // The shared append point for most Record methods; entries are kept in call order.
            _entries.Add(entry);
        }

        public IEnumerable<SetBatterJournalEntry> FindSetBatterEntriesWhere(Func<SetBatterJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is SetBatterJournalEntry)
                .Select(e => e as SetBatterJournalEntry)
                .Where(criteria);
        }

        public IEnumerable<SetPitcherJournalEntry> FindSetPitcherEntriesWhere(Func<SetPitcherJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is SetPitcherJournalEntry)
                .Select(e => e as SetPitcherJournalEntry)
                .Where(criteria);
        }

        public void RecordReplaceBatterJournalEntry(BatterCard originalBatter, BatterCard replacementBatter)
        {
            ReplaceBatterJournalEntry entry = new ReplaceBatterJournalEntry(this, originalBatter, replacementBatter);
            AddJournalEntry(entry);
        }

        public IEnumerable<ReplaceBatterJournalEntry> FindReplaceBatterEntriesWhere(Func<ReplaceBatterJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is ReplaceBatterJournalEntry)
                .Select(e => e as ReplaceBatterJournalEntry)
                .Where(criteria);
        }

        public IEnumerable<EjectCardJournalEntry> FindEjectedCardEntriesWhere(Func<EjectCardJournalEntry, bool> criteria)
        {
            return _entries
                .Where(e => e is EjectCardJournalEntry)
                .Select(e => e as EjectCardJournalEntry)
                .Where(criteria);
        }

        /// <summary>
        /// Three overloads, one per card kind, each appending straight to the list.
        /// FindEjectedCardEntriesWhere returns all three kinds together, since each one is an
        /// EjectCardJournalEntry.
        /// </summary>
        public void RecordEjectCardJournalEntry(BatterCard batterCard)
        {
            var entry = new EjectCardJournalEntry(this, batterCard);
            _entries.Add(entry);
        }

        public void RecordEjectCardJournalEntry(PitcherCard pitcherCard)
        {
            var entry = new EjectCardJournalEntry(this, pitcherCard);
            _entries.Add(entry);
        }

        public void RecordEjectCardJournalEntry(SupportCard supportCard)
        {
            var entry = new EjectCardJournalEntry(this, supportCard);
            _entries.Add(entry);
        }
    }
}
