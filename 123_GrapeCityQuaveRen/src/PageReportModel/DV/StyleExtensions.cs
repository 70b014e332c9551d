using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    /// Provides extensions for the <see cref="Style"/> class.
    /// </summary>
    internal static class StyleExtensions
    {
        /// <summary>
        /// Sets paddings on the style.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <param name="left">The left padding.</param>
        /// <param name="right">The right padding.</param>
        /// <param name="top">The top padding.</param>
        /// <param name="bottom">The bottom padding.</param>
        public static void SetPaddings(this Style style, int left, int right, int top, int bottom)
        {
            // Each value becomes a point-unit literal. For example, a left value of 4 gives "4pt".
            // Negative values are not rejected.
            style.PaddingLeft = (ExpressionInfo)$"{left}pt";
            style.PaddingRight = (ExpressionInfo)$"{right}pt";
            style.PaddingTop = (ExpressionInfo)$"{top}pt";
            style.PaddingBottom = (ExpressionInfo)$"{bottom}pt";
        }

        /// <summary>
        /// Sets paddings on the style.
        /// </summary>
        /// <param name="style">The style.</param>
        /// <param name="padding">The padding.</param>
        public static void SetPaddings(this Style style, int padding)
        {
            // Applies the same value to all four sides.
            style.SetPaddings(padding, padding, padding, padding);
        }
    }
}
