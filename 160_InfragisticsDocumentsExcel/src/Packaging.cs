namespace Infragistics.Documents.Core.Packaging
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Packaging;
	using System.Linq;

	/// <summary>Opens the package (an Open Packaging Conventions container) held in a stream.</summary>
	public interface IPackageFactory
	{
		IPackage Open(Stream stream, FileMode packageMode);
	}

	/// <summary>A package: its parts, found by their names, and the relationships of the package itself.</summary>
	public interface IPackage : IDisposable
	{
		IPackagePart CreatePart(Uri partUri, string contentType);

		IPackagePart GetPart(Uri partUri);

		bool PartExists(Uri partUri);

		IPackageRelationship CreateRelationship(Uri targetUri, string relationshipType, string id);

		IEnumerable<IPackageRelationship> GetRelationshipsByType(string relationshipType);
	}

	/// <summary>One part of a package: its data and its relationships to other parts.</summary>
	public interface IPackagePart
	{
		Uri Uri { get; }

		string ContentType { get; }

		Stream GetStream(FileMode mode, FileAccess access);

		IPackageRelationship CreateRelationship(Uri targetUri, string relationshipType, string id);

		/// <summary>A relationship to something outside the package (a file, a web address).</summary>
		IPackageRelationship CreateExternalRelationship(Uri targetUri, string relationshipType, string id);

		IEnumerable<IPackageRelationship> GetRelationshipsByType(string relationshipType);

		IPackageRelationship GetRelationship(string id);

		IEnumerable<IPackageRelationship> GetRelationships();
	}

	/// <summary>A relationship from the package or a part to a target part.</summary>
	public interface IPackageRelationship
	{
		string Id { get; }

		string RelationshipType { get; }

		Uri SourceUri { get; }

		Uri TargetUri { get; }

		/// <summary>Whether the target is a part of the package or outside it (such as a hyperlink's web address).</summary>
		RelationshipTargetMode TargetMode { get; }
	}

	/// <summary>Where a relationship's target is: in the package or outside it.</summary>
	public enum RelationshipTargetMode
	{
		Internal,
		External,
	}

	/// <summary>The default factory: packages of System.IO.Packaging.</summary>
	internal sealed class PackageFactory : IPackageFactory
	{
		public IPackage Open(Stream stream, FileMode packageMode)
		{
			// A stream that can't be read back is written in streaming mode.
			FileAccess access = packageMode == FileMode.Open
				? FileAccess.Read
				: (stream.CanRead && stream.CanSeek ? FileAccess.ReadWrite : FileAccess.Write);

			return new PackageWrapper(Package.Open(stream, packageMode, access));
		}

		private sealed class PackageWrapper : IPackage
		{
			private readonly Package _package;

			internal PackageWrapper(Package package)
			{
				_package = package;
			}

			public IPackagePart CreatePart(Uri partUri, string contentType)
			{
				return new PartWrapper(_package.CreatePart(partUri, contentType, CompressionOption.Normal));
			}

			public IPackagePart GetPart(Uri partUri)
			{
				return new PartWrapper(_package.GetPart(partUri));
			}

			public bool PartExists(Uri partUri)
			{
				return _package.PartExists(partUri);
			}

			public IPackageRelationship CreateRelationship(Uri targetUri, string relationshipType, string id)
			{
				return new RelationshipWrapper(_package.CreateRelationship(targetUri, TargetMode.Internal, relationshipType, id));
			}

			public IEnumerable<IPackageRelationship> GetRelationshipsByType(string relationshipType)
			{
				return _package.GetRelationshipsByType(relationshipType).Select(r => (IPackageRelationship)new RelationshipWrapper(r)).ToList();
			}

			public void Dispose()
			{
				_package.Close();
			}
		}

		private sealed class PartWrapper : IPackagePart
		{
			private readonly PackagePart _part;

			internal PartWrapper(PackagePart part)
			{
				_part = part;
			}

			public Uri Uri { get { return _part.Uri; } }

			public string ContentType { get { return _part.ContentType; } }

			public Stream GetStream(FileMode mode, FileAccess access)
			{
				return _part.GetStream(mode, access);
			}

			public IPackageRelationship CreateRelationship(Uri targetUri, string relationshipType, string id)
			{
				return new RelationshipWrapper(_part.CreateRelationship(targetUri, TargetMode.Internal, relationshipType, id));
			}

			public IPackageRelationship CreateExternalRelationship(Uri targetUri, string relationshipType, string id)
			{
				return new RelationshipWrapper(_part.CreateRelationship(targetUri, TargetMode.External, relationshipType, id));
			}

			public IEnumerable<IPackageRelationship> GetRelationshipsByType(string relationshipType)
			{
				return _part.GetRelationshipsByType(relationshipType).Select(r => (IPackageRelationship)new RelationshipWrapper(r)).ToList();
			}

			public IPackageRelationship GetRelationship(string id)
			{
				return _part.RelationshipExists(id) ? new RelationshipWrapper(_part.GetRelationship(id)) : null;
			}

			public IEnumerable<IPackageRelationship> GetRelationships()
			{
				return _part.GetRelationships().Select(r => (IPackageRelationship)new RelationshipWrapper(r)).ToList();
			}
		}

		private sealed class RelationshipWrapper : IPackageRelationship
		{
			private readonly PackageRelationship _relationship;

			internal RelationshipWrapper(PackageRelationship relationship)
			{
				_relationship = relationship;
			}

			public string Id { get { return _relationship.Id; } }

			public string RelationshipType { get { return _relationship.RelationshipType; } }

			public Uri SourceUri { get { return _relationship.SourceUri; } }

			public Uri TargetUri { get { return _relationship.TargetUri; } }

			public RelationshipTargetMode TargetMode
			{
				get { return _relationship.TargetMode == System.IO.Packaging.TargetMode.External ? RelationshipTargetMode.External : RelationshipTargetMode.Internal; }
			}
		}
	}

	/// <summary>
	/// A package handed out by a load cache: it reads through to the cached package, which the
	/// cache disposes when the load ends, unless disposePackage asks that disposing this does it.
	/// </summary>
	internal sealed class CachedLoadPackage : IPackage
	{
		private readonly IPackage _package;
		private readonly bool _disposePackage;

		internal CachedLoadPackage(IPackage package, bool disposePackage)
		{
			_package = package;
			_disposePackage = disposePackage;
		}

		internal IPackage Package { get { return _package; } }

		public IPackagePart CreatePart(Uri partUri, string contentType) { return _package.CreatePart(partUri, contentType); }

		public IPackagePart GetPart(Uri partUri) { return _package.GetPart(partUri); }

		public bool PartExists(Uri partUri) { return _package.PartExists(partUri); }

		public IPackageRelationship CreateRelationship(Uri targetUri, string relationshipType, string id) { return _package.CreateRelationship(targetUri, relationshipType, id); }

		public IEnumerable<IPackageRelationship> GetRelationshipsByType(string relationshipType) { return _package.GetRelationshipsByType(relationshipType); }

		public void Dispose()
		{
			if (_disposePackage)
				_package.Dispose();
		}
	}
}
