/*
 * Codes single and multi-stroke line styles 0 to 4. The default value is Single.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum CompoundLineType
    {
        Single = 0,
        Double = 1,
        ThickThin = 2,
        ThinThick = 3,
        Triple = 4,
    }
#pragma warning restore 1591
}
