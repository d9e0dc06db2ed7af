/*
 * Internal contract exposing one read-only bool, isSingletonObject, to implementers.
 */
using UnityEngine;

internal interface ISingletonMonoBehaviour {
	bool isSingletonObject { get; }
}
