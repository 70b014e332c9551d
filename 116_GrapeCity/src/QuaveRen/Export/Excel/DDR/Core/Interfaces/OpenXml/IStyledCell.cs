/*
 * A cell whose style can be read and replaced through Style.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    internal interface IStyledCell
    {
        ICellStyle Style { get; set; }
    }
}
