/*
 * Abstract base for reference tokens and, through LiteralToken2, for literals as well.
 */
namespace GrapeCity.Documents.Excel
{
    internal abstract class ReferenceToken : FormulaToken2
    {
        protected ReferenceToken(int startIndex, int endIndex) : base(startIndex, endIndex)
        {
        }
    }
}
