/*
 * Holds a border width for each of four sides, each starting at -0.001 until assigned; the sides
 * can be set one by one, all to one value, or from a BorderMargins, and ToString lists them top,
 * left, bottom, right.
 */
namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal class WPBorderWidth
    {
        #region Fields

        float top = -0.001f;
        float bottom = -0.001f;
        float left = -0.001f;
        float right = -0.001f;

        #endregion

        #region Methods

        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator, giving e.g. "Top: 0.5 Left:
            // 0.5 Bottom: 0.5 Right: 0.5" under any current culture.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Top: {0} Left: {1} Bottom: {2} Right: {3}", this.Top, this.Left, this.Bottom, this.Right);
        }

        /// <summary>
        /// Copies each side as is, overwriting the -0.001 defaults.
        /// </summary>
        internal void ConvertFromBorderMargins(Border.BorderMargins margins)
        {
            this.Top = margins.Top;
            this.Left = margins.Left;
            this.Bottom = margins.Bottom;
            this.Right = margins.Right;
        }

        internal void SetAll(float borderWidth)
        {
            this.Top = borderWidth;
            this.Left = borderWidth;
            this.Bottom = borderWidth;
            this.Right = borderWidth;
        }

        #endregion

        #region Properties

        internal float Top
        {
            get { return this.top; }
            set { top = value; }
        }

        internal float Left
        {
            get { return this.left; }
            set { left = value; }
        }

        internal float Bottom
        {
            get { return this.bottom; }
            set { bottom = value; }
        }

        internal float Right
        {
            get { return this.right; }
            set { right = value; }
        }

        #endregion
    }
}
