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
    }

    public class DocumentTag : Document
    {
    }

    public class RoleRootTag : Document
    {
    }

    public class Report : Document
    {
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
