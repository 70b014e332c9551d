namespace TeslaDb.Linq
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using TeslaDb.Common;

    /// <summary>
    /// A user with the role documents of the roles the user has.
    /// </summary>
    public sealed class UserInfo
    {
        public IUser User { get; private set; }
        public Role[] Roles { get; private set; }

        public static UserInfo Create(IUser user, IEnumerable<Role> roles)
        {
            var names = new HashSet<string>(user.Roles ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            return new UserInfo { User = user, Roles = roles.Where(r => names.Contains(r.Name)).ToArray() };
        }
    }

    public static class RoleFilter
    {
        /// <summary>
        /// The selector is a JSON object, as for documents: a role matches when each of its
        /// properties equals the role's property of that name.
        /// </summary>
        public static Func<UserInfo, Role, bool> Compile(string selector)
        {
            var properties = JObject.Parse(selector).Properties().ToArray();
            return (user, role) =>
            {
                var json = JObject.FromObject(role);
                return properties.All(p => JToken.DeepEquals(json.GetValue(p.Name, StringComparison.OrdinalIgnoreCase), p.Value));
            };
        }
    }
}
