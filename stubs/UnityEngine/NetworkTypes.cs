// Stand-in for the Unity engine: the small types of its legacy networking (RPC modes, errors,
// peer types, NetworkPlayer, the [RPC] attribute, BitStream and NetworkMessageInfo).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Who receives an RPC.</summary>
    public enum RPCMode
    {
        /// <summary>The server only; called on the server it runs there.</summary>
        Server = 0,
        /// <summary>Everyone but the sender.</summary>
        Others = 1,
        /// <summary>Everyone but the sender, and kept for players who connect later.</summary>
        OthersBuffered = 5,
    }

    public enum NetworkConnectionError
    {
        NoError = 0,
        ConnectionFailed = 15,
        TooManyConnectedPlayers = 18,
        AlreadyConnectedToAnotherServer = -1,
        CreateSocketOrThreadFailure = -2,
        NATTargetNotConnected = 69,
    }

    public enum NetworkDisconnection
    {
        LostConnection = 20,
        Disconnected = 19,
    }

    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1,
        Client = 2,
        Connecting = 3,
    }

    /// <summary>
    /// A peer of the session: the server is player 0, clients are numbered from 1 in the order
    /// they connect.
    /// </summary>
    public struct NetworkPlayer
    {
        internal int index;
        public string guid;
        /// <summary>The address a NAT facilitator would report; there is none here.</summary>
        public string externalIP;
        public int externalPort;
    }

    /// <summary>Marks a method that NetworkView.RPC may call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RPCAttribute : Attribute
    {
    }

    /// <summary>Parameter of OnSerializeNetworkView; nothing here reads it.</summary>
    public struct NetworkMessageInfo
    {
    }

    /// <summary>
    /// The state stream of OnSerializeNetworkView: while writing, Serialize appends the value;
    /// while reading, it replaces the value with the next one written.
    /// </summary>
    public class BitStream
    {
        private readonly List<float> values = new List<float>();
        private int readPosition;

        public bool isWriting { get; internal set; }

        public void Serialize(ref float value)
        {
            if (isWriting)
                values.Add(value);
            else
                value = values[readPosition++];
        }
    }
}
