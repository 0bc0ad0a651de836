// Stand-in for both the ELK log intake and the Sentry server: answers each request with 200 and prints
// its path and body, unzipped when gzipped.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

LogServer.Receiver.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/", (path, body) => Console.WriteLine($"{path} {body}"));
Thread.Sleep(Timeout.Infinite);

namespace LogServer
{
    public static class Receiver
    {
        public static HttpListener Start(string prefix, Action<string, string> received)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // GetContext throws once the listener is closed, which ends the loop.
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var request = context.Request;
                    var body = request.Headers["Content-Encoding"] == "gzip"
                        ? new GZipStream(request.InputStream, CompressionMode.Decompress)
                        : request.InputStream;
                    received(request.RawUrl, new StreamReader(body).ReadToEnd());
                    context.Response.Close();
                }
            });
            return listener;
        }
    }
}
