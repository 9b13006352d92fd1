// Stand-in for UnityEngine.Networking's UnityWebRequest and the older WWW: a real HTTP GET, run in
// the background and finished on the next frame (waiting for it there), so runs
// are repeatable.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] data;

        public string text => data == null ? null : Encoding.UTF8.GetString(data);

        internal virtual void Received(byte[] bytes)
        {
            data = bytes;
        }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Received(byte[] bytes)
        {
            base.Received(bytes);
            texture = Web.DecodeTexture(bytes);
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest request;
        private readonly Task<Web.Response> task;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Task<Web.Response> task)
        {
            this.request = request;
            this.task = task;
            Engine.NextFrame(Finish);
        }

        private void Finish()
        {
            request.Finish(task.Result);
            Complete();
        }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        private readonly string url;

        private UnityWebRequest(string url, DownloadHandler handler)
        {
            this.url = url;
            downloadHandler = handler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandler());
        }

        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture());
        }

        public DownloadHandler downloadHandler { get; private set; }

        /// <summary>
        /// Null until the request has finished without a connection or HTTP error.
        /// </summary>
        public string error { get; private set; }

        public bool isError => error != null;

        public UnityWebRequestAsyncOperation Send()
        {
            return new UnityWebRequestAsyncOperation(this, Web.Get(url));
        }

        internal void Finish(Web.Response response)
        {
            error = response.Error;
            if (response.Body != null && downloadHandler != null)
                downloadHandler.Received(response.Body);
        }

        public void Dispose()
        {
            downloadHandler = null;
        }
    }

    /// <summary>
    /// The HTTP client shared by UnityWebRequest and WWW.
    /// </summary>
    internal static class Web
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        internal sealed class Response
        {
            public byte[] Body;
            public string Error;
        }

        /// <summary>
        /// Never throws: a failed request gives a Response with an error, as Unity's does. An HTTP
        /// error keeps its body.
        /// </summary>
        internal static async Task<Response> Get(string url)
        {
            try
            {
                using (HttpResponseMessage message = await client.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await message.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    string error = message.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)message.StatusCode + " " + message.ReasonPhrase;
                    return new Response { Body = body, Error = error };
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                string error = e is TaskCanceledException ? "Request timeout"
                    : e is HttpRequestException ? "Cannot connect to destination host"
                    : "Malformed URL";
                return new Response { Error = error };
            }
        }

        /// <summary>
        /// A blank texture of the image's size: the size is read from a PNG header; anything else
        /// gives Unity's 8x8 "no image" texture.
        /// </summary>
        internal static Texture2D DecodeTexture(byte[] bytes)
        {
            bool png = bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
            if (!png)
                return new Texture2D(8, 8);
            int width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            int height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            return new Texture2D(width, height);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// The older request object: a GET sent when made, waited for by yielding it. A yield on it
    /// ends at its first check (the next frame), waiting there for the download, so runs are
    /// repeatable.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction
    {
        private readonly Task<Networking.Web.Response> task;
        private Texture2D decoded;

        public WWW(string url)
        {
            task = Networking.Web.Get(url);
        }

        public override bool keepWaiting
        {
            get
            {
                task.Wait();
                return false;
            }
        }

        /// <summary>
        /// Waits for the download when read early, as Unity's blocks.
        /// </summary>
        public Texture2D texture => decoded ?? (decoded = Networking.Web.DecodeTexture(task.Result.Body));
    }
}
