using System.ComponentModel;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Lays out cell border lines for drawing. The line layouts (DefaultLineLayout,
    /// DoubleLineLayout, SlantedLinelayout) read from it how thick the lines around a cell draw.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class BorderLayoutEngine
    {
        /// <summary>
        /// The drawing data of a border line; a line with no style (None or Unset) draws nothing.
        /// </summary>
        public static BorderLineData GetBorderLineData(ref BorderLine line)
        {
            return new BorderLineData(line._style);
        }

        public static BorderLineData GetBorderLineData(BorderLine line)
        {
            return GetBorderLineData(ref line);
        }
    }

    /// <summary>
    /// How a border line draws: DrawingThickness is its width in pixels at 100% (thin 1, medium 2,
    /// thick and double 3, as Styles.GetBorderLineWidth), 0 for no line.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct BorderLineData
    {
        public readonly float DrawingThickness;

        internal BorderLineData(BorderLineStyle style)
        {
            DrawingThickness = style == BorderLineStyle.Unset ? 0 : Styles.GetBorderLineWidth(style);
        }
    }
}
