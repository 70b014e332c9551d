/*
 * Serves a text and its list of content segments to the TextMapBase machinery, covering the whole
 * list from index 0 to the last index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class ListRunSource : GrapeCity.Documents.Core.TextMapBase
    {
        private readonly List<(ContentObject, int, int)> segments;

        public ListRunSource(string text, List<(ContentObject, int, int)> segments)
            : base(text)
        {
            this.segments = segments;
            StartIndex = 0;
            // EndIndex holds the last index, not a count; the count passed to
            // BinarySearch is derived from it.
            EndIndex = (this.segments.Count - 1);
        }

        public override int ToSegmentIndex(int position)
        {
            // The search covers only StartIndex through EndIndex. With no segments the count is 0,
            // so the result is 0.
            int index = segments.BinarySearch(StartIndex, EndIndex - StartIndex + 1, (null, 0, position), endComparer);
            if (index < 0)
            {
                return ~index;
            }

            return index;
        }

        public override (GrapeCity.Documents.Word.ContentObject, int, int) GetSegment(int index)
        {
            return segments[index];
        }

        public override int HasSegments()
        {
            // Returns the number of segments, not a yes-or-no value.
            return segments.Count();
        }
    }
}
