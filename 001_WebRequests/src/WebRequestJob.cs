using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace WebRequests {
    /// <summary>
    /// Base of the request jobs: holds what a request is sent with, runs Execute on a pool thread
    /// and reports its one outcome through OnTaskCompleted or OnException.
    /// </summary>
    public abstract class WebRequestJob {

        private string _url;
        private string _userAgent;
        private WebHeaderCollection _headers = new WebHeaderCollection();

        protected HttpWebRequest webRequestObject;

        public event Action<WebRequestJob, Stream, string> OnTaskCompleted;
        public event Action<WebRequestJob, Exception> OnException;

        protected WebRequestJob() {}

        public string Url {
            get { return _url; }
            set { _url = value; }
        }

        public string UserAgent {
            get { return _userAgent; }
            set { _userAgent = value; }
        }

        public WebHeaderCollection Headers {
            get { return _headers; }
            set { _headers = value; }
        }

        public Task Start() {
            return Task.Run(() => Execute());
        }

        protected abstract void Execute();

        protected void RaiseOnTaskCompleted(Stream stream, string response) {
            OnTaskCompleted?.Invoke(this, stream, response);
        }

        protected void RaiseOnException(Exception exception) {
            OnException?.Invoke(this, exception);
        }
    }
}
