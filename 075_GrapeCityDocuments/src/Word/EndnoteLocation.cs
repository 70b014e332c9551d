/*
 * Codes where endnotes are placed. Zero, the default, is EndOfSection.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum EndnoteLocation
    {
        EndOfSection = 0,
        EndOfDocument = 1,
    }
#pragma warning restore 1591
}
