using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a contiguous part of a document body, between a start and an end marker.
    /// </summary>
    public class Range : RangeBase
    {
        internal Range(Body body, Marker start, Marker end)
            : base(body, start, end)
        {
        }

        /// <summary>
        /// Deletes the content of this range from the document, together with the content objects
        /// whose markers bound it.
        /// </summary>
        public void Delete()
        {
            ClearRange(true);
        }
    }
}
