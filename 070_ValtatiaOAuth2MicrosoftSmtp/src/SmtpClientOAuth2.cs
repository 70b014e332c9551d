using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.OAuth2.Microsoft.Smtp
{
    /// <summary>
    /// Sends a MailMessage over one SmtpConnection: greeting, EHLO, STARTTLS when EnableSsl is set,
    /// sign-in through AuthProvider, then MAIL FROM, RCPT TO for each recipient, DATA with the lines
    /// from MessageCompiler, and QUIT. Any reply other than the expected code throws MailException.
    /// </summary>
    public class SmtpClientOAuth2
    {
        private string _Host;
        public string Host
        {
            get => _Host;

            set => _Host = value;
        }

        private int _Port;
        public int Port
        {
            get => _Port;

            set => _Port = value;
        }

        /// <summary>
        /// Upgrades the connection with STARTTLS after the first EHLO; the server must offer it.
        /// </summary>
        private bool _EnableSsl;
        public bool EnableSsl
        {
            get => _EnableSsl;

            set => _EnableSsl = value;
        }

        /// <summary>
        /// Milliseconds for each read and write on the connection.
        /// </summary>
        private int _Timeout;
        public int Timeout
        {
            get => _Timeout;

            set => _Timeout = value;
        }

        private Encoding _Encoding;
        public Encoding Encoding
        {
            get => _Encoding;

            set => _Encoding = value;
        }

        private X509CertificateCollection _ClientCertificates;
        public X509CertificateCollection ClientCertificates
        {
            get => _ClientCertificates;

            set => _ClientCertificates = value;
        }

        /// <summary>
        /// Signs in with the first method the server offers that the provider can use; null sends
        /// without signing in.
        /// </summary>
        private ISmtpAuthProvider _AuthProvider;
        public ISmtpAuthProvider AuthProvider
        {
            get => _AuthProvider;

            set => _AuthProvider = value;
        }

        private MessageCompiler _MessageCompiler;
        public MessageCompiler MessageCompiler
        {
            get => _MessageCompiler;

            set => _MessageCompiler = value;
        }

        /// <summary>
        /// The encoding has no byte-order mark, which would otherwise be written before the first
        /// command.
        /// </summary>
        public SmtpClientOAuth2(string strHost, int intPort)
        {
            Host = strHost;
            Port = intPort;
            Timeout = 100000;
            Encoding = new UTF8Encoding(false);
            ClientCertificates = new X509CertificateCollection();
            MessageCompiler = new MessageCompiler();
        }

        public SmtpClientOAuth2(string strHost, int intPort, ISmtpAuthProvider sapAuthProvider) : this(strHost, intPort)
        {
            AuthProvider = sapAuthProvider;
        }

        public void Send(MailMessage mmMessage)
        {
            using (var scConnection = new SmtpConnection(Host, Port, Encoding, Timeout))
            {
                CheckReply(scConnection.ReadLines(), "220");
                List<string> lstExtensions = Command(scConnection, "EHLO " + Dns.GetHostName(), "250");
                if (EnableSsl)
                {
                    CheckStartTls(lstExtensions);
                    Command(scConnection, "STARTTLS", "220");
                    scConnection.NegotiateSsl(ClientCertificates);
                    lstExtensions = Command(scConnection, "EHLO " + Dns.GetHostName(), "250");
                }

                if (AuthProvider != null)
                    AuthProvider.PerformAuth(this, GetAuthMethod(lstExtensions), scConnection);

                Command(scConnection, "MAIL FROM:<" + mmMessage.From.Address + ">", "250");
                // 251 (user not local, will forward) is accepted as well as 250.
                foreach (string strRecipient in MessageCompiler.GetRecipients(mmMessage))
                    Command(scConnection, "RCPT TO:<" + strRecipient + ">", "25");
                Command(scConnection, "DATA", "354");
                foreach (string strLine in MessageCompiler.EncodeMessage(mmMessage))
                    scConnection.WriteLine(strLine);
                Command(scConnection, ".", "250");
                Command(scConnection, "QUIT", "221");
            }
        }

        public async Task SendAsync(MailMessage mmMessage)
        {
            using (var scConnection = new SmtpConnection(Host, Port, Encoding, Timeout))
            {
                CheckReply(await scConnection.ReadLinesAsync().ConfigureAwait(false), "220");
                List<string> lstExtensions = await CommandAsync(scConnection, "EHLO " + Dns.GetHostName(), "250").ConfigureAwait(false);
                if (EnableSsl)
                {
                    CheckStartTls(lstExtensions);
                    await CommandAsync(scConnection, "STARTTLS", "220").ConfigureAwait(false);
                    await scConnection.NegotiateSslAsync(ClientCertificates).ConfigureAwait(false);
                    lstExtensions = await CommandAsync(scConnection, "EHLO " + Dns.GetHostName(), "250").ConfigureAwait(false);
                }

                if (AuthProvider != null)
                    await AuthProvider.PerformAuthAsync(this, GetAuthMethod(lstExtensions), scConnection).ConfigureAwait(false);

                await CommandAsync(scConnection, "MAIL FROM:<" + mmMessage.From.Address + ">", "250").ConfigureAwait(false);
                foreach (string strRecipient in MessageCompiler.GetRecipients(mmMessage))
                    await CommandAsync(scConnection, "RCPT TO:<" + strRecipient + ">", "25").ConfigureAwait(false);
                await CommandAsync(scConnection, "DATA", "354").ConfigureAwait(false);
                foreach (string strLine in MessageCompiler.EncodeMessage(mmMessage))
                    await scConnection.WriteLineAsync(strLine).ConfigureAwait(false);
                await CommandAsync(scConnection, ".", "250").ConfigureAwait(false);
                await CommandAsync(scConnection, "QUIT", "221").ConfigureAwait(false);
            }
        }

        private static List<string> Command(SmtpConnection scConnection, string strCommand, string strExpectedCode)
        {
            scConnection.WriteLine(strCommand);
            return CheckReply(scConnection.ReadLines(), strExpectedCode, strCommand);
        }

        private static async Task<List<string>> CommandAsync(SmtpConnection scConnection, string strCommand, string strExpectedCode)
        {
            await scConnection.WriteLineAsync(strCommand).ConfigureAwait(false);
            return CheckReply(await scConnection.ReadLinesAsync().ConfigureAwait(false), strExpectedCode, strCommand);
        }

        /// <summary>
        /// The reply's last line carries the final code; the command is named in the error.
        /// </summary>
        private static List<string> CheckReply(List<string> lstReply, string strExpectedCode, string strCommand = null)
        {
            string strLast = lstReply[lstReply.Count - 1];
            if (!strLast.StartsWith(strExpectedCode))
            {
                string strWhat = strCommand is null ? "connection" : strCommand.Split(' ')[0];
                throw new MailException("Server rejected " + strWhat + ": " + strLast);
            }
            return lstReply;
        }

        private static void CheckStartTls(List<string> lstExtensions)
        {
            foreach (string strLine in lstExtensions)
            {
                if (strLine.Length > 4 && strLine.Substring(4).Trim().Equals("STARTTLS", StringComparison.OrdinalIgnoreCase))
                    return;
            }
            throw new MailException("Server does not offer STARTTLS.");
        }

        /// <summary>
        /// Reads the methods of the EHLO "AUTH" line in the server's order. The user and password
        /// provider names the PLAIN exchange "BASIC", so PLAIN is asked for under that name.
        /// </summary>
        private string GetAuthMethod(List<string> lstExtensions)
        {
            foreach (string strLine in lstExtensions)
            {
                if (strLine.Length <= 9)
                    continue;
                string strExtension = strLine.Substring(4).ToUpperInvariant();
                if (!strExtension.StartsWith("AUTH ") && !strExtension.StartsWith("AUTH="))
                    continue;
                foreach (string strMethod in strExtension.Substring(5).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string strAuthMethod = strMethod == "PLAIN" ? "BASIC" : strMethod;
                    if (AuthProvider.get_CanAuth(strAuthMethod))
                        return strAuthMethod;
                }
            }
            throw new MailException("Server offers no authentication method that the provider can use.");
        }
    }
}
