/*
 * Carries a first row and column as ushort values, which the row and column properties read and
 * overwrite. The token cannot be rendered: both EvaluateString and GetName throw
 * NotSupportedException, so formula text cannot be rebuilt through these methods once this token
 * is reached.
 */
using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
    internal class TblToken : Token
    {
        private ushort rowFirst;
        private ushort colFirst;

        public TblToken(ushort row, ushort column)
            : base(FormulaTokenId.Tbl)
        {
            rowFirst = row;
            colFirst = column;
        }

        // Properties
        public ushort row
        {
            get { return rowFirst; }
            set { rowFirst = value; }
        }

        public ushort column
        {
            get { return colFirst; }
            set { colFirst = value; }
        }

        // Methods
        override public void EvaluateString(EvaluationContext context, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        override public string GetName(CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
