/*
 * Base for function-call tokens. It holds the function number and reads or writes a return class
 * in bits 5–6 of the id. It renders a call by popping as many argument strings as
 * NumberOfArguments gives.
 */
using System;
using System.Text;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.Formulas.Parsing;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal abstract class FunctionToken : ClassifiedToken
	{
		private ExcelFunctionNumber excelFunctionNumber;

		public FunctionToken( FormulaTokenId id, ExcelFunctionNumber excelFunctionNumber ) : base( id )
		{
			this.excelFunctionNumber = excelFunctionNumber;
		}

		public ExcelFunctionNumber ExcelFunctionNumber
		{
			get
			{
				return excelFunctionNumber;
			}
		}

		public TokenClass ReturnClass
		{
			get
			{
				// Bits 5–6 are shifted down and one is subtracted: an id with bit 0x40 set gives
				// class value 1.
				return (TokenClass)( ( ( (byte)id & 0x60 ) >> 5 ) - 1 );
			}
			set
			{
				// The setter clears bits 5–6 and writes the class value plus one there, so class
				// value 2 gives bits 0x60; all other bits keep their values.
				int value1 = (byte)id & ~( 0x60 );
				int value2 = ( ( (int)value + 1 ) << 5 );
				value1 |= value2;
				id = (FormulaTokenId)(byte)value1;
			}
		}
        
		public abstract int NumberOfArguments
		{
			get;
			set;
		}

		public override void EvaluateString( EvaluationContext context, CultureInfo culture )
		{
			int numberOfArguments = NumberOfArguments;
			int totalStringLength = 0;
			int separatorLength = culture.TextInfo.ListSeparator.Length;
			StringBuilder[] builders = new StringBuilder[ numberOfArguments ];
			for ( int i = 0 ; i < numberOfArguments ; ++i )
			{
				// Arguments were pushed left to right, so they are stored from the end back: with
				// A1 then B1 on the stack, B1 lands in the last slot and the call reads F(A1,B1).
				builders[ numberOfArguments - i - 1 ] = (StringBuilder)context.Stack.Pop();
				totalStringLength += builders[ numberOfArguments - i - 1 ].Length + separatorLength;
			}
			string name = GetName( culture );
			StringBuilder builder = new StringBuilder( totalStringLength + name.Length + 2 );

			builder.Append( name );
			builder.Append( "(" );
			for ( int i = 0 ; i < numberOfArguments - 1 ; ++i )
			{
				builder.Append( builders[ i ].ToString() );
				builder.Append( culture.TextInfo.ListSeparator );
			}
			// With zero arguments, only the empty parentheses follow the name.
			if ( numberOfArguments > 0 )
				builder.Append( builders[ numberOfArguments - 1 ].ToString() );
			builder.Append( PostString );
			builder.Append( ")" );
			ProcessWhitespaces( context, builder );

			context.Stack.Push( builder );
		}

		public override string GetName( CultureInfo culture )
		{
			string name;
			// Enum member names cannot contain a dot, so this one name is spelled out; every other
			// name is the enum member name in upper case, which must be a defined member.
			if ( ExcelFunctionNumber == ExcelFunctionNumber.ErrorType )
				name = "ERROR.TYPE";
			else
				name = Enum.GetName( typeof( ExcelFunctionNumber ), ExcelFunctionNumber ).ToUpperInvariant();
			return name;
		}
	}
}
