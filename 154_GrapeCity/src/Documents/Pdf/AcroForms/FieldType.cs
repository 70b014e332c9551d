/*
 * PDF field type names for button, text, choice and signature fields.
 */
namespace GrapeCity.Documents.Pdf.AcroForms
{
    internal enum FieldType
    {
        Btn,
        Tx,
        Ch,
        Sig,
    }
}
