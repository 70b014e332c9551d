/*
 * Records, for each section region, the span of 1-based pages it was laid out on, widening the
 * span as further pages are reported and dropping everything on Clear.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
    /// <summary>
    /// Stores page range
    /// including starting and ending page number (inclusively), 1-based.
    /// </summary>
    internal struct Range
    {
        /// <summary>
        /// -1 at both ends matches no 1-based page.
        /// </summary>
        public static readonly Range Invalid = new Range(-1, -1);
        public readonly int Start, End;

        public Range(int start, int end)
        {
            Start = start;
            End = end;
        }
    }

    internal sealed class ReportSections
    {
        private readonly IDictionary<ISectionRegion, Range> _sections = new Dictionary<ISectionRegion, Range>();

        public void Clear()
        {
            _sections.Clear();
        }

        public void UpdatePageRange(ISectionRegion region, int pageNumber)
        {
            if (region == null)
            {
                throw new ArgumentNullException("region");
            }

            Range range;
            // The first report sets both ends, and later reports can only raise End. For example,
            // reporting pages 3, then 5, then 4 gives Start 3 and End 5.
            _sections[region] = _sections.TryGetValue(region, out range) ? new Range(range.Start, Math.Max(range.End, pageNumber)) : new Range(pageNumber, pageNumber);
        }

        public bool GetPageRange(ISectionRegion region, out Range range)
        {
            if (region == null) throw new ArgumentNullException("region");
            // Returns false, with range left at its default, when the region was never reported.
            return _sections.TryGetValue(region, out range);
        }
    }
}
