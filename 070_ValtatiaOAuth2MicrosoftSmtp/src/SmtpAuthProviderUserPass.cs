/*
 * Authenticates an SMTP session with a username and password through one of three mechanisms:
 * LOGIN, PLAIN (chosen by the name "BASIC") or CRAM-MD5. Each mechanism has an on/off flag, and
 * get_CanAuth reports that flag for a mechanism name. PerformAuth and PerformAuthAsync route the
 * same name to a private exchange that writes the AUTH command on the SmtpConnection and reads
 * each reply line. Any reply without the expected code throws MailException. The sync and async
 * paths send the same bytes and differ only in awaiting the connection calls.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
namespace Valtatia.OAuth2.Microsoft.Smtp
{
    /// <summary>
    /// Credentials sit in plain string properties with no checks. A null Username or Password fails
    /// only when a mechanism encodes it, because UTF8Encoding.GetBytes throws ArgumentNullException
    /// on a null string.
    /// </summary>
    public class SmtpAuthProviderUserPass : ISmtpAuthProvider
    {
        private string _Username;

        private string _Password;

        private bool _EnableAuthMethodLogin;

        private bool _EnableAuthMethodPlain;

        private bool _EnableAuthMethodCramMd5;

        /// <summary>
        /// One shared UTF-8 encoder without a byte order mark turns every credential and response
        /// string into bytes, so every mechanism sends the same byte form.
        /// </summary>
        private static System.Text.UTF8Encoding ms_eEncoding = new System.Text.UTF8Encoding(false);

        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                _Username = value;
            }
        }

        public string Password
        {
            get
            {
                return _Password;
            }
            set
            {
                _Password = value;
            }
        }

        public bool EnableAuthMethodLogin
        {
            get
            {
                return _EnableAuthMethodLogin;
            }
            set
            {
                _EnableAuthMethodLogin = value;
            }
        }

        public bool EnableAuthMethodPlain
        {
            get
            {
                return _EnableAuthMethodPlain;
            }
            set
            {
                _EnableAuthMethodPlain = value;
            }
        }

        public bool EnableAuthMethodCramMd5
        {
            get
            {
                return _EnableAuthMethodCramMd5;
            }
            set
            {
                _EnableAuthMethodCramMd5 = value;
            }
        }
        /// <summary>
        /// Names are matched exactly and case-sensitively. "BASIC" answers with the PLAIN flag, and
        /// any other name, including "login" in lower case, returns false.
        /// </summary>
        public bool get_CanAuth(string strAuthMethod)
        {
            switch (strAuthMethod)
            {
                case "LOGIN":
                    {
                        return EnableAuthMethodLogin;
                    }

                case "BASIC":
                    {
                        return EnableAuthMethodPlain;
                    }

                case "CRAM-MD5":
                    {
                        return EnableAuthMethodCramMd5;
                    }

                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// By default LOGIN and PLAIN are enabled and CRAM-MD5 is disabled. The credentials stay
        /// null until they are set.
        /// </summary>
        public SmtpAuthProviderUserPass()
        {
            EnableAuthMethodLogin = true;
            EnableAuthMethodPlain = true;
            EnableAuthMethodCramMd5 = false;
        }

        public SmtpAuthProviderUserPass(string strUsername, string strPassword)
        {
            EnableAuthMethodLogin = true;
            EnableAuthMethodPlain = true;
            EnableAuthMethodCramMd5 = false;
            Username = strUsername;
            Password = strPassword;
        }

        /// <summary>
        /// The Enable flags are not checked here, so a disabled mechanism still runs if its name is
        /// passed. Callers have to consult get_CanAuth first if the flags should apply.
        /// </summary>
        public void PerformAuth(SmtpClientOAuth2 scClient, string strAuthMethod, SmtpConnection scConnection)
        {
            string authMethod = strAuthMethod;
            switch (authMethod)
            {
                case "LOGIN":
                    {
                        PerformAuthLogin(scConnection);
                        break;
                    }

                case "BASIC":
                    {
                        PerformAuthPlain(scConnection);
                        break;
                    }

                case "CRAM-MD5":
                    {
                        PerformAuthCramMd5(scConnection);
                        break;
                    }

                default:
                    {
                        // Any name outside the three cases stops the exchange before anything is
                        // written to the connection.
                        throw new MailException("Unsupported authentication method selected.");
                    }
            }
        }
        public async Task PerformAuthAsync(SmtpClientOAuth2 scClient, string strAuthMethod, SmtpConnection scConnection)
        {
            string authMethod = strAuthMethod;
            switch (authMethod)
            {
                case "LOGIN":
                    {
                        await PerformAuthLoginAsync(scConnection);
                        break;
                    }

                case "BASIC":
                    {
                        await PerformAuthPlainAsync(scConnection);
                        break;
                    }

                case "CRAM-MD5":
                    {
                        await PerformAuthCramMd5Async(scConnection);
                        break;
                    }

                default:
                    {
                        throw new MailException("Unsupported authentication method selected.");
                    }
            }
        }

        /// <summary>
        /// LOGIN takes three round trips. The server must answer the AUTH command and the username
        /// with a "334 " continuation, and the password with "235 ". The prompt text after the code
        /// is not read.
        /// </summary>
        private void PerformAuthLogin(SmtpConnection scConnection)
        {
            string strLine;
            scConnection.WriteLine("AUTH LOGIN");
            strLine = scConnection.ReadLine();
            // The check includes the trailing space, so any other code, or a hyphenated "334-"
            // line, throws.
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login request: " + strLine);
            }

            // The username goes on its own line as base64 of its UTF-8 bytes. For example, "ab" is
            // sent as "YWI=".
            scConnection.WriteLine(Convert.ToBase64String(ms_eEncoding.GetBytes(Username)));
            strLine = scConnection.ReadLine();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login username: " + strLine);
            }

            scConnection.WriteLine(Convert.ToBase64String(ms_eEncoding.GetBytes(Password)));
            strLine = scConnection.ReadLine();
            if (!strLine.StartsWith("235 "))
            {
                throw new MailException("Server rejected authentication: " + strLine);
            }
        }
        /// <summary>
        /// This is the awaited form of the LOGIN exchange, with the same three steps and the same
        /// reply codes.
        /// </summary>
        private async Task PerformAuthLoginAsync(SmtpConnection scConnection)
        {
            string strLine;
            await scConnection.WriteLineAsync("AUTH LOGIN");
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login request: " + strLine);
            }

            await scConnection.WriteLineAsync(Convert.ToBase64String(ms_eEncoding.GetBytes(Username)));
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login username: " + strLine);
            }

            await scConnection.WriteLineAsync(Convert.ToBase64String(ms_eEncoding.GetBytes(Password)));
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("235 "))
            {
                throw new MailException("Server rejected authentication: " + strLine);
            }
        }

        /// <summary>
        /// PLAIN is sent without an initial response. The client waits for a "334 " prompt and then
        /// sends the whole credential as one base64 line.
        /// </summary>
        private void PerformAuthPlain(SmtpConnection scConnection)
        {
            string strLine;
            byte[] bUsername = ms_eEncoding.GetBytes(Username);
            byte[] bPassword = ms_eEncoding.GetBytes(Password);
            scConnection.WriteLine("AUTH PLAIN");
            strLine = scConnection.ReadLine();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login request: " + strLine);
            }

            // The buffer holds the username twice and the password, plus two separator bytes. That
            // is 2*u + p + 2 bytes, since the -1 and +1 cancel. With "ab" and "xyz" it is
            // 2+1+2+1+3 = 9 bytes.
            byte[] bData = new byte[bUsername.Length + 1 + bUsername.Length + 1 + bPassword.Length - 1 + 1];
            int iLen = 0;
            Array.Copy(bUsername, 0, bData, iLen, bUsername.Length);
            // Each offset step skips one byte that is never written. A new array is zero-filled,
            // so that byte becomes the NUL separator. The example buffer is a b 0 a b 0 x y z.
            iLen = iLen + (bUsername.Length + 1);
            Array.Copy(bUsername, 0, bData, iLen, bUsername.Length);
            iLen = iLen + (bUsername.Length + 1);
            Array.Copy(bPassword, 0, bData, iLen, bPassword.Length);
            // The username copied into both the first and second fields makes it both the
            // authorization identity and the login name.
            scConnection.WriteLine(Convert.ToBase64String(bData));
            strLine = scConnection.ReadLine();
            if (!strLine.StartsWith("235 "))
            {
                throw new MailException("Server rejected authentication: " + strLine);
            }
        }
        /// <summary>
        /// This is the awaited form of PLAIN, building the same username-NUL-username-NUL-password
        /// buffer.
        /// </summary>
        private async Task PerformAuthPlainAsync(SmtpConnection scConnection)
        {
            string strLine;
            byte[] bUsername = ms_eEncoding.GetBytes(Username);
            byte[] bPassword = ms_eEncoding.GetBytes(Password);
            await scConnection.WriteLineAsync("AUTH PLAIN");
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login request: " + strLine);
            }

            byte[] bData = new byte[bUsername.Length + 1 + bUsername.Length + 1 + bPassword.Length - 1 + 1];
            int iLen = 0;
            Array.Copy(bUsername, 0, bData, iLen, bUsername.Length);
            iLen = iLen + (bUsername.Length + 1);
            Array.Copy(bUsername, 0, bData, iLen, bUsername.Length);
            iLen = iLen + (bUsername.Length + 1);
            Array.Copy(bPassword, 0, bData, iLen, bPassword.Length);
            await scConnection.WriteLineAsync(Convert.ToBase64String(bData));
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("235 "))
            {
                throw new MailException("Server rejected authentication: " + strLine);
            }
        }

        /// <summary>
        /// CRAM-MD5 needs one round trip after the command. The server's base64 challenge is signed
        /// with HMAC-MD5, keyed by the password, so the password itself is never sent.
        /// </summary>
        private void PerformAuthCramMd5(SmtpConnection scConnection)
        {
            string strLine;
            byte[] bChallenge, bUsernamePassword, bPassword;
            string strResponse;
            bPassword = ms_eEncoding.GetBytes(Password);
            scConnection.WriteLine("AUTH CRAM-MD5");
            strLine = scConnection.ReadLine();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login request: " + strLine);
            }

            // Substring(4) drops the "334 " prefix. The remainder has to be valid base64, or
            // Convert.FromBase64String throws FormatException before any response is written.
            bChallenge = Convert.FromBase64String(strLine.Substring(4));
            // The UTF-8 password bytes are the key. The hash object is disposed as soon as the
            // HMAC of the challenge has been computed.
            using (HMACMD5 oMD5 = new HMACMD5(bPassword))
            {
                bUsernamePassword = oMD5.ComputeHash(bChallenge);
            }

            // The 16-byte MD5 HMAC becomes 32 lowercase hex characters, two per byte. For example,
            // byte 0x0A adds "0a", and 0xFF adds "ff".
            strResponse = string.Empty;
            foreach (var bByte in bUsernamePassword)
                strResponse += bByte.ToString("x2");
            // The response text is the username, one space, then the hex digest, for example "ab
            // 0a…ff". All of it is then base64-encoded as UTF-8 and sent as one line.
            strResponse = Username + " " + strResponse;
            strResponse = Convert.ToBase64String(ms_eEncoding.GetBytes(strResponse));
            scConnection.WriteLine(strResponse);
            strLine = scConnection.ReadLine();
            // Only "235 " counts as success. A rejection such as a 535 reply is thrown with the
            // server's full line in the message.
            if (!strLine.StartsWith("235 "))
            {
                throw new MailException("Server rejected authentication: " + strLine);
            }
        }
        /// <summary>
        /// This is the awaited form of CRAM-MD5. Like the sync form, it reads the challenge from
        /// the first "334 " reply and builds the same username-and-hex response.
        /// </summary>
        private async Task PerformAuthCramMd5Async(SmtpConnection scConnection)
        {
            string strLine;
            byte[] bChallenge, bUsernamePassword, bPassword;
            string strResponse;
            bPassword = ms_eEncoding.GetBytes(Password);
            await scConnection.WriteLineAsync("AUTH CRAM-MD5");
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("334 "))
            {
                throw new MailException("Server rejected login request: " + strLine);
            }

            bChallenge = Convert.FromBase64String(strLine.Substring(4));
            using (HMACMD5 oMD5 = new HMACMD5(bPassword))
            {
                bUsernamePassword = oMD5.ComputeHash(bChallenge);
            }

            // Strings are concatenated one byte at a time. That is bounded here, because the
            // digest is always 16 bytes.
            strResponse = string.Empty;
            foreach (var bByte in bUsernamePassword)
                strResponse += bByte.ToString("x2");
            strResponse = Username + " " + strResponse;
            strResponse = Convert.ToBase64String(ms_eEncoding.GetBytes(strResponse));
            await scConnection.WriteLineAsync(strResponse);
            strLine = await scConnection.ReadLineAsync();
            if (!strLine.StartsWith("235 "))
            {
                throw new MailException("Server rejected authentication: " + strLine);
            }
        }
    }
}
