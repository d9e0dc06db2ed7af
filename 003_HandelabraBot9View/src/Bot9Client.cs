/*
 * Wraps a Photon load-balancing client over UDP for two-player matches. It turns operation
 * responses and room events into typed C# events and creates rooms whose match settings live in
 * custom room properties. Both overrides call the base handler first, so Photon's own state, such
 * as CurrentRoom, is already updated when a subscriber runs. Failed operations surface only
 * through the On...Failed events, while successes are only logged. The string keys and byte event
 * codes declared here are what both players use to read room properties, player properties and
 * custom event payloads.
 */
using System;

using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Hashtable = ExitGames.Client.Photon.Hashtable;

using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
	public class Bot9Client : LoadBalancingClient
	{
		public delegate void ActivationInfoReceivedHandler(Hashtable data);

		public delegate void NoRandomMatchFoundHandler();

		public delegate void OperationErrorHandler(short returnCode, string debugMessage);

		public delegate void PlayerJoinedHandler(int playerID);

		public delegate void PlayerLeftHandler(int playerID, bool isInactive);

		public delegate void PropertiesChangedHandler();

		public delegate void RunRollSuccessReceivedHandler(float timeElapsed);

		private static readonly TypedLobby _rankedLobby = new TypedLobby("rankedLobby", LobbyType.SqlLobby);
		private static readonly TypedLobby _casualLobby = new TypedLobby("casualLobby", LobbyType.SqlLobby);

		public Bot9Client()
			: base(ConnectionProtocol.Udp)
		{
		}

		public static TypedLobby RankedLobby
		{
			get { return _rankedLobby; }
		}

		public static TypedLobby CasualLobby
		{
			get { return _casualLobby; }
		}

		public event PropertiesChangedHandler OnPropertiesChanged;

		public event PlayerLeftHandler OnPlayerLeft;

		public event PlayerJoinedHandler OnPlayerJoined;

		public event NoRandomMatchFoundHandler OnNoRandomMatchFound;

		public event ActivationInfoReceivedHandler OnActivationInfoReceived;

		public event RunRollSuccessReceivedHandler OnRunRollSuccessReceived;

		public event OperationErrorHandler OnJoinGameFailed;

		public event OperationErrorHandler OnCreateGameFailed;

		public event OperationErrorHandler OnJoinRandomGameFailed;

		public event OperationErrorHandler OnRaiseEventFailed;

		public event OperationErrorHandler OnSetPropertiesFailed;

		/// <summary>
		/// In a Photon SQL lobby only properties named C0 to C9 can be used in matchmaking filters,
		/// so these two keys are the ones CreateRoom copies into the lobby listing; the other room
		/// keys stay inside the room.
		/// </summary>
		public const string RoomHasMatchStartedKey = "C0";
		public const string RoomRankingKey = "C1";
		public const string RoomRandomSeedKey = "rs";
		public const string RoomUseRealTimeContactKey = "rtc";
		public const string RoomAllowSupportCharactersKey = "sc";
		public const string RoomIsRankedKey = "ir";
		public const string RoomAreOptionsSet = "os";

		/// <summary>
		/// Changes to any of these player properties, or to room properties, arrive as a
		/// PropertiesChanged event, which OnPropertiesChanged forwards without saying which key
		/// changed.
		/// </summary>
		public const string PlayerTeamTypeKey = "tt";
		public const string PlayerReadyToPlayKey = "rtp";
		public const string PlayerPitchingLineupKey = "pl";
		public const string PlayerBattingLineupKey = "bl";
		public const string PlayerSupportIdentifierKey = "si";
		public const string PlayerRankingKey = "rnk";
		public const string PlayerPlayAgainKey = "pa";

		/// <summary>
		/// Custom event codes matched in OnEvent: code 0 carries a Hashtable of activation data and
		/// code 1 a float elapsed time.
		/// </summary>
		public const byte ActivationInfoEventCode = 0;
		public const byte RunRollSuccessEventCode = 1;

		/// <summary>
		/// Keys inside an activation Hashtable; several kinds reuse the same letter ("s", "d",
		/// "l"), so a key only has meaning together with the kind of activation the payload
		/// describes.
		/// </summary>
		public const string Activation_Key = "k";
		public const string RunRoll_TimeElapsed_Key = "te";
		public const string AdjustDieAbility_AdjustmentToMake_Key = "a";
		public const string CardsActivation_SelectedCardIdentifier_Key = "s";
		public const string GoodEyeAbility_SelectedDieValue_Key = "s";
		public const string HandednessActivation_Handedness_Key = "h";
		public const string PitchTokensActivation_Direction_Key = "d";
		public const string PitchTokensActivation_Location_Key = "l";
		public const string PitcherFatigueActivation_Direction_Key = "d";
		public const string PitcherFatigueActivation_Location_Key = "l";
		public const string ReliefActivation_Direction_Key = "d";
		public const string ReliefActivation_Location_Key = "l";
		public const string ReliefActivation_PitcherIdentifier_Key = "p";
		public const string RerollDiceAbility_DieToReroll_Key = "d";
		public const string RunRollsActivation_WinningTeam_Key = "w";

		/// <summary>
		/// After the base handler, each failing operation is passed on with Photon's return code
		/// and debug message; operation codes not listed raise nothing.
		/// </summary>
		public override void OnOperationResponse(OperationResponse operationResponse)
		{
			base.OnOperationResponse(operationResponse);

			switch (operationResponse.OperationCode)
			{
				case OperationCode.WebRpc:
					if (operationResponse.ReturnCode == (short)ErrorCode.Ok)
					{
					}
					break;
				case OperationCode.JoinGame:
					if (operationResponse.ReturnCode != (short)ErrorCode.Ok)
					{
						if (OnJoinGameFailed != null)
						{
							OnJoinGameFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
						}
					}
					else
					{
						Debug.Log("Joined a game!");
					}
					break;
				case OperationCode.CreateGame:
					if (operationResponse.ReturnCode != (short)ErrorCode.Ok)
					{
						if (OnCreateGameFailed != null)
						{
							OnCreateGameFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
						}
					}
					// Photon answers a room creation first from the master server and again from
					// the game server after the client moves there, so success is logged only for
					// the game-server answer, when CurrentRoom exists.
					if (this.Server == ServerConnection.GameServer && operationResponse.ReturnCode == (short)ErrorCode.Ok)
					{
						Debug.Log("Created a game! " + this.CurrentRoom);
					}
					break;
				case OperationCode.JoinRandomGame:
					// No random match is not treated as a failure: it raises only
					// OnNoRandomMatchFound, and only other nonzero codes reach
					// OnJoinRandomGameFailed.
					if (operationResponse.ReturnCode == ErrorCode.NoRandomMatchFound)
					{
						Debug.Log("Bot9Client: NoRandomMatchFound");
						if (OnNoRandomMatchFound != null)
						{
							OnNoRandomMatchFound();
						}
					}
					else if (operationResponse.ReturnCode != (short)ErrorCode.Ok)
					{
						if (OnJoinRandomGameFailed != null)
						{
							OnJoinRandomGameFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
						}
					}
					else
					{
						Debug.Log("Joined a random game!");
					}
					break;
				case OperationCode.RaiseEvent:
					if (operationResponse.ReturnCode != (short)ErrorCode.Ok)
					{
						if (OnRaiseEventFailed != null)
						{
							OnRaiseEventFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
						}
					}
					break;
				case OperationCode.SetProperties:
					if (operationResponse.ReturnCode != (short)ErrorCode.Ok)
					{
						if (OnSetPropertiesFailed != null)
						{
							OnSetPropertiesFailed(operationResponse.ReturnCode, operationResponse.DebugMessage);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Custom content and the sender's actor number are read once before dispatch; each stays
		/// null when its parameter is absent.
		/// </summary>
		public override void OnEvent(EventData photonEvent)
		{
			base.OnEvent(photonEvent);

			object data = null;
			if (photonEvent.Parameters.ContainsKey(ParameterCode.CustomEventContent))
			{
				data = photonEvent.Parameters[ParameterCode.CustomEventContent];
			}
			int? senderID = null;
			if (photonEvent.Parameters.ContainsKey(ParameterCode.ActorNr))
			{
				senderID = (int)photonEvent.Parameters[ParameterCode.ActorNr];
			}

			switch (photonEvent.Code)
			{
				case EventCode.PropertiesChanged:
					if (OnPropertiesChanged != null)
					{
						OnPropertiesChanged();
					}
					break;
				// Join and Leave read senderID.Value, so they need the ActorNr parameter to be
				// present in the event.
				case EventCode.Join:
					Debug.Log("A player joined: " + senderID);
					if (OnPlayerJoined != null)
					{
						OnPlayerJoined(senderID.Value);
					}
					break;
				case EventCode.Leave:
					Debug.Log("A player left: " + senderID);
					bool isInactive = false;
					if (photonEvent.Parameters.ContainsKey(ParameterCode.IsInactive))
					{
						isInactive = (bool)photonEvent.Parameters[ParameterCode.IsInactive];
					}
					Debug.Log("IsInactive: " + isInactive);
					// The nickname is read only while CurrentRoom still lists the actor, so a
					// player already removed is logged without a name.
					if(CurrentRoom.Players.ContainsKey(senderID.Value))
                    {
						Debug.Log("Their name was: " + CurrentRoom.Players[senderID.Value].NickName);
					}
					if (OnPlayerLeft != null)
					{
						OnPlayerLeft(senderID.Value, isInactive);
					}
					break;
				case ActivationInfoEventCode:
					if (OnActivationInfoReceived != null)
					{
						// The as cast yields null when the content is missing or is not a
						// Hashtable, and subscribers receive that null.
						OnActivationInfoReceived(data as ExitGames.Client.Photon.Hashtable);
					}
					break;
				case RunRollSuccessEventCode:
					// This is a direct unboxing cast, so the content must be a boxed float; any
					// other type, or no content, throws before a subscriber runs.
					float timeElapsed = (float)data;
					if (OnRunRollSuccessReceived != null)
					{
						OnRunRollSuccessReceived(timeElapsed);
					}
					break;
			}
		}

		/// <summary>
		/// Completes the room properties and asks Photon to create a two-player room in the current
		/// lobby. A null table is replaced by a new one; otherwise the caller's table is written to
		/// in place. With no seed given, the current UTC file time is cast to int, which in C#'s
		/// default unchecked context keeps only its low 32 bits.
		/// </summary>
		public bool CreateRoom(bool isVisible = true, Hashtable customProperties = null, string roomName = null)
		{
			if (customProperties == null)
				customProperties = new Hashtable();
			// Ranked rooms overwrite whatever the caller passed for these keys and publish the
			// local score under the lobby-visible ranking key.
			if (CurrentLobby == RankedLobby)
			{
				// Values should be forced by us in ranked games
				customProperties[RoomIsRankedKey] = true;
				customProperties[RoomUseRealTimeContactKey] = false;
				customProperties[RoomAllowSupportCharactersKey] = true;

				// Set Ranking
				customProperties[RoomRankingKey] = RankingHelper.CurrentScore;
			}
			else
			{
				// Casual rooms keep caller values and fill only missing keys from saved
				// preferences, each defaulting to true.
				if (customProperties.ContainsKey(RoomUseRealTimeContactKey) == false)
					customProperties[RoomUseRealTimeContactKey] = PlayerPrefsX.GetBool("UseRealTimeContact", true);
				if (customProperties.ContainsKey(RoomAllowSupportCharactersKey) == false)
					customProperties[RoomAllowSupportCharactersKey] = PlayerPrefsX.GetBool("AllowSupportCharacters", true);
			}

			// If no seed is specified, generate one
			if (customProperties.ContainsKey(RoomRandomSeedKey) == false)
				customProperties[RoomRandomSeedKey] = (int)DateTime.Now.ToFileTimeUtc();

			// Caps the room at two players, shares each player's user ID with the other, and
			// copies only the started flag and ranking into the lobby listing.
			RoomOptions roomOptions = new RoomOptions()
			{
				CustomRoomProperties = customProperties,
				MaxPlayers = 2,
				IsVisible = isVisible,
				PublishUserId = true,
				CustomRoomPropertiesForLobby = new string[] { RoomHasMatchStartedKey, RoomRankingKey }
			};

			// The bool only says whether the request could be sent; the server's answer comes
			// later through OnOperationResponse, where a refusal raises OnCreateGameFailed.
			bool createRoomSuccess = OpCreateRoom(roomName, roomOptions, CurrentLobby);

			return createRoomSuccess;
		}
	}
}
