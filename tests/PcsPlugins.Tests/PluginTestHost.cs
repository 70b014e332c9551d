using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PcsServiceHost;

namespace PcsPlugins.Tests
{
    /// <summary>
    /// Test helper: an HttpListener on 127.0.0.1 that answers by path and records each request.
    /// </summary>
    public sealed class LocalApi : IDisposable
    {
        private readonly HttpListener m_hlListener = new HttpListener();
        private readonly Func<HttpListenerRequest, (int, string)> m_fnAnswer;

        public ConcurrentQueue<HttpListenerRequest> Requests { get; } = new ConcurrentQueue<HttpListenerRequest>();

        public string BaseUrl { get; }

        public LocalApi(Func<HttpListenerRequest, (int, string)> fnAnswer)
        {
            m_fnAnswer = fnAnswer;
            BaseUrl = $"http://127.0.0.1:{FreePort()}/";
            m_hlListener.Prefixes.Add(BaseUrl);
            m_hlListener.Start();
            Task.Run(Serve);
        }

        public static int FreePort()
        {
            TcpListener tlProbe = new TcpListener(IPAddress.Loopback, 0);
            tlProbe.Start();
            int intPort = ((IPEndPoint)tlProbe.LocalEndpoint).Port;
            tlProbe.Stop();
            return intPort;
        }

        private async Task Serve()
        {
            while (m_hlListener.IsListening)
            {
                HttpListenerContext hlcContext;
                try { hlcContext = await m_hlListener.GetContextAsync(); } catch { return; }
                Requests.Enqueue(hlcContext.Request);
                (int intStatus, string strBody) = m_fnAnswer(hlcContext.Request);
                byte[] abyBody = Encoding.UTF8.GetBytes(strBody);
                hlcContext.Response.StatusCode = intStatus;
                hlcContext.Response.ContentType = "application/json";
                hlcContext.Response.OutputStream.Write(abyBody, 0, abyBody.Length);
                hlcContext.Response.Close();
            }
        }

        public void Dispose() => m_hlListener.Close();
    }

    /// <summary>
    /// Test helper: host services over a temporary settings file whose databases point at a
    /// closed port on this machine (SQL Server is not here), and the console output of a run.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "pcshost-" + Guid.NewGuid().ToString("N"));

        public HostServices Services { get; }

        public StringWriter Output { get; } = new StringWriter();

        public TestHost(params string[] astrSettings)
        {
            Directory.CreateDirectory(Folder);
            string strNoSql = $"Server=127.0.0.1,{LocalApi.FreePort()};Database=X;User Id=sa;Password=x;Connect Timeout=2";
            File.WriteAllLines(Path.Combine(Folder, "pcshost.settings"), new[] { "PcsConnectionString=" + strNoSql, "SmsConnectionString=" + strNoSql, "EmailFolder=" + Path.Combine(Folder, "mail") }.Concat(astrSettings));
            Services = new HostServices(new Settings(Path.Combine(Folder, "pcshost.settings")));
        }

        /// <summary>
        /// Finds the task by class name in the plug-in assembly and runs it through the host,
        /// returning what it threw (null when it finished).
        /// </summary>
        public async Task<Exception> RunAsync(Assembly asmPlugin, string strTask, Dictionary<string, string> dicParameters)
        {
            Type tTask = Host.FindTasks(asmPlugin).Single(t => t.Name == strTask);
            TextWriter twOut = Console.Out;
            Console.SetOut(Output);
            try
            {
                await Host.RunAsync(tTask, dicParameters, Services, DateTime.Now);
                return null;
            }
            catch (Exception ex)
            {
                return ex is TargetInvocationException ? ex.InnerException : ex;
            }
            finally
            {
                Console.SetOut(twOut);
            }
        }

        public string[] Mails => Directory.Exists(Path.Combine(Folder, "mail")) ? Directory.GetFiles(Path.Combine(Folder, "mail")).Select(File.ReadAllText).ToArray() : new string[0];

        public void Dispose() => Directory.Delete(Folder, true);
    }
}
