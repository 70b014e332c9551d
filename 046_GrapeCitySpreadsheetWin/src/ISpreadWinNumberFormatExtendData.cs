namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's own data of a number format (a NumberFormat's cell type), made by the factory's
    /// CreateNumberFormatExtendData.
    /// </summary>
    internal interface ISpreadWinNumberFormatExtendData
    {
    }
}
