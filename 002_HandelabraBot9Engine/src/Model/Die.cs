/*
 * Models one die whose faces come from a side map of generic values. Rolling picks a random side
 * index and copies that face into both the natural and current values, while SetValue and FlipDie
 * change the current value later. SideIndex is kept in step with the current value so that FlipDie
 * and GetFlippedValue can read the opposite face. A result queued with FixNextDieRollResult
 * replaces the next roll once. Clone copies the values into a die that shares this die's Random
 * and side map.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

	[Serializable]
	public class Die<T> : IDie, ICloneable
	{
		#region Properties (8)
		
		public DieType DieType { get; private set; }

		public T NaturalValue { get; protected set; }

		public T CurrentValue { get; protected set; }

		public T[] SideMap { get; private set; }

		public int NumberOfSides { get {return SideMap.Count(); } }

		public Random Randomizer { get; private set; }

		public int RollCount { get; private set; }

        public int SideIndex { get; private set; }

        public String CurrentValueString
        {
            get
            {
                return string.Concat(CurrentValue);
            }
        }

        public bool IsSet
        {
            get
            {
                // With the nullable value types used by DieFactory, default(T) is null, so a die
                // is unset after construction or Reset and counts as set once it is rolled or
                // given a value.
                return (CurrentValue != null) || (NaturalValue != null);
            }
        }

        public bool IsNumerical {
        	get {
        		return typeof(T) == typeof(int?);        		
        	}
        }

        public bool IsPitchDie {
        	get {
        		return typeof(T) == typeof(PitchType?);        		
        	}
        }

        /// <summary>
        /// If the die was last rolled, this field contains the reason why. Otherwise null.
        ///</summary>
        public RollDiceReason RollDiceReason { get; private set; }

        public T FixedDieResult { get; private set; }

        #endregion Properties

        #region Constructors (1)
        
		public Die(Random randomizer, DieType type, T[] sideMap)
		{
			DieType = type;

			NaturalValue = default(T);
			CurrentValue = default(T);

			Randomizer = randomizer;
			SideMap = sideMap;
			RollCount = 0;

            if(SideMap.Count() != Constants.NumberOfDieSides)
                Log.Warning("SideMap for die " + type + " does not have exactly " + Constants.NumberOfDieSides + " sides.");
		}
		#endregion Constructors

		#region Methods (2)

		/// <summary>
		/// Rolls the die.
		/// </summary>
        public void RollDie(RollDiceReason reason)
        {
            RollCount++;
            // A queued result becomes both the natural and current value, and SetValue picks a
            // side index holding it; clearing it afterwards limits the override to one roll,
            // though RollCount still counts that roll.
            if (FixedDieResult != null)
            {
            	SetValue(FixedDieResult, true);
                FixedDieResult = default(T);
            }
            else
            {
            	SideIndex = Randomizer.Next(NumberOfSides);
                NaturalValue = SideMap[SideIndex];
                CurrentValue = NaturalValue;
            }

            RollDiceReason = reason;
        }

        /// <summary>
        /// Sides are mirrored around the middle of the map: with six sides, index 0 swaps with 5, 1
        /// with 4 and 2 with 3, so a pitch die showing Corner at index 0 flips to Ball at index 5.
        /// NaturalValue is left unchanged.
        /// </summary>
        public void FlipDie()
        {
            // rearrange the SideIndex
            SideIndex = Constants.NumberOfDieSides - SideIndex - 1; // -1 because NumberSides 6 should be index 5
            // flip the value
            CurrentValue = SideMap[SideIndex];
        }

        public T GetFlippedValue() {
            int index = Constants.NumberOfDieSides - SideIndex - 1;
            return SideMap[index];
        }

        /// <summary>
        /// Sets the die to a particular value. Note that this does NOT actually roll the die, it just sets its value.
        /// </summary>
        public void SetValue(T newValue, bool alsoSetNatural)
        {
            CurrentValue = newValue;
            if (alsoSetNatural)
            {
                NaturalValue = newValue;
            }
            UpdateSideIndex();
        }

        public void SetNaturalValue(T value) {
            NaturalValue = value;
        }

        /// <summary>
        /// Finds one random side index that matches the currently set value and uses its index as the new SideIndex.
        /// Works best for non-numeric die types.
        /// </summary>
        public void UpdateSideIndex() {         
            // When several sides carry the same value, one of them is chosen at random, which
            // changes later flips: on the pitch die, a Ball placed at index 2 flips to Strike, but
            // at index 5 it flips to Corner.
            List<int> matchingSideIndexes = new List<int>();

            // Find all matching indices
            for(int i = 0; i < SideMap.Count(); i++) {
                if(SideMap.ElementAt(i).Equals(CurrentValue)) {
                    matchingSideIndexes.Add(i);
                }
            }

            SideIndex = matchingSideIndexes.TakeRandom(1, Randomizer).FirstOrDefault();
        }

        public override string ToString()
        {
            return string.Format("[Die: DieType={0}, NaturalValue={1}, CurrentValue={2}, SideMap=[{3}], NumberOfSides={4}, Randomizer={5}, RollCount={6}, SideIndex={7}, CurrentValueString={8}]", DieType, NaturalValue, CurrentValue, SideMap.ToCommaList(), NumberOfSides, Randomizer, RollCount, SideIndex, CurrentValueString);
        }

        public void Reset() {
            CurrentValue = default(T);
            NaturalValue = default(T);
        }

        public void FixNextDieRollResult(T result) {
            FixedDieResult = result;
        }

        public object Clone()
        {
            // The clone starts with RollCount 0, no queued result and no roll reason, and its
            // SideIndex is chosen again from the matching sides, so it may differ from this die's.
            Die<T> clone = new Die<T>(Randomizer, DieType, SideMap);
            clone.SetValue(CurrentValue, false);
            clone.SetNaturalValue(NaturalValue);
            return clone;
        }

		#endregion
	}
}
