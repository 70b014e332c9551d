using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

// The host's console log and the plug-ins' trace log are read back from one process-wide console,
// so the tests of this assembly run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PcsPlugins.Tests
{
    /// <summary>
    /// Test helper: the PCS [Config] addresses of a run's summary mail (SQL Server is not here).
    /// </summary>
    public class MailAddresses : IPcsConfigService
    {
        public Task<string> GetValue(string strConfigKey, string strConnectionString) => Task.FromResult(strConfigKey == "SMTPEmailTo" ? "ops@x.test" : "pcs@x.test");
    }

    /// <summary>
    /// Test helper: an HTTP listener on port 80 of a random loopback address (127.x.y.z), for
    /// plug-ins whose settings name a host but no port. Answers by request and keeps each path and
    /// query with its headers.
    /// </summary>
    public sealed class LoopbackHostApi : IDisposable
    {
        private readonly HttpListener m_hlListener = new HttpListener();

        public ConcurrentQueue<HttpListenerRequest> Requests { get; } = new ConcurrentQueue<HttpListenerRequest>();

        public string Host { get; }

        public LoopbackHostApi(Func<HttpListenerRequest, (int, string)> fnAnswer)
        {
            Random rnd = new Random(Guid.NewGuid().GetHashCode());
            Host = $"127.{rnd.Next(1, 255)}.{rnd.Next(1, 255)}.{rnd.Next(2, 255)}";
            m_hlListener.Prefixes.Add($"http://{Host}:80/");
            m_hlListener.Start();
            Task.Run(async () =>
            {
                while (m_hlListener.IsListening)
                {
                    HttpListenerContext hlcContext;
                    try { hlcContext = await m_hlListener.GetContextAsync(); } catch { return; }
                    Requests.Enqueue(hlcContext.Request);
                    (int intStatus, string strBody) = fnAnswer(hlcContext.Request);
                    byte[] abyBody = Encoding.UTF8.GetBytes(strBody);
                    hlcContext.Response.StatusCode = intStatus;
                    hlcContext.Response.ContentType = "application/json";
                    hlcContext.Response.OutputStream.Write(abyBody, 0, abyBody.Length);
                    hlcContext.Response.Close();
                }
            });
        }

        public void Dispose() => m_hlListener.Close();
    }

    /// <summary>
    /// Test helper: while it lives, the console and the plug-ins' static log (trace) go to a writer.
    /// </summary>
    public sealed class CapturedLog : IDisposable
    {
        private readonly TextWriter m_twConsole = Console.Out;
        private readonly TextWriterTraceListener m_twtlTrace;

        public CapturedLog(TextWriter twTarget)
        {
            Console.SetOut(twTarget);
            Trace.Listeners.Add(m_twtlTrace = new TextWriterTraceListener(twTarget));
            Trace.AutoFlush = true;
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(m_twtlTrace);
            Console.SetOut(m_twConsole);
        }
    }
}
