/*
 * Supplies a save pass with the sheets, rows, row counts and merged-cell regions to write. The
 * default filter passes the workbook's own collections through unchanged. WorkbookSaveOptions
 * holds an optional filter, and GetFilter falls back to the shared default instance when the
 * options are null or carry no filter.
 */
namespace Infragistics.Documents.Excel
{
    using System.Collections.Generic;

    internal abstract class WorkbookSaveFilter
    {
        #region Constructor

        protected WorkbookSaveFilter()
        {
        } 

        #endregion // Constructor

        #region Methods

        public abstract int GetAllocatedRowCount( Worksheet worksheet );

        public abstract int GetMaxRowCount( Worksheet worksheet );

        public abstract IEnumerable<WorksheetRow> GetRows( Worksheet worksheet, bool forceRowAllocation );

        public virtual IEnumerable<WorksheetMergedCellsRegion> GetMergedCells( Worksheet worksheet )
        {
            return worksheet.MergedCellsRegions;
        } 

        public abstract IList<Sheet> GetSheets(Workbook workbook);
	    
        #endregion // Methods
    }
    internal class DefaultWorkbookSaveFilter : WorkbookSaveFilter
    {
        private DefaultWorkbookSaveFilter()
        {
        }

        public override int GetAllocatedRowCount(Worksheet worksheet)
        {
            return worksheet.Rows.Count;
        }

        public override int GetMaxRowCount(Worksheet worksheet)
        {
            return worksheet.Rows.MaxCount;
        }

        /// <summary>
        /// When forceRowAllocation is true, rows come from GetAllItemsEnumerator instead of the
        /// Rows collection's own enumeration.
        /// </summary>
        public override IEnumerable<WorksheetRow> GetRows( Worksheet worksheet, bool forceRowAllocation )
        {
            if ( forceRowAllocation )
                return worksheet.Rows.GetAllItemsEnumerator();

            return worksheet.Rows;
        }

        public override IList<Sheet> GetSheets(Workbook workbook)
        {
            return workbook.Sheets;
        }

        /// <summary>
        /// The constructor is private, so this shared, stateless instance is the only
        /// DefaultWorkbookSaveFilter.
        /// </summary>
        internal static readonly WorkbookSaveFilter Instance = new DefaultWorkbookSaveFilter();
    }
}
