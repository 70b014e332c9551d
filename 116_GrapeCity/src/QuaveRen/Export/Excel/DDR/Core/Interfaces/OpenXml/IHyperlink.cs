/*
 * A hyperlink address tied to one cell; InsertColumn is told about a column insertion.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IHyperlink
    {
        string Address { get; }

        int Column { get; }

        int Row { get; }

        void InsertColumn(int columnNumber);
    }
}
