using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Five independent format slots of the same type. Nothing stops one RefText instance from
    /// being assigned to several of them, so a change made through one slot shows up in the others.
    /// </summary>
    internal class SeriesFormatSet
    {
        private RefText fillFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText FillFormat
        {
            get { return fillFormat; }
            set { fillFormat = value; }
        }

        private RefText lineFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText LineFormat
        {
            get { return lineFormat; }
            set { lineFormat = value; }
        }

        private RefText shadowFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText ShadowFormat
        {
            get { return shadowFormat; }
            set { shadowFormat = value; }
        }

        private RefText glowFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText GlowFormat
        {
            get { return glowFormat; }
            set { glowFormat = value; }
        }

        /// <summary>
        /// Stored alongside the explicit formats above; this class does not decide which one takes
        /// precedence.
        /// </summary>
        private RefText themeFormat;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public RefText ThemeFormat
        {
            get { return themeFormat; }
            set { themeFormat = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesFormatSet"/> class.
        /// </summary>
        public SeriesFormatSet()
        {
        }
    }
}
