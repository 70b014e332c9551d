/*
 * Test helpers that build mocked users, a file-backed document database, a seeded StorageBox, REST
 * clients and an HTTP server. The server listens on TestSettings.ServerPort, and the client
 * helpers call TestSettings.DocsEndpoint on that same port, so a store started with
 * StartHttpServer can be reached through OpenClientSession. CreateDb and CreateStorage both
 * default to data\test.db, relative to the working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;
using Moq;
using TeslaDb.Client;
using TeslaDb.Common;
using BuildProfile = QuaveRen.Server.Servicing.BuildProfile;
using ServiceProvider = QuaveRen.Server.Servicing.ServiceProvider;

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
      Mock<IUser> mock = new Mock<IUser>();
      mock.Setup(x => x.Name).Returns(userName);
      mock.Setup(x => x.Email).Returns(userName + "@test.net");
      mock.Setup(x => x.Roles).Returns(roles);
      return mock.Object;
    }

    public static IDocumentEngine CreateDb(ArsServices services = null, string path = @"data\test.db")
    {
      return ArsDocumentStore.Create(CreateServiceProvider(services), true, new FileInfo(path));
    }

    public static StorageBox CreateStorage(QuaveRen.Server.Servicing.IServiceProvider serviceProvider)
    {
      // Overwrites any existing test database, then seeds one Section report named report1 and one
      // schedule template.
      var storageConfiguration = new StorageConfiguration { DbFile = new FileInfo(@"data\test.db"), OverwriteExistingDatabase = true };
      var storage = new StorageBox(serviceProvider, storageConfiguration);

      using (var session = storage.Store.OpenSession(Users.LocalAdmin))
      {
        var reports = session.Reports();
        var report = new Report() { Name = "report1", Type = ReportType.Section };
        reports.Add(report);

        var template = new SharedPolicyTemplateData()
        {
          RenderingFormat = "PDF",
          RecurrenceSet = new RecurrenceSet
          {
            StartDate = DateTime.UtcNow,
            RecurrenceRules = new RecurrenceRule[]
            {
              new RecurrenceRule
              {
                Frequency = Frequency.Daily
              }
            }
          }
        };

        // The template is stored as UTF-8 bytes of its XML form: PDF output, recurring daily from
        // the current UTC time. ApplyChanges commits both documents before the session is
        // disposed.
        var data = System.Text.Encoding.UTF8.GetBytes(template.ToXmlString());

        session.ScheduleTemplates().Add(new ScheduleTemplate(), stream => stream.Write(data, 0, data.Length));

        session.ApplyChanges();
      }

      return storage;
    }

    public static RestClient CreateRestClient(IDictionary<string, string> headers = null,
      string authToken = "$local_admin")
    {
      // The first constructor argument is passed as null; without an explicit token, the client
      // authenticates with "$local_admin".
      return new RestClient(null, TestSettings.DocsEndpoint, authToken, headers);
    }

    public static IDocumentSession OpenClientSession(
      IDictionary<string, string> headers = null,
      string authToken = "$local_admin")
    {
      return new DocumentSession(CreateRestClient(headers, authToken));
    }

    public static IDisposable StartHttpServer(this IDocumentEngine store, Func<IDocumentEngine, string, IUser> auth = null, ArsServices services = null)
    {
      // Without an auth callback, every request resolves to Users.Anonymous; the ArsServices value
      // reaches the app extensions through CreateServiceProvider.
      var server = ServerBuilder.New()
        .WithPort(TestSettings.ServerPort)
        .WithDocumentStore(store)
        .WithAppExtensions(app => ApiBuilder.RegisterAppExtensions(app, CreateServiceProvider(services)))
        .WithAuthProvider(auth ?? ((_, __) => Users.Anonymous))
        .WithErrorHandler(QuaveRen.Server.RestApi.Handlers.ErrorHandler.Handle);

      return server.Start();
    }
  }
}
