/*
 * Which form fields a signature locks: all, only those listed, or all but those listed.
 */
namespace GrapeCity.Documents.Pdf.AcroForms
{
    internal enum SignatureLockedFieldsType
    {
        All,
        SpecifiedOnly,
        AllButSpecified,
    }
}
