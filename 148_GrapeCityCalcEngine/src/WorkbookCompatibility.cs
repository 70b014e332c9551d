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
        // The start value of a new workbook (Excel2007), of a sheet with no workbook (Spreadsheet) and of an
        // external workbook not loaded (Excel): the default, setVersion 1 in the file.
        Excel2007 = Default,
        Excel = Default,
        Spreadsheet = Default,
    }
}
