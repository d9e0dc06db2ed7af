/*
 * Declares a GameActionView subclass with no members, inheriting all handling unchanged.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	public class SetChooseAnyCountActionView : GameActionView
	{
	}
}
