// Stand-in for Mono.Android (Java.Net): URL and its connection over HttpClient (so the device's routing applies).
using System.IO;
using System.Net.Http;

namespace Java.Net
{
    public sealed partial class URL : Java.Lang.Object
    {
        static readonly HttpClient http = new HttpClient();
        readonly string spec;

        public URL(string spec)
        {
            if (!System.Uri.IsWellFormedUriString(spec, System.UriKind.Absolute)) throw new MalformedURLException(spec);
            this.spec = spec;
        }

        public URLConnection OpenConnection() => new HttpURLConnection(this);
        public Stream OpenStream() { var c = OpenConnection(); c.Connect(); return c.InputStream; }
        public override string ToString() => spec;

        internal HttpResponseMessage Get()
        {
            try { return http.GetAsync(spec).GetAwaiter().GetResult(); }
            catch (HttpRequestException e) { throw new Java.IO.IOException(e.Message); }
        }
    }

    public partial class MalformedURLException : Java.IO.IOException
    {
        public MalformedURLException(string message) : base(message) { }
    }

    public abstract partial class URLConnection : Java.Lang.Object
    {
        protected readonly URL url;
        protected URLConnection(URL url) { this.url = url; }
        public abstract void Connect();
        public abstract int ContentLength { get; }
        public abstract Stream InputStream { get; }
    }

    public partial class HttpURLConnection : URLConnection
    {
        HttpResponseMessage response;
        byte[] body;
        public HttpURLConnection(URL url) : base(url) { }

        public override void Connect()
        {
            if (response != null) return;
            response = url.Get();
            body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Downloads the body first and returns its byte count, not the Content-Length header or -1
        /// as in Java.
        /// </summary>
        public override int ContentLength { get { Connect(); return body.Length; } }

        public override Stream InputStream
        {
            get
            {
                Connect();
                // Any non-success status gives FileNotFoundException, while Java gives it only for
                // 404 and 410 and IOException for other errors.
                if (!response.IsSuccessStatusCode) throw new Java.IO.FileNotFoundException(url.ToString());
                return new MemoryStream(body, false);
            }
        }
    }
}

namespace Java.IO
{
    public partial class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
