/*
 * Handles the account endpoints: login, logout, token checks and password recovery by emailed key.
 * Login and logout pass user names, passwords and tokens to the security provider and record an
 * audit entry for each attempt. Password recovery takes two requests. The first request stores a
 * fresh random key on the matching user and mails a link that carries the key. The second request
 * finds the user by that key, sets the new password and clears the key. Both open document
 * sessions as the local admin, and any failure to build or send the mail becomes one
 * "FailedSendEmail" error.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Trace;
using QuaveRen.Server.Utilities;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using IConfiguration = QuaveRen.Server.Configuration.IConfiguration;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/accounts")]
    partial class AccountsApi : BaseApi
    {
        /// <summary>
        /// Rebuilds the site base URL from the two proxy headers: scheme, host and port come from
        /// the original URI, the path becomes the app path and the query is dropped. If either
        /// header is missing, it returns an empty string, which the caller treats as "not
        /// configured".
        /// </summary>
        private string ConstructOriginalUrl()
        {
            string origUrl = OwinContext.Request.Headers["X-ARS-Original-URI"];
            string appPath = OwinContext.Request.Headers["X-ARS-AppPath"];

            if (origUrl != null && appPath != null)
            {
                var ub = new UriBuilder(origUrl) { Path = appPath ?? "", Query = "" };
                return ub.ToString();
            }
            return string.Empty;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        /// <summary>
        /// The security provider to use with this instance.
        /// </summary>
        public ISecurityProvider SecurityProvider { get; private set; }

        public IConfiguration Configuration { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountsApi"/> class.
        /// </summary>
        /// <param name="owinContext">The OWIN context.</param>
        /// <param name="securityProvider">The security provider.</param>
        /// <exception cref="System.ArgumentNullException">
        /// owinContext
        /// or
        /// securityProvider
        /// </exception>
        public AccountsApi(IOwinContext owinContext, ISecurityProvider securityProvider, IConfiguration configuration)
            : base(owinContext)
        {
            if (securityProvider == null) throw new ArgumentNullException("securityProvider");
            if (configuration == null) throw new ArgumentNullException("configuration");

            SecurityProvider = securityProvider;
            Configuration = configuration;
        }

        [Route("/login")]
        [HttpPost]
        public TokenContract Login(string user, string password, string custom)
        {

            // An empty user name or password is rejected here, before the security provider is
            // asked.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                throw new ArsException("UserNameOrPasswordNotPassed", "User name or password was not passed.");
            }

            var token = SecurityProvider.CreateToken(user, password, custom);
            // The provider signals a failed login with a null or empty token.
            bool isSucceeded = !string.IsNullOrEmpty(token);
            // A failed login has no token to describe, so the audit gets a description holding
            // only the name that was typed.
            var descr = isSucceeded  ? SecurityProvider.GetUserDescription(token) : new UserDescription
                                                                                    {
                                                                                        FriendlyUserName = user
                                                                                    };

            // The audit runs before the failure check, so failed attempts are recorded as well as
            // successful ones.
            AuditImpl.OnLogin(OwinContext, descr, isSucceeded);

            if (!isSucceeded)
            {
                throw new AuthenticationException("Invalid user name or password");
            }

            OnLogin(descr);
            return new TokenContract() { Token = token };
        }

        [Route("/logout")]
        [HttpPost]
        public void Logout([MapJson] TokenContract tokenContract)
        {
            // A missing body yields a null token here, which is reported the same way as an empty
            // one.
            string token = tokenContract.IfNotNull(tc => tc.Token);
            
            if (string.IsNullOrEmpty(token))
            {
                throw new ArsException("TokenNotPassed", "The token was not passed.");
            }
            // The user description is read from the token before DisposeToken runs.
            AuditImpl.OnLogoff(OwinContext, SecurityProvider.GetUserDescription(token));
            SecurityProvider.DisposeToken(token);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/check")]
        [HttpGet]
        public object Check()
        {
            string token = OwinContext.GetAuthToken();
            if (string.IsNullOrEmpty(token))
            {
                throw new ArsException("TokenNotPassed", "The token was not passed.");
            }

            // A token equal to the local admin name, compared case-insensitively, is not checked
            // by the provider. It passes only when the request's remote IP equals the server's
            // local IP, that is, when it comes from the same address.
            var successfulyValidated = string.Equals(token, Users.LocalAdmin.Name, StringComparison.OrdinalIgnoreCase) 
                ? OwinContext.Request.RemoteIpAddress == OwinContext.Request.LocalIpAddress 
                : SecurityProvider.ValidateToken(token);
                
            return new
                   {
                           ValidationResult  = successfulyValidated
                   };
        }

        [Route("/passwordrecovery")]
        [HttpPost]
        public void PasswordRecovery(bool portal, [FromBody("user")]string userName, [FromBody("email")]string email)
        {
            if (string.IsNullOrEmpty(userName) || String.IsNullOrEmpty(email))
            {
                throw new ArsException("UserNameOrEmailNotPassed", "User name or email was not passed.");
            }
            
            var appSettings = new SettingsApi.SiteSettings(Configuration);

            // A configured notification URL takes precedence. Otherwise the URL is rebuilt from
            // the proxy headers.
            var recoveryUrl = string.IsNullOrEmpty(appSettings.NotificationLinkUrl) ? 
                ConstructOriginalUrl() 
                : appSettings.NotificationLinkUrl;

            if (string.IsNullOrEmpty(recoveryUrl))
            {
                throw new ArsException("PasswordRecoveryUrlError", "Notification URL was not configured");
            } 
           
            // The key is saved on the user document before any mail is built, so a later mail
            // failure still leaves this key stored.
            var recoveryKey = GenerateRecoveryKey(userName, email);
            recoveryUrl = recoveryUrl.EndsWith("/") ? recoveryUrl : recoveryUrl + "/";
            var baseUri = new Uri(recoveryUrl, UriKind.Absolute);
            var userUrl = portal ? baseUri : new Uri(baseUri, new Uri("admin/login", UriKind.RelativeOrAbsolute)); 
            // The key is Base64 and can contain '+', '/' and '=', so it is escaped for the query
            // string. ResetPassword unescapes it again before the lookup.
            var query = string.Format("view=changePassword&key={0}", Uri.EscapeDataString(recoveryKey));
            var reportUri = new UriBuilder(baseUri) {Query = query}.Uri;

            SendPasswordRecoveryMail(userName, email, reportUri.ToString(), userUrl.ToString(), portal);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/passwordrecovery/changepassword")]
        [HttpPost]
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

            using (var session = OwinContext.GetDocumentStore().OpenSession(Users.LocalAdmin))
            {
                // Stored keys are kept unescaped, so the key from the link must be unescaped
                // before it can match.
                var unescapedKey = Uri.UnescapeDataString(recoveryKey);
                var user = FindUserByKey(session, unescapedKey);
                if (user == null)
                {
                    throw new ArsException("InvalidRecoveryKey", "Wrong recovery key");
                }

                user.Value.UpdatePassword(password);
                // A successful reset also lifts any lockout and clears the key, so the same link
                // cannot be used a second time.
                user.Value.IsLockedOut = false;
                user.Value.PasswordRecoveryKey = null;
                session.Update(user.Id, user.Value, null, false);
                session.ApplyChanges();
            }
            SetStatusCode(HttpStatusCode.NoContent);
        }

        private string GenerateRecoveryKey(string userName, string email)
        {
            using (var session = OwinContext.GetDocumentStore().OpenSession(Users.LocalAdmin))
            {
                // Keys held by other users are loaded once, so a new key can be regenerated until
                // it is unique among stored keys.
                var existingKeys = new HashSet<string>(GetExistingKeys(session) ?? Enumerable.Empty<string>());
                string key;

                do{
                    key = GenerateKey();
                } 
                while (existingKeys.Contains(key));

                // The user name match is ordinal and case-insensitive, and the email match is
                // invariant-culture and case-insensitive. Both must match, and only the first
                // matching user gets the key.
                var user = session.GetCollection<User>()
                    .Find(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase) && string.Equals(u.Email, email, StringComparison.InvariantCultureIgnoreCase))
                    .FirstOrDefault();
                if (user == null)
                {
                    throw new ArsException("InvalidUserNameOrEmail", "Username or email is invalid.");
                }

                var userDoc = user.Value;
                userDoc.PasswordRecoveryKey = key;
                session.Update(user.Id, userDoc, null, false);
                session.ApplyChanges();

                return key;
            }
        }

        private static IEnumerable<string> GetExistingKeys(IDocumentSession session)
        {
            return session.GetCollection<User>().Find(user => user.PasswordRecoveryKey != null).Select(user => user.Value.PasswordRecoveryKey);
        }

        private static IDocumentEnvelope<User> FindUserByKey(IDocumentSession session, string key)
        {
            return session.GetCollection<User>().Find(user => user.PasswordRecoveryKey == key).FirstOrDefault();
        }

        /// <summary>
        /// The seed supplies the randomness. The HMAC-SHA1 digest of the 16 seed bytes is 20 bytes,
        /// which Base64 encodes as 28 characters ending in one '='.
        /// </summary>
        private static string GenerateKey()
        {
            byte[] passwordBytes = "HMAC_KEY_PLACEHOLDER".GetBytes();
            var seed = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(seed);
            }
            using (var hmac = new HMACSHA1{Key = passwordBytes})
            {
                return Convert.ToBase64String(hmac.ComputeHash(seed));
            }
        }

        private void SendPasswordRecoveryMail(string userName, string email, string recoveryUrl, string loginUrl, bool portal)
        {
            MailMessage msg = null;
            SmtpService smtpClient = null;

            // HandleSmtpException always throws, so if this block returns normally, both
            // smtpClient and msg are set for the steps below.
            try
            {
                smtpClient = new SmtpService(Configuration.Get(QuaveRen.Server.Configuration.ConfigurationSection.Security));
                msg = new MailMessage { Subject = MailResources.PasswordRecovery_MailSubject };
            }
            catch (ArgumentException exc)
            {
                HandleSmtpException(exc);
            }
            catch (InvalidOperationException ex)
            {
                HandleSmtpException(ex);
            }
            catch (SmtpException ex)
            {
                HandleSmtpException(ex);
            }
            catch (FormatException ex)
            {
                HandleSmtpException(ex);
            }

            if (string.IsNullOrEmpty(recoveryUrl))
            {
				throw new ArgumentNullException("recoveryUrl");
            }

            try
            {
                // A malformed address is reported as a bad request rather than as a mail failure.
                msg.To.Add(new MailAddress(email, userName));
            }
            catch (FormatException)
            {
                throw new InvalidRequestException("Incorrect email format");
            }

            msg.IsBodyHtml = true;
            // Format arguments in order: user name, recovery link, login link, and the label for
            // either the report portal or the admin site.
            msg.Body = string.Format(MailResources.PasswordRecoveryMail, userName, recoveryUrl, loginUrl, portal 
                ? MailResources.PasswordRecovery_ReportPortal 
                : MailResources.PasswordRecovery_AdminSite);
            
            try
            {
                smtpClient.Send(msg);
            }
            catch (Exception ex)
            {
                HandleSmtpException(ex);
            }
        }

        /// <summary>
        /// Traces the original exception and then always throws, so callers never continue past
        /// this call.
        /// </summary>
        private static void HandleSmtpException(Exception e)
        {
            DiagContext.RestApi.TraceError("Failed to send password recovery email: {0}", e);
            throw new ArsException("FailedSendEmail", "Failed to send email");
        }

        /// <summary>
        /// Body shape for logout and the response shape for login: a single Token property.
        /// </summary>
        public class TokenContract
        {
            public string Token { get; set; }
        }
    }
}
