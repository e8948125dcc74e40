/*
 * Runs a loopback HTTP server for tests: the constructor finds a free port, starts the listener
 * and launches Serve on a background thread. Serve turns each incoming request into a
 * ReceivedRequest, passes it to the reply function, records it and writes the returned string as
 * the UTF-8 response body. The Requests list is shared with the test thread and guarded by locking
 * the list itself. Dispose closes the listener, which ends the serving loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FenneNex.Tests
{
    public class ReceivedRequest
    {
        public string Method;
        public string PathAndQuery;
        public NameValueCollection Headers;
        public string Body;
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1 that records each request and answers it with what the reply
    /// function makes of it (the function may set the status code and headers).
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        public readonly string Url;
        public readonly List<ReceivedRequest> Requests = new List<ReceivedRequest>();

        private readonly HttpListener listener = new HttpListener();
        private readonly Func<ReceivedRequest, HttpListenerResponse, string> reply;

        public TestServer(Func<ReceivedRequest, HttpListenerResponse, string> reply)
        {
            this.reply = reply;
            // Port 0 makes the operating system choose a free port, which is read back and then
            // released for the HttpListener to claim.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Count
        {
            // Locks the same object Serve locks, since the list grows on the serving thread.
            get { lock (Requests) return Requests.Count; }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose closes the listener, so returning here ends
                    // the thread.
                    return;
                }
                ReceivedRequest request = new ReceivedRequest
                {
                    Method = context.Request.HttpMethod,
                    PathAndQuery = context.Request.Url.PathAndQuery,
                    Headers = context.Request.Headers,
                    Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(),
                };
                // The reply runs before any body bytes are written, so the status code and headers
                // it sets still reach the client.
                byte[] body = Encoding.UTF8.GetBytes(reply(request, context.Response));
                // A request is recorded only after its reply function returns.
                lock (Requests) Requests.Add(request);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>Waits up to five seconds for the condition.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            // 100 tries of 50 ms give the five seconds; the condition is checked once more after
            // the loop so a change during the last sleep still counts.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            return condition();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
