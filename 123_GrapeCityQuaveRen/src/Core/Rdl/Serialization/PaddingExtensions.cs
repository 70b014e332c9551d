/*
 * Extension methods that write integer paddings onto a Style as point strings. The one-value
 * overload passes the same value to all four sides through the four-value overload, so 2 becomes
 * "2pt" on every side.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class PaddingExtensions
    {
        public static void SetPaddings(this Style style, int left, int right, int top, int bottom)
        {
            style.PaddingLeft = $"{left}pt";
            style.PaddingRight = $"{right}pt";
            style.PaddingTop = $"{top}pt";
            style.PaddingBottom = $"{bottom}pt";
        }

        public static void SetPaddings(this Style style, int padding)
        {
            SetPaddings(style, padding, padding, padding, padding);
        }
    }
}
