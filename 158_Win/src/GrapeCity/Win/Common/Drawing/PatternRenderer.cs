using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.Common.Drawing
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class PatternRenderer : GraphicsRenderer
    {
        /// <summary>
        /// Set only by the constructor, and may be null. A null element is not checked until
        /// FillRectangle reads Element.HatchStyle.
        /// </summary>
        private PatternElement _element;
        /// <summary>
        /// For internal use only.
        /// </summary>
        /// <param name="element">Pattern element.</param>
        public PatternRenderer(PatternElement element)
        {
            // The element is stored as given, with no null check here.
            _element = element;
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        protected PatternElement Element
        {
            get { return _element; }
        }

        /// <summary>
        /// For internal use only.
        /// </summary>
        /// <param name="graphics">Graphics instance of the control.</param>
        /// <param name="rectangle">Filled rectangle of the control.</param>
        /// <param name="backColor">Background color of the pattern.</param>
        /// <param name="foreColor">Foreground color of the pattern.</param>
        public void FillRectangle(Graphics graphics, Rectangle rectangle, Color backColor, Color foreColor)
        {
            // A missing Graphics is ignored quietly instead of raising an error.
            if (graphics == null)
                return;
            
            // An empty or negative rectangle is skipped before any brush is created.
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return;

            // HatchBrush takes the foreground colour first and the background colour second, which
            // is the reverse of this method's parameter order. Swapping them inverts the pattern.
            var brush = new HatchBrush(Element.HatchStyle, foreColor, backColor);
            // The inherited fill clips to the current clip bounds, and the brush is disposed once
            // that call returns.
            FillRectangle(graphics, brush, rectangle);
            brush.Dispose();
        }
    }
}
