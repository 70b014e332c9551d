namespace Infragistics.Documents.Excel.Serialization.OPC
{
    /// <summary>Names, content types and relationship types of the parts of an .xlsx package.</summary>
    internal static class PackagePartNames
    {
        internal const string WorkbookPart = "xl/workbook.xml";
        internal const string SharedStringsPart = "xl/sharedStrings.xml";

        internal const string SpreadsheetMLNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        internal const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        internal const string OfficeDocumentRelationshipType = RelationshipsNamespace + "/officeDocument";
        internal const string WorksheetRelationshipType = RelationshipsNamespace + "/worksheet";
        internal const string SharedStringsRelationshipType = RelationshipsNamespace + "/sharedStrings";

        internal const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        internal const string WorksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
        internal const string SharedStringsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
    }
}
