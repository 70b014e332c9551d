using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Valtatia.SMSOrders;
using Valtatia.SMSOrders.Data;
using Xunit;

namespace Valtatia.Tests
{
    /// <summary>
    /// The partner import sends an order to the receive SOAP service: a challenge first, then the
    /// order with the nonce and the hash of challenge and password.
    /// </summary>
    public class SmsOrdersRemoteImportTests
    {
        private const string Ns = "http://valtatia.example/SMSOrders/Receiver";
        private const string DataNs = "http://schemas.datacontract.org/2004/07/Valtatia.SMSOrders.Receiver_Spotless";

        private static string Reply(string operation, string result) =>
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operation + "Response xmlns=\"" + Ns + "\"><" + operation + "Result xmlns:a=\"" + DataNs + "\">" + result + "</" + operation + "Result></" + operation + "Response></s:Body></s:Envelope>";

        /// <summary>
        /// A receiver that checks the nonce and hash, and answers with the given upload result.
        /// </summary>
        private static LocalHttpServer Receiver(string uploadResult)
        {
            string expectedAuth = string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("c-1" + "pw")).Select(b => b.ToString("X2")));
            return new LocalHttpServer((request, body) =>
            {
                if (body.Contains("<GetChallenge"))
                    return (200, Reply("GetChallenge", "<a:Challenge>c-1</a:Challenge><a:Nonce>n-1</a:Nonce>"));
                var receive = XDocument.Parse(body).Descendants(XName.Get("Receive", Ns)).Single();
                bool authentic = (string)receive.Element(XName.Get("strNonce", Ns)) == "n-1" && (string)receive.Element(XName.Get("strAuth", Ns)) == expectedAuth;
                return (200, Reply("Receive", authentic ? uploadResult : "<a:ErrorType>AuthenticationFailure</a:ErrorType><a:Successful>false</a:Successful>"));
            });
        }

        private static SMSOrder Order()
        {
            var order = new SMSOrder { CustomerID = 5, OrderNumber = "PO-1" };
            order.OrderItems.Add(new SMSOrderItem { ProductID = 9, ProductCode = "A1", Qty = 2 });
            order.OrderItems.Add(new SMSOrderItem { ProductID = 12, Qty = 1 });
            return order;
        }

        [Fact]
        public void ImportsTheOrderRemotely()
        {
            using (var server = Receiver("<a:OrderID>77</a:OrderID><a:Successful>true</a:Successful>"))
            {
                Assert.Equal(77, SMSImport.ImportSpotlessRemote(server.BaseUri + "receive.asmx", "pw", Order(), "payload-1", "B1", "AX"));
                string sent = server.Requests.Last();
                Assert.Contains("<strRequestPayloadID>payload-1</strRequestPayloadID>", sent);
                Assert.Contains("PO-1", sent);
            }
        }

        [Fact]
        public void ReceiverErrorsBecomeImportExceptions()
        {
            using (var server = Receiver("<a:ErrorType>ProductNotFound</a:ErrorType><a:FailedProducts xmlns:b=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><b:string>ID:12</b:string></a:FailedProducts><a:Successful>false</a:Successful>"))
            {
                var ex = Assert.Throws<SMSImportProductsNotFoundException>(() => SMSImport.ImportSpotlessRemote(server.BaseUri, "pw", Order(), "p", "B1", "AX"));
                Assert.Equal(12, Assert.Single(ex.OrderItems).ProductID);
            }
            using (var server = Receiver("<a:ErrorType>CustomerNotFound</a:ErrorType><a:Successful>false</a:Successful>"))
                Assert.Throws<SMSImportCustomerNotFoundException>(() => SMSImport.ImportSpotlessRemote(server.BaseUri, "pw", Order(), "p", "B1", "AX"));
            using (var server = Receiver("<a:OrderID>1</a:OrderID><a:Successful>true</a:Successful>"))
            {
                var ex = Assert.Throws<SMSImportException>(() => SMSImport.ImportSpotlessRemote(server.BaseUri, "wrong", Order(), "p", "B1", "AX"));
                Assert.Equal("Failed to authenticate client for remote upload.", ex.Message);
            }
        }
    }
}
