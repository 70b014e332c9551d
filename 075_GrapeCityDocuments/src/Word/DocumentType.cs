/*
 * Codes document kinds 0 to 3, and an unset value means a plain Document.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum DocumentType
    {
        Document = 0,
        Template = 1,
        MacroEnabledDocument = 2,
        MacroEnabledTemplate = 3,
    }
#pragma warning restore 1591
}
