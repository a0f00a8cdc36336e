using System;
using System.Text;
using WebRequests;

// Usage: URL runs a GetRequest; URL DATA [CONTENT-TYPE] runs a PostRequest with DATA as UTF-8.
WebRequestJob job;
if (args.Length > 1) {
    job = new PostRequest(args[0]) {
        Data = Encoding.UTF8.GetBytes(args[1]),
        ContentType = args.Length > 2 ? args[2] : null
    };
} else {
    job = new GetRequest(args.Length > 0 ? args[0] : null);
}

int exitCode = 0;
job.OnTaskCompleted += (sender, stream, text) => Console.WriteLine(text);
job.OnException += (sender, exception) => {
    Console.Error.WriteLine(exception.Message);
    exitCode = 1;
};
job.Start().Wait();
return exitCode;
