using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Control pasting utility.
    /// </summary>
    internal static class Paster
    {
        /// <summary>
        /// Calculate the offset for the pasted controls.
        /// </summary>
        /// <param name="newControls">Collection of control bounds that should be pasted.</param>
        /// <param name="primaryIndex">Control that makes an actual selection (if several selected).
        /// </param>
        /// <param name="containerSize">size of a parent container.</param>
        /// <param name="siblings">collection of the top-level target siblings.</param>
        /// <param name="shiftStep">Shift in case if a top control is intersect with its sibling.</param>
        /// <param name="epsilon">The accuracy.</param>
        public static SizeF Paste(IEnumerable<RectangleF> newControls, int primaryIndex,
            SizeF containerSize, IEnumerable<RectangleF> siblings, SizeF shiftStep, float epsilon)
        {
            // Aggregate without a seed throws InvalidOperationException when newControls is empty,
            // so at least one bound is required. The result is the bounding box of all pasted
            // controls.
            RectangleF newGroup = newControls.Aggregate(RectangleF.Union);
            RectangleF parentRect = new RectangleF(PointF.Empty, containerSize);
            // This offset centres the group in the container. For example, a 100x100 container and
            // a 20x20 group at (10,10) give 0 - 10 + 80/2 = 30, so the group moves to (40,40).
            SizeF groupOffset = new SizeF(
                parentRect.Left - newGroup.Left + (parentRect.Width - newGroup.Width) / 2,
                parentRect.Top - newGroup.Top + (parentRect.Height - newGroup.Height) / 2);
            // primaryIndex must be a valid index into newControls, or ElementAt throws.
            RectangleF primarySelection = newControls.ElementAt(primaryIndex);
            bool continueRepeat = true;
            while (continueRepeat)
            {
                // The seed is (0,0), so outsize holds only negative overflow: the most negative
                // shifted X and Y, or zero. Subtracting it moves the group right and down until no
                // control starts left of or above the container. Overflow past the right or bottom
                // edge is not corrected.
                SizeF outsize = newControls.Aggregate(new SizeF(), (acc, rect) =>
                    new SizeF(
                        Math.Min(acc.Width, rect.X + groupOffset.Width),
                        Math.Min(acc.Height, rect.Y + groupOffset.Height)));
                groupOffset -= outsize;
                // Compares magnitudes only, so an overflow of -5 matches a step of 5.
                if (FloatsAbsEqual(outsize.Width, shiftStep.Width, epsilon)
                    && FloatsAbsEqual(outsize.Height, shiftStep.Height, epsilon))
                {
                    break;
                }

                var primarySelectionLocation = primarySelection.Location + groupOffset;
                // The loop repeats while some sibling has the same top-left corner as the primary
                // control, within epsilon. Each repeat moves the group by one shiftStep.
                continueRepeat = siblings.Any(s => FloatsEqual(
                    s.Location.X, primarySelectionLocation.X, epsilon)
                    && FloatsEqual(s.Location.Y, primarySelectionLocation.Y, epsilon));
                if (continueRepeat)
                {
                    groupOffset = new SizeF(
                        groupOffset.Width + shiftStep.Width, groupOffset.Height + shiftStep.Height);
                }
            }

            return groupOffset;
        }

        private static bool FloatsEqual(float f1, float f2, float epsilon)
        {
            return Math.Abs(f1 - f2) <= epsilon;
        }

        /// <summary>
        /// Signs are ignored: -3 and 3 count as equal.
        /// </summary>
        private static bool FloatsAbsEqual(float f1, float f2, float epsilon)
        {
            return Math.Abs(Math.Abs(f1) - Math.Abs(f2)) <= epsilon;
        }
    }
}
