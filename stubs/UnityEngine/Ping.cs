// Stand-in for the Unity engine: Ping, an ICMP echo sent in the background with .NET's Ping.
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        private volatile bool done;

        public Ping(string address)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                    {
                        PingReply reply = await ping.SendPingAsync(address);
                        if (reply.Status == IPStatus.Success)
                            done = true;
                    }
                }
                catch (Exception)
                {
                    // Unreachable or not allowed to ping: as in Unity, the ping just never completes.
                }
            });
        }

        /// <summary>True once a reply has come back; a ping without reply never completes.</summary>
        public bool isDone
        {
            get { return done; }
        }
    }
}
