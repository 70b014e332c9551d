namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents print flags of a worksheet.
    /// </summary>
    internal class PrintFlags
    {
        public bool isHidden;
        
        public bool isVisible = true;
        private bool gridlines;
        private bool headings;

        public bool isDraft;

        public bool isCentered;
        
        public bool Gridlines
        {
            get => this.gridlines;
            set => this.gridlines = value;
        }

        public bool Headings
        {
            get => this.headings;
            set => this.headings = value;
        }

        /// <summary>
        /// Gets/sets both <see cref="Gridlines"/> and <see cref="Headings"/>.
        /// </summary>
        public bool Both
        {
            get
            {
                // This is true only when both flags are set; setting it writes the same value to
                // both.
                return Gridlines && Headings;
            }
            set
            {
                Gridlines = value;
                Headings = value;
            }
        }

        /// <summary>
        /// Creates a clone.
        /// </summary>
        /// <returns>The clone.</returns>
        public PrintFlags Clone()
        {
            // A shallow copy is enough because every field is a bool.
            return (PrintFlags)this.MemberwiseClone();
        }
    }
}
