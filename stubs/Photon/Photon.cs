// Stand-in for the Photon client library's base types (ExitGames.Client.Photon) that the View calls:
// Hashtable, EventData, OperationResponse, ConnectionProtocol and PhotonPeer. No network.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp
    }

    /// <summary>
    /// Property and event-content table. Reading a key that is missing gives null, so payload
    /// fields that were never set read as null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
    }

    public class PhotonPeer
    {
        /// <summary>
        /// There is no network thread in the stand-in, so there is nothing to stop.
        /// </summary>
        public void StopThread()
        {
        }
    }
}
