// Stand-in for Photon's ExitGames.Client.Photon types: the Hashtable of room properties and an operation's response.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Photon's property table: a dictionary whose indexer gives null for a missing key.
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
            set
            {
                base[key] = value;
            }
        }
    }

    /// <summary>
    /// The server's answer to an operation.
    /// </summary>
    public class OperationResponse
    {
        public short ReturnCode;
        public string DebugMessage;
    }
}
