/*
 * Performs an HTTP GET against Url when the job runs, copying the shared Headers and any UserAgent
 * onto the request. It reports the whole response body as text through RaiseOnTaskCompleted, or
 * any failure through RaiseOnException.
 */
using System;
using System.IO;
using System.Net;

namespace WebRequests {
    public class GetRequest : WebRequestJob {

        public GetRequest() : base() {}
        public GetRequest(string inUrl) {
            Url = inUrl;
        }

        protected override void Execute() {
            // A null or empty Url is reported as an exception instead of being passed to
            // WebRequest.Create, and no request is made.
            if (string.IsNullOrEmpty(Url)) {
                RaiseOnException(new Exception("Invalid request URL."));
                return;

            }

            try {
                // Do webrequest
                webRequestObject = (HttpWebRequest)WebRequest.Create(Url);
                webRequestObject.Method = "GET";
                webRequestObject.Headers = Headers;

                if (!string.IsNullOrEmpty(UserAgent))
                    webRequestObject.UserAgent = UserAgent;

                // Non-success HTTP statuses make GetResponse throw a WebException, so they reach
                // RaiseOnException rather than the completion call.
                using (WebResponse response = webRequestObject.GetResponse()) {
                    using (Stream rs = response.GetResponseStream()) {
                        if (rs == null) {
                            RaiseOnTaskCompleted(null, string.Empty);
                            return;
                        }
                        using (StreamReader sr = new StreamReader(rs))
                            RaiseOnTaskCompleted(rs, sr.ReadToEnd());
                    }
                }

            }
            catch (Exception ex) {
                RaiseOnException(ex);
            }
        }
    }
}
