/*
 * Reads and rewrites a document's access control list through the session's collection, chosen
 * either by a type argument or by a collection name. Share and Unshare each read the current list,
 * change it in memory, and hand the whole list to ReplaceAcl. Role names are matched with ordinal,
 * case-insensitive comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeslaDb.Common
{
	public static class AclHelpers
	{
		public static IEnumerable<AccessControlEntry> RetrieveAcl<T>(this IDocumentSession session, DocumentId id)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			return session.GetCollection<T>().RetrieveAcl(id);
		}

		public static IEnumerable<AccessControlEntry> RetrieveAcl(this IDocumentSession session, string collection, DocumentId id)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			return session.GetCollection(collection).RetrieveAcl(id);
		}

		public static void ReplaceAcl(this IDocumentSession session, string collection, DocumentId id, IEnumerable<AccessControlEntry> newAcl)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			session.GetCollection(collection).ReplaceAcl(id, newAcl);
		}

		public static void ReplaceAcl<T>(this IDocumentSession session, DocumentId id, IEnumerable<AccessControlEntry> newAcl)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			session.GetCollection<T>().ReplaceAcl(id, newAcl);
		}

		public static void Share(this IDocumentSession session, string collection, DocumentId id, params string[] roles)
		{
			var currentAcl = session.GetCollection(collection).RetrieveAcl(id).ToList();
			bool changed = false;
			
			foreach (var role in roles)
			{
				// Only the first entry matching the role is considered, and a role repeated in
				// roles finds the entry added for its first occurrence and changes nothing.
				int existing = currentAcl.FindIndex(a => string.Equals(a.Role, role, StringComparison.OrdinalIgnoreCase));
				if (existing < 0)
				{
					currentAcl.Add(new AccessControlEntry(role, Operations.Read));
					changed = true;
				}
				else if ((currentAcl[existing].Operations & Operations.Read) != Operations.Read)
				{
					// The entry is a readonly struct, so it is replaced with a new one whose flags
					// are the old flags plus Read, keeping any others.
					currentAcl[existing] = new AccessControlEntry(role, currentAcl[existing].Operations | Operations.Read);
					changed = true;
				}
			}

			// The list is written back only when some role gained Read, so sharing with roles that
			// can already read the document makes no ReplaceAcl call.
			if (changed)
				session.GetCollection(collection).ReplaceAcl(id, currentAcl);
		}

		public static void Share(this IDocumentSession session, string collection, DocumentId id)
		{
			// With no roles given, sharing grants Read to the "Everyone" role.
			session.Share(collection, id, "Everyone");
		}

		public static void Share<T>(this IDocumentSession session, DocumentId id)
		{
			session.Share(Conventions.GetCollectionName<T>(), id);
		}

		public static void Share<T>(this IDocumentSession session, DocumentId id, params string[] roles)
		{
			session.Share(Conventions.GetCollectionName<T>(), id, roles);
		}

		public static void Unshare(this IDocumentSession session, string collection, DocumentId id)
		{
			var currentAcl = session.GetCollection(collection).RetrieveAcl(id).ToList();
			
			// Removes the whole first "Everyone" entry, including any flags besides Read that
			// Share may have kept on it.
			int index = currentAcl.FindIndex(a => string.Equals(a.Role, "Everyone", StringComparison.OrdinalIgnoreCase));
			if (index >= 0)
				currentAcl.RemoveAt(index);
			
			session.GetCollection(collection).ReplaceAcl(id, currentAcl);
		}
		
		public static void Unshare<T>(this IDocumentSession session, DocumentId id)
		{
			session.Unshare(Conventions.GetCollectionName<T>(), id);
		}
	}
}
