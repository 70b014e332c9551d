/*
 * A token tied to an ExternalSheet; Update takes a cell reference, a shift direction, a grow flag
 * and the ExternalSheet being updated.
 */
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
    internal interface IToken3dProcessor
    {
        void Update(CellReference cellReference, ShiftDirection shift, bool grow, ExternalSheet updated);

        ExternalSheet ExternalSheet { get; set; }

    }
}
