/*
 * Admin-only REST endpoints under api/securityproviders. They list the registered security
 * providers, read and switch the current one, read and write each provider's settings, and test
 * credentials against a provider. Every public action first calls EnsureAdminUser. Actions that
 * take an id check it against Registry.GetProviderList, a sequence of key/name pairs, and throw
 * DocumentNotFoundException for an unknown key. Testing builds a separate provider from the
 * settings in the request, logs in with the supplied credentials, and filters the role names
 * stored in the database through that provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Security;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using Role = QuaveRen.Server.Security.Role;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/securityproviders")]
    internal class SecurityProvidersApi : BaseApi
    {
        /// <summary>
        /// Registry key of the directory provider; UpdateSettings clears its UserContext.* settings
        /// before it writes new ones.
        /// </summary>
        private const string LdapProviderKey = "QuaveRen.Server.ActiveDirectorySecurityProvider.ActiveDirectorySecurityProviderFactory";

        /// <summary>
        /// Registry key of the built-in provider; its display name comes from a resource string,
        /// and it cannot be tested.
        /// </summary>
        private const string BuiltInProviderKey = "$intrinsic";

        public SecurityProvidersApi(IOwinContext owinContext, ISecurityProvidersRegistry securityProvidersRegistry)
            : base(owinContext)
        {
            if (securityProvidersRegistry == null)
            {
                throw new ArgumentNullException("securityProvidersRegistry");
            }

            Registry = securityProvidersRegistry;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        public ISecurityProvidersRegistry Registry { get; private set; }

        [Route("/")]
        public SecurityProvider[] GetProviders()
        {
            EnsureAdminUser();

            IEnumerable<KeyValuePair<string, string>> providers = Registry.GetProviderList();
            // Each registry pair becomes one item, with the key as Id and a display name from
            // GetProviderName.
            return providers.Select(x => new SecurityProvider
            {
                                        Id = x.Key,
                                        Name = GetProviderName(x)
                                    })
                .ToArray();
        }

        [Route("/current")]
        public SecurityProvider GetCurrent()
        {
            EnsureAdminUser();

            string key = Registry.CurrentProviderKey;
            // Single throws if the current key is missing from the list or appears in it more than
            // once.
            KeyValuePair<string, string> current = Registry.GetProviderList()
                .Single(x => x.Key == key);
            return new SecurityProvider
            {
                Id = current.Key,
                Name = GetProviderName(current)
            };
        }

        [Route("/current")]
        public void UpdateCurrent(string id)
        {
            EnsureAdminUser();

            // All returns true on an empty list, so when no providers are registered every id is
            // reported as not found.
            if (Registry.GetProviderList().All(x => x.Key != id))
            {
                throw new DocumentNotFoundException("securityproviders", id);
            }

            // The key is stored only after it is confirmed to exist; the action answers 204 with
            // no body.
            Registry.CurrentProviderKey = id;

            SetStatusCode(HttpStatusCode.NoContent);
        }

        [Route("/{id}/settings")]
        public Setting[] GetSettings(string id)
        {
            EnsureAdminUser();

            if (Registry.GetProviderList().All(x => x.Key != id))
            {
                throw new DocumentNotFoundException("securityproviders", id);
            }

            // Only the Setting values are returned; the keys of the pairs are dropped.
            return Registry.ReadSettings(id)
                .Select(x => x.Value)
                .ToArray();
        }

        [Route("/{id}/settings")]
        public void UpdateSettings(string id, JObject json)
        {
            EnsureAdminUser();

            if (Registry.GetProviderList().All(x => x.Key != id))
            {
                throw new DocumentNotFoundException("securityproviders", id);
            }

            // This is to clear logged user context related settings.
            if (id == LdapProviderKey)
            {
                // This runs before the request's values are saved, so a UserContext.* key sent in
                // the JSON still ends up with the new value instead of null.
                Registry.ReadSettings(id)
                        .Where(s => s.Key.StartsWith("UserContext."))
                        .ForEach(s => Registry.SaveSetting(id, s.Key, null));
            }

            // Each top-level property is saved as a string under its own key; settings missing
            // from the JSON keep their stored values.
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
            // The comparison is culture-invariant; only the built-in key swaps the registry name
            // for the localized one.
            return String.Equals(kvp.Key, BuiltInProviderKey, StringComparison.InvariantCulture)
                       ? SR.SecurityProvider_BuiltInProviderName
                       : kvp.Value;
        }

        private TestingResult Testing(string providerKey, TestingData testingData)
        {
            // The checks run in order: unknown provider, empty username, empty password, then the
            // built-in provider. All of them happen before any provider is created, so none of
            // these errors is wrapped by the catch below.
            if (Registry.GetProviderList().All(x => x.Key != providerKey))
            {
                throw new DocumentNotFoundException("securityproviders", providerKey);
            }

            if (String.IsNullOrEmpty(testingData.Username))
            {
                throw new InvalidRequestException(SR.SecurityProvider_LoginIsEmpty);
            }

            if (String.IsNullOrEmpty(testingData.Password))
            {
                throw new InvalidRequestException(SR.SecurityProvider_PasswordIsEmpty);
            }

            if (providerKey == BuiltInProviderKey)
            {
                throw new ArsException("SecurityProviderTestingIsNotSupported",
                                               SR.SecurityProvider_BuiltinTestingError);
            }

            try
            {
                // The temporary provider is given the settings from the request, not a reference
                // to the current provider.
                ISecurityProvider customProvider = Registry.CreateCustomProvider(providerKey, testingData.Settings);

                // The admin context is read before the login attempt, so it is returned whether or
                // not authentication succeeds.
                UserContext adminContext = customProvider.GetAdminContext();

                string token = customProvider.CreateToken(testingData.Username, testingData.Password, null);
                // A null or empty token counts as a failed login.
                bool isAuthenticated = !string.IsNullOrEmpty(token);
                if (isAuthenticated)
                {
                    UserContext userContext = customProvider.GetUserContext(token);
                    UserDescription userDescription = customProvider.GetUserDescription(token);

                    // Every role document found by Find(null) is turned into a Role by name, and
                    // the provider then keeps those that apply to this user.
                    Role[] roles = OwinContext.OpenDocumentSession(session => session.GetCollection<TeslaDb.Common.Role>()
                                                 .Find(null)
                                                 .Select(x => new Role(x.Value.Name))
                                                 .ToArray());

                    IEnumerable<IRole> filteredRoles = customProvider.FilterRoles(token, roles);

                    // The token is disposed once all user data has been read from it.
                    customProvider.DisposeToken(token);
                    return new TestingResult
                    {
                        IsAuthenticated = true,
                        UserDisplayName = userDescription.FriendlyUserName,
                        Email = userDescription.Email,
                        Roles = filteredRoles == null
                                    ? new string [0]
                                    : filteredRoles.Select(x => x.Name).ToArray(),
                        UserContext = userContext?.ToDictionary(),
                        AdminContext = adminContext?.ToDictionary()
                    };
                }

                return new TestingResult
                {
                    IsAuthenticated = false,
                    UserDisplayName = null,
                    Email = null,
                    Roles = new string[0],
                    UserContext = null,
                    AdminContext = adminContext?.ToDictionary()
                };
            }
            catch (Exception err)
            {
                // Any failure inside the try block, including creating the provider, becomes a
                // SecurityProviderTestFailed error. The inner message is used both in the
                // formatted text and as the extra argument.
                throw new ArsException("SecurityProviderTestFailed",
                                       string.Format(SR.SecurityProvider_ProviderTestFailed, err.Message), err.Message);
            }
        }

        /// <summary>
        /// Id and display name of one registered provider, as returned by the list and
        /// current-provider actions.
        /// </summary>
        public class SecurityProvider
        {
            public string Id;
            public string Name;
        }

        /// <summary>
        /// Credentials to try, plus the candidate provider settings for the temporary provider.
        /// </summary>
        public class TestingData
        {
            public string Password;
            public string Username;
            public IDictionary<string, string> Settings;
        }

        /// <summary>
        /// Outcome of a test login; the user fields stay null and Roles stays empty when
        /// authentication fails.
        /// </summary>
        public class TestingResult
        {
            public bool IsAuthenticated;
            public string UserDisplayName;
            public string Email;
            public string[] Roles;
            public IDictionary<string, string> UserContext;
            public IDictionary<string, string> AdminContext;
        }
    }
}
