/*
 * Lets a function say whether it is visual, filter cells, and edit a style passed by ref.
 */
using GrapeCity.Spreadsheet;

namespace GrapeCity.CalcEngine
{
    public interface IFunctionVisualizer
    {
        bool IsVisual { get; }
        bool IsShowCell(object cellValue);
        void ApplyFormat(object cellValue, ref StyleFormat styleFormat);
    }
}
