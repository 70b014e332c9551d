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

        /// <summary>The format text is parsed with, and its provider.</summary>
        void GetParseFormat(out System.IFormatProvider formatInfo, out string parseFormat);

        /// <summary>The grid's own formatter of the format (an ISpreadWinFormatter where it has one), or null.</summary>
        object GetFormatter();
    }
}
