using System;
using System.Reflection;
using System.IO;
using Boomlagoon.JSON;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
	/// <summary>
	/// Base for all card definitions; fields are filled either from a given JSON object or by
	/// looking up an identifier in the embedded card list for the card type.
	/// </summary>
	public class CardDefinition : Definition
	{
		/// <summary>
		/// Used alongside Identifier to select the correct JSON from which the object is defined.
		/// </summary>
		/// <value>The type of the card.</value>
		public CardType CardType { get; private set; }

		/// <summary>
		/// The expansion the card is a part of.
		/// </summary>
		/// <value>The expansion identifier.</value>
		public string ExpansionIdentifier { get; private set; }

		/// <summary>
		/// The player-facing title of the card, the single most-identifiable UI element. 
		/// </summary>
		/// <value>The title.</value>
		public string Title { get; private set; }

		/// <summary>
		/// The number that this card has in the expansion it was added in.
		/// 
		/// Is not guaranteed to be unique. Will most commonly be a 3-digit ordinal.
		/// But may be suffixed by indicators like 'a', 'b', 'c'.
		/// </summary>
		/// <value>The card number.</value>
		public string CardNumber { get; private set; }

		/// <summary>
		/// Team's may have many unique player cards, while distinct nonetheless they reference
		/// certain team specific information (like Team Name, or Field Position).
		/// To provide context for that team's cards identifier, we have this optional key.
		/// </summary>
		/// <value>The team identifier.</value>
		public string TeamIdentifier { get; private set; }

		/// <summary>
		/// The optional fun fact text of the card.
		/// </summary>
		/// <value>The fun fact.</value>
		public string FunFact { get; private set; }

		public string TriviaQuestion { get; private set; }
		public string TriviaAnswer { get; private set; }

		public bool IsValid { get; private set; }

		public CardDefinition() {}
		public CardDefinition(CardType cardType, string identifier) {
			LoadCardByIdentifier(cardType, identifier);
		}
		public CardDefinition(JSONObject jsonObject, CardType cardType) {
			CardType = cardType;
			LoadJSON(jsonObject);
		}


		/// <summary>
		/// The card list resource name comes from the type name, e.g. CardType.Pitcher reads
		/// "Handelabra.Bot9.Engine.CardLists.PitcherCardList.txt".
		/// </summary>
		public void LoadCardByIdentifier(CardType cardType, string identifier) {
			CardType = cardType;
			Identifier = identifier;

			string cardList = string.Format("{0}CardList", cardType.ToString());
			Assembly assembly = Assembly.GetExecutingAssembly();
			string fullCardListName = string.Format("Handelabra.Bot9.Engine.CardLists.{0}.txt", cardList);
			Stream stream = assembly.GetManifestResourceStream(fullCardListName);
			if(stream != null)
			{
				// read the card list from resource
				String cardJsonText = null;
				using (StreamReader streamReader = new StreamReader(stream))
				{
					cardJsonText = streamReader.ReadToEnd();
				}

				if(cardJsonText != null) {
					JSONObject cardListJson = JSONObject.Parse(cardJsonText);
					
					// look for the one with the right identifier
					foreach(JSONValue bookValue in Definition.GetArray(cardListJson, "cards")) {
						JSONObject entry = bookValue.Obj;
						var entryIdentifier = GetString(entry, "identifier", false, false);
						if(entryIdentifier == identifier) {
							// populate values for this specific draw
							LoadJSON(entry);
							IsValid = true;
						}
					}
				}
				else {
					throw new Exception("CardDefinition could not load JSON from resource for Identifier: " + identifier);
				}
			}
			else {
				throw new Exception("CardDefinition could not load resource named: " + fullCardListName + ". Did you set the Build Action to EmbeddedResource?");
			}
		}

		public virtual void LoadJSON(JSONObject jsonObject) {
			
			// Identifier is overwritten from the JSON, so a loaded entry's own identifier replaces
			// the one used to find it.
			Identifier = GetString(jsonObject, "identifier", false, false);
			ExpansionIdentifier = GetString(jsonObject, "expansionIdentifier", false, false);
			Title = GetString(jsonObject, "title", false, false);
			CardNumber = GetString(jsonObject, "cardNumber", false, false);
			TeamIdentifier = GetString(jsonObject, "teamIdentifier", false, false);
			// The fun fact and trivia fields may be absent; the others are read as required.
			FunFact = GetString(jsonObject, "funFact", true, false);
			TriviaQuestion = GetString(jsonObject, "triviaQuestion", true, false);
			TriviaAnswer = GetString(jsonObject, "triviaAnswer", true, false);
		}

		public override string ToString()
		{
			return string.Format("[CardDefinition: CardType={0}, ExpansionIdentifier={1}, Title={2}, CardNumber={3}, TeamIdentifier={4}, FunFact={5}]", CardType, ExpansionIdentifier, Title, CardNumber, TeamIdentifier, FunFact);
		}

		/// <summary>
		/// A missing required ability throws; a missing optional one returns null.
		/// </summary>
		protected AbilityDefinition GetAbilityDefinition(JSONObject jsonObject, string jsonKey, bool isOptional = false) {
			var abilityJson = GetObject (jsonObject, jsonKey, isOptional);

			if (abilityJson != null) {
				// The JSON key chooses the ability type, so only keys known to GetAbilityType can
				// be used.
				return new AbilityDefinition(Identifier, GetAbilityType(jsonKey), abilityJson);
			}
			else if(!isOptional)
			{
				throw new Exception(Identifier + " did not provide an ability information for " + jsonKey + ".");
			}
			return null;
		}

		protected AbilityType GetAbilityType(string key) {
			if(key == "redAbility") {
				return AbilityType.Red;
			}
			else if(key == "whiteAbility") {
				return AbilityType.White;
			}
			else if(key == "doubleAbility") {
				return AbilityType.Double;
			}
			else if(key == "trait") {
				return AbilityType.Trait;
			}
			else if(key == "homeInfluence") {
				return AbilityType.HomeInfluence;
			}
			else if(key == "awayInfluence") {
				return AbilityType.AwayInfluence;
			}
			throw new Exception(Identifier + " did not provide a valid Ability Type: " + key);
		}

		/// <summary>
		/// Base definitions have no abilities; subclasses override this.
		/// </summary>
		public virtual AbilityDefinition FindAbilityDefinition(AbilityType type) {
			return null;
		}
	}
}
