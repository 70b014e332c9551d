using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// The text format slot is typed as TextureFill and holds nothing else.
    /// </summary>
    internal class ShapeTextFormatHolder
    {
        private TextureFill textFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public TextureFill TextFormat
        {
            get { return textFormat; }
            set { textFormat = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeTextFormatHolder"/> class.
        /// </summary>
        public ShapeTextFormatHolder()
        {
        }
    }
}
