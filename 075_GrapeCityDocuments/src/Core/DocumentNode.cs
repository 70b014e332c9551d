using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// A package part that the document model does not interpret, kept from load to save: its
    /// relationship id, content and relationship type, part class, bytes, child parts and
    /// relationships. The node without a part stands for the package itself.
    /// </summary>
    internal class DocumentNode
    {
        private OpenXmlPart _part;

        internal DocumentNode(string id, string contentType, string relationshipType, OpenXmlPart part)
        {
            Id = id;
            ContentType = contentType;
            RelationshipType = relationshipType;
            _part = part;
            PartType = part?.GetType();
        }

        internal string Id { get; }

        internal string ContentType { get; }

        internal string RelationshipType { get; }

        /// <summary>
        /// The class of the part, kept after the part itself is released.
        /// </summary>
        internal Type PartType { get; }

        /// <summary>
        /// The bytes of the part, or null for a part that is only referenced.
        /// </summary>
        internal byte[] Data { get; set; }

        internal DocumentNode Parent { get; set; }

        internal List<DocumentNode> Children { get; } = new List<DocumentNode>();

        internal List<ExternalRelationship2> ExternalRelationships { get; } = new List<ExternalRelationship2>();

        internal List<HyperlinkRelationship2> HyperlinkRelationships { get; } = new List<HyperlinkRelationship2>();

        /// <summary>
        /// The part written for this node during a save, so a node reached twice is written once.
        /// </summary>
        internal object WrittenPart { get; set; }

        internal bool HasNoPart() => PartType == null;

        internal bool IsRoot() => HasNoPart();

        internal bool IsPackageRoot() => HasNoPart();

        internal bool IsForPart(OpenXmlPart part) => part != null && ReferenceEquals(_part, part);

        /// <summary>
        /// Drops the loaded part once the node graph is built; the node keeps what it needs.
        /// </summary>
        internal void ReleasePart() => _part = null;

        /// <summary>
        /// Forgets the part written during the last save.
        /// </summary>
        internal void ResetPart() => WrittenPart = null;
    }

    /// <summary>
    /// An external relationship of a kept part.
    /// </summary>
    internal class ExternalRelationship2
    {
        internal ExternalRelationship2(string id, string relationshipType, Uri uri)
        {
            Id = id;
            RelationshipType = relationshipType;
            Uri = uri;
        }

        internal string Id { get; }

        internal string RelationshipType { get; }

        internal Uri Uri { get; }
    }

    /// <summary>
    /// A hyperlink relationship of a kept part.
    /// </summary>
    internal class HyperlinkRelationship2
    {
        internal HyperlinkRelationship2(string id, bool isExternal, Uri uri)
        {
            Id = id;
            IsExternal = isExternal;
            Uri = uri;
        }

        internal string Id { get; }

        internal bool IsExternal { get; }

        internal Uri Uri { get; }
    }
}
