using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// A data label with plain text, shape, caption and format. The string Text and LabelCaption
    /// are separate slots and are not kept in sync.
    /// </summary>
    internal class DataLabel
    {
        /// <summary>
        /// Plain string, kept apart from the text held in LabelCaption and in LabelFormat.Content.
        /// </summary>
        private string text;

        private DataLabelShape labelShape;

        private CaptionText labelCaption;

        private DataLabelFormat labelFormat;

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DataLabelShape LabelShape
        {
            get { return labelShape; }
            set { labelShape = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public CaptionText LabelCaption
        {
            get { return labelCaption; }
            set { labelCaption = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public DataLabelFormat LabelFormat
        {
            get { return labelFormat; }
            set { labelFormat = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLabel"/> class.
        /// </summary>
        public DataLabel()
        {
        }
    }
}
