using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using ShapeInfo = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo; // Excel.ShapeInfo is another class of this name
    /// <summary>
    /// Wraps a ShapeInfo outline so that "no outline" can be told apart from an empty one.
    /// </summary>
    internal class ShapeOutlineHolder
    {
        private ShapeInfo outline;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ShapeInfo Outline
        {
            get { return outline; }
            set { outline = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeOutlineHolder"/> class.
        /// </summary>
        public ShapeOutlineHolder()
        {
        }
    }
}
