// Stand-in for the Photon LoadBalancing client (ExitGames.Client.Photon.LoadBalancing) that the View calls:
// LoadBalancingClient, Player, Room, RoomOptions, TypedLobby and the codes. It talks to the in-process
// server in InProcessServer.cs instead of a network; answers and events wait in the client's queue until Service().
// The enums MatchmakingMode, LobbyType and ServerConnection are declared by the View (AOSP.cs), which this
// library cannot see, so the members that take or give them use System.Enum or ServerValue.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        Disconnected,
        ConnectedToMasterserver,
        JoinedLobby,
        Joining,
        Joined,
        DisconnectingFromGameserver
    }

    public enum DisconnectCause
    {
        None,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        Exception,
        ExceptionOnConnect,
        InvalidAuthentication,
        InvalidRegion,
        MaxCcuReached,
        TimeoutDisconnect
    }

    public class ErrorCode
    {
        public const int Ok = 0;
        public const int NoRandomMatchFound = 32760;
    }

    public class EventCode
    {
        public const byte Join = 255;
        public const byte Leave = 254;
        public const byte PropertiesChanged = 253;
    }

    public class OperationCode
    {
        public const byte CreateGame = 227;
        public const byte JoinGame = 226;
        public const byte JoinRandomGame = 225;
        public const byte RaiseEvent = 253;
        public const byte SetProperties = 252;
        public const byte WebRpc = 219;
    }

    public class ParameterCode
    {
        public const byte ActorNr = 254;
        public const byte CustomEventContent = 245;
        public const byte IsInactive = 233;
    }

    public class LoadBalancingPeer : PhotonPeer
    {
    }

    public class RaiseEventOptions
    {
    }

    public class TypedLobby
    {
        public string Name;

        /// <summary>
        /// The lobby type (the View's LobbyType) only tells the real server how to filter rooms; the
        /// stand-in server does not filter, so it is not kept.
        /// </summary>
        public TypedLobby(string name, Enum type)
        {
            Name = name;
        }
    }

    public class RoomOptions
    {
        public bool IsVisible { get; set; } = true;
        public byte MaxPlayers;
        public bool PublishUserId { get; set; }
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }

    /// <summary>
    /// The server a client is on, as the number of the View's ServerConnection member
    /// (MasterServer = 0, GameServer = 1); it compares equal to that member.
    /// </summary>
    public struct ServerValue
    {
        internal int Number;

        public static bool operator ==(ServerValue server, Enum connection)
        {
            return server.Number == Convert.ToInt32(connection);
        }

        public static bool operator !=(ServerValue server, Enum connection)
        {
            return !(server == connection);
        }

        public override bool Equals(object obj)
        {
            return obj is ServerValue && ((ServerValue)obj).Number == Number;
        }

        public override int GetHashCode()
        {
            return Number;
        }
    }

    public class Player
    {
        internal LoadBalancingClient Client;

        internal Player(LoadBalancingClient client, int id, bool isLocal)
        {
            Client = client;
            ID = id;
            IsLocal = isLocal;
        }

        public int ID { get; internal set; }
        public bool IsLocal { get; private set; }
        public string NickName { get; set; }
        public string UserId { get; set; }
        public Hashtable CustomProperties { get; set; } = new Hashtable();

        public bool IsMasterClient
        {
            get { return Client != null && Client.CurrentRoom != null && Client.CurrentRoom.MasterClientId == ID; }
        }

        /// <summary>
        /// A null value removes the key. In a room, the change reaches the other players.
        /// </summary>
        public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
        {
            InProcessServer.Merge(CustomProperties, propertiesToSet);
            if (Client != null)
            {
                Client.SendPlayerProperties(this, propertiesToSet);
            }
        }
    }

    public class RoomInfo
    {
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    }

    public class Room : RoomInfo
    {
        internal LoadBalancingClient Client;
        private bool _isOpen = true;
        private bool _isVisible = true;

        public string Name { get; set; }
        public Dictionary<int, Player> Players { get; private set; } = new Dictionary<int, Player>();
        public int MasterClientId { get; internal set; }

        public int PlayerCount
        {
            get { return Players.Count; }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                _isOpen = value;
                Client.SendRoomFlags(_isOpen, _isVisible);
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                Client.SendRoomFlags(_isOpen, _isVisible);
            }
        }

        internal void SetFlags(bool isOpen, bool isVisible)
        {
            _isOpen = isOpen;
            _isVisible = isVisible;
        }

        /// <summary>
        /// A null value removes the key. The change reaches the other players in the room.
        /// </summary>
        public virtual void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
        {
            InProcessServer.Merge(CustomProperties, propertiesToSet);
            Client.SendRoomProperties(propertiesToSet);
        }
    }

    /// <summary>
    /// A client of the in-process server. Operations reach the server at once; their answers, state
    /// changes and the events of other clients are queued and delivered by Service().
    /// </summary>
    public class LoadBalancingClient
    {
        private readonly Queue<Action> _incoming = new Queue<Action>();
        private ClientState _state = ClientState.Disconnected;
        private ServerValue _server;

        /// <summary>
        /// The room and actor number this client has on the server; set when the server lets it in,
        /// before CurrentRoom is set by Service().
        /// </summary>
        internal InProcessServer.ServerRoom ServerRoom;
        internal int ActorNr = -1;

        public LoadBalancingClient(ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            loadBalancingPeer = new LoadBalancingPeer();
            LocalPlayer = new Player(this, -1, true);
        }

        public string AppId { get; set; }
        public string AppVersion { get; set; }
        /// <summary>
        /// Kept only: the View turns it off and joins its lobbies itself, and the stand-in joins none on its own.
        /// </summary>
        public bool AutoJoinLobby { get; set; }
        public Action<ClientState> OnStateChangeAction { get; set; }
        public DisconnectCause DisconnectedCause { get; protected set; }
        public LoadBalancingPeer loadBalancingPeer { get; private set; }
        public Player LocalPlayer { get; set; }
        public Room CurrentRoom { get; set; }
        public TypedLobby CurrentLobby { get; protected set; }

        public ServerValue Server
        {
            get { return _server; }
        }

        public ClientState State
        {
            get { return _state; }
            private set
            {
                _state = value;
                if (OnStateChangeAction != null)
                {
                    OnStateChangeAction(value);
                }
            }
        }

        public bool IsConnected
        {
            get { return State != ClientState.Disconnected; }
        }

        public bool IsConnectedAndReady
        {
            get { return State == ClientState.ConnectedToMasterserver || State == ClientState.JoinedLobby || State == ClientState.Joined; }
        }

        public string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public string UserId
        {
            get { return LocalPlayer.UserId; }
            set { LocalPlayer.UserId = value; }
        }

        /// <summary>
        /// Any region connects to the one in-process server.
        /// </summary>
        public bool ConnectToRegionMaster(string region)
        {
            Post(() =>
            {
                _server.Number = 0;
                State = ClientState.ConnectedToMasterserver;
            });
            return true;
        }

        public virtual bool OpJoinLobby(TypedLobby lobby)
        {
            if (!IsConnected)
            {
                return false;
            }
            CurrentLobby = lobby;
            Post(() => State = ClientState.JoinedLobby);
            return true;
        }

        /// <summary>
        /// The SQL filter and the matchmaking mode (the View's MatchmakingMode) are not evaluated: any
        /// open, visible room of the lobby with a free place and the expected properties is joined.
        /// </summary>
        public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, Enum matchmakingMode, TypedLobby lobby, string sqlLobbyFilter, string[] expectedUsers = null)
        {
            if (!IsConnected)
            {
                return false;
            }
            InProcessServer.ServerRoom room = InProcessServer.FindRandomRoom(lobby != null ? lobby.Name : null, expectedMaxPlayers, expectedCustomRoomProperties);
            if (room == null)
            {
                PostResponse(OperationCode.JoinRandomGame, (short)ErrorCode.NoRandomMatchFound, "No match found");
            }
            else
            {
                Enter(room, OperationCode.JoinRandomGame);
            }
            return true;
        }

        public bool OpJoinRoom(string roomName, string[] expectedUsers = null)
        {
            if (!IsConnected)
            {
                return false;
            }
            short returnCode;
            InProcessServer.ServerRoom room = InProcessServer.FindRoom(roomName, out returnCode);
            if (room == null)
            {
                PostResponse(OperationCode.JoinGame, returnCode, "Game can not be joined");
            }
            else
            {
                Enter(room, OperationCode.JoinGame);
            }
            return true;
        }

        /// <summary>
        /// A null name gets a new GUID, as the real server gives.
        /// </summary>
        public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby lobby, string[] expectedUsers = null)
        {
            if (!IsConnected)
            {
                return false;
            }
            InProcessServer.ServerRoom room = InProcessServer.CreateRoom(roomName ?? Guid.NewGuid().ToString(), roomOptions, lobby != null ? lobby.Name : null);
            if (room == null)
            {
                PostResponse(OperationCode.CreateGame, 32766, "A game with the specified id already exist.");
            }
            else
            {
                Enter(room, OperationCode.CreateGame);
            }
            return true;
        }

        /// <summary>
        /// The event reaches the other players of the room on their next Service().
        /// </summary>
        public virtual bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
        {
            if (ServerRoom == null)
            {
                return false;
            }
            int sender = ActorNr;
            foreach (LoadBalancingClient other in ServerRoom.OtherClients(this))
            {
                other.Post(() => other.OnEvent(MakeEvent(eventCode, sender, customEventContent)));
            }
            return true;
        }

        /// <summary>
        /// Leaves the room (the others get a Leave event) and queues the Disconnected state.
        /// </summary>
        public void Disconnect()
        {
            _incoming.Clear();
            if (ServerRoom != null)
            {
                InProcessServer.ServerRoom room = ServerRoom;
                int leaver = ActorNr;
                ServerRoom = null;
                ActorNr = -1;
                room.Remove(leaver);
                int masterClientId = room.MasterClientId;
                foreach (LoadBalancingClient other in room.OtherClients(this))
                {
                    other.Post(() =>
                    {
                        other.CurrentRoom.Players.Remove(leaver);
                        other.CurrentRoom.MasterClientId = masterClientId;
                        EventData leave = MakeEvent(EventCode.Leave, leaver, null);
                        leave.Parameters[ParameterCode.IsInactive] = false;
                        other.OnEvent(leave);
                    });
                }
            }
            if (State != ClientState.Disconnected)
            {
                Post(() =>
                {
                    CurrentRoom = null;
                    LocalPlayer.ID = -1;
                    _server.Number = 0;
                    State = ClientState.Disconnected;
                });
            }
        }

        /// <summary>
        /// Delivers the queued answers, state changes and events, including any queued while doing so.
        /// </summary>
        public void Service()
        {
            while (_incoming.Count > 0)
            {
                _incoming.Dequeue()();
            }
        }

        /// <summary>
        /// Room and player state is already up to date when this is called.
        /// </summary>
        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
        }

        /// <summary>
        /// Room and player state is already up to date when this is called.
        /// </summary>
        public virtual void OnEvent(EventData photonEvent)
        {
        }

        private void Post(Action action)
        {
            _incoming.Enqueue(action);
        }

        private void PostResponse(byte operationCode, short returnCode, string debugMessage)
        {
            Post(() => OnOperationResponse(new OperationResponse() { OperationCode = operationCode, ReturnCode = returnCode, DebugMessage = debugMessage }));
        }

        private static EventData MakeEvent(byte code, int actorNr, object content)
        {
            EventData photonEvent = new EventData() { Code = code };
            photonEvent.Parameters[ParameterCode.ActorNr] = actorNr;
            if (content != null)
            {
                photonEvent.Parameters[ParameterCode.CustomEventContent] = content;
            }
            return photonEvent;
        }

        /// <summary>
        /// Takes this client into the room on the server now. On Service() it gets its copy of the
        /// room, the Joining and Joined states and the answer; every player, this one included, then
        /// gets a Join event.
        /// </summary>
        private void Enter(InProcessServer.ServerRoom room, byte operationCode)
        {
            ServerRoom = room;
            ActorNr = room.Add(this, LocalPlayer);
            int joiner = ActorNr;
            Post(() =>
            {
                State = ClientState.Joining;
                CurrentRoom = room.CopyFor(this);
                LocalPlayer.ID = joiner;
                CurrentRoom.Players[joiner] = LocalPlayer;
                _server.Number = 1;
                State = ClientState.Joined;
                OnOperationResponse(new OperationResponse() { OperationCode = operationCode, ReturnCode = (short)ErrorCode.Ok });
            });
            Post(() => OnEvent(MakeEvent(EventCode.Join, joiner, null)));
            Player joined = room.Players[joiner];
            foreach (LoadBalancingClient other in room.OtherClients(this))
            {
                other.Post(() =>
                {
                    other.CurrentRoom.Players[joiner] = InProcessServer.CopyPlayer(joined, other);
                    other.OnEvent(MakeEvent(EventCode.Join, joiner, null));
                });
            }
        }

        internal void SendPlayerProperties(Player player, Hashtable properties)
        {
            if (ServerRoom == null)
            {
                return;
            }
            int target = player.IsLocal ? ActorNr : player.ID;
            if (!ServerRoom.Players.ContainsKey(target))
            {
                return;
            }
            InProcessServer.Merge(ServerRoom.Players[target].CustomProperties, properties);
            SendToOthers(properties, (room, sent) =>
            {
                Player copy;
                if (room.Players.TryGetValue(target, out copy))
                {
                    InProcessServer.Merge(copy.CustomProperties, sent);
                }
            });
        }

        internal void SendRoomProperties(Hashtable properties)
        {
            if (ServerRoom == null)
            {
                return;
            }
            InProcessServer.Merge(ServerRoom.Properties, properties);
            SendToOthers(properties, (room, sent) => InProcessServer.Merge(room.CustomProperties, sent));
        }

        /// <summary>
        /// The flags reach the server (a random join skips a closed or hidden room) and the other players.
        /// </summary>
        internal void SendRoomFlags(bool isOpen, bool isVisible)
        {
            if (ServerRoom == null)
            {
                return;
            }
            ServerRoom.IsOpen = isOpen;
            ServerRoom.IsVisible = isVisible;
            SendToOthers(new Hashtable(), (room, sent) => room.SetFlags(isOpen, isVisible));
        }

        /// <summary>
        /// The changes go out as given, null values too, so each other player removes those keys.
        /// </summary>
        private void SendToOthers(Hashtable properties, Action<Room, Hashtable> apply)
        {
            int sender = ActorNr;
            Hashtable sent = new Hashtable();
            foreach (KeyValuePair<object, object> property in properties)
            {
                sent[property.Key] = property.Value;
            }
            foreach (LoadBalancingClient other in ServerRoom.OtherClients(this))
            {
                other.Post(() =>
                {
                    apply(other.CurrentRoom, sent);
                    other.OnEvent(MakeEvent(EventCode.PropertiesChanged, sender, null));
                });
            }
        }
    }
}
