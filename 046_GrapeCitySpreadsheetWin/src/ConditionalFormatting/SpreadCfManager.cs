namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// The grid sheet's conditional formats (the worksheet's CreateFormatConditions makes it); while suspendParser is set, the
    /// grid's rules store their values without parsing them (SetValueDirect).
    /// </summary>
    internal class SpreadCfManager : FormatConditions
    {
        internal bool suspendParser;

        internal SpreadCfManager(Worksheet worksheet) : base(worksheet)
        {
        }
    }
}
