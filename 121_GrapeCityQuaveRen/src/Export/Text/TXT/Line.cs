/*
 * Holds a span as a start index and a length, with no checks on either.
 */
namespace GrapeCity.QuaveRen.Export.Text.TXT {
    internal struct Line {
        public int StartIndex;
        public int Length;

        public Line(int startIndex, int length) {
            StartIndex = startIndex;
            Length = length;
        }
    }
}
