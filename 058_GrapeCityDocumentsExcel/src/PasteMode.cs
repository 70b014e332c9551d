/*
 * Paste modes; Insert is 0, so default(PasteMode) is Insert.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum PasteMode
    {
        Insert = 0,
        Overwrite = 1,
        OverwriteWithFormat = 2
    }
}
