/*
 * Records a span as a start offset and a length, both stored exactly as passed.
 */
namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    internal struct MapEntry
    {
        public int Start;
        public int Length;

        public MapEntry(int start, int length)
        {
            Start = start;
            Length = length;
        }
    }
}
