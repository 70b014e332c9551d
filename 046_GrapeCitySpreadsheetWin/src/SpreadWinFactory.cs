using System.Globalization;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The factory of the grid control's workbooks: it makes SpreadWorkbooks and SpreadWorksheets.
    /// </summary>
    internal sealed class SpreadWinFactory : SpreadsheetFactoryBridge
    {
        internal static readonly SpreadWinFactory Instance = new SpreadWinFactory();

        /// <summary>A new SpreadWorkbook with no worksheet, in a workbook set of its own.</summary>
        internal static SpreadWorkbook CreateWorkbook()
        {
            WorkbookSet workbookSet = new WorkbookSet(Instance, CultureInfo.CurrentCulture);
            return (SpreadWorkbook)workbookSet._workbooks.AddInternal(null, false);
        }

        protected override Workbook GetWorkbook(WorkbookSet workbookSet, bool legacyMode)
        {
            return new SpreadWorkbook(workbookSet, legacyMode);
        }

        protected internal override Worksheet GetWorksheet(string worksheetName, WorksheetType sheetType = WorksheetType.Worksheet, Workbook workbook = null)
        {
            return new SpreadWorksheet(worksheetName, sheetType, this);
        }
    }
}
