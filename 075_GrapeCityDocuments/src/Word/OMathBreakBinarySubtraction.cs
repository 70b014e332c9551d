/*
 * Codes break handling for subtraction. Zero, the default, is MinusMinus.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum OMathBreakBinarySubtraction
    {
        MinusMinus = 0,
        MinusPlus = 1,
        PlusMinus = 2,
    }
#pragma warning restore 1591
}
