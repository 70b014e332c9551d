namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The base of the grid's style info (FarPoint.Win.Spread.StyleInfo) as the workbook side
    /// handles it: the ribbon sets Locked through it; an imported style keeps the style data it
    /// was made from.
    /// </summary>
    public abstract class BaseStyleInfo
    {
        /// <summary>
        /// The style data the info was converted from while importing (importing set).
        /// </summary>
        internal StyleData importingData;

        internal bool importing;

        public abstract bool Locked { get; set; }

        /// <summary>Whether a formatter (number format) is set.</summary>
        internal abstract bool IsFormatterSet();

        /// <summary>Whether a cell type is set.</summary>
        internal abstract bool IsCellTypeSet();

        /// <summary>Sets the cell type the formatter calls for.</summary>
        internal abstract void SetCellTypeUsingFormatter();
    }
}
