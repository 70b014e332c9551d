/*
 * Serves the account endpoints under api/accounts: login, logout, token checks and a two-step
 * password recovery. Login and logout go through the injected security provider and write an audit
 * entry for each attempt. Recovery first stores a fresh unique key on the matching user document
 * and mails a link that carries the key. The change-password call then finds the user by that key,
 * sets the new password, unlocks the account and clears the key. Document access uses sessions
 * opened as the local admin user, and every mail or SMTP failure is reported as one generic error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Mail;
using System.Security.Authentication;
using System.Security.Cryptography;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Common.Cluster;
using TeslaDb.Linq;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/accounts")]
    internal class AccountsApi : BaseApi
    {
        public class TokenContract
        {
            public string Token { get; set; }
        }

        public AccountsApi(IOwinContext owinContext, ISecurityProvider securityProvider, IConfiguration configuration)
            : base(owinContext)
        {
            if (securityProvider == null) throw new ArgumentNullException("securityProvider");
            if (configuration == null) throw new ArgumentNullException("configuration");
            SecurityProvider = securityProvider;
            this.Configuration = configuration;
        }

        /// <summary>
        /// Builds the site root from proxy headers: it keeps the scheme and host of
        /// X-ARS-Original-URI, replaces the path with X-ARS-AppPath and drops the query. It returns
        /// an empty string unless both headers are present.
        /// </summary>
        private string ConstructOriginalUrl()
        {
            string originalString = this.OwinContext.Request.Headers["X-ARS-Original-URI"];
            string appPathSegment = this.OwinContext.Request.Headers["X-ARS-AppPath"];
            if (originalString != null && appPathSegment != null)
            {
                var builder = new UriBuilder(originalString)
                {
                    Path = appPathSegment ?? "",
                    Query = ""
                };
                return builder.ToString();
            }
            return string.Empty;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        public ISecurityProvider SecurityProvider { get; private set; }

        public IConfiguration Configuration { get; private set; }

        [Route("/login"), HttpPost]
        public TokenContract Login(string user, string password, string custom)
        {
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                throw new ArsException("UserNameOrPasswordNotPassed", "User name or password was not passed.");

            // An empty or null token means the credentials were rejected.
            var token = SecurityProvider.CreateToken(user, password, custom);
            bool success = !string.IsNullOrEmpty(token);
            // On failure there is no token to resolve, so the audit entry gets a description
            // holding only the submitted name.
            var userDescription = success ? SecurityProvider.GetUserDescription(token) : new UserDescription { FriendlyUserName = user };
            // The audit runs before the failure check, so rejected attempts are recorded as well
            // as successful ones.
            AuditImpl.OnLogin(this.OwinContext, userDescription, success);

            if (!success)
                throw new AuthenticationException("Invalid user name or password");
            // This hook is reached only after a successful login.
            OnLogin(userDescription);
            return new TokenContract { Token = token };
        }

        [Route("/logout"), HttpPost]
        public void Logout([MapJson] TokenContract tokenContract)
        {
            var token = tokenContract.IfNotNull(a => a.Token);
            if (string.IsNullOrEmpty(token))
                throw new ArsException("TokenNotPassed", "The token was not passed.");
            // The user description is read while the token is still live, ahead of DisposeToken.
            AuditImpl.OnLogoff(this.OwinContext, SecurityProvider.GetUserDescription(token));
            SecurityProvider.DisposeToken(token);
            this.SetStatusCode(HttpStatusCode.NoContent);
        }

        [HttpGet, Route("/check")]
        public object Check()
        {
            var token = this.OwinContext.GetAuthToken();
            if (string.IsNullOrEmpty(token))
                throw new ArsException("TokenNotPassed", "The token was not passed.");
            bool result;
            // A token equal to the local admin name is valid only when the request's remote and
            // local IP addresses match; any other token goes to the security provider.
            if (string.Equals(token, Users.LocalAdmin.Name, StringComparison.OrdinalIgnoreCase))
            {
                result = this.OwinContext.Request.RemoteIpAddress == this.OwinContext.Request.LocalIpAddress;
            }
            else
            {
                result = SecurityProvider.ValidateToken(token);
            }
            return new { result };
        }

        [Route("/passwordrecovery"), HttpPost]
        public void PasswordRecovery(bool portal, [FromBody("user")] string userName, [FromBody("email")] string email)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(email))
                throw new ArsException("UserNameOrEmailNotPassed", "User name or email was not passed.");

            var settings = new SettingsApi.SiteSettings(Configuration);
            // A configured notification link URL takes precedence, and the proxy headers are used
            // only when it is empty.
            string url = string.IsNullOrEmpty(settings.NotificationLinkUrl)
                             ? ConstructOriginalUrl()
                             : settings.NotificationLinkUrl;

            if (string.IsNullOrEmpty(url))
                throw new ArsException("PasswordRecoveryUrlError", "Notification URL was not configured");

            // The key is stored on the user document here, before any mail is attempted.
            string recoveryKey = GenerateRecoveryKey(userName, email);

            url = url.EndsWith("/") ? url : (url + "/");
            var adminUri = new Uri(url, UriKind.Absolute);
            var loginPageUri = portal ? adminUri : new Uri(adminUri, new Uri("admin/login", UriKind.RelativeOrAbsolute));
            // Base64 keys can contain '+', '/' and '=', so the key is escaped for the query
            // string. ResetPassword unescapes it again.
            string query = string.Format("view=changePassword&key={0}", Uri.EscapeDataString(recoveryKey));
            // The reset link always points at the site root with the changePassword view, whether
            // or not the request came from the portal.
            var resetPageUri =
                new UriBuilder(adminUri)
                    {
                        Query = query
                    }.Uri;

            SendPasswordRecoveryMail(userName, email, resetPageUri.ToString(), loginPageUri.ToString(), portal);
            this.SetStatusCode(HttpStatusCode.NoContent);
        }

        [HttpPost, Route("/passwordrecovery/changepassword")]
        public void ResetPassword(string password, string recoveryKey)
        {
            if (string.IsNullOrEmpty(password))
            {
                throw new InvalidRequestException("Password is required");
            }
            if (string.IsNullOrEmpty(recoveryKey))
            {
                throw new InvalidRequestException("Recovery key is required");
            }
            var documentsStore = this.OwinContext.GetDocumentStore();
            using (var session = documentsStore.OpenSession(Users.LocalAdmin))
            {
                // Reverses the escaping applied when the link was built, so the lookup compares
                // against the stored Base64 form.
                string key = Uri.UnescapeDataString(recoveryKey);
                var user = FindUserByKey(session, key);
                if (user == null)
                {
                    throw new ArsException("InvalidRecoveryKey", "Wrong recovery key");
                }
                user.Value.UpdatePassword(password);
                // A successful reset also lifts any lockout. Clearing the key stops the same link
                // from being used a second time.
                user.Value.IsLockedOut = false;
                user.Value.PasswordRecoveryKey = null;
                session.Update(user.Id, user.Value);
                session.ApplyChanges();
            }
            this.SetStatusCode(HttpStatusCode.NoContent);
        }

        private string GenerateRecoveryKey(string userName, string email)
        {
            var documentsStore = this.OwinContext.GetDocumentStore();
            var session = documentsStore.OpenSession(Users.LocalAdmin);
            try
            {
                // All keys already stored are loaded into the set before the session is disposed,
                // so each new key is unique across users.
                var existingKeys = new HashSet<string>(GetExistingKeys(session) ?? Enumerable.Empty<string>());
                string key;
                do
                {
                    key = GenerateKey();
                }
                while (existingKeys.Contains(key));
                // The name is matched with an ordinal ignore-case comparison and the email with an
                // invariant-culture ignore-case one. Only the first match is used, and any earlier
                // recovery key on that user is overwritten.
                var documents = session.GetCollection<User>()
                    .Find(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase) && string.Equals(u.Email, email, StringComparison.InvariantCultureIgnoreCase));
                var user = documents.FirstOrDefault();
                if (user == null)
                    throw new ArsException("InvalidUserNameOrEmail", "Username or email is invalid.");

                var item = user.Value;
                item.PasswordRecoveryKey = key;
                session.Update(user.Id, item);
                session.ApplyChanges();
                return key;
            }
            finally
            {
                if (session != null) session.Dispose();
            }
        }

        private static IEnumerable<string> GetExistingKeys(IDocumentSession session)
        {
            var collection = session.GetCollection<User>();
            var documents = collection.Find(user => user.PasswordRecoveryKey != null);
            return documents.Select(user => user.Value.PasswordRecoveryKey);
        }

        private static IDocumentEnvelope<User> FindUserByKey(IDocumentSession session, string key)
        {
            var collection = session.GetCollection<User>();
            var documents = collection.Find(user => user.PasswordRecoveryKey == key);
            return documents.FirstOrDefault();
        }

        /// <summary>
        /// Hashes 32 bytes from the system random generator with HMAC-SHA1. The 20-byte digest
        /// becomes a 28-character Base64 string ending in one '='.
        /// </summary>
        private static string GenerateKey()
        {
            var keyBytes = "RECOVERY_KEY_HMAC_SECRET".GetBytes();
            var hmacsha1 = new HMACSHA1 { Key = keyBytes };
            var randomBytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            byte[] hashmessage1 = hmacsha1.ComputeHash(randomBytes);
            string key = Convert.ToBase64String(hashmessage1);

            return key;
        }

        private void SendPasswordRecoveryMail(string userName, string email, string recoveryUrl, string loginUrl, bool portal)
        {
            MailMessage mailMessage = null;
            SmtpService smtpClient = null;

            // HandleSmtpException always throws, so code after this block runs only if the client
            // and message were both created.
            try
            {
                smtpClient = new SmtpService(Configuration.Get(ConfigurationSection.Default));
                mailMessage = new MailMessage { Subject = MailResources.PasswordRecovery_MailSubject };
            }
            catch (ArgumentException e)
            {
                HandleSmtpException(e);
            }
            catch (InvalidOperationException e)
            {
                HandleSmtpException(e);
            }
            catch (SmtpException e)
            {
                HandleSmtpException(e);
            }
            catch (FormatException e)
            {
                HandleSmtpException(e);
            }

            if (string.IsNullOrEmpty(recoveryUrl))
                throw new ArgumentNullException("recoveryUrl");

            // A malformed address is reported as a bad request rather than as a mail failure.
            try
            {
                mailMessage.To.Add(new MailAddress(email, userName));
            }
            catch
                (FormatException)
            {
                throw new InvalidRequestException("Incorrect email format");
            }
            mailMessage.IsBodyHtml = true;
            // Format slots: {0} user name, {1} reset link, {2} login link, {3} the portal or
            // admin-site label.
            mailMessage.Body = string.Format(MailResources.PasswordRecoveryMail, userName, recoveryUrl, loginUrl, portal ? MailResources.PasswordRecovery_ReportPortal : MailResources.PasswordRecovery_AdminSite);


            try
            {
                smtpClient.Send(mailMessage);
            }
            catch (Exception e)
            {
                HandleSmtpException(e);
            }
        }

        /// <summary>
        /// Logs the full exception for diagnostics but gives the caller only the generic
        /// FailedSendEmail error.
        /// </summary>
        private static void HandleSmtpException(Exception e)
        {
            DiagContext.RestApi.TraceError("Failed to send password recovery email: {0}", e);
            throw new ArsException("FailedSendEmail", "Failed to send email");
        }
    }
}
