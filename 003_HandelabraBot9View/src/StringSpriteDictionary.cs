/*
 * Inspector-serializable ordered mapping from string keys to sprites, with a custom entry editor.
 */
using UnityEngine;
using Rotorz.Extras.Collections;

namespace Handelabra.Bot9.View
{
	[System.Serializable]
	[EditableEntry(typeof(StringSpriteDictionaryEditable))]
	public sealed class StringSpriteDictionary : OrderedDictionary<string, Sprite>
	{
	}
}
