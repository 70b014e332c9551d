using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Wraps the text body as a ShapeDetails value, which is null until set.
    /// </summary>
    internal class ShapeTextBodyHolder
    {
        private ShapeDetails textBody;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ShapeDetails TextBody
        {
            get { return textBody; }
            set { textBody = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeTextBodyHolder"/> class.
        /// </summary>
        public ShapeTextBodyHolder()
        {
        }
    }
}
