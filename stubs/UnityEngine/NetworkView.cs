// Stand-in for the Unity engine: NetworkView, the component through which an object's scripts send
// RPCs to, and receive them from, the same object on the other peers.
namespace UnityEngine
{
    public class NetworkView : Behaviour
    {
        /// <summary>Set by Network.Instantiate; otherwise the view is known by its object's path.</summary>
        internal string allocatedId;

        /// <summary>
        /// The id both peers know this view by: the id allocated by Network.Instantiate, else the
        /// path of names of its object ("Root/Child/Name").
        /// </summary>
        internal string ViewId
        {
            get { return allocatedId ?? Engine.PathOf(gameObject); }
        }

        /// <summary>
        /// Calls the [RPC] method of that name on this object's scripts at the peers the mode names.
        /// Arguments may be int, float, bool, string, byte[] and Vector3.
        /// </summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Network.SendRPC(this, name, mode, args);
        }
    }
}
