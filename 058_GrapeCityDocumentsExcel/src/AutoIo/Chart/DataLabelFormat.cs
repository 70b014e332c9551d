using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Holds only the label's text content, kept behind its own wrapper so it can be absent.
    /// </summary>
    internal class DataLabelFormat
    {
        private DataLabelText content;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DataLabelText Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabelFormat"/> class.
        /// </summary>
        public DataLabelFormat()
        {
        }
    }
}
