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

        /// <summary>
        /// Gets the innermost run that contains this range, or null.
        /// </summary>
        public Run ParentRun => OwnerBody.subcontent<Run>(Start, End);

        /// <summary>
        /// Gets the innermost cell that contains this range, or null.
        /// </summary>
        public Cell ParentCell => OwnerBody.subcontent<Cell>(Start, End);

        /// <summary>
        /// Gets the section in which this range starts, or null outside a main body.
        /// </summary>
        public Section ParentSection => Sections?.First;
    }
}
