using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using GradientFill = GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill; // Excel.GradientFill is another class of this name
    /// <summary>
    /// Wraps the fill. Only a GradientFill fits here, so other fill kinds need a different holder.
    /// </summary>
    internal class ShapeFillHolder
    {
        private GradientFill fill;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public GradientFill Fill
        {
            get { return fill; }
            set { fill = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeFillHolder"/> class.
        /// </summary>
        public ShapeFillHolder()
        {
        }
    }
}
