namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The workbook of the grid control: its worksheets are the SpreadWorksheets of the
    /// control's sheets.
    /// </summary>
    public class SpreadWorkbook : Workbook
    {
        protected internal SpreadWorkbook(WorkbookSet workbookSet, bool legacyMode)
            : base(workbookSet, legacyMode)
        {
        }

        /// <summary>
        /// Set while the workbook is saved as the grid shows it (rows and columns in view order);
        /// the export then maps model to view indexes.
        /// </summary>
        internal bool isSaveAsView;

        /// <summary>
        /// Adds a defined name whose formula is in R1C1 notation, to the worksheet's names or, with
        /// no worksheet, to the workbook's; a name that cannot be added is left out.
        /// </summary>
        internal void AddCustomNameForImportExcel(string name, string refersToR1C1, string comment, Worksheet worksheet)
        {
            _names.Add(name, refersToR1C1, comment, 0, 0, worksheet, false);
        }
    }
}
