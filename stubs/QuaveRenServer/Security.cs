// Stand-in for the report server's security layer (QuaveRen.Server.Security): the provider that
// checks user names and passwords, hands out tokens and tells who holds a token.
using System.Collections.Generic;
using Newtonsoft.Json;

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
        /// <summary>What the cached results of the token's user are kept apart by.</summary>
        string GetCacheKeySalt(string token);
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
    }
}
