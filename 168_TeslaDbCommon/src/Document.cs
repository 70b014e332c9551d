/*
 * Carries the option sets for import and export and the payload of a document update event. Both
 * option classes start with content and ACL handling switched on, while Zip is false and the
 * remaining members start null or at their default.
 */
using System;
using System.Collections.Generic;

namespace TeslaDb.Common
{
	public sealed class ImportOptions
	{
		public ImportOptions()
		{
			ImportContent = true;
			ImportAcl = true;
		}

		public bool Zip { get; set; }
		public SharingBehavior SharingBehavior { get; set; }
		public string BasePath { get; set; }
		public bool ImportContent { get; set; }
		public bool ImportAcl { get; set; }
	}

	public sealed class ExportOptions
	{
		public ExportOptions()
		{
			IncludeContent = true;
			IncludeAcl = true;
		}

		public HashSet<string> Include { get; set; }
		public HashSet<string> Exclude { get; set; }

		public bool Zip { get; set; }
		public bool IncludeContent { get; set; }
		public bool IncludeAcl { get; set; }
	}

	public class UpdateEventArgs<T> : EventArgs
	{
		public DocumentId Id { get; set; }
		public T Document { get; set; }
		public AccessControlEntry[] Acl { get; set; }
		public byte[] Data { get; set; }

		/// <summary>
		/// Stores the given references as they are, so the ACL array and the data bytes are shared
		/// with the caller.
		/// </summary>
		public UpdateEventArgs(DocumentId id, T document, AccessControlEntry[] acl, byte[] data)
		{
			Id = id;
			Document = document;
			Acl = acl;
			Data = data;
		}
	
	}
}
