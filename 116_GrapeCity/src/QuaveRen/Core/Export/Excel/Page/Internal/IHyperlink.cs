namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Abstraction for OpenXML hyperlink
    /// </summary>
    internal interface IHyperlink
    {
        /// <summary>
        /// Link target at a cell; InsertColumn moves it when a column is added.
        /// </summary>
        string Address { get; }
        int Column { get; }
        int Row { get; }

        void InsertColumn(int columnNumber);
    }
}
