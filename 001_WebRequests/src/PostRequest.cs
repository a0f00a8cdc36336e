/*
 * Sends an HTTP POST to Url with an optional byte body and content type, following the same flow
 * as GetRequest but uploading the body before the response is read. It reports the response body
 * as text through RaiseOnTaskCompleted, or any failure through RaiseOnException.
 */
using System;
using System.IO;
using System.Net;

namespace WebRequests {
    public class PostRequest : WebRequestJob {

        private string _contentType;
        /// <summary>
        /// Raw request body; when it is null, no body is written and ContentLength is left unset.
        /// </summary>
        private byte[] _data;

        public PostRequest() : base() {}
        public PostRequest(string inUrl) {
            Url = inUrl;
        }
        
        public string ContentType {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public byte[] Data {
            get { return _data; }
            set { _data = value; }
        }

        protected override void Execute() {
            if (string.IsNullOrEmpty(Url)) {
                RaiseOnException(new Exception("Invalid request URL."));
                return;

            }

            try {
                // Do webrequest
                webRequestObject = (HttpWebRequest)WebRequest.Create(Url);
                webRequestObject.Method = "POST";
                webRequestObject.Headers = Headers;

                // A null or empty ContentType is skipped rather than assigned to the request.
                if (!string.IsNullOrEmpty(ContentType))
                    webRequestObject.ContentType = ContentType;

                if (!string.IsNullOrEmpty(UserAgent))
                    webRequestObject.UserAgent = UserAgent;

                if (Data != null) {
                    // ContentLength must be set before GetRequestStream is called; for a 5-byte
                    // body it is 5, and the whole array is written in one call. Closing the stream
                    // finishes the upload before GetResponse runs.
                    webRequestObject.ContentLength = Data.Length;
                    using (Stream rs = webRequestObject.GetRequestStream()) {
                        rs.Write(Data, 0, Data.Length);
                    }
                }

                using (WebResponse response = webRequestObject.GetResponse()) {
                    using (Stream rs = response.GetResponseStream()) {
                        // A null response stream still counts as completion, with an empty string
                        // as the body.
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
