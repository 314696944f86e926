// Stand-in for the Unity engine (UnityEngine.WWW): a real HTTP GET run in a background task; isDone turns true
// when the answer (or the error) is in; texture takes its size from the downloaded image.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private volatile bool _done;
        private byte[] _bytes;

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return _done; } }
        public byte[] bytes { get { return _bytes ?? new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }

        public WWW(string url)
        {
            this.url = url;
            // A thread of its own, as the engine's downloads have: the pool may be slow to grow on a small machine.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    using (WebResponse response = WebRequest.Create(url).GetResponse())
                    using (MemoryStream body = new MemoryStream())
                    {
                        response.GetResponseStream().CopyTo(body);
                        _bytes = body.ToArray();
                    }
                }
                catch (WebException e)
                {
                    // HTTP errors read "404 Not Found"; a missing host or a timeout reads as the engine words it.
                    HttpWebResponse r = e.Response as HttpWebResponse;
                    string host = new Uri(url).Host;
                    error = r != null ? (int)r.StatusCode + " " + r.StatusDescription
                        : e.Status == WebExceptionStatus.NameResolutionFailure ? "Could not resolve host: " + host
                        : e.Status == WebExceptionStatus.Timeout ? "Resolving host timed out: " + host : e.Message;
                }
                catch (Exception e) { error = e.Message; }
                _done = true;
            }, TaskCreationOptions.LongRunning);
        }
    }
}
