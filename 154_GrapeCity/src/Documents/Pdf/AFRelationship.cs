/*
 * String names for an associated file's relationship to the PDF; being const, the values are
 * compiled into callers.
 */
namespace GrapeCity.Documents.Pdf
{
    internal static class AFRelationship
    {
        public const string Source = "Source";
        public const string Data = "Data";
        public const string Alternative = "Alternative";
        public const string Supplement = "Supplement";
        public const string Unspecified = "Unspecified";
    }
}
