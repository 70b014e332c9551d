using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Tools
{
    /// <summary>
    /// Represents the scrollable tool that calculates mouse wheel delta into line number, font height into scroll value, proceed key shortcuts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ScrollableTools
    {
        /// <summary>
        /// Returns whether <paramref name="keys"/> meets key shortcuts for vertical scroll.
        /// </summary>
        /// <param name="keys"><see cref="Keys"/> value to be checked.</param>
        /// <returns><c>True</c> if <paramref name="keys"/> have any to change vertical scroll, otherwise <c>False</c>.</returns>
        public static bool IsVerticalScrollableByKeys(Keys keys) => keys.Equals(Keys.None);

        /// <summary>
        /// Returns whether <paramref name="keys"/> meets key shortcuts for horizontal scroll.
        /// </summary>
        /// <param name="keys"><see cref="Keys"/> value to be checked.</param>
        /// <returns><c>True</c> if <paramref name="keys"/> have any to change horizontal scroll, otherwise <c>False</c>.</returns>
        public static bool IsHorizontalScrollableByKeys(Keys keys) => keys.Equals(Keys.Shift);

        /// <summary>
        /// Calculates new <see cref="Point"/> value as sum of the value of source <see cref="Point"/> and the calculated delta.
        /// </summary>
        /// <param name="sourcePoint">Source point of scroll to calculate new point value.</param>
        /// <param name="delta">Scroll event arguments using to calculate new point value.</param>
        /// <param name="vertical">Provides vertical orientation.</param>
        /// <param name="font">Font to calculate skroll value.</param>
        /// <returns>Calculated point including amount of scroll ticks times scroll lines and font height.</returns>
        public static Point CalculateScrollPoint(Point sourcePoint, int delta, Font font, bool vertical = false)
        {
            // A null font leaves the point unchanged instead of throwing.
            if (font == null)
                return sourcePoint;
            // Only one axis moves. The other coordinate is copied from sourcePoint.
            if (vertical)
            {
                var val = CalculateScrollCoordinate(sourcePoint.Y, delta, font);
                return new Point(sourcePoint.X, val);
            }
            return new Point(CalculateScrollCoordinate(sourcePoint.X, delta, font), sourcePoint.Y);
        }

        /// <summary>
        /// Calculates new <see cref="Image"/> location coordinate value as sum of the coordinate value of source <see cref="Point"/> and the calculated delta.
        /// </summary>
        /// <param name="sourceCoordinate">Source coordinate of scroll to calculate new coordinate value.</param>
        /// <param name="delta">Scroll event arguments used to calculate new point value.</param>
        /// <param name="font">Font to calculate skroll value.</param>
        public static int CalculateScrollCoordinate(int sourceCoordinate, int delta, Font font)
        {
            if (font == null)
                return sourceCoordinate;

            // Integer division means a delta below 120 in size gives zero lines. For example, a
            // delta of 60 from a fine-grained wheel gives no movement. With 3 scroll lines, a
            // delta of 240 gives 6 lines and -120 gives -3.
            var lineStep = CalculateNumberLineToMove(delta);
            // When there is no whole tick, the coordinate is returned as is.
            if (lineStep == 0)
                return sourceCoordinate;

            // The result is not clamped and can go negative. For example, 6 lines with a font
            // height of 15 adds 90 to the coordinate.
            return sourceCoordinate + lineStep * font.Height;
        }

        /// <summary>
        /// Calculates number of lines by value of mouse wheel ticks.
        /// </summary>
        /// <param name="delta">Value of mouse wheel.</param>
        /// <returns><see cref="MouseWheelScrollLines">System.Windows.Forms.SystemInformation.MouseWheelScrollLines</see> multiplied by number of mouse wheel ticks.</returns>
        public static int CalculateNumberLineToMove(int delta) => delta/120* SystemInformation.MouseWheelScrollLines;
    }
}
