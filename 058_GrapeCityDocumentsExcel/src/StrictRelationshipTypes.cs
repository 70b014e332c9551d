/*
 * Relationship type strings under the Strict OOXML namespace, built the same way as in
 * RelationshipTypes by appending a part name to a prefix. Here the prefix itself is public, six
 * parts are covered, and ChartEx also uses this one prefix.
 */
namespace GrapeCity.Documents.Excel
{
    internal static class StrictRelationshipTypes
    {
        public const string OfficeDocumentRelType = "http://purl.oclc.org/ooxml/officeDocument/relationships/";
        public const string PivotTable = OfficeDocumentRelType + "pivotTable";
        public const string Drawing = OfficeDocumentRelType + "drawing";
        public const string Comments = OfficeDocumentRelType + "comments";

        public const string Image = OfficeDocumentRelType + "image";
        public const string Chart = OfficeDocumentRelType + "chart";
        public const string ChartEx = OfficeDocumentRelType + "chartEx";
    }
}
