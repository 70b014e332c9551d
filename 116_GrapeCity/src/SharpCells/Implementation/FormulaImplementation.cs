using System.Collections;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation
{
    /// <summary>
    /// What a formula holds: its parsed tokens or its stored bytes (FormulaFactory chooses), and
    /// how its references follow inserted, deleted and moved cells and sheets.
    /// </summary>
    internal abstract class FormulaImplementation
    {
        public abstract bool IsParsed { get; }

        public abstract IList Tokens { get; }

        public abstract FormulaData Data { get; }

        public abstract bool IsEmpty { get; }

        public abstract bool Is3d { get; }

        public abstract string ToString(ReferenceStyle rs, CultureInfo culture);

        public abstract void Insert(CellReference inserted, ShiftDirection shift, bool grow);

        public abstract void Delete(CellReference deleted, ShiftDirection shift);

        public abstract void ShiftReferences(int count, ShiftDirection shift);

        public abstract void Insert3d(CellReference inserted, ShiftDirection shift, bool grow, ExternalSheet updated);

        public abstract void Delete3d(CellReference deleted, ShiftDirection shift, ExternalSheet updated);

        public abstract void ShiftReferences3d(int count, ShiftDirection shift, ExternalSheet updated);

        public abstract void ChangeSheet3d(ExternalSheet oldSheet, ExternalSheet newSheet);

        public abstract bool ContainsSheet3d(ExternalSheet externalSheet);

        public abstract void ConvertToAbsolute(CellReference.Cell baseCell);

        /// <summary>
        /// The area of count whole rows (Up, Down) or columns (Left, Right) from the first, which
        /// an update moves the references by.
        /// </summary>
        public static CellReference CreateShiftBlock(int count, ShiftDirection shift)
        {
            if (shift == ShiftDirection.Up || shift == ShiftDirection.Down)
            {
                return new CellReference(new CellReference.Cell(0, 0), new CellReference.Cell(CellReference.MaxColumnIndex, count - 1));
            }
            return new CellReference(new CellReference.Cell(0, 0), new CellReference.Cell(count - 1, CellReference.MaxRowIndex));
        }
    }
}
