/*
 * Defines the library's exception types, most of which derive from TeslaDbException so that
 * callers can catch them together. The not-found and access-denied errors build their message from
 * the collection and id they are given, and keep the id as a string. ConcurrencyException derives
 * from Exception directly, so a handler for TeslaDbException does not catch it.
 */
using System;
using System.Runtime.Serialization;

namespace TeslaDb.Common
{
	[Serializable]
	public sealed class DocumentNotFoundException : TeslaDbException
	{
		public string Collection { get; private set; }
		public string DocumentId { get; private set; }
		
		/// <summary>
		/// For collection "roles" and id "42", the message reads "Document 'roles/42' not found."
		/// </summary>
		public DocumentNotFoundException(string collection, DocumentId id)
			: base(string.Format("Document '{0}/{1}' not found.", collection, id.ToString()))
		{
			Collection = collection;
			// The DocumentId is stored through its implicit string conversion, so DocumentId.Null
			// is kept as null.
			DocumentId = id;
		}

		public DocumentNotFoundException(string message) : base(message)
		{ }

		internal DocumentNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }
	}

	[Serializable]
	public sealed class AccessDeniedException : TeslaDbException
	{
		public string DocumentId { get; private set; }

		/// <summary>
		/// Used when no particular document is involved; DocumentId stays null.
		/// </summary>
		public AccessDeniedException()
			: base("Access is denied.")
		{ }

		public AccessDeniedException(DocumentId id)
			: base(string.Format("Access to document '{0}' is denied.", id.ToString()))
		{
			DocumentId = id;
		}

		public AccessDeniedException(string message) : base(message)
		{ }

		internal AccessDeniedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
	}

	[Serializable]
	public class ConcurrencyException : Exception
	{
		public ConcurrencyException()
		{ }

		public ConcurrencyException(string message)
			: base(message)
		{ }

		public ConcurrencyException(string message, Exception innerException) 
			: base(message, innerException)
		{ }

		protected ConcurrencyException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{ }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Records ConcurrencyException as the type to recreate, so a serialised instance of a
			// derived class comes back as a plain ConcurrencyException.
			info.SetType(typeof(ConcurrencyException));
		}
	}

	[Serializable]
	public class TeslaDbException : Exception
	{
		public TeslaDbException(string message) : base(message) { }
		public TeslaDbException(string message, Exception innerException) : base(message, innerException) { }
		protected TeslaDbException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// A document that would repeat another's unique value, such as a name.
	/// </summary>
	[Serializable]
	public sealed class DuplicateDocumentException : TeslaDbException
	{
		public DuplicateDocumentException(string message) : base(message) { }
	}

	[Serializable]
	public sealed class InformationException : TeslaDbException
	{
		public InformationException(string message) 
			: base(message)
		{ }

		public InformationException(string message, Exception innerException) 
			: base(message, innerException)
		{ }

		internal InformationException(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{ }
	}
}
