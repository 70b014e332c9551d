/*
 * Authenticates an SMTP connection with the XOAUTH2 method, using a stored username and bearer
 * token. get_CanAuth reports whether a named method can be used: both credentials must be set and
 * the name must be XOAUTH2 with that method enabled. PerformAuth and PerformAuthAsync dispatch on
 * the same name and throw MailException for any other. The sync and async paths run the same
 * two-step exchange: send AUTH XOAUTH2, expect a 334 reply, send the encoded credentials, expect
 * 235. Both constructors turn XOAUTH2 on.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.OAuth2.Microsoft.Smtp
{
    // https://developers.google.com/gmail/xoauth2_protocol#smtp_authentication_terms
    public class SmtpAuthProviderXOAuth2 : ISmtpAuthProvider
    {
        private string _Username;
        public string Username
        {
            get => _Username;

            set => _Username = value;
        }

        private string _Token;
        public string Token
        {
            get => _Token;

            set => _Token = value;
        }

        private bool _EnableAuthMethodXOAuth2;
        public bool EnableAuthMethodXOAuth2
        {
            get => _EnableAuthMethodXOAuth2;

            set => _EnableAuthMethodXOAuth2 = value;
        }

        /// <summary>
        /// A null method name is treated as empty and returns false. Matching is exact and
        /// case-sensitive.
        /// </summary>
        public bool get_CanAuth(string strAuthMethod)
        {
            if (Username is null)
                return false;
            if (Token is null)
                return false;
            switch (strAuthMethod ?? "")
            {
                case "XOAUTH2":
                    {
                        return EnableAuthMethodXOAuth2;
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        public SmtpAuthProviderXOAuth2() : base()
        {
            EnableAuthMethodXOAuth2 = true;
        }

        public SmtpAuthProviderXOAuth2(string strUsername, string strToken) : base()
        {
            EnableAuthMethodXOAuth2 = true;
            Username = strUsername;
            Token = strToken;
        }

        /// <summary>
        /// Raises MailException for any method other than XOAUTH2, even when get_CanAuth was not
        /// checked first.
        /// </summary>
        public void PerformAuth(SmtpClientOAuth2 scClient, string strAuthMethod, SmtpConnection scConnection)
        {
            switch (strAuthMethod ?? "")
            {
                case "XOAUTH2":
                    {
                        PerformAuthXOAuth2(scConnection);
                        break;
                    }

                default:
                    {
                        throw new MailException("Unsupported authentication method selected.");
                    }
            }
        }

        public async Task PerformAuthAsync(SmtpClientOAuth2 scClient, string strAuthMethod, SmtpConnection scConnection)
        {
            switch (strAuthMethod ?? "")
            {
                case "XOAUTH2":
                    {
                        await PerformAuthXOAuth2Async(scConnection).ConfigureAwait(false);
                        break;
                    }

                default:
                    {
                        throw new MailException("Unsupported authentication method selected.");
                    }
            }
        }

        /// <summary>
        /// UTF-8 without a byte order mark, shared by all instances, used to turn the credential
        /// string into bytes.
        /// </summary>
        private static UTF8Encoding ms_eEncoding = new UTF8Encoding(false);

        private void PerformAuthXOAuth2(SmtpConnection scConnection)
        {
            string strResponse = Convert.ToBase64String(ms_eEncoding.GetBytes("user=" + Username + '\u0001' + "auth=Bearer " + Token + '\u0001' + '\u0001'));

            scConnection.WriteLine("AUTH XOAUTH2");
            {
                string strLine = scConnection.ReadLine();
                // 334 is the server's go-ahead for the credentials; any other reply ends the
                // exchange with the server's line in the message.
                if (!strLine.StartsWith("334 "))
                    throw new MailException("AUTH XOAUTH2 request rejected: " + strLine);
            }
            scConnection.WriteLine(strResponse);
            {
                string strLine = scConnection.ReadLine();
                // Only 235 counts as success; a rejection throws with the server's line.
                if (!strLine.StartsWith("235 "))
                    throw new MailException("Server rejected authentication: " + strLine);
            }
        }

        /// <summary>
        /// Same exchange as PerformAuthXOAuth2, with awaited writes and reads;
        /// ConfigureAwait(false) avoids resuming on the caller's context.
        /// </summary>
        private async Task PerformAuthXOAuth2Async(SmtpConnection scConnection)
        {
            string strResponse = Convert.ToBase64String(ms_eEncoding.GetBytes("user=" + Username + '\u0001' + "auth=Bearer " + Token + '\u0001' + '\u0001'));

            await scConnection.WriteLineAsync("AUTH XOAUTH2").ConfigureAwait(false);
            {
                string strLine = await scConnection.ReadLineAsync().ConfigureAwait(false);
                if (!strLine.StartsWith("334 "))
                    throw new MailException("AUTH XOAUTH2 request rejected: " + strLine);
            }
            await scConnection.WriteLineAsync(strResponse).ConfigureAwait(false);
            {
                string strLine = await scConnection.ReadLineAsync().ConfigureAwait(false);
                if (!strLine.StartsWith("235 "))
                    throw new MailException("Server rejected authentication: " + strLine);
            }
        }
    }
}
