// Stand-in for Unity's networking: UnityEngine.Networking.UnityWebRequest (real HTTP through one
// HttpClient, done by the time SendWebRequest returns), DownloadHandler, and UnityEngine.WWW and
// WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            Success,
            ConnectionError,
            ProtocolError
        }

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url;
        readonly HttpMethod method;
        readonly byte[] body;

        UnityWebRequest(string url, HttpMethod method, byte[] body)
        {
            this.url = url;
            this.method = method;
            this.body = body;
        }

        // Seconds; 0 waits as long as it takes.
        public int timeout { get; set; }

        public Result result { get; private set; }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, HttpMethod.Get, null);
        }

        // The text is URL-encoded and sent as a form body.
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, HttpMethod.Post, Encoding.UTF8.GetBytes(EscapeURL(postData)));
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, HttpMethod.Post, formData.Encode());
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        // Sends the request and waits for the answer; a failed connection is reported in result
        // and error, not thrown.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            using (HttpRequestMessage message = new HttpRequestMessage(method, url))
            using (CancellationTokenSource cancel = new CancellationTokenSource())
            {
                if (timeout > 0)
                {
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                if (body != null)
                {
                    message.Content = new ByteArrayContent(body);
                    message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                }
                try
                {
                    using (HttpResponseMessage response = client.Send(message, cancel.Token))
                    using (MemoryStream data = new MemoryStream())
                    {
                        response.Content.ReadAsStream(cancel.Token).CopyTo(data);
                        downloadHandler.data = data.ToArray();
                        responseCode = (long)response.StatusCode;
                        result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                        if (result == Result.ProtocolError)
                        {
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    Fail("Request timeout");
                }
                catch (HttpRequestException)
                {
                    Fail("Cannot connect to destination host");
                }
            }
            return new UnityWebRequestAsyncOperation();
        }

        // Lets go of the downloaded data.
        public void Dispose()
        {
            downloadHandler.data = null;
        }

        void Fail(string message)
        {
            result = Result.ConnectionError;
            error = message;
        }
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    // The request has finished by the time this is handed out; a coroutine yielding it resumes
    // on the next frame.
    public class UnityWebRequestAsyncOperation
    {
    }
}

namespace UnityEngine
{
    // A GET started when made, finished by the time the constructor returns.
    public class WWW : IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        // null when the download worked.
        public string error
        {
            get { return request.result == UnityWebRequest.Result.Success ? null : request.error; }
        }

        // A new texture of the downloaded picture; null if it is no picture.
        public Texture2D texture
        {
            get { return Texture2D.Decode(request.downloadHandler.data); }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }

    // Fields sent as an application/x-www-form-urlencoded body.
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value));
        }

        internal byte[] Encode()
        {
            return Encoding.UTF8.GetBytes(string.Join("&", fields));
        }
    }
}
