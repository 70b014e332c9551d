/*
 * Function token whose argument count comes from the function's parameter descriptions instead of
 * being stored on the token.
 */
using System;
using GrapeCity.SharpCells.Implementation.Formulas.Parsing;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal class FixedArgumentsFunctionToken : FunctionToken
	{
		public FixedArgumentsFunctionToken( ExcelFunctionNumber excelFunctionNumber ) : base( FormulaTokenId.FuncV, excelFunctionNumber )
		{
		}

		public override int NumberOfArguments
		{
			get
			{
				// A function number with no ExcelFunction gives zero arguments; setting the count
				// throws NotSupportedException.
				ExcelFunction function = ExcelFunction.GetExcelFunction( ExcelFunctionNumber );
				if ( null != function )
					return function.ParameterDescriptions.Length;
				return 0;
			}
			set
			{
				throw new NotSupportedException();
			}
		}
	}
}
