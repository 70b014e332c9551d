using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Valtatia.OAuth2.Microsoft.Smtp;
using Xunit;

namespace Valtatia.Net.Tests
{
    public class SmtpTests
    {
        /// <summary>Test helper: answers one SMTP session on 127.0.0.1 and records every line the client sent.</summary>
        private sealed class LocalSmtpServer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly List<string> Lines = new List<string>();
            public readonly Task Session;
            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            public LocalSmtpServer(string authMethods, string authReply = "235 2.7.0 Accepted", string challenge = "")
            {
                _listener.Start();
                Session = Task.Run(() => Serve(authMethods, authReply, challenge));
            }

            private void Serve(string authMethods, string authReply, string challenge)
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    Func<string> read = () => { string l = reader.ReadLine(); Lines.Add(l); return l; };
                    writer.WriteLine("220 localhost ESMTP");
                    for (string line = read(); line != null; line = read())
                    {
                        string verb = line.Split(' ')[0].ToUpperInvariant();
                        if (verb == "EHLO")
                            writer.Write("250-localhost\r\n250-AUTH " + authMethods + "\r\n250 SIZE 1000000\r\n");
                        else if (line == "AUTH LOGIN")
                        {
                            writer.WriteLine("334 VXNlcm5hbWU6");
                            read();
                            writer.WriteLine("334 UGFzc3dvcmQ6");
                            read();
                            writer.WriteLine(authReply);
                        }
                        else if (verb == "AUTH")
                        {
                            writer.WriteLine("334 " + challenge);
                            read();
                            writer.WriteLine(authReply);
                        }
                        else if (verb == "DATA")
                        {
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            while (read() != ".") { }
                            writer.WriteLine("250 2.0.0 Queued");
                        }
                        else if (verb == "QUIT")
                        {
                            writer.WriteLine("221 2.0.0 Bye");
                            return;
                        }
                        else
                            writer.WriteLine("250 OK");
                    }
                }
            }

            public string Decoded(int index) => Encoding.UTF8.GetString(Convert.FromBase64String(Lines[index]));

            public void Dispose() => _listener.Stop();
        }

        private static MailMessage Message()
        {
            var message = new MailMessage("from@example.test", "to@example.test", "Hello", "line one\r\n.starts with a dot");
            message.CC.Add("cc@example.test");
            message.Bcc.Add("to@example.test");
            message.Bcc.Add("bcc@example.test");
            return message;
        }

        [Theory]
        [InlineData("LOGIN PLAIN XOAUTH2", "AUTH LOGIN")]
        [InlineData("PLAIN LOGIN", "AUTH PLAIN")]
        public async Task SendsWithUserAndPassword(string authMethods, string expectedAuth)
        {
            using (var server = new LocalSmtpServer(authMethods))
            {
                var client = new SmtpClientOAuth2("127.0.0.1", server.Port, new SmtpAuthProviderUserPass("user@example.test", "pass word")) { Timeout = 5000 };

                client.Send(Message());
                await server.Session;

                int auth = server.Lines.IndexOf(expectedAuth);
                if (expectedAuth == "AUTH LOGIN")
                    Assert.Equal(new[] { "user@example.test", "pass word" }, new[] { server.Decoded(auth + 1), server.Decoded(auth + 2) });
                else
                    Assert.Equal("user@example.test\0user@example.test\0pass word", server.Decoded(auth + 1));
                int mail = server.Lines.IndexOf("MAIL FROM:<from@example.test>");
                Assert.True(mail > auth);
                Assert.Equal(new[] { "RCPT TO:<to@example.test>", "RCPT TO:<cc@example.test>", "RCPT TO:<bcc@example.test>", "DATA" }, server.Lines.Skip(mail + 1).Take(4));
                Assert.Contains("Subject: Hello", server.Lines);
                Assert.Contains("..starts with a dot", server.Lines);
                Assert.DoesNotContain(server.Lines.Skip(mail + 5), l => l.Contains("bcc@"));
                Assert.Equal(new[] { ".", "QUIT" }, server.Lines.Skip(server.Lines.Count - 2));
            }
        }

        [Fact]
        public async Task SendsWithCramMd5()
        {
            // The challenge, user, password and answer of RFC 2195's example.
            string challenge = Convert.ToBase64String(Encoding.ASCII.GetBytes("<1896.697170952@postoffice.reston.mci.net>"));
            using (var server = new LocalSmtpServer("CRAM-MD5", challenge: challenge))
            {
                var provider = new SmtpAuthProviderUserPass("tim", "tanstaaftanstaaf") { EnableAuthMethodCramMd5 = true };
                new SmtpClientOAuth2("127.0.0.1", server.Port, provider) { Timeout = 5000 }.Send(Message());
                await server.Session;

                Assert.Equal("tim b913a602c7eda7a495b4e6e7334d3890", server.Decoded(server.Lines.IndexOf("AUTH CRAM-MD5") + 1));
            }
        }

        [Fact]
        public async Task InlineImageIsReferencedAndMultipartClosed()
        {
            using (var server = new LocalSmtpServer("LOGIN"))
            {
                var message = Message();
                message.IsBodyHtml = true;
                var image = new Attachment(new MemoryStream(new byte[] { 1, 2, 3 }), "logo.png", "image/png") { ContentId = "logo1" };
                image.ContentDisposition.Inline = true;
                message.Attachments.Add(image);
                new SmtpClientOAuth2("127.0.0.1", server.Port, new SmtpAuthProviderUserPass("user@example.test", "pass")) { Timeout = 5000 }.Send(message);
                await server.Session;

                string boundary = server.Lines.First(l => l.StartsWith("Content-type: multipart/related")).Split('"')[1];
                Assert.Contains("Content-ID: <logo1>", server.Lines);
                Assert.Equal(new[] { "--" + boundary + "--", "." }, server.Lines.Skip(server.Lines.Count - 3).Take(2));
            }
        }

        [Fact]
        public async Task SendsWithXOAuth2Token()
        {
            using (var server = new LocalSmtpServer("LOGIN XOAUTH2"))
            {
                var client = new SmtpClientOAuth2("127.0.0.1", server.Port, new SmtpAuthProviderXOAuth2("user@example.test", "token1")) { Timeout = 5000 };

                await client.SendAsync(Message());
                await server.Session;

                int auth = server.Lines.IndexOf("AUTH XOAUTH2");
                Assert.Equal("user=user@example.test\u0001auth=Bearer token1\u0001\u0001", server.Decoded(auth + 1));
                Assert.Contains("QUIT", server.Lines);
            }
        }

        [Fact]
        public async Task RejectedOrUnusableSignInThrows()
        {
            using (var server = new LocalSmtpServer("XOAUTH2", "535 5.7.3 Authentication unsuccessful"))
            {
                var client = new SmtpClientOAuth2("127.0.0.1", server.Port, new SmtpAuthProviderXOAuth2("user@example.test", "expired")) { Timeout = 5000 };

                var ex = Assert.Throws<MailException>(() => client.Send(Message()));
                Assert.Contains("535", ex.Message);
            }

            using (var server = new LocalSmtpServer("CRAM-MD5 XOAUTH2"))
            {
                var client = new SmtpClientOAuth2("127.0.0.1", server.Port, new SmtpAuthProviderUserPass("user@example.test", "pass")) { Timeout = 5000 };

                Assert.Throws<MailException>(() => client.Send(Message()));
                await server.Session;
                Assert.DoesNotContain(server.Lines, l => l != null && l.StartsWith("AUTH"));
            }
        }
    }
}
