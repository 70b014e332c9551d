/*
 * Groups IndexValuePair segments with a double Start and End.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class SegmentGroup
    {
        public IndexValuePair[] Segments;

        public double Start;

        public double End;
    }
}
