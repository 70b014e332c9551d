// Stand-in for IIS, the web server that hosts an ASP.NET (System.Web) site: an HttpListener on
// 127.0.0.1 hands each request to the ASP.NET runtime (HttpRuntime) of the site folder, which runs
// the site's own Global.asax, pages and handlers. Start: AspNetHost.exe <site folder> [port].
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AspNetHost
{
    public sealed class SiteHost : MarshalByRefObject
    {
        private HttpListener listener;

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("AspNetHost.exe <site folder> [port]");
                return 1;
            }
            string url = "http://127.0.0.1:" + (args.Length > 1 ? args[1] : "8080") + "/";
            Start(args[0], url);
            Console.WriteLine("Serving " + Path.GetFullPath(args[0]) + " on " + url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Creates the site's application domain and listens on url there.</summary>
        public static SiteHost Start(string siteFolder, string url)
        {
            siteFolder = Path.GetFullPath(siteFolder);
            // The host class is created inside the site's domain, which loads it from the site's bin.
            string own = typeof(SiteHost).Assembly.Location;
            File.Copy(own, Path.Combine(siteFolder, "bin", Path.GetFileName(own)), true);
            var host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", siteFolder);
            host.Listen(url);
            return host;
        }

        public void Listen(string url)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context)));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>One request of the listener, as the ASP.NET runtime reads and answers it.</summary>
    internal sealed class ListenerWorkerRequest : HttpWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly byte[] body;
        private readonly MemoryStream output = new MemoryStream();

        public ListenerWorkerRequest(HttpListenerContext context)
        {
            this.context = context;
            var buffer = new MemoryStream();
            context.Request.InputStream.CopyTo(buffer);
            body = buffer.ToArray();
        }

        public override string GetUriPath() { return context.Request.Url.AbsolutePath; }
        public override string GetQueryString() { return context.Request.Url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return context.Request.RawUrl; }
        public override string GetHttpVerbName() { return context.Request.HttpMethod; }
        public override string GetHttpVersion() { return "HTTP/" + context.Request.ProtocolVersion; }
        public override string GetRemoteAddress() { return context.Request.RemoteEndPoint.Address.ToString(); }
        public override int GetRemotePort() { return context.Request.RemoteEndPoint.Port; }
        public override string GetLocalAddress() { return context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return context.Request.LocalEndPoint.Port; }
        public override string GetServerName() { return context.Request.Url.Host; }
        public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
        public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
        public override string GetFilePath() { return GetUriPath(); }
        public override string GetPathInfo() { return ""; }
        public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }

        public override string MapPath(string virtualPath)
        {
            string relative = virtualPath.Substring(Math.Min(virtualPath.Length, GetAppPath().TrimEnd('/').Length)).TrimStart('/');
            return Path.Combine(GetAppPathTranslated(), relative.Replace('/', Path.DirectorySeparatorChar));
        }

        public override string GetKnownRequestHeader(int index)
        {
            return context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = context.Request.Headers;
            var list = new System.Collections.Generic.List<string[]>();
            foreach (string name in headers.AllKeys)
            {
                if (GetKnownRequestHeaderIndex(name) < 0)
                    list.Add(new[] { name, headers[name] });
            }
            return list.ToArray();
        }

        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            context.Response.StatusCode = statusCode;
            context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                return;
            context.Response.Headers.Add(name, value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var file = File.OpenRead(filename))
                SendResponseFromStream(file, offset, length);
        }

        public override void SendResponseFromFile(IntPtr handle, long offset, long length)
        {
            using (var file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
                SendResponseFromStream(file, offset, length);
        }

        private void SendResponseFromStream(Stream file, long offset, long length)
        {
            if (length < 0) length = file.Length - offset;
            file.Position = offset;
            var data = new byte[length];
            output.Write(data, 0, file.Read(data, 0, data.Length));
        }

        public override void FlushResponse(bool finalFlush) { }

        public override void EndOfRequest()
        {
            context.Response.ContentLength64 = output.Length;
            output.WriteTo(context.Response.OutputStream);
            context.Response.Close();
        }
    }
}
