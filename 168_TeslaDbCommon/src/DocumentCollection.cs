/*
 * Defines the record stored in the "$sysdata" collection, which is a keyed string value with a
 * comment, and shorter overloads for document collections. The overloads pass null for the
 * argument that follows the document to the collection's full methods, and Find is simply Scan.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TeslaDb.Common
{
	[DocumentCollection("$sysdata")]
	[DebuggerDisplay("{Key} ('{Comment}'): {Value}")]
	public sealed class SystemData
	{
		public SystemData(SysValue key, string value, string comment)
		{
			Comment = comment;
			Value = value;
			Key = key;
		}
		
		public SysValue Key { get; private set; }
		public string Value { get; private set; }
		public string Comment { get; private set; }
	}

	public static class DocumentCollectionExtensions
	{
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "In fact, we are.")]
		public static void Update<T>(this IDocumentCollection<T> collection, DocumentId id, T document, string comment = "", bool newVersion = false)
		{
			// Null fills the slot where the session's Update overload passes its writeContent
			// delegate.
			collection.Update(id, document, null, comment, newVersion);
		}

		public static System.Collections.Generic.IEnumerable<IDocumentEnvelope<T>> Find<T>(this IDocumentCollection<T> collection)
		{
			return collection.Scan();
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "In fact, we are.")]
		public static DocumentId Add<T>(this IDocumentCollection<T> collection, T document, string comment = "", DocumentStatus status = DocumentStatus.None)
		{
			// Here the comment defaults to an empty string, while the session's Insert defaults it
			// to null.
			return collection.Add(document, null, comment, status);
		}
	}
}
