/*
 * Pairs an int index with a double value; RunLengthMap.GetItems returns arrays of them.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class IndexValuePair
    {

        public int Index;

        public double Value;

        public IndexValuePair()
        {
        }

        public IndexValuePair(int index, double value)
        {
            this.Index = index;
            this.Value = value;
        }
    }
}
