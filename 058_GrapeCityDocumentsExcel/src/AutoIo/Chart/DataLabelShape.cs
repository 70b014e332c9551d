using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Holds the label's shape as a RefText, which may be null.
    /// </summary>
    internal class DataLabelShape
    {
        private RefText shape;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabelShape"/> class.
        /// </summary>
        public DataLabelShape()
        {
        }
    }
}
