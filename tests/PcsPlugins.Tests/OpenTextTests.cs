using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.OpenText.Api;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.DataStructures.Lantetia;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services;
using Valtatia.PcsServicePlugins.OpenText.Services.Lantetia;
using Valtatia.PcsServicePlugins.OpenText.Services.Orchestrators;
using Valtatia.PcsServicePlugins.OpenText.Tasks;
using Xunit;

namespace PcsPlugins.Tests
{
    public class OpenTextTests
    {
        private const string BUYER = "9300000000017";
        private const string US = "9399999999994";

        private const string MAILBOX = "<Mailbox><Docs><DocID>D1</DocID></Docs><Docs><DocID>D2</DocID></Docs></Mailbox>";

        private static string Order(string strOrderNo) =>
            $"UNA:+.? 'UNB+UNOC:3+{BUYER}:14+{US}:14+240305:1030+1234'UNH+1+ORDERS:D:01B:UN:EAN010'BGM+220+{strOrderNo}+9'" +
            "DTM+137:20240305:102'DTM+2:202403080000:203'NAD+BY+9300000000024::9'NAD+SU+V100::92'NAD+ST+0012345::9'CTA+PD+Jo Buyer'COM+jo@x.test:EM'" +
            "LIN+1++9312345678903:SRV'QTY+21:12'PRI+AAA:4.50'LIN+2++9312345000015:SRV'QTY+21:3.5:KGM'PRI+AAA:12.00'UNS+S'UNT+16+1'UNZ+1+1234'";

        private static Dictionary<string, string> Parameters(LocalApi api) => new Dictionary<string, string>
        {
            ["UserId"] = "edi-user", ["Password"] = "pw", ["BaseUri"] = api?.BaseUrl ?? "http://127.0.0.1:1/", ["CurrentClient"] = "Lantevia",
            ["EmployeeCode"] = "1", ["SmsSalesRep"] = "2", ["DuplicateOrderCheckStartCutOff"] = "30", ["DuplicateOrderCheckEndCutOff"] = "1",
            ["DownloadHeaders"] = "{\"actionrequest\": \"download\"}", ["XmlHeaders"] = "{\"actionrequest\": \"getmailbox\"}",
            ["UploadHeaders"] = "{\"actionrequest\": \"upload\", \"datatype\": \"EDI\"}"
        };

        private static OpenTextApiClient Client(Dictionary<string, string> dicParameters)
        {
            DbSmsCompany.CompanyDetails cdBuyer = new DbSmsCompany.CompanyDetails { CompanyID = 7, CompanyName = "Lantetia", VendorNo = "V100", EdiAddress = BUYER, GroupEdiAddress = BUYER };
            Dictionary<string, DbSmsCompany.CompanyDetails> Map(string strKey) => new Dictionary<string, DbSmsCompany.CompanyDetails> { [strKey] = cdBuyer };
            return new OpenTextApiClient(new HttpClient(), new XmlDocumentsService(), new OpenTextConfig(dicParameters), new EdiMetaData(US, "12345678901", Map(BUYER), Map("Lantetia"), Map("V100")));
        }

        [Theory]
        [InlineData("DownloadEdiMessages")]
        [InlineData("UploadResponses")]
        public async Task TaskStartsFromTheHostAndReadsItsEdiCompaniesFromSmsFirst(string strTask)
        {
            using (LocalApi api = new LocalApi(r => (200, MAILBOX)))
            using (TestHost host = new TestHost())
            {
                Assert.Null(await host.RunAsync(typeof(DownloadEdiMessages).Assembly, strTask, Parameters(api)));

                Assert.Contains($"ERROR Exception caught in {strTask}", host.Output.ToString());
                Assert.Contains("SqlException", host.Output.ToString());
                Assert.Empty(api.Requests);
            }
        }

        [Fact]
        public async Task MailboxDocumentsAreDownloadedAndParsedIntoOrdersWithTheirLines()
        {
            using (LocalApi api = new LocalApi(r => (200, r.Headers["actionrequest"] == "getmailbox" ? MAILBOX : Order("PO-" + r.Headers["docid"]))))
            {
                Dictionary<string, string> dicParameters = Parameters(api);
                (List<EdiMessage> lstMessages, List<FluentResults.IError> lstErrors) = await Client(dicParameters).RetrieveEdiMessages(new DownloadConfig(dicParameters));
                (List<EdiInterchange> lstOrders, List<FluentResults.IError> lstParseErrors) = new LantetiaEdiParser().ParseEdiMessages(lstMessages);

                Assert.Empty(lstErrors.Concat(lstParseErrors));
                Assert.Equal(new[] { "getmailbox", "download", "download" }, api.Requests.Select(r => r.Headers["actionrequest"]));
                Assert.Equal(new[] { "D1", "D2" }, api.Requests.Skip(1).Select(r => r.Headers["docid"]).OrderBy(s => s));
                Assert.All(lstMessages, m => Assert.Equal("Lantetia", m.EdiSenderName));

                EdiInterchange eiOrder = lstOrders.Single(o => o.OpenTextDocumentID == "D1");
                Assert.Equal(("PO-D1", EdiMessageType.Orders, EdiOrderState.StandardPO, "V100", "1234"), (eiOrder.OrderNumber, eiOrder.EdiMessageType, eiOrder.EdiPoStatus, eiOrder.VendorNo, eiOrder.ShipToDcNumber));
                Assert.Equal((BUYER, US, "1234", new DateTime(2024, 3, 8)), (eiOrder.EdiAddressSender, eiOrder.EdiAddressReceiver, eiOrder.InterchangeControlRefFrom, eiOrder.DeliveryDate));
                Assert.Equal(new[] { (9312345678903L, 12m, "EACH", 4.50m), (9312345000015L, 3.5m, "KG", 12.00m) },
                    eiOrder.OrderDetails.Select(d => (d.Gtin, d.Quantity, d.Uom, d.UnitPriceGst)));
            }
        }

        [Fact]
        public async Task ResponsesArePostedWithTheUploadHeadersAndARefusedUploadFails()
        {
            bool blnRefuse = false;
            List<string> lstBodies = new List<string>();
            using (LocalApi api = new LocalApi(r => { lstBodies.Add(new StreamReader(r.InputStream).ReadToEnd()); return blnRefuse ? (403, "not allowed") : (200, ""); }))
            {
                Dictionary<string, string> dicParameters = Parameters(api);
                FunctionalAcknowledgement faAck = new FunctionalAcknowledgement(US, BUYER, "1234", 77, "5001");

                Assert.True((await Client(dicParameters).SendEdiAsync(faAck, new UploadConfig(dicParameters))).IsSuccess);
                blnRefuse = true;
                FluentResults.Result rRefused = await Client(dicParameters).SendEdiAsync(faAck, new UploadConfig(dicParameters));

                string strBody = lstBodies.First();
                Assert.StartsWith("UNA:+.? 'UNB+", strBody);
                Assert.Contains($"UCI+1234+{BUYER}+{US}+8'", strBody);
                Assert.EndsWith("UNZ+1+77'", strBody);
                Assert.All(api.Requests, r => Assert.Equal(("upload", "EDI"), (r.Headers["actionrequest"], r.Headers["datatype"])));
                Assert.Equal("Failed to upload EDI message 5001: not allowed Response Code: Forbidden ReasonPhrase: Forbidden", rRefused.Errors.Single().Message);
            }
        }

        [Fact]
        public async Task FailingMailboxCallEndsTheDownloadWithItsErrorLoggedAndMailed()
        {
            using (LocalApi api = new LocalApi(r => (500, "mailbox unavailable")))
            using (TestHost host = new TestHost())
            {
                Dictionary<string, string> dicParameters = Parameters(api);
                SharedOrchestratorService sosShared = new SharedOrchestratorService(Client(dicParameters), host.Services.GetService<IPluginDatabaseService>());
                FluentResults.Result rDownload = await new LanteviaEdiOrchestrator(sosShared, null).RetrieveAndParseEdis(new DownloadConfig(dicParameters));

                using (new CapturedLog(host.Output))
                    await new CommonNotificationService(new MailAddresses()).LogAndSendEmail(rDownload.Errors, rDownload.Successes, "Download EDI Messages Task Completed", host.Services);

                Assert.True(rDownload.IsFailed);
                Assert.Single(api.Requests);
                Assert.Contains("ERROR Failed to get documents XML: mailbox unavailable Response Code: InternalServerError", host.Output.ToString());
                string strMail = Assert.Single(host.Mails);
                Assert.Contains("To: ops@x.test", strMail);
                Assert.Contains("Subject: Download EDI Messages Task Completed", strMail);
                Assert.Contains("ERROR: Failed to get documents XML: mailbox unavailable", strMail);
            }
        }
    }
}
