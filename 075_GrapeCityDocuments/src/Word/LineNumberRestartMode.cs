/*
 * Codes line numbering restarts. Zero is RestartPage, not Continuous.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum LineNumberRestartMode
    {
        RestartPage = 0,
        RestartSection = 1,
        Continuous = 2,
    }
#pragma warning restore 1591
}
