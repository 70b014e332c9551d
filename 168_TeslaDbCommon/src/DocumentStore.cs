using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace TeslaDb.Common
{
	/// <summary>
	/// A document store. The program that hosts the store creates it and hands it in.
	/// </summary>
	public interface IDocumentEngine
	{
		IDocumentSession OpenSession(IUser user);

		TSession OpenSession<TSession>(IUser user) where TSession : class, IDocumentSession;

		IEnumerable<string> GetCollections();
	}

	/// <summary>
	/// A unit of work on the store, with the access rights of the user it was opened for.
	/// </summary>
	public interface IDocumentSession : IDisposable
	{
		IDocumentCollection<T> GetCollection<T>();

		IDocumentCollection<JObject> GetCollection(string name);

		/// <summary>
		/// The type stored in the named collection; JObject for a collection of no known type.
		/// </summary>
		Type GetDocumentType(string collectionName);

		IEnumerable<string> GetCollections();

		void ApplyChanges();

		/// <summary>
		/// The user whose rights this session has.
		/// </summary>
		IUser GetCurrentUser();

		/// <summary>
		/// A session on the same store with the rights of user.
		/// </summary>
		IDocumentSession Impersonate(IUser user);

		/// <summary>
		/// Reads an attachment (a document's content) by the number its envelope lists.
		/// </summary>
		Stream OpenAttachmentRead(int attachmentId);
	}

	public interface IDocumentCollection<T> : IEnumerable<T>
	{
		string Name { get; }

		int Count { get; }

		/// <summary>
		/// The latest version of the document, or default(T) when there is none.
		/// </summary>
		T this[string key] { get; }

		/// <summary>
		/// The given version of the document, the latest when version is null; null when missing.
		/// </summary>
		IDocumentEnvelope<T> Get(DocumentId id, int? version = null);

		/// <summary>
		/// Documents whose properties equal every property of the selector.
		/// </summary>
		IDocumentEnvelope<T>[] Find(JObject selector);

		IEnumerable<IDocumentEnvelope<T>> Scan();

		IEnumerable<IDocumentEnvelope<T>> GetRevisions(DocumentId id);

		DocumentId Add(T document, Action<Stream> writeContent, string comment = "", DocumentStatus status = DocumentStatus.None);

		/// <summary>
		/// A null writeContent keeps the stored content. With isNewVersion the update is stored as a
		/// new version; otherwise it replaces the latest one.
		/// </summary>
		void Update(DocumentId id, T document, Action<Stream> writeContent, string comment, bool isNewVersion = false);

		void Remove(DocumentId id);

		/// <summary>
		/// Returns how many of the documents were found and removed.
		/// </summary>
		int Remove(IEnumerable<DocumentId> ids);

		Stream OpenContentRead(IDocumentEnvelope<T> document);

		IEnumerable<AccessControlEntry> RetrieveAcl(DocumentId id);

		void ReplaceAcl(DocumentId id, IEnumerable<AccessControlEntry> acl);

		void ChangeStatus(DocumentId id, DocumentStatus status);
	}

	public interface IDocumentInfo
	{
		DocumentId Id { get; }
		int Version { get; }
		DateTime Created { get; }
		string CreatedBy { get; }
		DateTime Modified { get; }
		string ModifiedBy { get; }
		string Comment { get; }
		Operations EffectiveOps { get; }
		int[] Attachments { get; }
	}

	public interface IDocumentEnvelope<T> : IDocumentInfo
	{
		T Value { get; }
	}

	public enum DocumentStatus
	{
		None = 0,
		Ready = 1,
		/// <summary>Kept out of scans and searches; read by its id only.</summary>
		Hidden = 2
	}

	public enum SharingBehavior
	{
		None = 0
	}

	public enum SysValue
	{
		DbVersion = 1
	}
}
