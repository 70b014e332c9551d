using System.Drawing;
using System;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    /// <summary>
    /// Provides approximate comparisons of values.
    /// </summary>
    internal static class Round
    {
        /// <summary>
        /// Values within 0.999 of each other count as equal. So ApproxLess needs a gap of more than
        /// 0.999, and the OrEquals forms accept an overshoot up to 0.999.
        /// </summary>
        static readonly float threshold = 0.999f;

        internal static bool ApproxLess(float op1, float op2)
        {
            return op2 - op1 > threshold;
        }

        internal static bool ApproxLessOrEquals(float op1, float op2)
        {
            return op2 - op1 >= -threshold;
        }

        internal static bool ApproxEquals(float op1, float op2)
        {
            return Math.Abs(op2 - op1) <= threshold;
        }

        internal static bool ApproxGreater(float op1, float op2)
        {
            return op1 - op2 > threshold;
        }

        internal static bool ApproxGreaterOrEquals(float op1, float op2)
        {
            return op1 - op2 >= -threshold;
        }

        /// <summary>
        /// Returns true if the width and height of two specified SizeF objects are approximatly equal.
        /// </summary>
        internal static bool ApproxEquals(SizeF op1, SizeF op2)
        {
            return ApproxEquals(op1.Width, op2.Width) && ApproxEquals(op1.Height, op2.Height);
        }
    }
}
