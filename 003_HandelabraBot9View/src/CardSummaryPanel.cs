/*
 * Shows a player card's name, position, headshot and team colour, and stores a callback for
 * Clicked to run. The headshot is looked up by the card's Identifier and the colour by the
 * definition's TeamIdentifier. A missing headshot clears the sprite with a warning. A missing
 * colour only logs a warning and leaves the graphics with their previous colours.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class CardSummaryPanel : MonoBehaviour
	{
		public TextMeshProUGUI NameLabel;
		public Text PositionLabel;
		public Image HeadshotImage;
		public Graphic[] TeamColoredGraphics;
		public SpriteLibrary HeadshotSpriteLibrary;
		public ColorLibrary TeamColorLibrary;
		private Action _clickedCallback;

		public void ConfigureWithCard(IPlayerCard card, Action clickedCallback)
		{
			NameLabel.text = card.Title;
			PositionLabel.text = GameConstants.GetPositionName(card.PlayerCardDefinition.Position, false);
			var teamIdentifier = card.PlayerCardDefinition.TeamIdentifier;

			// Sprite
			if (HeadshotSpriteLibrary.sprites.ContainsKey(card.Identifier))
			{
				HeadshotImage.sprite = HeadshotSpriteLibrary.sprites[card.Identifier];
			}
			else
			{
				Debug.LogWarning("Headshot sprite not found for " + card.Identifier, this);
				HeadshotImage.sprite = null;
			}

			// Colored Graphics
			if (TeamColorLibrary.colors.ContainsKey(teamIdentifier))
			{
				Color teamColor = TeamColorLibrary.colors[teamIdentifier];
				foreach (var g in TeamColoredGraphics)
				{
					g.color = teamColor;
				}
			}
			else
			{
				Debug.LogWarning("Team color not found for " + teamIdentifier, this);
			}

			// Replaces any earlier callback, so only the latest configuration responds to clicks.
			_clickedCallback = clickedCallback;
		}

		public void Clicked()
		{
			// A null callback makes clicks do nothing.
			if (_clickedCallback != null)
			{
				_clickedCallback();
			}
		}
	}
}
