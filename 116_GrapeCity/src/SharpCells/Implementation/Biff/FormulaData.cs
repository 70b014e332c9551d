/*
 * Holds a formula in its raw stored form: the bytes, the BIFF version they were read as, and the
 * token length that the record reports.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff
{
    /// <summary>
    /// Summary description for FormulaData.
    /// </summary>
    internal class FormulaData : ICloneable
    {
        public int BiffVersion;
        public int FormulaLength;
        public byte[] Data;

        public FormulaData(int biffVersion, int formulaLength, byte[] data)
        {
            BiffVersion = biffVersion;
            FormulaLength = formulaLength;
            Data = data;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public FormulaData Clone()
        {
			// Copies the byte array, so changing the clone's bytes leaves the original unchanged;
			// a null Data throws here.
			return new FormulaData(BiffVersion, FormulaLength, (byte[]) Data.Clone());
        }
    }
}
