/*
 * Token that carries a row and column pair; it pushes nothing when rendered and its name is empty.
 */
using System;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal sealed class ExpToken : Token
	{
		private ushort rowFirst;
		private ushort colFirst;

		public ExpToken( ushort row, ushort column ) : base( FormulaTokenId.Exp )
		{
			this.rowFirst = row;
			this.colFirst = column;
		}

		/// <summary>
		/// Plain accessors over the stored row and column; they accept any ushort value.
		/// </summary>
		public ushort row
		{
			get
			{
				return rowFirst;
			}
			set
			{
				rowFirst = value;
			}
		}

		public ushort column
		{
			get
			{
				return colFirst;
			}
			set
			{
				colFirst = value;
			}
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
		}

		public override string GetName( CultureInfo culture )
		{
			return String.Empty;
		}
	}
}
