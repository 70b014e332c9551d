/*
 * Codes font embedding as None 0, Subset 1 or All 2, with zero as the default.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FontEmbedMode
    {
        None = 0,
        Subset = 1,
        All = 2
    }
#pragma warning restore 1591
}
