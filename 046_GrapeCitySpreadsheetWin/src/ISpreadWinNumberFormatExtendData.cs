namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The grid's own data of a number format (a NumberFormat's cell type), made by the factory's
    /// CreateNumberFormatExtendData.
    /// </summary>
    internal interface ISpreadWinNumberFormatExtendData : ICellType
    {
        /// <summary>Takes in what the other data sets and this one does not; true when this one changed.</summary>
        bool Merge(ISpreadWinNumberFormatExtendData other);
    }
}
