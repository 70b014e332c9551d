// Example host standing in for the report server's Windows service, which starts the REST API of
// 001 and isn't in the tree:
//   QuaveRenServerHost.exe [port]
// starts 001's ServerBuilder on the port (default 42011) over the in-memory document store of
// stubs/TeslaDb, as RestApiServer does, with the document store's REST API (TeslaDb.Server) as the
// application, until Enter is pressed. The "AdminSiteAuthToken" cookie (with ?portal: "AuthToken")
// names the user: "$local_admin" is the store's administrator, another token a user of that name
// with no roles, none the anonymous user.
// RestApiServer itself, which adds the REST API's own handlers, the admin site and the monitor hub,
// is not yet built (see build/QuaveRen.Server.RestApi/NotYetBuilt.props).
using System;
using QuaveRen.Server.Documents;
using QuaveRen.Server.RestApi;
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

        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : ServerBuilder.DefaultPort;
            using (Start(port, new MemoryDocumentEngine()))
            {
                Console.WriteLine("Serving on http://127.0.0.1:" + port + "/; Enter stops.");
                Console.ReadLine();
            }
        }
    }
}
