namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// A source of chart values that gives each value's number format (the linked source format).
    /// </summary>
    internal interface INumberFormats
    {
        NumberFormat GetNumberFormat(int index);
    }
}
