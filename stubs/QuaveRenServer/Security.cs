// Stand-in for the report server's security layer (QuaveRen.Server.Security): the provider that
// checks user names and passwords, hands out tokens and tells who holds a token.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuaveRen.Server.Security
{
    public interface ISecurityProvider
    {
        /// <summary>A new token for the user, or null when the name or password is wrong.</summary>
        string CreateToken(string user, string password, string custom);
        void DisposeToken(string token);
        bool ValidateToken(string token);
        UserDescription GetUserDescription(string token);
        /// <summary>The custom values of the token's user, or null.</summary>
        UserContext GetUserContext(string token);
        /// <summary>The administrator's custom values, asked without a token.</summary>
        UserContext GetAdminContext();
        /// <summary>What the cached results of the token's user are kept apart by.</summary>
        string GetCacheKeySalt(string token);
    }

    /// <summary>
    /// Stands in for the server's sign-in (its security provider), which isn't here: it issues no
    /// token and knows none, so only the store's administrator token, which the server resolves
    /// itself, names a user; the administrator has no custom values.
    /// </summary>
    public sealed class NoSignInSecurityProvider : ISecurityProvider
    {
        public string CreateToken(string user, string password, string custom) => null;
        public void DisposeToken(string token) { }
        public bool ValidateToken(string token) => false;
        public UserDescription GetUserDescription(string token) => null;
        public UserContext GetUserContext(string token) => null;
        public UserContext GetAdminContext() => new UserContext();
        public string GetCacheKeySalt(string token) => null;
    }

    public class UserDescription
    {
        public string FriendlyUserName { get; set; }
        public string Email { get; set; }
    }

    /// <summary>Named values that the security provider knows of a user.</summary>
    public class UserContext : Dictionary<string, string>
    {
        public Dictionary<string, string> Properties => this;

        public string Serialize() => JsonConvert.SerializeObject(this);

        public Dictionary<string, string> ToDictionary() => new Dictionary<string, string>(this);

        /// <summary>The value of the key, or null.</summary>
        public string GetValue(string key) => TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>A user's named values, each with one value or several, as report tasks carry them.</summary>
    public class UserContextImpl
    {
        readonly Dictionary<string, string[]> _values = new Dictionary<string, string[]>();

        public IEnumerable<string> Keys => _values.Keys;

        /// <summary>The value of a key with one value; null for a key with several or none.</summary>
        public string GetValue(string key) => _values.TryGetValue(key, out var values) && values.Length == 1 ? values[0] : null;

        public string[] GetValues(string key) => _values.TryGetValue(key, out var values) ? values : null;

        public void SetValue(string key, string value) => _values[key] = new[] { value };

        public void SetValues(string key, string[] values) => _values[key] = values;

        /// <summary>Keys with one value as strings, with several as arrays (the form UserContext writes).</summary>
        public string Serialize() => JsonConvert.SerializeObject(_values.ToDictionary(p => p.Key, p => p.Value.Length == 1 ? (object)p.Value[0] : p.Value));
    }

    public static class UserContextExtensions
    {
        public static UserContextImpl Deserialize(this string serialized)
        {
            var context = new UserContextImpl();
            foreach (var property in JObject.Parse(serialized).Properties())
            {
                if (property.Value is JArray values)
                    context.SetValues(property.Name, values.Values<string>().ToArray());
                else
                    context.SetValue(property.Name, (string)property.Value);
            }
            return context;
        }
    }

    public static class TokenReplacer
    {
        /// <summary>Replaces each prefix+name in the text (UserContext.Region) by the value lookup gives for the name; a name it gives no value for stays.</summary>
        public static string ReplaceTokens(string text, string prefix, Func<string, string> lookup)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return System.Text.RegularExpressions.Regex.Replace(text, System.Text.RegularExpressions.Regex.Escape(prefix) + @"(\w+)",
                match => lookup(match.Groups[1].Value) ?? match.Value);
        }
    }

    public class Role
    {
        public Role(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>A setting of a security provider.</summary>
    public class Setting
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A security provider plug-in made from its settings, as the registry tries it out.</summary>
    public interface ICustomSecurityProvider
    {
        UserContext GetAdminContext();
        /// <summary>A new token for the user, or null when the name or password is wrong.</summary>
        string CreateToken(string user, string password);
        UserContext GetUserContext(string token);
        UserDescription GetUserDescription(string token);
        /// <summary>Those of the roles that the token's user has.</summary>
        IEnumerable<Role> FilterRoles(string token, Role[] roles);
        void DisposeToken(string token);
    }

    /// <summary>The security providers the server knows (key and name), the one in use and their settings.</summary>
    public interface ISecurityProvidersRegistry
    {
        IEnumerable<KeyValuePair<string, string>> GetProviderList();
        string CurrentProviderKey { get; set; }
        IDictionary<string, Setting> ReadSettings(string providerKey);
        void SaveSetting(string providerKey, string name, string value);
        ICustomSecurityProvider CreateCustomProvider(string providerKey, IDictionary<string, string> settings);
    }
}
