// Stand-in for the Photon LoadBalancing server: a registry of rooms inside the process, shared by every
// LoadBalancingClient of the process. It keeps each room's properties and players; it does not evaluate
// a lobby's SQL filter.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
    internal static class InProcessServer
    {
        private const short GameDoesNotExist = 32758;
        private const short GameClosed = 32764;
        private const short GameFull = 32765;

        private static readonly Dictionary<string, ServerRoom> _rooms = new Dictionary<string, ServerRoom>();

        internal class ServerRoom
        {
            internal string Name;
            internal string LobbyName;
            internal bool IsOpen = true;
            internal bool IsVisible = true;
            internal byte MaxPlayers;
            internal Hashtable Properties = new Hashtable();
            internal Dictionary<int, Player> Players = new Dictionary<int, Player>();
            internal int MasterClientId;
            private readonly Dictionary<int, LoadBalancingClient> _clients = new Dictionary<int, LoadBalancingClient>();
            private int _nextActorNr = 1;

            internal bool HasRoom
            {
                get { return MaxPlayers == 0 || Players.Count < MaxPlayers; }
            }

            /// <summary>
            /// The first player in becomes the master client.
            /// </summary>
            internal int Add(LoadBalancingClient client, Player localPlayer)
            {
                int actorNr = _nextActorNr++;
                _clients[actorNr] = client;
                Players[actorNr] = CopyPlayer(localPlayer, null);
                Players[actorNr].ID = actorNr;
                if (MasterClientId == 0)
                {
                    MasterClientId = actorNr;
                }
                return actorNr;
            }

            /// <summary>
            /// When the master leaves, the player with the lowest number becomes master. An empty room
            /// is closed down.
            /// </summary>
            internal void Remove(int actorNr)
            {
                _clients.Remove(actorNr);
                Players.Remove(actorNr);
                if (Players.Count == 0)
                {
                    _rooms.Remove(Name);
                }
                else if (MasterClientId == actorNr)
                {
                    MasterClientId = Players.Keys.Min();
                }
            }

            internal List<LoadBalancingClient> OtherClients(LoadBalancingClient client)
            {
                return _clients.Values.Where(c => c != client).ToList();
            }

            /// <summary>
            /// The room as the given client sees it: its own copies of the properties and players.
            /// </summary>
            internal Room CopyFor(LoadBalancingClient client)
            {
                Room room = new Room() { Client = client, Name = Name, MasterClientId = MasterClientId };
                room.SetFlags(IsOpen, IsVisible);
                Merge(room.CustomProperties, Properties);
                foreach (Player player in Players.Values)
                {
                    room.Players[player.ID] = CopyPlayer(player, client);
                }
                return room;
            }
        }

        internal static ServerRoom CreateRoom(string name, RoomOptions options, string lobbyName)
        {
            if (_rooms.ContainsKey(name))
            {
                return null;
            }
            ServerRoom room = new ServerRoom() { Name = name, LobbyName = lobbyName, IsVisible = options.IsVisible, MaxPlayers = options.MaxPlayers };
            Merge(room.Properties, options.CustomRoomProperties);
            _rooms[name] = room;
            return room;
        }

        internal static ServerRoom FindRoom(string name, out short returnCode)
        {
            ServerRoom room;
            _rooms.TryGetValue(name ?? string.Empty, out room);
            returnCode = room == null ? GameDoesNotExist : !room.IsOpen ? GameClosed : !room.HasRoom ? GameFull : (short)ErrorCode.Ok;
            return returnCode == ErrorCode.Ok ? room : null;
        }

        internal static ServerRoom FindRandomRoom(string lobbyName, byte expectedMaxPlayers, Hashtable expectedProperties)
        {
            return _rooms.Values.FirstOrDefault(r => r.LobbyName == lobbyName && r.IsOpen && r.IsVisible && r.HasRoom
                && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                && (expectedProperties == null || expectedProperties.All(p => Equals(r.Properties[p.Key], p.Value))));
        }

        internal static Player CopyPlayer(Player player, LoadBalancingClient client)
        {
            // Each copy carries the player's UserId whatever the room's PublishUserId, unlike
            // Photon, which shows other players' UserIds only when the room was created with
            // PublishUserId set.
            Player copy = new Player(client, player.ID, false) { NickName = player.NickName, UserId = player.UserId };
            Merge(copy.CustomProperties, player.CustomProperties);
            return copy;
        }

        /// <summary>
        /// Sets each key to its value; a null value removes the key.
        /// </summary>
        internal static void Merge(Hashtable target, Hashtable changes)
        {
            if (changes == null)
            {
                return;
            }
            foreach (KeyValuePair<object, object> change in changes)
            {
                if (change.Value == null)
                {
                    target.Remove(change.Key);
                }
                else
                {
                    target[change.Key] = change.Value;
                }
            }
        }
    }
}
