/*
 * Maps operator text in a formula to one shared OperatorToken per operator. Each token carries its
 * text, its kind (prefix, postfix or binary), a precedence rank and a formula token id. A parser
 * calls GetOperator with the text and the kind it expects at that position, gets back one of the
 * static instances or null, and then calls CreateToken on it to build the formula token. The same
 * character can mean different operators by position, so '+' and '-' resolve to unary instances
 * for Prefix and to arithmetic ones for Binary.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.Formulas;
using GrapeCity.SharpCells.Implementation.Formulas.Parsing;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class OperatorToken
	{
		/// <summary>
		/// Private, so the static fields below are the only instances, and each operator exists
		/// exactly once.
		/// </summary>
		private OperatorToken(string text, OperatorType type, int precedence, FormulaTokenId formulaTokenId)
		{
			Text = text;
			Type = type;
			Precedence = precedence;
			FormulaTokenId = formulaTokenId;
		}

		/// <summary>
		/// Picks the token class by Type alone. Prefix and Postfix build the same class and Binary
		/// builds another, each given this operator's FormulaTokenId. Any other enum value raises
		/// an internal error with code 150.
		/// </summary>
		public FormulaToken CreateToken() =>
			Type switch
			{
				OperatorType.Prefix  => (FormulaToken)(new wh(FormulaTokenId)),
				OperatorType.Postfix => new wh(FormulaTokenId),
				OperatorType.Binary  => new va(FormulaTokenId),
				_ => throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 150, "Unknown Operator type " + Type.ToString()))
			};

		/// <summary>
		/// Returns null for text it does not recognise, for a known character asked for with the
		/// wrong kind (for example '*' as Prefix or '%' as Binary), and for any length other than
		/// one or two.
		/// </summary>
		public static OperatorToken GetOperator(string text, OperatorType type)
		{
			char c;

			switch (text.Length)
			{
				case 1:
					c = text[0];
					switch (type)
					{
						case OperatorType.Prefix:
							switch (c)
							{
								case '+': 
									return UPlus;
								case '-': 
									return UMinus;
								default: 
									return null;
							}
						case OperatorType.Postfix:
							if (c == '%')
								return Percent;
							return null;

						case OperatorType.Binary:
							switch (c)
							{
								case '+':
									return Plus;
								case '-':
									return Minus;
								case '*':
									return Mul;
								case '/':
									return Div;
								case '^':
									return Power;
								case '&':
									return Concat;
								case '=':
									return Eq;
								case '<':
									return Lt;
								case '>':
									return Gt;
								case ':':
									return Colon;
								case ',':
									return Comma;
								case ' ':
									return Space;
								// '(' is found only through the Binary lookup, and its entry has
								// the smallest rank, 0.
								case '(':
									return Paren;
							}
							return null;

						// Only single-character lookups throw for an unknown kind; two-character
						// lookups just return null for it.
						default:
							throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 150, "Unknown Operator type " + type.ToString()));
					}
				// Only '<=', '<>' and '>=' are recognised, and only as Binary. For example, '>='
				// with Prefix or '=>' with Binary gives null.
				case 2:
					c = text[0];
					if (c != '<')
					{
						if (c == '>' && type == OperatorType.Binary)
						{
							if (text[1] == '=')
								return Ge;
						}
					}
					else if (type == OperatorType.Binary)
					{
						switch (text[1])
						{
							case '=':
								return Le;
							case '>':
								return Ne;
						}
					}
					return null;
			}
			return null;
		}

		/// <summary>
		/// Ranks follow Excel's operator order, with smaller values for operators that bind
		/// tighter: reference operators, then sign, percent, power, multiply/divide, add/subtract,
		/// concatenation, and comparison last.
		/// </summary>
		public static OperatorToken                                              Paren   = new OperatorToken("(",   OperatorType.Prefix, 0, FormulaTokenId.Paren);

		/// Reference operators
		public static OperatorToken                                              Colon   = new OperatorToken(":",   OperatorType.Binary, 1, FormulaTokenId.Range);
		public static OperatorToken                                              Space   = new OperatorToken(" ",   OperatorType.Binary, 1, FormulaTokenId.Isect);
		public static OperatorToken                                              Comma   = new OperatorToken(",",   OperatorType.Binary, 1, FormulaTokenId.Union);

		/// Prefix operators
		public static OperatorToken                                              UPlus   = new OperatorToken("+",   OperatorType.Prefix, 2, FormulaTokenId.Uplus);
		public static OperatorToken                                              UMinus  = new OperatorToken("-",   OperatorType.Prefix, 2, FormulaTokenId.Uminus);

		/// Postfix operators
		public static OperatorToken                                              Percent = new OperatorToken("%",   OperatorType.Postfix, 3, FormulaTokenId.Percent);

		/// Arithmetic operators
		public static OperatorToken                                              Power   = new OperatorToken("^",   OperatorType.Binary, 4, FormulaTokenId.Power);
		public static OperatorToken                                              Mul     = new OperatorToken("*",   OperatorType.Binary, 5, FormulaTokenId.Mul);
		public static OperatorToken                                              Div     = new OperatorToken("/",   OperatorType.Binary, 5, FormulaTokenId.Div);
		public static OperatorToken                                              Plus    = new OperatorToken("+",   OperatorType.Binary, 6, FormulaTokenId.Add);
		public static OperatorToken                                              Minus   = new OperatorToken("-",   OperatorType.Binary, 6, FormulaTokenId.Sub);

		/// Concatenation operator
		public static OperatorToken                                              Concat  = new OperatorToken("&",   OperatorType.Binary, 7, FormulaTokenId.Concat);

		/// Comparison operators
		public static OperatorToken                                              Eq      = new OperatorToken("=",   OperatorType.Binary, 8, FormulaTokenId.EQ);
		public static OperatorToken                                              Lt      = new OperatorToken("<",   OperatorType.Binary, 8, FormulaTokenId.LT);
		public static OperatorToken                                              Gt      = new OperatorToken(">",   OperatorType.Binary, 8, FormulaTokenId.GT);
		public static OperatorToken                                              Le      = new OperatorToken("<=",  OperatorType.Binary, 8, FormulaTokenId.LE);
		public static OperatorToken                                              Ge      = new OperatorToken(">=",  OperatorType.Binary, 8, FormulaTokenId.GE);
		public static OperatorToken                                              Ne      = new OperatorToken("<>",  OperatorType.Binary, 8, FormulaTokenId.NE);

		/// <summary>
		/// Created per instance, but the instances are the shared statics, so whitespace added here
		/// by one caller stays visible to every later lookup of the same operator.
		/// </summary>
		public StringCollection                                                  PreWhitespaces = new StringCollection();
		public string                                                            Text;
		public OperatorType                                                      Type;
		/// <summary>
		/// Equal ranks occur within a group, such as 5 for both Mul and Div and 8 for all six
		/// comparisons.
		/// </summary>
		public int                                                               Precedence;
		public FormulaTokenId                                                    FormulaTokenId;
	}
}
