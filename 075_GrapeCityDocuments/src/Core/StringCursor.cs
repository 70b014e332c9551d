/*
 * Two TextMapView variants that wrap a text and its segments in a ListRunSource. They differ only
 * in Offset, which is 0 for StringCursor and set by the caller for OffsetStringCursor; Shift
 * starts at 0 in both.
 */
using GrapeCity.Documents.Word;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    internal class StringCursor : GrapeCity.Documents.Core.TextMapView
    {
        public StringCursor(string text, List<(ContentObject, int, int)> segments)
            : base(new ListRunSource(text, segments))
        {
            Offset = 0;
            Shift = 0;
        }
    }

    internal class OffsetStringCursor : TextMapView
    {
        public OffsetStringCursor(string text, List<ValueTuple<ContentObject, int, int>> segments, int offset)
            : base(new ListRunSource(text, segments))
        {
            Offset = offset;
            Shift = 0;
        }
    }
}
