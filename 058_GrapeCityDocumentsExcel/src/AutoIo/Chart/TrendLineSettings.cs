using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Trend line settings: formula text, four text fields, four marker slots and extensions. Each
    /// starts as null and none is checked against the others.
    /// </summary>
    internal class TrendLineSettings
    {
        /// <summary>
        /// Kept as plain text; it is neither parsed nor checked here.
        /// </summary>
        private FormulaText formula;

        /// <summary>
        /// Name, Caption, Unit and Note share the ValueText type, so one instance can be assigned
        /// to more than one of them.
        /// </summary>
        private ValueText name;

        private ValueText caption;

        private ValueText unit;

        private ValueText note;

        /// <summary>
        /// The four marker slots are independent; setting one does not fill or clear the others.
        /// </summary>
        private MarkerHolder markerStart;

        private MarkerHolder markerEnd;

        private MarkerHolder markerMid;

        private MarkerHolder markerTail;

        private ExtensionList extensions;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public FormulaText Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ValueText Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ValueText Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ValueText Unit
        {
            get { return unit; }
            set { unit = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ValueText Note
        {
            get { return note; }
            set { note = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerHolder MarkerStart
        {
            get { return markerStart; }
            set { markerStart = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerHolder MarkerEnd
        {
            get { return markerEnd; }
            set { markerEnd = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerHolder MarkerMid
        {
            get { return markerMid; }
            set { markerMid = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public MarkerHolder MarkerTail
        {
            get { return markerTail; }
            set { markerTail = value; }
        }

        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionList Extensions
        {
            get { return extensions; }
            set { extensions = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrendLineSettings"/> class.
        /// </summary>
        public TrendLineSettings()
        {
        }
    }
}
