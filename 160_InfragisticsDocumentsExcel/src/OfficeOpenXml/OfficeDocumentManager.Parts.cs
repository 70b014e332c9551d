using System;
using System.Collections.Generic;
using System.IO;
using Infragistics.Documents.Core;
using Infragistics.Documents.Core.Packaging;
using Infragistics.Documents.Excel.Serialization.OPC;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Core
{
	/// <summary>
	/// The parts pipeline of a document: the part managers registered by content type, the
	/// package that they read or write, the part at hand (ActivePart), and what each loaded part
	/// gave, which the parts that relate to it ask for by relationship.
	/// </summary>
	internal partial class OfficeDocumentManager
	{
		private const string StrictOfficeDocumentRelationshipType = "http://purl.oclc.org/ooxml/officeDocument/relationships/officeDocument";

		private readonly Dictionary<string, PartManagerBase> partManagers = new Dictionary<string, PartManagerBase>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<Uri, object> partData = new Dictionary<Uri, object>();
		private readonly HashSet<Uri> partsLoading = new HashSet<Uri>();
		private readonly IPackageFactory packageFactory;
		private readonly Stream stream;
		private readonly bool isLoading;
		private IPackage package;
		private int relationshipNumber;

		internal OfficeDocumentManager(IPackageFactory packageFactory, Stream stream, bool isLoading, ST_ConformanceClass? conformance)
			: this(conformance ?? ST_ConformanceClass.Transitional)
		{
			this.packageFactory = packageFactory ?? new PackageFactory();
			this.stream = stream;
			this.isLoading = isLoading;
		}

		/// <summary>The part being read or written.</summary>
		internal IPackagePart ActivePart { get; private set; }

		/// <summary>Registers the part managers; a derived document adds its own after these.</summary>
		public virtual void Initialize()
		{
			this.partManagers.Clear();
		}

		/// <summary>
		/// Makes the manager the one that reads parts of its content type. With overrideExisting
		/// false it is used only where no other manager is registered for the type.
		/// </summary>
		internal void RegisterPartManagerPrototype(PartManagerBase partManager, bool overrideExisting)
		{
			string contentType = partManager.ContentType;
			if (contentType == null || (overrideExisting == false && this.partManagers.ContainsKey(contentType)))
				return;

			this.partManagers[contentType] = partManager;
		}

		/// <summary>Reads the document from the stream, or writes it there, as the document was created for.</summary>
		internal void Run(WorkItemScheduler scheduler)
		{
			using (this.package = this.packageFactory.Open(this.stream, this.isLoading ? FileMode.Open : FileMode.Create))
			{
				if (this.isLoading && this.package.GetRelationshipsByType(StrictOfficeDocumentRelationshipType).GetEnumerator().MoveNext())
					this.UpdateConformance(ST_ConformanceClass.Strict);

				this.Initialize();
				scheduler.Execute(this.isLoading ? this.LoadCore() : this.SaveCore());
			}
			this.package = null;
		}

		/// <summary>
		/// Loads the document's property parts (core and extended, those the package relates to and
		/// a manager reads), then its main part, which asks for the parts it relates to. A package
		/// without a main part of a kind a manager reads holds no document.
		/// </summary>
		protected virtual WorkItem LoadCore()
		{
			List<IPackageRelationship> relationships = new List<IPackageRelationship>();
			foreach (PartManagerBase partManager in this.partManagers.Values)
			{
				if (partManager is CorePropertiesPartManager || partManager is ExtendedPropertiesPartManager)
					relationships.AddRange(this.package.GetRelationshipsByType(this.GetRelationshipType(partManager.RelationshipType)));
			}

			string type = this.Conformance == ST_ConformanceClass.Strict ? StrictOfficeDocumentRelationshipType : PackagePartNames.OfficeDocumentRelationshipType;
			foreach (IPackageRelationship relationship in this.package.GetRelationshipsByType(type))
			{
				Uri partUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
				if (this.package.PartExists(partUri) == false || this.partManagers.ContainsKey(this.package.GetPart(partUri).ContentType) == false)
					break;

				relationships.Add(relationship);
				return new WorkItem(() => relationships.ForEach(r => this.GetPartData(r)));
			}

			throw new InvalidDataException();
		}

		protected virtual WorkItem SaveCore()
		{
			return null;
		}

		/// <summary>
		/// Creates a part of the manager's kind, related from the part at hand (from the package
		/// where there is none), and writes it from the context. The result is the new part's
		/// name and the id of the relationship to it.
		/// </summary>
		internal WorkItem<Tuple<Uri, string>> CreatePart(PartManagerBase partManager, object context = null, string preferredRelationshipId = null)
		{
			return this.CreatePart(partManager, () => this.GetNewPartUri(partManager), context, preferredRelationshipId);
		}

		/// <summary>
		/// Creates a part of the content type under the name a loaded part had (a new name of the
		/// kind where that is taken), written by the manager of the content type from the context.
		/// </summary>
		internal WorkItem<Tuple<Uri, string>> CreatePart(string contentType, string partPath, object context, string preferredRelationshipId)
		{
			PartManagerBase partManager = this.partManagers[contentType];
			return this.CreatePart(partManager, () =>
			{
				Uri partUri = string.IsNullOrEmpty(partPath) ? null : new Uri(partPath.StartsWith("/", StringComparison.Ordinal) ? partPath : "/" + partPath, UriKind.Relative);
				return partUri == null || this.package.PartExists(partUri) ? this.GetNewPartUri(partManager) : partUri;
			}, context, preferredRelationshipId);
		}

		private WorkItem<Tuple<Uri, string>> CreatePart(PartManagerBase partManager, Func<Uri> getPartUri, object context, string preferredRelationshipId)
		{
			return new WorkItem<Tuple<Uri, string>>(() =>
			{
				Uri partUri = getPartUri();
				IPackagePart source = this.ActivePart;
				string relationshipId = preferredRelationshipId ?? this.GetNewRelationshipId(source);
				if (source == null)
					this.package.CreateRelationship(partUri, this.GetRelationshipType(partManager.RelationshipType), relationshipId);
				else
					source.CreateRelationship(GetRelativeUri(source.Uri, partUri), this.GetRelationshipType(partManager.RelationshipType), relationshipId);

				IPackagePart part = this.package.CreatePart(partUri, partManager.ContentType);
				if (context != null)
					this.partData[partUri] = context;

				using (Stream partStream = part.GetStream(FileMode.Create, FileAccess.Write))
					this.RunPartManager(partManager, part, partStream, () => partManager.Save(context));

				return Tuple.Create(partUri, relationshipId);
			});
		}

		/// <summary>
		/// A relationship type as the document's conformance class names it: a strict document names
		/// the officeDocument relationships under purl.oclc.org (the extended properties as
		/// extendedProperties); the package's own (core properties) stay.
		/// </summary>
		internal string GetRelationshipType(string relationshipType)
		{
			const string TransitionalRelationships = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
			if (this.Conformance != ST_ConformanceClass.Strict || relationshipType == null || relationshipType.StartsWith(TransitionalRelationships, StringComparison.Ordinal) == false)
				return relationshipType;

			string name = relationshipType.Substring(TransitionalRelationships.Length);
			return "http://purl.oclc.org/ooxml/officeDocument/relationships/" + (name == "extended-properties" ? "extendedProperties" : name);
		}

		/// <summary>A relationship from the part at hand to a target outside the package; the result is its id.</summary>
		internal string CreateExternalRelationship(Uri targetUri, string relationshipType)
		{
			string relationshipId = this.GetNewRelationshipId(this.ActivePart);
			this.ActivePart.CreateExternalRelationship(targetUri, relationshipType, relationshipId);
			return relationshipId;
		}

		/// <summary>A relationship to a target outside the package given as text (an absolute or a relative uri).</summary>
		internal string CreateExternalRelationship(string target, string relationshipType)
		{
			return this.CreateExternalRelationship(new Uri(target, UriKind.RelativeOrAbsolute), relationshipType);
		}

		internal IPackageRelationship GetRelationshipFromActivePart(string relationshipId)
		{
			return this.ActivePart.GetRelationship(relationshipId);
		}

		/// <summary>The relationship of the part at hand to the part written from (or read into) the object; null where there is none.</summary>
		internal IPackageRelationship GetRelationshipFromActivePart(object partContext)
		{
			foreach (IPackageRelationship relationship in this.ActivePart.GetRelationships())
			{
				if (relationship.TargetMode != RelationshipTargetMode.Internal)
					continue;

				object data;
				Uri partUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
				if (this.partData.TryGetValue(partUri, out data) && object.ReferenceEquals(data, partContext))
					return relationship;
			}
			return null;
		}

		/// <summary>
		/// What the part that the relationship of the part at hand leads to holds (it is read first
		/// where it has not been); for a target outside the package (a hyperlink's), its uri.
		/// </summary>
		internal object GetRelationshipDataFromActivePart(string relationshipId)
		{
			IPackageRelationship relationship = this.GetRelationshipFromActivePart(relationshipId);
			if (relationship != null && relationship.TargetMode == RelationshipTargetMode.External)
				return relationship.TargetUri;

			return relationship == null ? null : this.GetPartData(relationship);
		}

		/// <summary>
		/// What the target part of the relationship gave when it was read or written; a part not
		/// read yet is read by the manager of its content type, and one without a manager gives null.
		/// </summary>
		internal object GetPartData(IPackageRelationship relationship)
		{
			Uri partUri = System.IO.Packaging.PackUriHelper.ResolvePartUri(relationship.SourceUri, relationship.TargetUri);
			object data;
			if (this.partData.TryGetValue(partUri, out data) || this.partsLoading.Contains(partUri) || this.package.PartExists(partUri) == false)
				return data;

			IPackagePart part = this.package.GetPart(partUri);
			PartManagerBase partManager;
			if (this.partManagers.TryGetValue(part.ContentType, out partManager) == false)
				return null;

			this.partsLoading.Add(partUri);
			using (Stream partStream = part.GetStream(FileMode.Open, FileAccess.Read))
			{
				this.RunPartManager(partManager, part, partStream, () =>
				{
					WorkItem<object> load = partManager.Load();
					return load == null ? null : load.Then(l => data = l.GetResult());
				});
			}
			this.partsLoading.Remove(partUri);
			this.partData[partUri] = data;
			return data;
		}

		// Runs the manager on the part as the part at hand, with the work it gives; the manager's and
		// the document's state is put back afterwards, since a part may read or write others.
		private void RunPartManager(PartManagerBase partManager, IPackagePart part, Stream partStream, Func<WorkItem> work)
		{
			IPackagePart previousPart = this.ActivePart;
			OfficeDocumentManager previousDocumentManager = partManager.DocumentManager;
			Stream previousStream = partManager.PartStream;
			try
			{
				this.ActivePart = part;
				partManager.DocumentManager = this;
				partManager.PartStream = partStream;
				WorkItem workItem = work();
				if (workItem != null)
					workItem.Run();
			}
			finally
			{
				this.ActivePart = previousPart;
				partManager.DocumentManager = previousDocumentManager;
				partManager.PartStream = previousStream;
			}
		}

		// The base name where the package holds one such part, else the first free numbered name.
		private Uri GetNewPartUri(PartManagerBase partManager)
		{
			string baseName = partManager.BasePartName;
			if (partManager.IsSinglePart)
				return new Uri(baseName, UriKind.Relative);

			int dot = baseName.LastIndexOf('.');
			for (int number = 1; ; number++)
			{
				Uri partUri = new Uri(baseName.Substring(0, dot) + number.ToString(System.Globalization.CultureInfo.InvariantCulture) + baseName.Substring(dot), UriKind.Relative);
				if (this.package.PartExists(partUri) == false)
					return partUri;
			}
		}

		private string GetNewRelationshipId(IPackagePart source)
		{
			while (true)
			{
				string id = "rId" + (++this.relationshipNumber).ToString(System.Globalization.CultureInfo.InvariantCulture);
				if (source == null || source.GetRelationship(id) == null)
					return id;
			}
		}

		private static Uri GetRelativeUri(Uri sourcePartUri, Uri targetPartUri)
		{
			return System.IO.Packaging.PackUriHelper.GetRelativeUri(sourcePartUri, targetPartUri);
		}
	}
}
