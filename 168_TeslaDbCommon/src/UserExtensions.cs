/*
 * Answers role questions about a user by matching role names case-insensitively and treating null
 * Roles as no roles. It also names the user's personal role as Role.UserRolePrefix followed by the
 * user's Key.
 */
using System;
using System.Linq;

namespace TeslaDb.Common
{
	public static class UserExtensions
	{
		public static bool IsAdmin(this IUser user)
		{
			return (user.Roles ?? Enumerable.Empty<string>()).Any(r => string.Equals(r, "Administrator", StringComparison.OrdinalIgnoreCase));
		}

		public static bool IsAnonymous(this IUser user)
		{
			return (user.Roles ?? Enumerable.Empty<string>()).Any(r => string.Equals(r, "Anonymous", StringComparison.OrdinalIgnoreCase));
		}

		public static string UserRole(this IUser user)
		{
			return Role.UserRolePrefix + user.Key;
		}
	}
}
