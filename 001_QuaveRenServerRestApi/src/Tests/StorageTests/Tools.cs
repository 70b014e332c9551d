/*
 * Test helpers that create mock users, a fresh document database or a storage seeded with sample
 * objects, and the REST server and clients. Clients built here target TestSettings.DocsEndpoint,
 * so StartHttpServer must already be listening on TestSettings.ServerPort for them to connect.
 * CreateDb and CreateStorage both default to the data\test.db file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Text;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;
using QuaveRen.Server.RestApi.Handlers;
using Moq;
using TeslaDb.Client;
using TeslaDb.Common;
using TeslaDb.Common.Options;
using TeslaDb.Server;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Tests.StorageTests
{
    internal static partial class Tools
    {
        public static IUser Admin()
        {
            return CreateUser("admin", "Administrator");
        }

        public static IUser CreateUser(string userName, params string[] roles)
        {
            var mock = new Mock<IUser>();

            mock.Setup(x => x.Name).Returns(userName);
            mock.Setup(x => x.Email).Returns(userName + "@test.net");
            mock.Setup(x => x.Roles).Returns(roles);

            return mock.Object;
        }

        public static IDocumentEngine CreateDb(ArsServices services = null, string path = @"data\test.db")
        {
            // By default this uses the same data\test.db file that CreateStorage overwrites.
            return ArsDocumentStore.Create(CreateServiceProvider(services), true, new FileInfo(path));
        }

        /// <summary>
        /// Initializes ars storage from configuration with clean database and predefined set of objects to use in tests
        /// </summary>
        public static StorageBox CreateStorage(IServiceProvider serviceProvider)
        {
            // OverwriteExistingDatabase makes every call start from an empty database file.
            var storageBox = new StorageBox(serviceProvider, new StorageConfiguration() { DbFile = new FileInfo(@"data\test.db"), OverwriteExistingDatabase = true});

            // The seed report and schedule template are added as the local admin and are persisted
            // only by ApplyChanges at the end.
            using (var session = storageBox.Store.OpenSession(Users.LocalAdmin))
            {
                var reports = session.Reports();
                var report1 = new Report { Name = "report1", Type = ReportType.RdlReport };
                reports.Add(report1);

                var template = new SharedPolicyTemplateData
                {
                    RenderingFormat = "PDF",
                    RecurrenceSet = new RecurrenceSet
                    {
                        StartDate = DateTime.UtcNow,
                        RecurrenceRules = new[]
                        {
                            new RecurrenceRule
                            {
                                Frequency = Frequency.Hourly
                            },
                        }
                    }
                };

                // The template is serialized to XML and written as UTF-8 bytes into the schedule
                // template's content stream.
                var templateData = template.ToXmlString();
                var tdbytes = Encoding.UTF8.GetBytes(templateData);

                session.ScheduleTemplates().Add(new ScheduleTemplate(), stream => { stream.Write(tdbytes, 0, tdbytes.Length);});

                session.ApplyChanges();
            }

            return storageBox;
        }

        public static RestClient CreateRestClient(IDictionary<string, string> headers = null, string authToken = "$local_admin")
        {
            // When no token is given, the client authenticates with "$local_admin".
            return new RestClient(null, TestSettings.DocsEndpoint, authToken, headers);
        }

        public static IDocumentSession OpenClientSession(IDictionary<string, string> headers = null, string authToken = "$local_admin")
        {
            return new DocumentSession(CreateRestClient(headers, authToken));
        }

        public static IDisposable StartHttpServer(this IDocumentEngine store ,
            Func<IDocumentEngine, string, IUser> auth = null, ArsServices services = null)
        {
            // Without an auth function, every token resolves to the anonymous user, and errors are
            // mapped by ErrorHandler.Handle instead of the builder's default.
            return ServerBuilder.New()
                .WithPort(TestSettings.ServerPort)
                .WithDocumentStore(store)
                .WithAppExtensions(app => app.RegisterAppExtensions(CreateServiceProvider(services)))
                .WithAuthProvider(auth ?? ((_, __) => Users.Anonymous))
                .WithErrorHandler(ErrorHandler.Handle)
                .Start();
        }
    }
}
