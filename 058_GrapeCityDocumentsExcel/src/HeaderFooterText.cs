/*
 * Stores a worksheet's left, center and right header and footer text, with flags for a different
 * first page, different odd and even pages, scaling with the document and aligning with margins.
 */
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents header/footer settings of a worksheet.
    /// </summary>
    internal class HeaderFooterText
    {
        /// <summary>
        /// Creates a clone.
        /// </summary>
        /// <returns>The clone.</returns>
        public HeaderFooterText Clone()
        {
            // Every field is a bool or an immutable string, so the member-wise copy shares nothing
            // mutable.
            return (HeaderFooterText)this.MemberwiseClone();
        }

        public bool withDocument = true;
        
        public bool alignWithMargins = true;
      
        public bool isDifferentFirst;
        
        public bool isDifferentOddEven;
        
        public string leftHeader;
        
        public string centerHeader;
        
        public string rightHeader;
        
        public string leftFooter;
        
        public string centerFooter;
        
        public string rightFooter;
    }
}
