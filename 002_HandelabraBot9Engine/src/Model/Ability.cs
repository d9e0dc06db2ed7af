using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Ability class.
    /// Main datatype class for all abilities.
    /// Contains all ability operations.
    /// </summary>
    [Serializable()]
    public class Ability : System.Runtime.Serialization.IDeserializationCallback
    {
        [NonSerialized()]
        private List<AbilityDefinition> _abilityDefinitions;
        private bool _activated;
        private bool _isInEffect;
        private bool _ignored;
        private ModelPropertyManager _propertyManager;

        /// <summary>
        /// The chained constructor already sets Card, the definition list, AbilityType and the
        /// property store; this body sets them again from the single definition.
        /// </summary>
        public Ability(ICard card, AbilityDefinition definition) : this(card, new AbilityDefinition[]{definition})
        {
            this.Card = card;

            _abilityDefinitions = new List<AbilityDefinition>();

            // add passed in ability definition
            _abilityDefinitions.Add(definition);

            // Null count means no uses have been granted yet; AdjustCount treats the first
            // adjustment as the starting value.
            UsableCount = null;

            AbilityType = definition.AbilityType;
           
            _propertyManager = new ModelPropertyManager();
        }

        /// <summary>
        /// This overload takes AbilityType from the first definition and creates the property
        /// manager.
        /// </summary>
        public Ability(ICard card, IEnumerable<AbilityDefinition> definitions)
        {
            this.Card = card;
            _abilityDefinitions = definitions.ToList();
            UsableCount = null;
            if (_abilityDefinitions.Count > 0)
            {
                AbilityType = _abilityDefinitions[0].AbilityType;
            }
            _propertyManager = new ModelPropertyManager();
        }
        #region IDeserializationCallback Members

        // re-load definitions after deserialization, since they are so static in memory they are not even serialized 
        void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
        {
            _abilityDefinitions = new List<AbilityDefinition>();

            // Restoring the definitions needs the card and its definition, so a missing card or
            // card definition throws instead of leaving an empty list.
            if(this.Card != null)
            {
                if(this.Card.CardDefinition != null)
                {
                    _abilityDefinitions.Add(this.Card.CardDefinition.FindAbilityDefinition(AbilityType));
                }
                else
                {
                    throw new System.Exception("Deserialized Ability.Card.Definition is null! Type is " + AbilityType + ", card is " + Card.Identifier);
                }
            }
            else
            {
                throw new System.Exception("Deserialized Ability.Card is null! Type is " + AbilityType);
            }
        }

        #endregion

        public override string ToString()
        {
            return string.Format("[{0}: AbilityType={1}, Card={2}, UsableCount={3}, TotalUsableCount={4}, IsActivated={5}, IsInEffect={6}, UsedThisPitch={7}, EarnedThisPitch={8}, IsAvailable={9}]", 
                this.GetType().Name,
                AbilityType,
                Card,
                UsableCount,
                TotalUsableCount,
                IsActivated,
                IsInEffect,
                UsedThisPitch,
                EarnedThisPitch,
                IsAvailable);
        }

        /// <summary>
        /// Gets the ability definition.
        /// </summary>
        /// <value>The definition of the ability.</value>
        public AbilityDefinition Definition
        {
            get
            {
                // With several definitions only the first is exposed here; null if the list is
                // empty.
                return _abilityDefinitions.FirstOrDefault();
            }
        }
        /// <summary>
        /// Gets the ability definitions. Should only be used for logging purposes.
        /// </summary>
        /// <value>The definitions.</value>
        public IEnumerable<AbilityDefinition> Definitions
        {
            get
            {
                return _abilityDefinitions;
            }
        }
        /// <summary>
        /// Gets the card that this ability belongs to (if any.)
        /// </summary>
        /// <value>The card.</value>
        public ICard Card
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the player card that this ability belongs to (if any.)
        /// </summary>
        /// <value>The player card.</value>
        public IPlayerCard PlayerCard
        {
            get
            {
                if(Card is IPlayerCard)
                    return (IPlayerCard)Card;
                return null;
            }
        }
        /// <summary>
        /// Gets the usable count.
        /// </summary>
        /// <value>The count.</value>
        public int? UsableCount
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is special ability.
        /// </summary>
        /// <value><c>true</c> if this instance is special; otherwise, <c>false</c>.</value>
        public bool IsSpecial
        {
            get
            {
                return AbilityType == AbilityType.Special;
            }
        }
        /// <summary>
        /// Gets the total usable count.
        /// </summary>
        /// <value>The total count.</value>
        public int? TotalUsableCount
        {
            get
            {
                // Traits have no use count; null marks them as unlimited rather than exhausted.
                if (AbilityType == AbilityType.Trait)
                {
                    return null;
                }

                int total = UsableCount ?? 0;

                // Uses granted by a "choose any" pool on the player card are added for the types
                // it allows, e.g. UsableCount 1 plus ChooseAnyCount 2 gives 3.
                if (PlayerCard != null && PlayerCard.ChooseAnyTypes != null && PlayerCard.ChooseAnyTypes.Contains(AbilityType))
                {
                    total += PlayerCard.ChooseAnyCount;
                }

                return total;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is activated.
        /// </summary>
        /// <value><c>true</c> if this instance is activated; otherwise, <c>false</c>.</value>
        public bool IsActivated
        {
            get { return _activated; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is in effect.
        /// </summary>
        /// <value><c>true</c> if this instance is in effect; otherwise, <c>false</c>.</value>
        public bool IsInEffect
        {
            get { return AbilityStatus == AbilityStatus.InEffect; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is ignored.
        /// </summary>
        /// <value><c>true</c> if this instance is ignored; otherwise, <c>false</c>.</value>
        public bool IsIgnored
        {
            get { return _ignored; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance was used this pitch.
        /// </summary>
        /// <value><c>true</c> if used this pitch; otherwise, <c>false</c>.</value>
        public bool UsedThisPitch
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance was earned this pitch.
        /// </summary>
        /// <value><c>true</c> if earned this pitch; otherwise, <c>false</c>.</value>
        public bool EarnedThisPitch
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets a value indicating whether this instance is available.
        /// </summary>
        /// <value><c>true</c> if this instance is available; otherwise, <c>false</c>.</value>
        public bool IsAvailable
        {
            get { return AbilityStatus == AbilityStatus.Available; }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is unavailable.
        /// </summary>
        /// <value><c>true</c> if this instance is unavailable; otherwise, <c>false</c>.</value>
        public bool IsUnavailable
        {
            get { return AbilityStatus == AbilityStatus.Unavailable; }
        }
        /// <summary>
        /// Gets the debug name.
        /// </summary>
        /// <value>The name of the debug.</value>
        public string DebugName
        {
            get
            {
                return "" + Card.Title + "'s " + AbilityType + " ability";
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance has multiple definitions (only used in special case where two different player cards have the same ability with a different definition.)
        /// </summary>
        /// <value><c>true</c> if this instance has multiple definitions; otherwise, <c>false</c>.</value>
        public bool HasMultipleDefinitions
        {
            get { return _abilityDefinitions.Count() > 1; }
        }
        /// <summary>
        /// Gets the type of the ability.
        /// </summary>
        /// <value>Type of the ability.</value>
        public AbilityType AbilityType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is influence.
        /// </summary>
        /// <value><c>true</c> if this instance is influence; otherwise, <c>false</c>.</value>
        public bool IsInfluence
        {
            get 
            { 
                return AbilityType == AbilityType.HomeInfluence || AbilityType == AbilityType.AwayInfluence; 
            }
        }

        /// <summary>
        /// Gets the ability status.
        /// </summary>
        /// <value>The ability status.</value>
        public AbilityStatus AbilityStatus
        {
            // Ignored wins over every other flag for traits and influences, and in-effect wins
            // over activated.
            get
            {
                if (IsTrait || IsInfluence)
                {
                    if (_ignored)
                    {
                        return AbilityStatus.Unavailable;
                    }
                    else if (_isInEffect)
                    {
                        return AbilityStatus.InEffect;
                    }
                    else if (_activated)
                    {
                        return AbilityStatus.Activated;
                    }
                    else
                    {
                        return AbilityStatus.Available;
                    }
                }
                else
                {
                    // Other abilities have no ignored check; in-effect wins even when no uses
                    // remain.
                    if (_isInEffect)
                    {
                        return AbilityStatus.InEffect;
                    }
                    else
                    {
                        if (TotalUsableCount != null)
                        {
                            // No uses left, counting the choose-any pool, makes the ability
                            // unavailable whatever its activated flag.
                            if (TotalUsableCount == 0)
                            {
                                return AbilityStatus.Unavailable;
                            }
                            else
                            {
                                if (_activated)
                                {
                                    return AbilityStatus.Activated;
                                }
                                else
                                {
                                    return AbilityStatus.Available;
                                }
                            }
                        }
                    }

                    // Reached when TotalUsableCount is null.
                    return AbilityStatus.Unavailable;
                }
            }
        }
        public bool IsTrait
        {
            get 
            { 
                return AbilityType == AbilityType.Trait;
            }
        }
        /// <summary>
        /// Returns the change actually applied after clamping at zero, e.g. count 1 adjusted by -3
        /// becomes 0 and returns -1; returns null for traits and on the first adjustment of an
        /// unset count.
        /// </summary>
        public int? AdjustCount(int amount)
        {
            if (AbilityType != AbilityType.Trait)
            {
                int? old = UsableCount;
                if(UsableCount != null)
                    UsableCount += amount;
                else UsableCount = amount;
                // Counts never go negative, even when the first adjustment is negative.
                UsableCount = System.Math.Max(0, (int)UsableCount);
                if(UsableCount != null && old != null)
                    return (int)UsableCount - (int)old;
            }
            return null;
        }
        /// <summary>
        /// Unlike AdjustCount, no clamp is applied, so a negative amount is stored as given; traits
        /// are ignored.
        /// </summary>
        public void SetCount(int amount)
        {
            if(AbilityType != AbilityType.Trait)
            {
                UsableCount = amount;
            }
        }

        public void ResetCount()
        {
            SetCount(0);
        }

        public void SetActivatable(bool activatable)
        {
            _activated = activatable;
        }

        public void SetInEffect(bool inEffect)
        {
            _isInEffect = inEffect;
        }

        public void SetProperty(string key, int? value)
        {
            _propertyManager.SetPropertyInt(key, value);
        }

        public void SetProperty(string key, BatterCard value)
        {
            _propertyManager.SetProperty(key, value);
        }

        /// <summary>
        /// Sets a bool value for the given key.
        /// </summary>
        /// <param name="key">Model property key</param>
        /// <param name="value">Model property value</param>
        public void SetProperty(string key, bool value)
        {
            _propertyManager.SetProperty(key, value);
        }

        public void SetPropertyInt(string key, int? value)
        {
            _propertyManager.SetPropertyInt(key, value);
        }

        /// <summary>
        /// Clears the property with the given key.
        /// </summary>
        /// <param name="key">Model property key</param>
        public void ClearProperty(string key)
        {
            _propertyManager.ClearProperty(key);
        }

        /// <summary>
        /// Does nothing when the key has no int value, so a counter must be set before it can be
        /// incremented.
        /// </summary>
        public void IncrementProperty(string key)
        {
            int? value = GetPropertyInt(key);
            if(value != null)
            {
                SetProperty(key, (int)value + 1);
            }
        }

        public int? GetPropertyInt(string key)
        {
            return _propertyManager.GetPropertyInt(key);
        }

        public BatterCard GetPropertyBatterCard(string key)
        {
            return _propertyManager.GetPropertyBatterCard(key);
        }

        public bool? GetPropertyBool(string key)
        {
            return _propertyManager.GetPropertyBool(key);
        }

        public void SetIgnored(bool ignored)
        {
            _ignored = ignored;
        }

        public void SetUsedThisPitch(bool used)
        {
            UsedThisPitch = used;
        }


        public void SetEarnedThisPitch(bool used)
        {
            EarnedThisPitch = used;
        }

    }
}
