using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    /// <summary>
    /// One data point: an integer value and the shape used to draw it. Both start as null.
    /// </summary>
    internal class DataPoint
    {
        private IntegerValue value;

        private TextRun2 pointShape;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public IntegerValue Value
        {
            // The this qualifier separates the field from the setter's implicit parameter, which
            // has the same name.
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public TextRun2 PointShape
        {
            get { return pointShape; }
            set { pointShape = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPoint"/> class.
        /// </summary>
        public DataPoint()
        {
        }
    }

    /// <summary>
    /// Holds either one DataPoint or a list of them, as SingleOrListContainer allows.
    /// </summary>
    internal class DataPointList : SingleOrListContainer<DataPoint>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointList"/> class.
        /// </summary>
        public DataPointList()
        {
        }
    }
}
