/*
 * Declares how a cell reference shifts when cells move, or becomes absolute against a base cell.
 */
using GrapeCity.SharpCells;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal 
{
    internal interface IReferenceShifter
    {
        void Update(CellAddress2 cellReference, GrapeCity.SharpCells.ShiftDirection shift, bool grow);
        void ConvertToAbsolute(CellAddress2.Cell baseCell);
    }
}
