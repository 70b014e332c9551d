/*
 * Declares an IExcelRange with vertical, horizontal and combined overflow flags, and a method that
 * attaches a hyperlink address to a shape.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface ICellOverflowInfo
    {
        IExcelRange Range { get; }
        bool HasOverflowVertical { get; }
        bool HasOverflowHorizontal { get; }
        bool HasOverflow { get; }

        void AddShapeHyperlink(string address, object shape);
    }
}
