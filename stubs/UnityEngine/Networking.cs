// Stand-in for Unity's web requests (UnityWebRequest, WWW, WWWForm): real HTTP through HttpClient,
// which follows http_proxy; a WAV at a local path is read into an AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<(string name, string value)> fields = new List<(string, string)>();
        internal readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add((fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add((fieldName, contents, fileName, mimeType));
        }

        internal HttpContent ToContent()
        {
            if (files.Count == 0)
                return new FormUrlEncodedContent(fields.ConvertAll(f => new KeyValuePair<string, string>(f.name, f.value)));
            var content = new MultipartFormDataContent();
            foreach (var f in fields)
                content.Add(new StringContent(f.value ?? ""), f.name);
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                content.Add(part, f.name, f.file);
            }
            return content;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<(byte[] body, string error)> task;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            task = Web.Send(url, form == null ? HttpMethod.Get : HttpMethod.Post, form?.ToContent());
        }

        public override bool keepWaiting
        {
            get { return !task.IsCompleted; }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string error
        {
            get { return task.IsCompleted ? task.Result.error : null; }
        }

        public byte[] bytes
        {
            get { return task.IsCompleted ? task.Result.body : null; }
        }


        public void Dispose()
        {
        }
    }

    /// <summary>The proxy that http_proxy names at the time of each request; none for this machine's own addresses.</summary>
    internal class EnvironmentProxy : System.Net.IWebProxy
    {
        public System.Net.ICredentials Credentials { get; set; }

        static string Setting
        {
            get { return Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY"); }
        }

        public Uri GetProxy(Uri destination)
        {
            return new Uri(Setting);
        }

        public bool IsBypassed(Uri host)
        {
            return string.IsNullOrEmpty(Setting) || host.IsLoopback;
        }

        internal static HttpClient Client(int seconds)
        {
            return new HttpClient(new HttpClientHandler { Proxy = new EnvironmentProxy(), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(seconds) };
        }
    }

    internal static class Web
    {
        /// <summary>
        /// Every WWW and UnityWebRequest here shares this client and gives up after 30 seconds. A
        /// Unity UnityWebRequest has no timeout unless one is set.
        /// </summary>
        internal static readonly HttpClient client = EnvironmentProxy.Client(30);

        internal static Task<(byte[], string)> Send(string url, HttpMethod method, HttpContent content)
        {
            if (!url.Contains("://") || url.StartsWith("file://"))
            {
                try
                {
                    return Task.FromResult<(byte[], string)>((File.ReadAllBytes(url.Contains("://") ? new Uri(url).LocalPath : url), null));
                }
                catch (Exception e)
                {
                    return Task.FromResult<(byte[], string)>((null, e.Message));
                }
            }
            return Task.Run<(byte[], string)>(async () =>
            {
                try
                {
                    using (var request = new HttpRequestMessage(method, url) { Content = content })
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                    }
                }
                catch (Exception e)
                {
                    return (null, e.Message);
                }
            });
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get { return task.IsCompleted; }
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        public static AudioClip GetContent(UnityWebRequest www)
        {
            return Wav.Read(www.downloadHandler.data);
        }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly HttpMethod method;
        readonly WWWForm form;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        internal UnityWebRequest(string url, HttpMethod method, WWWForm form)
        {
            this.url = url;
            this.method = method;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, HttpMethod.Post, formData);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task<(byte[] body, string error)> send = Web.Send(url, method, form?.ToContent());
            Task done = send.ContinueWith(t =>
            {
                downloadHandler.data = t.Result.body;
                error = t.Result.error;
                isNetworkError = t.Result.body == null;
                isHttpError = t.Result.body != null && t.Result.error != null;
            }, TaskContinuationOptions.ExecuteSynchronously);
            return new UnityWebRequestAsyncOperation { task = done };
        }

        public void Dispose()
        {
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            // The audioType argument is ignored, and GetContent decodes only PCM WAV. Unity
            // decodes the clip according to the requested type, such as MPEG or OGGVORBIS.
            return new UnityWebRequest(uri, HttpMethod.Get, null) { downloadHandler = new DownloadHandlerAudioClip() };
        }
    }

    /// <summary>Reads a PCM WAV (8, 16 or 32 bits) into a clip.</summary>
    internal static class Wav
    {
        internal static AudioClip Read(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF")
                return null;
            int channels = 1, rate = 44100, bits = 16, pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(bytes, pos + 10);
                    rate = BitConverter.ToInt32(bytes, pos + 12);
                    bits = BitConverter.ToInt16(bytes, pos + 22);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, bytes.Length - pos - 8);
                    int step = bits / 8;
                    var samples = new float[size / step];
                    for (int i = 0; i < samples.Length; i++)
                    {
                        int at = pos + 8 + i * step;
                        samples[i] = bits == 8 ? (bytes[at] - 128) / 128f : bits == 32 ? BitConverter.ToInt32(bytes, at) / 2147483648f : BitConverter.ToInt16(bytes, at) / 32768f;
                    }
                    AudioClip clip = AudioClip.Create("wav", samples.Length / channels, channels, rate, false);
                    clip.SetData(samples, 0);
                    return clip;
                }
                pos += 8 + size + (size & 1);
            }
            return null;
        }
    }
}
