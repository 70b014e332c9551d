namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the margin settings of the worksheet.
    /// </summary>
    internal class PageMargins
    {
        /// <summary>
        /// Creates a clone.
        /// </summary>
        /// <returns>The clone.</returns>
        public PageMargins Clone()
        {
            // Values are in inches; GetPrintableArea multiplies them by 72. Every field is a
            // double, so a shallow copy yields an independent object.
            return (PageMargins)this.MemberwiseClone();
        }
        /// <summary>
        /// Gets/Sets the left margin.
        /// </summary>
        public double Left = 0.7;
        
        /// <summary>
        /// Gets/Sets the right margin.
        /// </summary>
        public double Right = 0.7;
        
        /// <summary>
        /// Gets/Sets the top margin.
        /// </summary>
        public double Top = 0.75;
        
        /// <summary>
        /// Gets/Sets the bottom margin.
        /// </summary>
        public double Bottom = 0.75;
        
        public double Header = 0.3;
        
        public double Footer = 0.3;
    }
}
