/*
 * Holds four float border widths, one per side, each starting at -0.001 until assigned.
 * ConvertFromBorderMargins copies all four sides from a Border.BorderMargins value, SetAll writes
 * one width to every side, and ToString renders them for display.
 */
using GrapeCity.QuaveRen.Win.EvviRio;
using System.Globalization;

namespace GrapeCity.QuaveRen.Win.Internal
{
    internal class BorderWidths
    {
        public override string ToString()
        {
            // Uses the invariant culture, so decimals always print with a period; after
            // SetAll(1.5f) the result is Top: 1.5 Left: 1.5 Bottom: 1.5 Right: 1.5.
            return string.Format(CultureInfo.InvariantCulture, "Top: {0} Left: {1} Bottom: {2} Right: {3}", this.Top, this.Left, this.Bottom, this.Right);
        }

        internal void ConvertFromBorderMargins(Border.BorderMargins margins)
        {
            Top = margins.Top;
            Left = margins.Left;
            Bottom = margins.Bottom;
            Right = margins.Right;
        }

        internal void SetAll(float borderWidth)
        {
            Top = borderWidth;
            Left = borderWidth;
            Bottom = borderWidth;
            Right = borderWidth;
        }

        /// <summary>
        /// Each side starts just below zero, so an unset side compares less than 0 while a side
        /// explicitly set to 0 does not.
        /// </summary>
        float top = -0.001f;
        float bottom = -0.001f;
        float left = -0.001f;
        float right = -0.001f;

        /// <summary>
        /// Top border width
        /// </summary>
        internal float Top
        {
            get { return top; }
            set { top = value; }
        }

        /// <summary>
        /// Left border width
        /// </summary>
        internal float Left
        {
            get { return left; }
            set { left = value; }
        }

        /// <summary>
        /// Bottom border width
        /// </summary>
        internal float Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        /// <summary>
        /// Right border width
        /// </summary>
        internal float Right
        {
            get { return right; }
            set { right = value; }
        }
    }
}
