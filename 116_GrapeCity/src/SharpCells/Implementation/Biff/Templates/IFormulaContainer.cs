/*
 * A cloneable holder of a formula placed at a 16-bit row and column.
 */
using System;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
    internal interface IFormulaContainer : ICloneable
    {
        FormulaImplementation Formula { get; }
        ushort Row { get; }
        ushort Column { get; }
    }
}
