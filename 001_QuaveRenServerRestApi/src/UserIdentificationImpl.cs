using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Security;
using TeslaDb.Common;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi
{
    /// <summary>
    /// Tells who holds a request's token: no token is the anonymous user, the local
    /// administrator's key is the local administrator, any other token must be one the security
    /// provider accepts; its user's roles and e-mail come from the user's document.
    /// </summary>
    internal static class UserIdentificationImpl
    {
        public static IUser ResolveUser(string token, IDocumentEngine store, IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(token))
                return Users.Anonymous;
            if (token == Users.LocalAdmin.Key)
                return Users.LocalAdmin;

            var securityProvider = serviceProvider.Get<ISecurityProvider>();
            if (securityProvider == null || !securityProvider.ValidateToken(token))
                throw new AuthenticationException("The token is not valid.");

            var description = securityProvider.GetUserDescription(token);
            using (var session = store.OpenSession(Users.LocalAdmin))
            {
                var user = session.GetCollection<User>().Scan()
                    .FirstOrDefault(u => string.Equals(u.Value.Name, description.FriendlyUserName, StringComparison.OrdinalIgnoreCase));
                return new IdentifiedUser(description.FriendlyUserName, description.Email ?? user?.Value.Email, user?.Value.Roles ?? new string[0]);
            }
        }

        private sealed class IdentifiedUser : IUser
        {
            public IdentifiedUser(string name, string email, IEnumerable<string> roles)
            {
                Key = Name = name;
                Email = email;
                Roles = roles;
            }

            public string Key { get; }
            public string Name { get; }
            public string Email { get; }
            public IEnumerable<string> Roles { get; }
        }
    }
}
