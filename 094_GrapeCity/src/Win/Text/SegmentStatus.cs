/*
 * Fill state of a segment, with Empty as the zero default, then Part and Full.
 */
using System;

namespace GrapeCity.Win.Text
{
    [Serializable]
    internal enum SegmentStatus
    {
        Empty,
        Part,
        Full,
    }
}
