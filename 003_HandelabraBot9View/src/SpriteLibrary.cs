/*
 * Asset mapping string keys to sprites; the sealed subclass makes that dictionary editable as an
 * entry.
 */
using Rotorz.Extras.Collections;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    [CreateAssetMenu]
    public class SpriteLibrary : ScriptableObject
    {
        public StringSpriteDictionary sprites;
    }

    public sealed class StringSpriteDictionaryEditable : EditableEntry<StringSpriteDictionary>
    { }
}
