/*
 * Gives a session typed shortcuts that pick the collection from the type argument and forward to
 * it, plus reads of system settings. Each public method except DbVersion checks the session for
 * null first; DbVersion relies on SysData for that check.
 */
using System;
using System.IO;

namespace TeslaDb.Common
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "In TeslaDB's world, int is a reference to Int32 type.")]
	public static class DocumentSessionExtensions
	{
		public static Stream GetContent<T>(this IDocumentSession session, IDocumentEnvelope<T> doc)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (doc == null)
				throw new ArgumentNullException("doc");

			return session.GetCollection<T>().OpenContentRead(doc);
		}

		public static IDocumentEnvelope<T> Get<T>(this IDocumentSession session, DocumentId id, int? version = null)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			return session.GetCollection<T>().Get(id, version);
		}

		public static T Load<T>(this IDocumentSession session, DocumentId id, int? version = null)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			// Load unwraps Get's envelope, and when there is none it returns default(T), for
			// example null for a class type.
			var env = session.Get<T>(id, version);
			return env != null 
				? env.Value 
				: default(T);
		}

		public static DocumentId Insert<T>(this IDocumentSession session, T document, string comment = null)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			return session.GetCollection<T>().Add(document, comment);
		}

		public static void Update<T>(this IDocumentSession session, DocumentId id, T document, string comment = null, bool newVersion = false)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			
			session.GetCollection<T>().Update(id, document, null, comment, newVersion);
		}

		public static void Update<T>(this IDocumentSession session, DocumentId id, T document, Action<Stream> writeContent, string comment = null, bool newVersion = false)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			session.GetCollection<T>().Update(id, document, writeContent, comment, newVersion);
		}

		public static void Delete<T>(this IDocumentSession session, DocumentId id)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			
			session.GetCollection<T>().Remove(id);
		}

		public static string SysData(this IDocumentSession session, SysValue key)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			// SystemData documents are keyed by the SysValue's numeric value written as invariant
			// text, so a key numbered 4 is looked up as "4".
			var doc = session.GetCollection<SystemData>()[((int)key).ToString(System.Globalization.CultureInfo.InvariantCulture)];
			// Gives null when the lookup yields no document.
			return doc != null ? doc.Value : null;
		}

		public static int? DbVersion(this IDocumentSession session)
		{
			var v = session.SysData(SysValue.DbVersion);
			// A missing setting gives null; int.Parse uses the current culture and throws on text
			// that is not a number.
			return v != null ? int.Parse(v) : (int?)null;
		}
	}
}
