/*
 * Codes where breaks fall at binary operators. Zero is Before.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum OMathBreakBinaryOperator
    {
        Before = 0,
        After = 1,
        Repeat = 2,
    }
#pragma warning restore 1591
}
