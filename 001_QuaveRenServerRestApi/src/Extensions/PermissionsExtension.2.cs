/*
 * Decides whether a user may perform an operation by resolving each of the user's role names
 * through the given session and checking that role's permissions.
 */
using System.Linq;
using QuaveRen.Server.Security;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Extensions
{
    internal static class PermissionsExtension
    {
        internal static bool CanAssignSystemTags(this IUser user, IDocumentSession superSession)
        {
            return user.CanDo(superSession, "assign_system_tags",
                Operations.Full);
        }

        /// <summary>
        /// A role grants access when it is found and holds either a $root permission for any
        /// operation or a permission for the object whose Ops equals the requested operation
        /// exactly. Object names compare case-insensitively, and roles that are not found are
        /// skipped.
        /// </summary>
        private static bool CanDo(this IUser user, IDocumentSession supersession, string securityObject,
            Operations operation)
        {
            return user.Roles.Select(roleName => new { roleName, role = supersession.GetRoleByName(roleName) }).Where(a => a.role != null && a.role.Value.Permissions.Where(permission => permission.Object.EqualsIgnoreCase("$root") || (permission.Object.EqualsIgnoreCase(securityObject) && permission.Ops == operation))
                .Any()).Select(a => a.role).Any();
        }
    }
}
