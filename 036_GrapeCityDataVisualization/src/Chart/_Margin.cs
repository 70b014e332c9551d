namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Represents a margin that consists of four border widths, in logical pixels.
    /// </summary>
    public class _Margin : IMargin
    {
        /// <summary>
        /// Gets or sets the width of the left margin.
        /// </summary>
        public double left { get; set; }
  
        /// <summary>
        /// Gets or sets the width of the upper margin.
        /// </summary>
        public double top { get; set; }

        /// <summary>
        /// Gets or sets the width of the right margin.
        /// </summary>
        public double right { get; set; }

        /// <summary>
        /// Gets or sets the width of the lower margin.
        /// </summary>
        public double bottom { get; set; }

        /// <summary>
        /// Initializes a new instance of the Margin class with the specified widths for all borders of the rectangle.
        /// </summary>
        /// <param name="left">The width of the left margin.</param>
        /// <param name="top">The width of the upper margin.</param>
        /// <param name="right">The width of the right margin.</param>
        /// <param name="bottom">The width of the lower margin.</param>
        public _Margin(double left, double top, double right, double bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }
    }
}
