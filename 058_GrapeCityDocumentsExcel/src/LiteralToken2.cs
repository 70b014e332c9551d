/*
 * Abstract base shared by the error, logical, number and text literal tokens.
 */
namespace GrapeCity.Documents.Excel
{
    internal abstract class LiteralToken2 : ReferenceToken
    {
        protected LiteralToken2(int startIndex, int endIndex) : base(startIndex, endIndex)
        {
        }
    }
}
