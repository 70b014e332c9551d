namespace GrapeCity.CalcEngine
{
    public enum WorkbookCompatibility
    {
        /// <summary>
        /// Latest is the same value as Version2 and Default is the same as Version1, so Default is
        /// not Latest.
        /// </summary>
        Version1 = 1,
        Version2 = 2,
        Latest = Version2,
        Default = Version1,
        // The spreadsheet engine's (154) names: a new workbook and an unattached external workbook take Excel's behaviour
        // (text functions count UTF-16 units as Excel does: Version1); a sheet with no workbook takes Spreadsheet, which no
        // caller shows a number for, so the next free one (read as a later version, as Version2 is).
        Excel = Version1,
        Excel2007 = Version1,
        Spreadsheet = 3,
    }
}
