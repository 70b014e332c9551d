using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a result of find and replace operation.
    /// </summary>
    public class FindResult
    {
        /// <summary>
        /// -1 for either index means no position was supplied.
        /// </summary>
        internal FindResult(Range range, int startIndex = -1, int endIndex = -1, MatchDetails details = null)
        {
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
            this.Range = range;
            this.Details = details;
        }

        /// <summary>
        /// Copies the span's start, end and range, so the result mirrors the span exactly.
        /// </summary>
        internal FindResult(RangeSpan span, MatchDetails details = null)
        {
            this.StartIndex = span.Start;
            this.EndIndex = span.End;
            this.Range = span.Range;
            this.Details = details;
        }

        /// <summary>
        /// The start index of the matched text within the document.
        /// </summary>
        public int StartIndex { get; private set; }

        /// <summary>
        /// The end index of the matched text within the document.
        /// </summary>
        public int EndIndex { get; private set; }

        /// <summary>
        /// The Range representing the matched text.
        /// </summary>
        public Range Range { get; private set; }

        /// <summary>
        /// Find details.
        /// </summary>
        public MatchDetails Details { get; private set; }

        /// <summary>
        /// Drops Details, so a round trip through FromTuple keeps it only if it is passed back in.
        /// </summary>
        internal static (Range, int, int) ToTuple(FindResult result)
        {
            return (result.Range, result.StartIndex, result.EndIndex);
        }

        internal static FindResult FromTuple((Range, int, int) tuple, MatchDetails details = null)
        {
            return new FindResult(tuple.Item1, tuple.Item2, tuple.Item3, details);
        }
    }
}
