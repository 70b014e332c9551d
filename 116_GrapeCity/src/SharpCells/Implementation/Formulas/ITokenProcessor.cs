/*
 * A formula token that updates its reference for a shift and converts to absolute against a base
 * cell.
 */
namespace GrapeCity.SharpCells.Implementation.Formulas
{
    internal interface ITokenProcessor
    {
        void Update(CellReference cellReference, ShiftDirection shift, bool grow);

        void ConvertToAbsolute(CellReference.Cell baseCell);
    }
}
