// Stand-in for the Unity engine: its legacy networking (Network), for real over TCP. A server
// listens, clients connect; RPCs and network instantiations travel as length-prefixed messages.
// Everything that reaches the game (the network messages, RPC calls, new objects) is handled on
// the main thread at the start of a frame.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Network
    {
        // Message kinds on the wire.
        private const byte Hello = 1;       // client -> server: its guid
        private const byte Welcome = 2;     // server -> client: the client's player index, the server's guid
        private const byte Refused = 3;     // server -> client: the error
        private const byte Rpc = 4;         // mode, view id, method name, arguments
        private const byte Spawn = 5;       // prefab name, view id, position, rotation
        private const byte Bye = 6;         // the sender ends the connection

        private const string UnassignedAddress = "UNASSIGNED_SYSTEM_ADDRESS";

        /// <summary>Work for the main thread, filled by the socket threads.</summary>
        private static readonly ConcurrentQueue<Action> incoming = new ConcurrentQueue<Action>();

        private static NetworkPeerType state = NetworkPeerType.Disconnected;
        private static TcpListener listener;
        private static int maxConnections;
        /// <summary>Connected peers: on a server its clients, on a client the server.</summary>
        private static readonly List<Connection> peers = new List<Connection>();
        /// <summary>Connections before their handshake is through.</summary>
        private static readonly List<Connection> pending = new List<Connection>();
        /// <summary>On a server: the buffered RPCs and instantiations, replayed to each new client.</summary>
        private static readonly List<byte[]> buffer = new List<byte[]>();
        private static NetworkPlayer self = makePlayer(-1, localGuid);
        private static int nextPlayerIndex;
        /// <summary>Counts starts and ends of sessions, so late results of an old one are dropped.</summary>
        private static int session;
        private static int nextViewId;
        private static readonly Dictionary<string, NetworkView> allocatedViews = new Dictionary<string, NetworkView>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly string localGuid = ((ulong)new System.Random().NextInt64()).ToString();

        static Network()
        {
            Engine.BeforeFrame += dispatch;
        }

        public static bool isServer
        {
            get { return state == NetworkPeerType.Server; }
        }

        public static bool isClient
        {
            get { return state == NetworkPeerType.Client; }
        }

        /// <summary>This peer.</summary>
        public static NetworkPlayer player
        {
            get { return self; }
        }

        /// <summary>On a server its clients; on a client the server.</summary>
        public static NetworkPlayer[] connections
        {
            get
            {
                NetworkPlayer[] result = new NetworkPlayer[peers.Count];
                for (int i = 0; i < peers.Count; i++)
                    result[i] = peers[i].player;
                return result;
            }
        }

        /// <summary>There is no NAT facilitator to tell, so no address counts as public.</summary>
        public static bool HavePublicAddress()
        {
            return false;
        }

        /// <summary>Nothing to set up: messages travel unencrypted.</summary>
        public static void InitializeSecurity()
        {
        }

        /// <summary>
        /// Listens on every address at the port. useNat is ignored (no facilitator). Success is
        /// reported as OnServerInitialized at the next frame.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (state != NetworkPeerType.Disconnected)
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;

            TcpListener newListener = new TcpListener(IPAddress.Any, listenPort);
            try
            {
                newListener.Start();
            }
            catch (SocketException)
            {
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }

            listener = newListener;
            maxConnections = connections;
            state = NetworkPeerType.Server;
            session++;
            nextPlayerIndex = 1;
            self = makePlayer(0, localGuid);

            int current = session;
            Thread acceptThread = new Thread(() => acceptLoop(newListener, current));
            acceptThread.IsBackground = true;
            acceptThread.Start();

            post(current, () => Engine.SendToAll("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        /// Connects in the background; the result arrives as OnConnectedToServer or
        /// OnFailedToConnect at the start of a later frame.
        /// </summary>
        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            if (state != NetworkPeerType.Disconnected)
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;

            state = NetworkPeerType.Connecting;
            session++;
            int current = session;
            Task.Run(async () =>
            {
                TcpClient client = new TcpClient();
                try
                {
                    await client.ConnectAsync(IP, remotePort);
                }
                catch (Exception)
                {
                    client.Dispose();
                    post(current, () => failConnecting(NetworkConnectionError.ConnectionFailed));
                    return;
                }
                incoming.Enqueue(() => connected(client, current));
            });
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        /// Connecting by guid needs the NAT facilitator, which is not there: the attempt fails with
        /// OnFailedToConnect at the next frame.
        /// </summary>
        public static NetworkConnectionError Connect(string guid)
        {
            if (state != NetworkPeerType.Disconnected)
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;

            incoming.Enqueue(() => Engine.SendToAll("OnFailedToConnect", NetworkConnectionError.NATTargetNotConnected));
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        /// Ends the session. The peers hear of it (a client: OnDisconnectedFromServer; the server:
        /// OnPlayerDisconnected), and so does this peer, with OnDisconnectedFromServer at the next
        /// frame.
        /// </summary>
        public static void Disconnect()
        {
            if (state == NetworkPeerType.Disconnected)
                return;

            bool wasConnected = state == NetworkPeerType.Server || state == NetworkPeerType.Client;

            byte[] bye = new byte[] { Bye };
            foreach (Connection peer in peers)
            {
                peer.Send(bye);
                peer.Close(true);
            }
            foreach (Connection connection in pending)
                connection.Close();
            peers.Clear();
            pending.Clear();
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            endSession();

            if (wasConnected)
                incoming.Enqueue(() => Engine.SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
        }

        /// <summary>
        /// Makes the prefab known to Network.Instantiate on this peer, under its name. The host
        /// registers every prefab that may be network-instantiated, on every peer.
        /// </summary>
        public static void RegisterPrefab(GameObject prefab)
        {
            prefabs[prefab.name] = prefab;
        }

        /// <summary>
        /// Creates the prefab here and on every other peer (also on clients that connect later).
        /// The clone's NetworkView gets an id allocated by this peer, the same on all peers.
        /// </summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            GameObject prefabObject = (GameObject)prefab;
            string viewId = "#" + self.index + "." + (++nextViewId);
            Object clone = spawn(prefab, viewId, position, rotation);

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Spawn);
            writer.Write(prefabObject.name);
            writer.Write(viewId);
            writeVector3(writer, position);
            writeQuaternion(writer, rotation);
            send(stream.ToArray(), RPCMode.OthersBuffered);
            return clone;
        }

        #region RPC

        /// <summary>NetworkView.RPC: sends the call and, where the mode includes this peer, runs it here.</summary>
        internal static void SendRPC(NetworkView view, string name, RPCMode mode, object[] args)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Rpc);
            writer.Write((byte)mode);
            writer.Write(view.ViewId);
            writer.Write(name);
            writer.Write(args.Length);
            foreach (object arg in args)
                writeArgument(writer, arg);
            send(stream.ToArray(), mode);

            // Sent first, so that RPCs the call itself makes reach the peers after it.
            if (mode == RPCMode.Server && state == NetworkPeerType.Server)
                invoke(view.gameObject, name, args);
        }

        /// <summary>
        /// Sends a message from this peer: a server sends it to its clients (unless it is meant for
        /// the server only) and keeps buffered ones; a client sends everything to the server, which
        /// passes it on.
        /// </summary>
        private static void send(byte[] payload, RPCMode mode)
        {
            if (state == NetworkPeerType.Client)
                peers[0].Send(payload);
            else
                relay(null, payload, mode);
        }

        /// <summary>
        /// On a server, a message for others (its own, or a client's) goes on to the clients but its
        /// sender, and into the buffer when buffered.
        /// </summary>
        private static void relay(Connection from, byte[] payload, RPCMode mode)
        {
            if (state != NetworkPeerType.Server || mode == RPCMode.Server)
                return;
            foreach (Connection peer in peers)
            {
                if (peer != from)
                    peer.Send(payload);
            }
            if (mode == RPCMode.OthersBuffered)
                buffer.Add(payload);
        }

        /// <summary>
        /// Runs the [RPC] method of that name (private too) on the first component of the object
        /// that has one taking that many arguments.
        /// </summary>
        private static void invoke(GameObject gameObject, string name, object[] args)
        {
            foreach (MonoBehaviour component in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = Messages.Find(component.GetType(), name, args.Length);
                if (method == null || !method.IsDefined(typeof(RPCAttribute), true))
                    continue;
                try
                {
                    method.Invoke(component, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                catch (ArgumentException e)
                {
                    Debug.LogError("RPC '" + name + "' on '" + gameObject.name + "': " + e.Message);
                }
                return;
            }
            Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }

        /// <summary>
        /// The object whose NetworkView has the id: an id allocated by Network.Instantiate, else a
        /// scene object's path of names.
        /// </summary>
        private static GameObject findView(string viewId)
        {
            NetworkView view;
            if (allocatedViews.TryGetValue(viewId, out view) && view != null)
                return view.gameObject;

            GameObject gameObject = Engine.FindByPath(viewId);
            if (gameObject != null && gameObject.GetComponent<NetworkView>() != null)
                return gameObject;
            return null;
        }

        private static Object spawn(Object prefab, string viewId, Vector3 position, Quaternion rotation)
        {
            Object clone = Object.Instantiate(prefab, position, rotation);
            NetworkView view = ((GameObject)clone).GetComponent<NetworkView>();
            if (view != null)
            {
                view.allocatedId = viewId;
                allocatedViews[viewId] = view;
            }
            return clone;
        }

        #endregion

        #region Arguments

        // Type tags of RPC arguments.
        private const byte IntTag = 1;
        private const byte FloatTag = 2;
        private const byte BoolTag = 3;
        private const byte StringTag = 4;
        private const byte BytesTag = 5;
        private const byte Vector3Tag = 6;

        private static void writeArgument(BinaryWriter writer, object arg)
        {
            if (arg is int)
            {
                writer.Write(IntTag);
                writer.Write((int)arg);
            }
            else if (arg is float)
            {
                writer.Write(FloatTag);
                writer.Write((float)arg);
            }
            else if (arg is bool)
            {
                writer.Write(BoolTag);
                writer.Write((bool)arg);
            }
            else if (arg is string)
            {
                writer.Write(StringTag);
                writer.Write((string)arg);
            }
            else if (arg is byte[])
            {
                byte[] bytes = (byte[])arg;
                writer.Write(BytesTag);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            else if (arg is Vector3)
            {
                writer.Write(Vector3Tag);
                writeVector3(writer, (Vector3)arg);
            }
            else
            {
                throw new ArgumentException("An RPC cannot carry an argument of type " + (arg == null ? "null" : arg.GetType().Name));
            }
        }

        private static object readArgument(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            switch (tag)
            {
                case IntTag:
                    return reader.ReadInt32();
                case FloatTag:
                    return reader.ReadSingle();
                case BoolTag:
                    return reader.ReadBoolean();
                case StringTag:
                    return reader.ReadString();
                case BytesTag:
                    return reader.ReadBytes(reader.ReadInt32());
                case Vector3Tag:
                    return readVector3(reader);
                default:
                    throw new InvalidDataException("Unknown RPC argument tag " + tag);
            }
        }

        private static void writeVector3(BinaryWriter writer, Vector3 v)
        {
            writer.Write(v.x);
            writer.Write(v.y);
            writer.Write(v.z);
        }

        private static Vector3 readVector3(BinaryReader reader)
        {
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            return new Vector3(x, y, z);
        }

        private static void writeQuaternion(BinaryWriter writer, Quaternion q)
        {
            writer.Write(q.x);
            writer.Write(q.y);
            writer.Write(q.z);
            writer.Write(q.w);
        }

        private static Quaternion readQuaternion(BinaryReader reader)
        {
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            float w = reader.ReadSingle();
            return new Quaternion(x, y, z, w);
        }

        #endregion

        #region Main thread

        /// <summary>
        /// Runs the queued work; Engine calls it at the start of each frame. Work that orders a level
        /// load (a synched Loader.LoadLevel) ends the round: the engine builds the level right after,
        /// and the messages behind it, meant for the new level's objects, follow next frame.
        /// </summary>
        private static void dispatch()
        {
            Action action;
            while (Engine.pendingLevel < 0 && incoming.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Queues work that only counts while the session it belongs to lasts.</summary>
        private static void post(int forSession, Action action)
        {
            incoming.Enqueue(() =>
            {
                if (forSession == session)
                    action();
            });
        }

        private static void acceptLoop(TcpListener server, int forSession)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = server.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                incoming.Enqueue(() => accepted(client, forSession));
            }
        }

        /// <summary>A new connection of the session, waiting for its handshake; null for an old session's.</summary>
        private static Connection accepted(TcpClient client, int forSession)
        {
            if (forSession != session)
            {
                client.Close();
                return null;
            }
            Connection connection = new Connection(client);
            pending.Add(connection);
            connection.StartReading();
            return connection;
        }

        private static void connected(TcpClient client, int forSession)
        {
            Connection connection = accepted(client, forSession);
            if (connection == null)
                return;

            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Hello);
            writer.Write(localGuid);
            connection.Send(stream.ToArray());
        }

        private static void failConnecting(NetworkConnectionError error)
        {
            foreach (Connection connection in pending)
                connection.Close();
            pending.Clear();
            state = NetworkPeerType.Disconnected;
            session++;
            Engine.SendToAll("OnFailedToConnect", error);
        }

        /// <summary>A message from a peer, on the main thread.</summary>
        private static void received(Connection from, byte[] payload)
        {
            if (from.closed)
                return;

            BinaryReader reader = new BinaryReader(new MemoryStream(payload));
            byte kind = reader.ReadByte();
            switch (kind)
            {
                case Hello:
                {
                    string guid = reader.ReadString();
                    pending.Remove(from);
                    if (peers.Count >= maxConnections)
                    {
                        MemoryStream refusal = new MemoryStream();
                        BinaryWriter refusalWriter = new BinaryWriter(refusal);
                        refusalWriter.Write(Refused);
                        refusalWriter.Write((int)NetworkConnectionError.TooManyConnectedPlayers);
                        from.Send(refusal.ToArray());
                        from.Close();
                        return;
                    }
                    from.player = makePlayer(nextPlayerIndex++, guid);
                    peers.Add(from);

                    MemoryStream welcome = new MemoryStream();
                    BinaryWriter welcomeWriter = new BinaryWriter(welcome);
                    welcomeWriter.Write(Welcome);
                    welcomeWriter.Write(from.player.index);
                    welcomeWriter.Write(localGuid);
                    from.Send(welcome.ToArray());
                    foreach (byte[] buffered in buffer)
                        from.Send(buffered);

                    Engine.SendToAll("OnPlayerConnected", from.player);
                    break;
                }
                case Welcome:
                {
                    int index = reader.ReadInt32();
                    string serverGuid = reader.ReadString();
                    self = makePlayer(index, localGuid);
                    from.player = makePlayer(0, serverGuid);
                    pending.Remove(from);
                    peers.Add(from);
                    state = NetworkPeerType.Client;
                    Engine.SendToAll("OnConnectedToServer");
                    break;
                }
                case Refused:
                    failConnecting((NetworkConnectionError)reader.ReadInt32());
                    break;
                case Rpc:
                {
                    RPCMode mode = (RPCMode)reader.ReadByte();
                    string viewId = reader.ReadString();
                    string name = reader.ReadString();
                    object[] args = new object[reader.ReadInt32()];
                    for (int i = 0; i < args.Length; i++)
                        args[i] = readArgument(reader);

                    relay(from, payload, mode);
                    GameObject target = findView(viewId);
                    if (target == null)
                        Debug.LogWarning("RPC '" + name + "' dropped: no NetworkView with the id '" + viewId + "'");
                    else
                        invoke(target, name, args);
                    break;
                }
                case Spawn:
                {
                    string prefabName = reader.ReadString();
                    string viewId = reader.ReadString();
                    Vector3 position = readVector3(reader);
                    Quaternion rotation = readQuaternion(reader);

                    relay(from, payload, RPCMode.OthersBuffered);
                    GameObject prefab;
                    if (prefabs.TryGetValue(prefabName, out prefab))
                        spawn(prefab, viewId, position, rotation);
                    else
                        Debug.LogError("Network.Instantiate: no prefab named '" + prefabName + "' is registered");
                    break;
                }
                case Bye:
                    drop(from, NetworkDisconnection.Disconnected);
                    break;
            }
        }

        /// <summary>A connection has ended: told by the peer (Bye) or lost.</summary>
        private static void drop(Connection connection, NetworkDisconnection reason)
        {
            if (connection.closed)
                return;
            connection.Close();

            if (pending.Remove(connection))
            {
                if (state == NetworkPeerType.Connecting)
                    failConnecting(NetworkConnectionError.ConnectionFailed);
                return;
            }
            if (!peers.Remove(connection))
                return;

            if (state == NetworkPeerType.Server)
            {
                Engine.SendToAll("OnPlayerDisconnected", connection.player);
            }
            else
            {
                endSession();
                Engine.SendToAll("OnDisconnectedFromServer", reason);
            }
        }

        /// <summary>Back to no session: what it buffered and allocated is forgotten.</summary>
        private static void endSession()
        {
            buffer.Clear();
            allocatedViews.Clear();
            state = NetworkPeerType.Disconnected;
            session++;
            self = makePlayer(-1, localGuid);
        }

        #endregion

        private static NetworkPlayer makePlayer(int index, string guid)
        {
            NetworkPlayer result = new NetworkPlayer();
            result.index = index;
            result.guid = guid;
            result.externalIP = UnassignedAddress;
            result.externalPort = 0;
            return result;
        }

        /// <summary>
        /// One TCP connection. Its thread reads whole messages (a length, then the bytes) and queues
        /// them for the main thread; sending happens on the main thread.
        /// </summary>
        private sealed class Connection
        {
            public readonly TcpClient client;
            private readonly NetworkStream stream;
            public NetworkPlayer player;
            /// <summary>Set on the main thread once the connection is over; later messages are ignored.</summary>
            public volatile bool closed;

            public Connection(TcpClient client)
            {
                this.client = client;
                client.NoDelay = true;
                stream = client.GetStream();
            }

            public void StartReading()
            {
                Thread thread = new Thread(readLoop);
                thread.IsBackground = true;
                thread.Start();
            }

            private void readLoop()
            {
                BinaryReader reader = new BinaryReader(stream);
                try
                {
                    while (true)
                    {
                        int length = reader.ReadInt32();
                        byte[] payload = reader.ReadBytes(length);
                        if (payload.Length < length)
                            break;
                        incoming.Enqueue(() => received(this, payload));
                    }
                }
                catch (Exception)
                {
                    // The connection is gone (closed here, by the peer, or lost).
                }
                if (closed)
                    client.Close();
                incoming.Enqueue(() => drop(this, NetworkDisconnection.LostConnection));
            }

            public void Send(byte[] payload)
            {
                try
                {
                    byte[] length = new byte[4];
                    BinaryPrimitives.WriteInt32LittleEndian(length, payload.Length);
                    stream.Write(length, 0, length.Length);
                    stream.Write(payload, 0, payload.Length);
                }
                catch (Exception)
                {
                    // A broken connection is noticed by the reading thread.
                }
            }

            public void Close()
            {
                Close(false);
            }

            /// <summary>
            /// Gracefully: only this side's sending ends, so what was sent last (Bye) still arrives;
            /// the reading thread closes the socket once the peer has closed its side.
            /// </summary>
            public void Close(bool gracefully)
            {
                closed = true;
                if (!gracefully)
                {
                    client.Close();
                    return;
                }
                try
                {
                    client.Client.Shutdown(SocketShutdown.Send);
                }
                catch (Exception)
                {
                    client.Close();
                }
            }
        }
    }
}
