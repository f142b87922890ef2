// Stand-in for the Aliyun.OSS SDK, which no registry serves: PutObject PUTs the stream over HTTP
// to http://<bucket>.<endpoint>/<key> (through http_proxy when it is set), raising
// StreamTransferProgress as it sends, and OssException when it fails.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Aliyun.OSS.Common;

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public OssException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

namespace Aliyun.OSS
{
    public class StreamTransferProgressArgs : EventArgs
    {
        public long IncrementTransferred { get; }
        public long TransferredBytes { get; }
        public long TotalBytes { get; }

        public StreamTransferProgressArgs(long increment, long transferred, long total)
        {
            IncrementTransferred = increment;
            TransferredBytes = transferred;
            TotalBytes = total;
        }
    }

    public class PutObjectRequest
    {
        public string BucketName { get; }
        public string Key { get; }
        public Stream Content { get; }
        public event EventHandler<StreamTransferProgressArgs> StreamTransferProgress;

        public PutObjectRequest(string bucketName, string key, Stream content)
        {
            BucketName = bucketName;
            Key = key;
            Content = content;
        }

        internal void Report(long increment, long transferred, long total)
        {
            StreamTransferProgress?.Invoke(this, new StreamTransferProgressArgs(increment, transferred, total));
        }
    }

    public class PutObjectResult
    {
        public string ETag { get; internal set; }
    }

    public class OssClient
    {
        static readonly HttpClient http = UnityEngine.EnvironmentProxy.Client(60);
        readonly string endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            // The access key id and secret are dropped in this stub, so requests go out unsigned,
            // unlike the Aliyun SDK, which signs each request with them.
            this.endpoint = endpoint;
        }

        public PutObjectResult PutObject(PutObjectRequest request)
        {
            string url = "http://" + request.BucketName + "." + endpoint + "/" + Uri.EscapeDataString(request.Key);
            try
            {
                using (var content = new ProgressContent(request))
                using (HttpResponseMessage response = http.PutAsync(url, content).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                        throw new OssException("PUT " + url + ": " + (int)response.StatusCode, null);
                    return new PutObjectResult { ETag = response.Headers.ETag?.Tag };
                }
            }
            catch (OssException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new OssException(e.Message, e);
            }
        }

        class ProgressContent : HttpContent
        {
            readonly PutObjectRequest request;

            public ProgressContent(PutObjectRequest request)
            {
                this.request = request;
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                long total = request.Content.Length - request.Content.Position, sent = 0;
                var buffer = new byte[Math.Max(1, (int)Math.Min(64 * 1024, total / 10 + 1))];
                int n;
                while ((n = request.Content.Read(buffer, 0, buffer.Length)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, n);
                    sent += n;
                    request.Report(n, sent, total);
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                length = request.Content.Length - request.Content.Position;
                return true;
            }
        }
    }
}
