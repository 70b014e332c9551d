// Example host of TeslaDb.Server's REST API over the in-memory store stand-in:
//   TeslaDbHost.exe <port> [versioned collection ...]
// listens on http://127.0.0.1:<port>/ until Enter is pressed. The "AuthToken" request header names
// the user: "$local_admin" is the store's administrator, any other token a user of that name with
// no roles, no token the anonymous user.
using System;
using Microsoft.Owin.Hosting;
using Owin;
using TeslaDb.Common;
using TeslaDb.Server;

namespace TeslaDbHost
{
    public static class Program
    {
        sealed class TokenUser : IUser
        {
            public TokenUser(string token)
            {
                Key = Name = token;
            }

            public string Key { get; }
            public string Name { get; }
            public string Email => null;
            public System.Collections.Generic.IEnumerable<string> Roles => new string[0];
        }

        public static IUser Authenticate(IDocumentEngine store, string token)
        {
            return string.IsNullOrEmpty(token) ? Users.Anonymous : token == Users.LocalAdmin.Key ? Users.LocalAdmin : new TokenUser(token);
        }

        public static IDisposable Start(string url, IDocumentEngine store, string[] versionedCollections)
        {
            return WebApp.Start(url, app => app
                .UseDocumentStore(store, Authenticate)
                .UseTokenResolve(ctx => ctx.Request.Headers["AuthToken"])
                .UseDocumentsApi(versionedCollections));
        }

        static void Main(string[] args)
        {
            var url = "http://127.0.0.1:" + args[0] + "/";
            using (Start(url, new MemoryDocumentEngine(), System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1))))
            {
                Console.WriteLine("Serving the documents API on " + url + "; Enter stops.");
                Console.ReadLine();
            }
        }
    }
}
