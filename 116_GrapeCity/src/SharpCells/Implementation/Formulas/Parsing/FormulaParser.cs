/*
 * Describes formula operators and function parameters for the parsing code. Operator keeps a fixed
 * set of shared static instances, each pairing operator text with a position (prefix, postfix or
 * binary), a precedence number and a token id. GetOperator maps text plus an expected position to
 * one of those instances, and CreateToken turns an instance into a new unary or binary token
 * carrying its id. ParameterDescription is a plain record of a parameter's name, whether it is
 * required, its token class and whether it is an ellipsis.
 */
using System.Linq;
using System;
using System.Globalization;
using System.Collections.Specialized;
using GrapeCity.SharpCells.Implementation.Formulas;
namespace GrapeCity.SharpCells.Implementation.Formulas.Parsing
{
	internal class Operator
	{
		public string Text;
		public OperatorType Type;
		/// <summary>
		/// Values run from 0 for the parenthesis, 1 for the reference operators, 2 for sign, 3 for
		/// percent, 4 for power, 5 for multiply and divide, 6 for add and subtract and 7 for
		/// concatenation, up to 8 for comparisons.
		/// </summary>
		public int Precedence;
		public FormulaTokenId FormulaTokenId;
		/// <summary>
		/// Whitespace strings attached to this operator; the collection starts empty.
		/// </summary>
		public StringCollection PreWhitespaces = new StringCollection();

		/// <summary>
		/// The same text can appear twice, as "+" and "-" do, and is then told apart only by Type,
		/// precedence and token id.
		/// </summary>
		public static Operator Paren = new Operator("(", OperatorType.Prefix, 0, FormulaTokenId.Paren);
		public static Operator Colon = new Operator(":", OperatorType.Binary, 1, FormulaTokenId.Range);
		public static Operator Space = new Operator(" ", OperatorType.Binary, 1, FormulaTokenId.Isect);
		public static Operator Comma = new Operator(",", OperatorType.Binary, 1, FormulaTokenId.Union);
		public static Operator UPlus = new Operator("+", OperatorType.Prefix, 2, FormulaTokenId.Uplus);
		public static Operator UMinus = new Operator("-", OperatorType.Prefix, 2, FormulaTokenId.Uminus);
		public static Operator Percent = new Operator("%", OperatorType.Postfix, 3, FormulaTokenId.Percent);
		public static Operator Power = new Operator("^", OperatorType.Binary, 4, FormulaTokenId.Power);
		public static Operator Mul = new Operator("*", OperatorType.Binary, 5, FormulaTokenId.Mul);
		public static Operator Div = new Operator("/", OperatorType.Binary, 5, FormulaTokenId.Div);
		public static Operator Plus = new Operator("+", OperatorType.Binary, 6, FormulaTokenId.Add);
		public static Operator Minus = new Operator("-", OperatorType.Binary, 6, FormulaTokenId.Sub);
		public static Operator Concat = new Operator("&", OperatorType.Binary, 7, FormulaTokenId.Concat);
		public static Operator Eq = new Operator("=", OperatorType.Binary, 8, FormulaTokenId.EQ);
		public static Operator Lt = new Operator("<", OperatorType.Binary, 8, FormulaTokenId.LT);
		public static Operator Gt = new Operator(">", OperatorType.Binary, 8, FormulaTokenId.GT);
		public static Operator Le = new Operator("<=", OperatorType.Binary, 8, FormulaTokenId.LE);
		public static Operator Ge = new Operator(">=", OperatorType.Binary, 8, FormulaTokenId.GE);
		public static Operator Ne = new Operator("<>", OperatorType.Binary, 8, FormulaTokenId.NE);

		/// <summary>
		/// The constructor is private, so the static fields below are the only instances.
		/// </summary>
		private Operator(string text, OperatorType type, int precedence, FormulaTokenId id)
		{
			Text = text;
			Type = type;
			Precedence = precedence;
			this.FormulaTokenId = id;
		}

		/// <summary>
		/// Each call builds a fresh token. Prefix and postfix both become a UnaryOperatorToken, so
		/// only the token id separates, for example, Uminus from Percent.
		/// </summary>
		public Token CreateToken()
		{
			switch (Type)
			{
				case OperatorType.Prefix:
				case OperatorType.Postfix:
					return new UnaryOperatorToken(FormulaTokenId);
				case OperatorType.Binary:
					return new BinaryOperatorToken(FormulaTokenId);
				default:
					// The message is built from the "InternalError" resource string, with code 150
					// and the unexpected type.
					throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 150, "Unknown Operator type " + Type.ToString()));
			}
		}

		/// <summary>
		/// Dispatches on length first, then on position, then on the characters. For example, ("-",
		/// Prefix) gives UMinus, ("-", Binary) gives Minus and ("%", Binary) gives null. Empty
		/// text, text longer than two characters and any unknown text all give null; a null text
		/// throws when its Length is read.
		/// </summary>
		public static Operator GetOperator(string text, OperatorType type)
		{
			switch (text.Length)
			{
				case 1:
					switch (type)
					{
						case OperatorType.Binary:
							switch (text[0])
							{
								case ':': return Operator.Colon;
								case ' ': return Operator.Space;
								case ',': return Operator.Comma;
								case '^': return Operator.Power;
								case '*': return Operator.Mul;
								case '/': return Operator.Div;
								case '+': return Operator.Plus;
								case '-': return Operator.Minus;
								case '&': return Operator.Concat;
								case '=': return Operator.Eq;
								case '<': return Operator.Lt;
								case '>': return Operator.Gt;
								case '(': return Operator.Paren;
								default: return null;
							}
						case OperatorType.Prefix:
							switch (text[0])
							{
								case '+': return Operator.UPlus;
								case '-': return Operator.UMinus;
								default: return null;
							}
						case OperatorType.Postfix:
							switch (text[0])
							{
								case '%': return Operator.Percent;
								default: return null;
							}
						default:
							throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("InternalError"), 150, "Unknown Operator type " + type.ToString()));
					}
				// Two-character operators exist only as binary: "<=" gives Le, "<>" gives Ne and
				// ">=" gives Ge. Any other type falls through to null here instead of throwing as
				// the one-character branch does.
				case 2:
					switch (text[0])
					{
						case '<':
							if (type == OperatorType.Binary)
							{
								switch (text[1])
								{
									case '=': return Operator.Le;
									case '>': return Operator.Ne;
									default: return null;
								}
							}
							else
								return null;
						case '>':
							if (type == OperatorType.Binary)
							{
								switch (text[1])
								{
									case '=': return Operator.Ge;
									default: return null;
								}
							}
							else
								return null;
						default: return null;
					}
				default: return null;
			}
		}
	}

	/// <summary>
	/// Describes one function parameter; all fields stay public and writable after construction.
	/// </summary>
	internal class ParameterDescription
	{
		public bool IsEllipsis = false;
		public string Name;
		public bool Required;
		public TokenClass Class;

		/// <summary>
		/// Shorthand for a parameter that is not an ellipsis.
		/// </summary>
		public ParameterDescription(string name, bool required, TokenClass pc) : this(name, required, pc, false) { }

		public ParameterDescription(string name, bool required, TokenClass pc, bool isEllipsis)
		{
			this.Name = name;
			Required = required;
			this.Class = pc;
			this.IsEllipsis = isEllipsis;
		}
	}
}
