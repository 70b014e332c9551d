using System;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// The text of a range together with its segments: each segment is a content object and the
    /// first and last text index (inclusive) that it contributes. StartIndex..EndIndex is the
    /// window of segments in use.
    /// </summary>
    internal abstract class TextMapBase
    {
        /// <summary>
        /// Orders segments by their last text index, so a binary search for a text index finds the
        /// segment that holds it.
        /// </summary>
        internal static readonly IComparer<(ContentObject, int, int)> endComparer =
            Comparer<(ContentObject, int, int)>.Create((x, y) => x.Item3.CompareTo(y.Item3));

        protected TextMapBase(string text)
        {
            Text = text;
            StartIndex = -1;
            EndIndex = -1;
        }

        internal string Text { get; }

        internal int StartIndex { get; set; }

        internal int EndIndex { get; set; }

        internal (ContentObject, int, int) StartSegment => GetSegment(StartIndex);

        internal (ContentObject, int, int) EndSegment => GetSegment(EndIndex);

        /// <summary>
        /// Gives the index of the segment that holds the text index.
        /// </summary>
        public abstract int ToSegmentIndex(int position);

        public abstract (ContentObject, int, int) GetSegment(int index);

        /// <summary>
        /// Gives the number of segments.
        /// </summary>
        public abstract int HasSegments();
    }
}
