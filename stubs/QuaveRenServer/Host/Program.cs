// Example host standing in for the report server's Windows service, which starts the REST API of
// 001 and isn't in the tree:
//   QuaveRenServerHost.exe [port]
// starts 001's RestApiServer on the port (default 42011) over the in-memory document store of
// stubs/TeslaDb, as the service does, with the services it hands the server: the store, the
// settings, the actor system, the controller stand-in, which holds no licence (so every report
// job is refused), and the sign-in stand-in, which knows no token; it runs until Enter is pressed. The REST API is under /api; the
// "AdminSiteAuthToken" cookie (with ?portal: "AuthToken") names the user: "$local_admin" is the
// store's administrator, no cookie the anonymous user; other tokens would need a security
// provider, which isn't here, so they are refused.
// Start (ServerBuilder alone with the store's documents API at the root) is the web host that
// RestApiServer builds on.
using System;
using Akka.Actor;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;
using TeslaDb.Common;
using TeslaDb.Server;
using TeslaDbHost;

namespace QuaveRenServerHost
{
    public static class Program
    {
        public static IDisposable Start(int port, IDocumentEngine store)
        {
            return ServerBuilder.New()
                .WithPort(port)
                .WithDocumentStore(store)
                .WithAuthProvider(TeslaDbHost.Program.Authenticate)
                .WithAppExtensions(app => app.UseDocumentsApi(new[] { Conventions.GetCollectionName<Report>() }))
                .Start();
        }

        /// <summary>Starts the report server's REST API over the store; disposing stops it.</summary>
        public static IDisposable StartServer(int port, IDocumentEngine store)
        {
            var facility = new ActorFacility();
            var services = new ServiceContainer();
            services.Insert(store);
            services.Insert<IConfiguration>(new MemoryConfiguration());
            services.Insert<ISelsaLorFacility>(facility);
            services.Insert<IControllerService>(new UnlicensedController());
            services.Insert<ISecurityProvider>(new NoSignInSecurityProvider());
            RestStorageClient.Address = new Uri("http://127.0.0.1:" + port + "/");
            var server = new RestApiServer(services, new RestApiServer.Config { Port = port });
            return new Stopper(() =>
            {
                server.Dispose();
                facility.ActorSystem.Terminate().Wait();
            });
        }

        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : ServerBuilder.DefaultPort;
            using (StartServer(port, new MemoryDocumentEngine()))
            {
                Console.WriteLine("Serving on http://127.0.0.1:" + port + "/api/; Enter stops.");
                Console.ReadLine();
            }
        }

        /// <summary>The actor system the server's parts find each other's actors in.</summary>
        sealed class ActorFacility : ISelsaLorFacility
        {
            public ActorSystem ActorSystem { get; } = ActorSystem.Create("QuaveRenServer");

            /// <summary>No agent renders here, so there is no render to cancel.</summary>
            public void CancelRender(Guid requestId)
            {
            }
        }

        sealed class Stopper : IDisposable
        {
            readonly Action _stop;

            public Stopper(Action stop)
            {
                _stop = stop;
            }

            public void Dispose() => _stop();
        }
    }
}
