/*
 * Finds the role documents that apply to a user. It loads every Role through a local-admin session
 * and keeps those whose names the user holds, matched case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeslaDb.Common
{
	public static class DocumentEngineExtensions
	{
		public static IEnumerable<Role> GetUserRoles(this IDocumentEngine store, IUser user)
		{
			var allRoles = GetAllRoles(store);
			var roleNames = new HashSet<string>(user.Roles ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
			// A user with roles ["editors"] gets the "Editors" and "Everyone" role documents,
			// while one holding "Anonymous" gets no "Everyone". Names with no stored Role are
			// dropped.
			if (!roleNames.Contains("Anonymous") && !roleNames.Contains("Everyone"))
				roleNames.Add("Everyone");	// add fake 'everyone' role

			return allRoles.Where(r => roleNames.Contains(r.Name));
		}

		static IEnumerable<Role> GetAllRoles(IDocumentEngine store)
		{
			using (var session = store.OpenSession(Users.LocalAdmin))
			{
				// ToArray runs the scan before the using block disposes the session.
				return session.GetCollection<Role>().Scan().Select(t => t.Value).ToArray();
			}
		}
	}
}
