// Stand-in for the Unity engine: WWW, a web request fetched in the background with HttpClient. A
// coroutine can wait for it with `yield return www`.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly object stateLock = new object();
        private bool done;
        private string errorText;
        private byte[] content = new byte[0];

        public WWW(string url)
        {
            Task.Run(() => fetch(url));
        }

        private async Task fetch(string url)
        {
            string failure = null;
            byte[] received = new byte[0];
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    received = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                // No network, an unknown host, a refused connection, a timeout...
                failure = e.Message;
            }
            lock (stateLock)
            {
                content = received;
                errorText = failure;
                done = true;
            }
        }

        /// <summary>Null while loading and after success; the reason once the request has failed.</summary>
        public string error
        {
            get { lock (stateLock) return errorText; }
        }

        /// <summary>The response body as UTF-8 text (empty until done).</summary>
        public string text
        {
            get { lock (stateLock) return Encoding.UTF8.GetString(content); }
        }

        bool IYieldInstruction.KeepWaiting
        {
            get { lock (stateLock) return !done; }
        }
    }
}
