// Stand-in for the Unity engine (not Unity's code): WWW, WWWForm and UnityWebRequest doing real
// HTTP through System.Net.Http, waited on by coroutines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>A GET; error is set for a failed request or a status outside 2xx, text holds the body.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly Task<(string error, byte[] body)> request;

        public WWW(string url)
        {
            request = Get(url);
            Networking.Web.Track(request);
        }

        static async Task<(string, byte[])> Get(string url)
        {
            try
            {
                using var response = await Networking.Web.client.GetAsync(url);
                var body = await response.Content.ReadAsByteArrayAsync();
                return (response.IsSuccessStatusCode ? null : $"{(int)response.StatusCode} {response.ReasonPhrase}", body);
            }
            catch (Exception e) { return (e.Message, new byte[0]); }
        }

        public bool isDone => request.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? request.Result.error : null;
        public string text => isDone ? Encoding.UTF8.GetString(request.Result.body) : "";
        public Texture2D texture => isDone ? Texture2D.FromPng(request.Result.body) : null;
    }
}

namespace UnityEngine.Networking
{
    internal static class Web
    {
        /// <summary>No time limit of its own, as Unity's requests have none: the game's own timeouts count game time.</summary>
        internal static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        static readonly List<Task> pending = new List<Task>();

        internal static void Track(Task task) => pending.Add(task);

        /// <summary>A frame lets pending requests run for up to 25 ms of real time.</summary>
        internal static void Settle()
        {
            pending.RemoveAll(t => t.IsCompleted);
            if (pending.Count > 0) Task.WaitAll(pending.ToArray(), 25);
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest
    {
        private string url;
        private List<KeyValuePair<string, string>> form;
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private Dictionary<string, string> responseHeaders;
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, form = formData.fields };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public AsyncOperation Send()
        {
            var task = Run();
            Web.Track(task);
            return new Operation(task);
        }

        async Task Run()
        {
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) };
                // Content headers such as Content-Type are refused by request.Headers, so
                // TryAddWithoutValidation drops them silently and the form's own content type is
                // sent; Unity's SetRequestHeader does set them.
                foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var response = await Web.client.SendAsync(request);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                responseCode = (long)response.StatusCode;
            }
            catch (Exception) { responseCode = 0; }
        }

        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        sealed class Operation : AsyncOperation
        {
            private readonly Task task;
            public Operation(Task task) { this.task = task; }
            public override bool isDone => task.IsCompleted;
        }
    }
}
