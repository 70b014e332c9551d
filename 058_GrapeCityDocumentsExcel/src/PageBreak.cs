/*
 * Holds one page break's row or column Index, the FirstColumn to LastColumn span it covers, and
 * its manual and locked flags.
 */
namespace GrapeCity.Documents.Excel
{
    internal class PageBreak
    {
        /// <summary>
        /// Creates a clone.
        /// </summary>
        /// <returns>A clone.</returns>
        public PageBreak Clone()
        {
            return (PageBreak)this.MemberwiseClone();
        }

        public int Index;
        public int FirstColumn;
        public int LastColumn;
        public bool IsManual;
        public bool IsLocked;
    }
}
