/*
 * Holds two indexes, each -1 until set. Clone copies both values into a new pair.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class IndexPair
    {
        public int FirstIndex = -1;

        public int SecondIndex = -1;

        public IndexPair Clone()
        {
            return new IndexPair
            {
                FirstIndex = this.FirstIndex,
                SecondIndex = this.SecondIndex
            };
        }
    }
}
