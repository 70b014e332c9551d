/*
 * Declares an empty internal class with no fields or methods.
 */
namespace GrapeCity.Documents.Excel
{
    internal class RichTextDefaults
    {
    }
}
