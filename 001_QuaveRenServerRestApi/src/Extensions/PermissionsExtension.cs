/*
 * Decides whether a user may assign system tags. Each of the user's role names is looked up
 * through the given session, and the check succeeds when any role that resolves grants a matching
 * permission.
 */
using System;
using System.Linq;
using QuaveRen.Server.Security;
using TeslaDb.Common;

namespace QuaveRen.Server.RestApi.Extensions
{
	/// <summary>
	/// Extension for permissions functionality
	/// </summary>
	internal static class PermissionsExtension
	{
		#region internal

		internal static bool CanAssignSystemTags( this IUser user, IDocumentSession superSession )
		{
			return user.CanDo( superSession, "assign_system_tags", Operations.Use | Operations.Read | Operations.Write | Operations.Delete | Operations.Create );
		}

		#endregion //internal

		#region private

		private static bool CanDo( this IUser user, IDocumentSession supersession, String securityObject, Operations operation )
		{
			return user.Roles
				.Select( roleName => new { roleName, role = supersession.GetRoleByName( roleName ) } )
				.Where( a => a.role != null && a.role.Value.Permissions.Where( permission => permission.Object.EqualsIgnoreCase( "$root" ) ||  permission.Object.EqualsIgnoreCase( securityObject ) && permission.Ops == operation ).Any() )
				.Select( a => a.role )
				.Any();
		}
		
		#endregion //private
	}
}
