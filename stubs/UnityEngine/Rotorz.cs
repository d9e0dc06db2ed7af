// Stands in for Rotorz.Extras.Collections (the inspector-editable ordered dictionary).
using System;
using System.Collections.Generic;

namespace Rotorz.Extras.Collections
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EditableEntryAttribute : Attribute
    {
        public EditableEntryAttribute(Type editableEntryType) { }
    }

    public abstract class EditableEntry<T> { }

    public class OrderedDictionary<TKey, TValue>
    {
        /// <summary>
        /// Backed by a plain Dictionary, so no insertion order is kept, unlike the real ordered
        /// dictionary.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();
        public TValue this[TKey key] { get { return _values[key]; } set { _values[key] = value; } }
        public bool ContainsKey(TKey key) { return _values.ContainsKey(key); }
    }
}
