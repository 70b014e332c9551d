/*
 * Base for scanners that step through a formula's raw bytes, where each call to Next returns the
 * id of the following token; GetFormulaScanner picks the implementation by BIFF version.
 */
using System;
using System.Text;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff
{
    /// <summary>
    /// Summary description for FormulaScanner.
    /// </summary>
    internal abstract class FormulaScanner
    {
        public int CurrentPosition;
        public FormulaData Data;

        public FormulaScanner(FormulaData d)
        {
            Data = d;
            CurrentPosition = -1;
        }

        public static FormulaScanner GetFormulaScanner(FormulaData d)
        {
            // Only version 8 is handled; any other version throws ArgumentOutOfRangeException.
            if (d.BiffVersion == 8)
                return new Biff8.FormulaScanner(d);
            throw new ArgumentOutOfRangeException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.GetString("UnsupportedBiff"), "formula scanner"));
        }

        public abstract FormulaTokenId Next();
    }
}
