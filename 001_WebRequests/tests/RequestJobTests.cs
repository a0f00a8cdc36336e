/*
 * Runs GetRequest and PostRequest jobs against a one-shot HttpListener on the loopback address and
 * checks both sides: what the server received and what the job reported through its events. Run
 * does the shared work: it serves a single response with a chosen status and body, and waits for
 * both the job and the server task. Each test then asserts on the returned tuple. An empty Url is
 * the one case where no request should reach the server, and Run skips its wait on the server for
 * it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace WebRequests.Tests {
    public class RequestJobTests {

        /// <summary>What the local server saw of the one request it answered.</summary>
        private class Seen {
            public string Method;
            public string UserAgent;
            public string ContentType;
            public string Body;
        }

        /// <summary>
        /// Serves one request on 127.0.0.1 at a free port with the given status and body, runs the
        /// job against it through Start() and returns what the server saw and the job reported.
        /// </summary>
        private static (Seen seen, string completed, Exception error) Run(WebRequestJob job, int status, string reply) {
            // Port 0 lets the system pick a free port. The probe is stopped at once so the
            // HttpListener below can bind to that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (var listener = new HttpListener()) {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                var seen = new Seen();
                // The server task blocks in GetContext until the job's request arrives and records
                // what it saw. It then writes the reply with the given status, and closing the
                // response sends it.
                Task serve = Task.Run(() => {
                    HttpListenerContext context = listener.GetContext();
                    seen.Method = context.Request.HttpMethod;
                    seen.UserAgent = context.Request.UserAgent;
                    seen.ContentType = context.Request.ContentType;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        seen.Body = reader.ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });

                string completed = null;
                Exception error = null;
                job.OnTaskCompleted += (sender, stream, text) => completed = text;
                job.OnException += (sender, exception) => error = exception;
                // Only a null Url is filled in, so a job built with an empty Url keeps it and
                // takes the refusal path.
                if (job.Url == null) job.Url = $"http://127.0.0.1:{port}/path";
                Assert.True(job.Start().Wait(TimeSpan.FromSeconds(30)));
                // With an empty Url nothing reaches the server, so its task stays blocked in
                // GetContext. It is not awaited, and disposing the listener at the end of the
                // using block ends that wait.
                if (job.Url.Length > 0) Assert.True(serve.Wait(TimeSpan.FromSeconds(30)));
                return (seen, completed, error);
            }
        }

        [Fact]
        public void GetReturnsTheServedBodyAndSendsTheUserAgent() {
            var (seen, completed, error) = Run(new GetRequest { UserAgent = "tester/1.0" }, 200, "served body");

            Assert.Null(error);
            Assert.Equal("served body", completed);
            Assert.Equal("GET", seen.Method);
            Assert.Equal("tester/1.0", seen.UserAgent);
        }

        [Fact]
        public void PostSendsDataAndContentTypeAndReturnsTheReply() {
            var job = new PostRequest { Data = Encoding.UTF8.GetBytes("name=value"), ContentType = "application/x-www-form-urlencoded" };
            var (seen, completed, error) = Run(job, 200, "stored");

            Assert.Null(error);
            Assert.Equal("stored", completed);
            Assert.Equal("POST", seen.Method);
            Assert.Equal("name=value", seen.Body);
            Assert.Equal("application/x-www-form-urlencoded", seen.ContentType);
        }

        [Fact]
        public void ErrorPathsReportThroughOnException() {
            // An empty Url is refused before anything is sent, and nothing completes.
            var (_, completed, error) = Run(new GetRequest(""), 200, "unused");
            Assert.Null(completed);
            Assert.Equal("Invalid request URL.", error.Message);

            (_, completed, error) = Run(new PostRequest(""), 200, "unused");
            Assert.Null(completed);
            Assert.Equal("Invalid request URL.", error.Message);

            // An HTTP error status is an exception, not a completion.
            (_, completed, error) = Run(new GetRequest(), 404, "missing");
            Assert.Null(completed);
            Assert.IsType<WebException>(error);

            // A POST without Data goes out with an empty body.
            Seen seen;
            (seen, completed, error) = Run(new PostRequest(), 200, "empty");
            Assert.Null(error);
            Assert.Equal("POST", seen.Method);
            Assert.Equal("", seen.Body);
            Assert.Equal("empty", completed);
        }
    }
}
