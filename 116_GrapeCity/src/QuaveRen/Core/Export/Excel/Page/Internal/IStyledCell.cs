/*
 * Declares a cell that carries only a settable ICellStyle.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IStyledCell
    {
        ICellStyle Style { get; set; }
    }
}
