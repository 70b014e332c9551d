using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.Net.Tests
{
    /// <summary>Test helper: an HttpListener on 127.0.0.1 that answers each request through a handler and records what it got.</summary>
    public sealed class LocalHttpServer : IDisposable
    {
        public class Received
        {
            public string Method, PathAndQuery, Authorization, Body;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<Received, Tuple<int, string>> _handler;
        public readonly List<Received> Requests = new List<Received>();
        public readonly Uri BaseUri;

        public LocalHttpServer(Func<Received, Tuple<int, string>> handler)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = new Uri("http://127.0.0.1:" + port + "/");
            _handler = handler;
            _listener.Prefixes.Add(BaseUri.ToString());
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                var got = new Received
                {
                    Method = ctx.Request.HttpMethod,
                    PathAndQuery = ctx.Request.Url.PathAndQuery,
                    Authorization = ctx.Request.Headers["Authorization"],
                    Body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd(),
                };
                lock (Requests) Requests.Add(got);
                Tuple<int, string> reply = _handler(got);
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Item2 ?? "");
                ctx.Response.StatusCode = reply.Item1;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
