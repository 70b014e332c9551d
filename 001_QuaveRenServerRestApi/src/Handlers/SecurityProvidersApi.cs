/*
 * Exposes admin-only endpoints for the security provider registry: listing providers, reading and
 * switching the current one, reading and writing a provider's settings, and testing a provider
 * with a username and password. Each handler calls EnsureAdminUser, and every handler that takes
 * an id first checks it against GetProviderList, throwing DocumentNotFoundException when it is
 * absent. The "$intrinsic" key is shown under a localized built-in name and cannot be tested. A
 * test builds a provider from the settings in the request, signs in, collects the user's details
 * and the store's roles filtered by the provider, and wraps any failure in an ArsException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Json;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/securityproviders")]
    internal class SecurityProvidersApi : BaseApi
    {
        /// <summary>
        /// UpdateSettings compares ids against this key to decide whether the UserContext settings
        /// must be cleared first.
        /// </summary>
        private const string LdapProviderKey = "QuaveRen.Server.ActiveDirectorySecurityProvider.ActiveDirectorySecurityProviderFactory";


        public SecurityProvidersApi(IOwinContext owinContext, ISecurityProvidersRegistry securityProvidersRegistry) : base(owinContext)
        {
            if (securityProvidersRegistry == null)
                throw new ArgumentNullException("securityProvidersRegistry");
            Registry = securityProvidersRegistry;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        public ISecurityProvidersRegistry Registry { get; private set; }

        [Route("/")]
        public SecurityProvider[] GetProviders()
        {
            EnsureAdminUser();

            // Each registry entry maps its key to Id and its value to Name, except the built-in
            // entry, which gets a localized name.
            return Registry.GetProviderList().Select(x => new SecurityProvider {Id = x.Key, Name = GetProviderName(x)}).ToArray();
        }

        [Route("/current")]
        public SecurityProvider GetCurrent()
        {
            EnsureAdminUser();

            var key = Registry.CurrentProviderKey;
            // Single throws InvalidOperationException if the current key is missing from the list
            // or appears more than once.
            var providerInfo = Registry.GetProviderList().Single(x => x.Key == key);
            return new SecurityProvider {Id = providerInfo.Key, Name = GetProviderName(providerInfo)};
        }

        [Route("/current")]
        public void UpdateCurrent(string id)
        {
            EnsureAdminUser();

            // All returns true on an empty list, so with no providers registered every id is
            // rejected as not found.
            if (Registry.GetProviderList().All(x => x.Key != id))
                throw new DocumentNotFoundException("securityproviders", id);

            Registry.CurrentProviderKey = id;
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}/settings")]
        public Setting[] GetSettings(string id)
        {
            EnsureAdminUser();

            if (Registry.GetProviderList().All(x => x.Key != id))
                throw new DocumentNotFoundException("securityproviders", id);

            // Only the setting values are returned; the keys are dropped.
            return Registry.ReadSettings(id).Select(x => x.Value).ToArray();
        }

        [Route("/{id}/settings")]
        public void UpdateSettings(string id, JObject json)
        {
            EnsureAdminUser();

            if (Registry.GetProviderList().All(x => x.Key != id))
                throw new DocumentNotFoundException("securityproviders", id);

            if (id == LdapProviderKey)
            {
                // For this provider, every stored setting whose key starts with "UserContext." is
                // saved as null before the new values are written. A UserContext entry that the
                // request leaves out therefore does not keep its old value.
                Registry.ReadSettings(id).Where(s => s.Key.StartsWith("UserContext.")).ForEach(s => Registry.SaveSetting(id, s.Key, null));
            }

            // Each top-level JSON property is saved as a string under its own name. Stored
            // settings that the request does not mention are left as they are, apart from the
            // cleared UserContext entries.
            foreach (var kvp in json)
            {
                Registry.SaveSetting(id, kvp.Key, kvp.Value.ToObject<string>());
            }
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}/testing")]
        [HttpPost]
        public TestingResult TestProvider(string id, [MapJson] TestingData data)
        {
            EnsureAdminUser();
            return Testing(id, data);
        }

        private static string GetProviderName(KeyValuePair<string, string> kvp)
        {
            // The built-in provider is matched by exact key and named from resources; the others
            // use the name from the registry.
            if (string.Equals(kvp.Key, "$intrinsic", StringComparison.InvariantCulture))
                return SR.SecurityProvider_BuiltInProviderName;
            return kvp.Value;
        }

        private TestingResult Testing(string providerKey, TestingData testingData)
        {
            // These checks run in order: provider exists, username present, password present,
            // provider not built in. They sit outside the try, so they reach the caller without
            // being wrapped.
            if (Registry.GetProviderList().All(x => x.Key != providerKey))
                throw new DocumentNotFoundException("securityproviders", providerKey);

            if (string.IsNullOrEmpty(testingData.Username))
                throw new InvalidRequestException(SR.SecurityProvider_LoginIsEmpty);

            if (string.IsNullOrEmpty(testingData.Password))
                throw new InvalidRequestException(SR.SecurityProvider_PasswordIsEmpty);

            if (providerKey == "$intrinsic")
                throw new ArsException("SecurityProviderTestingIsNotSupported", SR.SecurityProvider_BuiltinTestingError);

            try
            {
                // The provider is built from the settings sent in the request, so unsaved settings
                // can be tested.
                var provider = Registry.CreateCustomProvider(providerKey, testingData.Settings);
                // The admin context is read before sign-in, so it is returned even when
                // authentication fails.
                var adminContext = provider.GetAdminContext();

                // A null or empty token counts as failed authentication.
                var token = provider.CreateToken(testingData.Username, testingData.Password);
                if (!string.IsNullOrEmpty(token))
                {
                    var userContext = provider.GetUserContext(token);
                    var userDescription = provider.GetUserDescription(token);
                    // All role names in the document store are offered to the provider, which
                    // returns the subset that applies to this user.
                    var roles = OwinContext.OpenDocumentSession(s => s.GetCollection<TeslaDb.Common.Role>().Find().Select(x => new QuaveRen.Server.Security.Role(x.Value.Name)).ToArray());

                    var filterRoles = provider.FilterRoles(token, roles);

                    // The token is disposed once all user data has been read from it.
                    provider.DisposeToken(token);

                    return new TestingResult
                    {
                        IsAuthenticated = true,
                        UserDisplayName = userDescription.FriendlyUserName,
                        Email = userDescription.Email,
                        Roles = filterRoles == null ? new string[0] : filterRoles.Select(x => x.Name).ToArray(),
                        UserContext = userContext == null ? null : userContext.ToDictionary(),
                        AdminContext = adminContext == null ? null : adminContext.ToDictionary()
                    };
                }

                // On failed authentication only the admin context is filled; Roles is empty, not
                // null.
                return new TestingResult
                {
                    IsAuthenticated = false,
                    UserDisplayName = null,
                    Email = null,
                    Roles = new string[0],
                    UserContext = null,
                    AdminContext = adminContext == null ? null : adminContext.ToDictionary()
                };
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including a provider that cannot be created, is
                // reported as a SecurityProviderTestFailed error with the original exception
                // message.
                throw new ArsException("SecurityProviderTestFailed", string.Format(SR.SecurityProvider_ProviderTestFailed, ex.Message), ex.Message);
            }
        }

#pragma warning disable 649

        public class SecurityProvider
        {
            public string Id;
            public string Name;
        }

        public class TestingData
        {
            public string Password;
            public string Username;
            /// <summary>
            /// These settings configure the throwaway provider built for a test; they are not saved
            /// to the registry.
            /// </summary>
            public IDictionary<string, string> Settings;
        }

        public class TestingResult
        {
            public bool IsAuthenticated;
            public string UserDisplayName;
            public string Email;
            public string[] Roles;
            /// <summary>
            /// Null when authentication fails or the provider supplies no user context.
            /// </summary>
            public IDictionary<string, string> UserContext;
            public IDictionary<string, string> AdminContext;
        }
#pragma warning restore 649
    }
}
