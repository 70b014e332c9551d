using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// A view on a text map: text positions are taken relative to Offset, and Shift is added to
    /// the stored segment offsets. A view over a map with no segments is not active.
    /// </summary>
    internal class TextMapView
    {
        internal TextMapView(TextMapBase map)
        {
            Map = map;
            IsActive = map.HasSegments() > 0;
        }

        internal TextMapBase Map { get; }

        internal int Offset { get; set; }

        internal int Shift { get; set; }

        internal bool IsActive { get; set; }

        /// <summary>
        /// The text from Offset on.
        /// </summary>
        internal ReadOnlyMemory<char> Span => Map.Text.AsMemory(Offset);

        /// <summary>
        /// Gives the segment that holds the view position, with its offsets shifted.
        /// </summary>
        internal (ContentObject, int, int) SegmentAt(int position)
        {
            var segment = Map.GetSegment(Map.ToSegmentIndex(position + Offset));
            return (segment.Item1, segment.Item2 + Shift, segment.Item3 + Shift);
        }
    }
}
