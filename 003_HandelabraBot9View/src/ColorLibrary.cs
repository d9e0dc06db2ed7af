/*
 * Asset holding named colors in an ordered string-to-Color dictionary; the sealed subclasses give
 * the generic dictionary a concrete type for serialization and inspector editing.
 */
using Rotorz.Extras.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    [CreateAssetMenu]
    public class ColorLibrary : ScriptableObject
    {
        public OrderedDictionary_string_Color colors;
    }

    [EditableEntry(typeof(EditableOrderedDictionary_string_Color))]
    [Serializable]
    public sealed class OrderedDictionary_string_Color : Rotorz.Extras.Collections.OrderedDictionary<string, Color>
    { }

    public sealed class EditableOrderedDictionary_string_Color : EditableEntry<OrderedDictionary_string_Color>
    { }
}
