/*
 * Serves one fixed byte array over HTTP on the loopback address, for tests that read a workbook
 * from a Uri. The constructor picks a free port, starts the listener and leaves a background loop
 * answering every request under the prefix with the same body. Dispose stops the listener, which
 * ends that loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Docs.Excel.Tests
{
    /// <summary>Serves one body on 127.0.0.1 for the tests that read from a Uri.</summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly byte[] body;

        public LocalHttpServer(byte[] body)
        {
            this.body = body;
            // Binding to port 0 lets the system choose a free port. The probe is then stopped so
            // the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = new Uri("http://127.0.0.1:" + port + "/file");
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public Uri Url { get; }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // Once Dispose stops the listener, waiting for a request throws, and returning
                // ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
