// Stand-in for the report server's document types (QuaveRen.Server.Documents), the JSON documents
// that it keeps in the TeslaDb store: only the members the REST API uses.
using System;
using TeslaDb.Common;

namespace QuaveRen.Server.Documents
{
    public abstract class Document
    {
        public string Name { get; set; }
    }

    public class Tag : Document
    {
        public string Description { get; set; }
        public bool IsSystem { get; set; }
        public bool IsFavorites { get; set; }
        /// <summary>The tags under this one; the tag tree is kept only here.</summary>
        public DocumentId[] ChildTags { get; set; }
    }

    /// <summary>The tags that the users of one role (-1: all roles) gave one document.</summary>
    public class DocumentTag : Document
    {
        public DocumentId DocumentId { get; set; }
        public int UserRoleId { get; set; }
        public DocumentId[] Tags { get; set; }
        public DocumentId[] DocumentTags { get; set; }
    }

    /// <summary>The tag under which the users of a role see the tag tree.</summary>
    public class RoleRootTag : Document
    {
        public string Role { get; set; }
        public DocumentId RootTagId { get; set; }
    }

    public class Report : Document
    {
        public ReportType Type { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsCpl { get; set; }
        public string ModelId { get; set; }
        public DocumentId[] SubreportIds { get; set; }
        public DocumentId[] DataSourceIds { get; set; }
        public DocumentId[] DataSetIds { get; set; }
    }

    public enum ReportType
    {
        Invoice
    }

    public class ReportStyle : Document
    {
    }

    public class Theme : Document
    {
    }

    public class User : Document
    {
    }

    public class UiSetting : Document
    {
    }
}
