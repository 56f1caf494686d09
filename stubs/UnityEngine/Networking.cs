// Stand-in for the Unity engine: UnityWebRequest. An http(s) address is fetched for real with
// HttpClient, a file path or file:// address is read from disk. The request runs when it is sent,
// so a run is repeatable; the coroutine that yields on it goes on in the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>A downloaded picture is a placeholder texture of the picture's size when it is a PNG.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// Unity decodes the picture into the texture; here only the size comes from the PNG header
        /// (big-endian width and height at offsets 16 and 20), and any other data gives a 2 by 2
        /// texture.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            byte[] d = www.downloadHandler.data;
            bool png = d != null && d.Length > 24 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G';
            int w = png ? (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19] : 2;
            int h = png ? (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23] : 2;
            return new Texture2D(w, h);
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal AssetBundle bundle;

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return (www.downloadHandler as DownloadHandlerAssetBundle)?.bundle;
        }
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Every request is bound by this 30 second limit, and the timeout property is kept but
        /// never read, whereas in Unity timeout sets the limit in seconds.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get { return downloadHandler == null ? 0UL : (ulong)downloadHandler.bytes.Length; } }
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }

        public UnityWebRequest() { }

        public UnityWebRequest(string url) { this.url = url; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UploadHandlerRaw up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        /// <summary>
        /// Always null here, while Unity returns the named header of the response.
        /// </summary>
        public string GetResponseHeader(string name) { return null; }

        /// <summary>
        /// Unlike Unity, the request runs to its end inside this call, so the returned operation is
        /// already done and isDone, result and the downloaded data are set before any yield on it.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            try
            {
                if (url != null && (url.StartsWith("http://") || url.StartsWith("https://"))) SendHttp();
                else ReadFile();
            }
            catch (Exception ex)
            {
                result = Result.ConnectionError;
                error = ex is HttpRequestException || ex is System.Threading.Tasks.TaskCanceledException ? "Cannot connect to destination host" : ex.Message;
            }
            isDone = true;
            downloadHandler.isDone = true;
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.Finish();
            return op;
        }

        void SendHttp()
        {
            HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null && uploadHandler.payload != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.payload);
                string ct = headers.TryGetValue("Content-Type", out string h) ? h : uploadHandler.contentType;
                if (!string.IsNullOrEmpty(ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
            }
            foreach (KeyValuePair<string, string> kv in headers)
                if (kv.Key != "Content-Type") msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
            using (HttpResponseMessage resp = client.Send(msg))
            {
                responseCode = (long)resp.StatusCode;
                downloadHandler.bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (responseCode >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + responseCode;
                }
                else result = Result.Success;
            }
        }

        void ReadFile()
        {
            string path = url ?? "";
            if (path.StartsWith("file://")) path = path.Substring(7);
            if (!File.Exists(path))
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
                return;
            }
            byte[] bytes = File.ReadAllBytes(path);
            downloadHandler.bytes = bytes;
            if (downloadHandler is DownloadHandlerAssetBundle ab) ab.bundle = AssetBundle.FromFile(path);
            responseCode = 200;
            result = Result.Success;
        }

        public void Abort() { }
        public void Dispose() { }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(), null);
        }

        /// <summary>
        /// The crc is ignored here; Unity checks the downloaded bundle against it when it is
        /// nonzero.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc)
        {
            return GetAssetBundle(uri);
        }
    }
}
