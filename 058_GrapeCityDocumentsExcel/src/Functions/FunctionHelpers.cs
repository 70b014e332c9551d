/*
 * Spreadsheet text functions, each a small class that passes its formula name to the base
 * constructor, declares its operand kinds and defaults in FixedArguments or VariableArguments, and
 * overrides EvaluateText, EvaluateNumber or EvaluateLogical. Arguments are read through the
 * ArgumentReader as text, number, scalar or reference. Failures are reported by setting
 * context.Error and returning empty text or 0. The B-suffixed variants branch on IsEastAsianLocale
 * or CultureTextInfo.IsSingleByte: on one path they reuse the char-based logic, and on the other
 * they measure in width units through base-class helpers. MidFunction.ExtractMid and
 * SearchFunction.FindPosition are shared with MIDB and SEARCHB, DOLLAR and FIXED round through
 * fresh RoundFunction instances, and FunctionHelpers adds static predicates and counters over
 * references and argument lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel.Functions
{
	internal static class FunctionHelpers
	{
		/// <summary>
		/// True when the reference holds exactly one area; the number of cells inside that area is
		/// not checked, so a one-area range of many cells also passes.
		/// </summary>
		internal static bool IsSingleCell(CalcReferenceBase reference)
		{
			return reference.AreaCount == 1;
		}

		/// <summary>
		/// True in three cases: a Const reference without a single area, any single-area reference
		/// whose CountCells(All) is 1, or a Reference-kind value whose CountCells(All) is 1.
		/// Because &amp;&amp; binds tighter than ||, each line is one complete alternative.
		/// </summary>
		internal static bool IsNumericResult(CalcReferenceBase reference)
		{
			return !reference.HasSingleArea && reference.RefKind == ReferenceKind2.Const
				|| reference.HasSingleArea && reference.CountCells(CriteriaTypeFlags.All) == 1
				|| reference.RefKind == ReferenceKind2.Reference && reference.CountCells(CriteriaTypeFlags.All) == 1;
		}

		/// <summary>
		/// True for a Const reference that has a single area; the cell contents are not inspected.
		/// </summary>
		internal static bool IsBlankCell(CalcReferenceBase reference)
		{
			return reference.RefKind == ReferenceKind2.Const && reference.HasSingleArea;
		}

		/// <summary>
		/// Scans the reader's argument items and returns true at the first null or EmptyArgument;
		/// an empty list gives false. The reader must be an ArgumentList, otherwise the cast throws
		/// InvalidCastException.
		/// </summary>
		internal static bool ContainsMissingArgument(ArgumentReader reader)
		{
			foreach (Argument argument in ((ArgumentList)reader).Items)
			{
				if (argument == null || argument is EmptyArgument)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true as soon as any passed reference is null, and false for an empty call. The
		/// params array itself must not be null, since foreach over it would throw.
		/// </summary>
		internal static bool AnyNull(params CalcReferenceBase[] references)
		{
			foreach (CalcReferenceBase reference in references)
			{
				if (reference == null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Fails on the first Const reference that lacks a single area; every other reference
		/// passes, and an empty call returns true. Entries must be non-null because RefKind is read
		/// directly.
		/// </summary>
		internal static bool AllNonBlank(params CalcReferenceBase[] references)
		{
			foreach (CalcReferenceBase reference in references)
			{
				if (reference.RefKind == ReferenceKind2.Const && !reference.HasSingleArea)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares the two references' cell counts under the same criteria, not their values: with
		/// GreaterThan, a 4-cell left and a 3-cell right give true. An op outside the six handled
		/// cases returns false.
		/// </summary>
		internal static bool CompareOperands(CalcReferenceBase left, CalcReferenceBase right, CriteriaTypeFlags criteria = CriteriaTypeFlags.All, CompareOp op = CompareOp.EqualsTo)
		{
			int leftCount = left.CountCells(criteria);
			int rightCount = right.CountCells(criteria);
			switch (op)
			{
				case CompareOp.EqualsTo:
					return leftCount == rightCount;
				case CompareOp.NotEqualsTo:
					return leftCount != rightCount;
				case CompareOp.GreaterThan:
					return leftCount > rightCount;
				case CompareOp.GreaterThanOrEqualsTo:
					return leftCount >= rightCount;
				case CompareOp.LessThan:
					return leftCount < rightCount;
				case CompareOp.LessThanOrEqualsTo:
					return leftCount <= rightCount;
				default:
					return false;
			}
		}

		/// <summary>
		/// Checks each reference's cell count against count and stops at the first mismatch; an
		/// empty reference list returns true. Because criteria and op are optional but come before
		/// the params array, a caller passing references positionally must also supply both of
		/// them.
		/// </summary>
		internal static bool AllMatchCriterion(int count, CriteriaTypeFlags criteria = CriteriaTypeFlags.All, CompareOp op = CompareOp.EqualsTo, params CalcReferenceBase[] references)
		{
			foreach (CalcReferenceBase reference in references)
			{
				int cells = reference.CountCells(criteria);
				bool matches;
				switch (op)
				{
					case CompareOp.EqualsTo:
						matches = cells == count;
						break;
					case CompareOp.NotEqualsTo:
						matches = cells != count;
						break;
					case CompareOp.GreaterThan:
						matches = cells > count;
						break;
					case CompareOp.GreaterThanOrEqualsTo:
						matches = cells >= count;
						break;
					case CompareOp.LessThan:
						matches = cells < count;
						break;
					case CompareOp.LessThanOrEqualsTo:
						matches = cells <= count;
						break;
					default:
						// An op outside the six handled cases counts as a match, unlike in
						// CompareOperands.
						matches = true;
						break;
				}
				if (!matches)
				{
					return false;
				}
			}
			return true;
		}

		internal static bool IsConvertibleToNumber(CalcReferenceBase reference)
		{
			// Number, Logical and Empty convert. Text converts only when double.TryParse, using
			// the current culture, accepts TextValue. Error and every other kind do not convert.
			switch (reference.ValueType)
			{
				case ValueKind2.Number:
				case ValueKind2.Logical:
				case ValueKind2.Empty:
					return true;
				case ValueKind2.Text:
					double number;
					return double.TryParse(reference.TextValue, out number);
				default:
					return false;
			}
		}

		/// <summary>
		/// Sums the cells each Reference-kind or single-area argument contributes through
		/// CountCells(criteria), and counts every other argument as 1. A null array gives 0 and
		/// null entries are skipped; a Reference counting 3 cells plus one non-Reference multi-area
		/// argument gives 4.
		/// </summary>
		internal static int CountValues(CriteriaTypeFlags criteria, params CalcReferenceBase[] references)
		{
			if (references == null)
			{
				return 0;
			}
			int count = 0;
			foreach (CalcReferenceBase reference in references)
			{
				if (reference == null)
				{
					continue;
				}
				if (reference.RefKind == ReferenceKind2.Reference || reference.HasSingleArea)
				{
					count += reference.CountCells(criteria);
				}
				else
				{
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// CHAR
	/// </summary>
	internal class CharFunction : TextFunction
	{
		/// <summary>
		/// Registers the formula name and declares one numeric operand, so the reader converts the
		/// argument before EvaluateText sees it.
		/// </summary>
		public CharFunction()
			: base(new string[] { "CHAR" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			double n = args.GetNumberAt(context, 0);
			// Codes outside 1 to 255 give #VALUE!. A fractional code passes the check and is
			// truncated by the cast, so 65.9 yields the character with code 65.
			if (n <= 0 || n > byte.MaxValue)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			return new string((char)(ushort)n, 1);
		}
	}

	/// <summary>
	/// UNICHAR
	/// </summary>
	internal class UnicharFunction : TextFunction
	{
		public UnicharFunction()
			: base(new string[] { "UNICHAR" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			double n = args.GetNumberAt(context, 0);
			// A conversion error from reading the argument stops here, before the range checks
			// could replace it with a different error.
			if (context.Error != CalcError.None)
				return string.Empty;
			// The cast truncates any fraction. Zero, negatives and values past the last Unicode
			// code point are then rejected with #VALUE!.
			int unicodeVal = (int)n;
			if (unicodeVal <= 0 || unicodeVal > 0x10FFFF)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			// Values in the UTF-16 surrogate range are not characters on their own and give #N/A
			// instead of #VALUE!.
			if (unicodeVal >= 0xD800 && unicodeVal <= 0xDFFF)
			{
				context.Error = CalcError.NA;
				return string.Empty;
			}
			// Code points below 0x10000 fit in a single UTF-16 char.
			if (unicodeVal < 0x10000)
				return new string((char)unicodeVal, 1);
			// Larger code points become a surrogate pair. For 0x1F600, subtracting 0x10000 leaves
			// 0xF600; its top ten bits (0x3D) give the high unit 0xD83D and its low ten bits
			// (0x200) give the low unit 0xDE00.
			unicodeVal -= 0x10000;
			return new string(new char[]{(char)((unicodeVal >> 10) + 0xD800), (char)((unicodeVal & 0x3FF) + 0xDC00)});
		}
	}

	/// <summary>
	/// CLEAN
	/// </summary>
	internal class CleanFunction : TextFunction
	{
		public CleanFunction()
			: base(new string[] { "CLEAN" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string arg = args.GetTextAt(context, 0);
			// Null or empty input returns empty text without setting an error.
			if (string.IsNullOrEmpty(arg))
			{
				return string.Empty;
			}
			var result = new StringBuilder();
			// Drops every char for which char.IsControl is true, which covers U+0000 to U+001F and
			// U+007F to U+009F; all other chars are kept in their original order.
			for (int i = 0; i < arg.Length; i++)
			{
				if (!char.IsControl(arg[i]))
				{
					result.Append(arg[i]);
				}
			}
			return result.ToString();
		}
	}

	/// <summary>
	/// UNICODE
	/// </summary>
	internal class UnicodeFunction : NumberFunction
	{
		public UnicodeFunction()
			: base(new string[] { "UNICODE" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			// The result is the numeric value of the first UTF-16 code unit. For a character
			// outside the Basic Multilingual Plane, this is its high surrogate.
			string arg = args.GetTextAt(context, 0);
			if (context.Error != CalcError.None)
				return 0;
			// Empty text has no first character and gives #VALUE!.
			if (string.IsNullOrEmpty(arg))
			{
				context.Error = CalcError.Value;
				return 0;
			}
			try
			{
				return arg[0];
			}
			catch
			{
				context.Error = CalcError.Value;
				return 0;
			}
		}
	}

	/// <summary>
	/// CODE
	/// </summary>
	internal class CodeFunction : NumberFunction
	{
		public CodeFunction()
			: base(new string[] { "CODE" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string arg = args.GetTextAt(context, 0);
			if (context.Error != CalcError.None)
				return 0;
			if (string.IsNullOrEmpty(arg))
			{
				context.Error = CalcError.Value;
				return 0;
			}
			try
			{
				// Code units from 0 to 127 are returned unchanged, and every code unit above 127
				// maps to 63.
				int c = arg[0];
				if (c < 0 || c > 127)
				{
					return 63;
				}
				return c;
			}
			catch
			{
				context.Error = CalcError.Value;
				return 0;
			}
		}
	}

	/// <summary>
	/// CONCATENATE
	/// </summary>
	internal class ConcatenateFunction : TextFunction
	{
		public ConcatenateFunction()
			: base(new string[] { "CONCATENATE" })
		{
			// Accepts any number of operands, each read as a general value.
			VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
		}

		public override string EvaluateText(EvalContext context, ArgumentReader parameters)
		{
			// Each argument is evaluated, and the text that EvaluateText produces for it is
			// appended in order. Null results contribute nothing, and the loop does not stop on
			// errors.
			var sb = new StringBuilder();
			for (int i = 0; i < parameters.Count; i++)
			{
				CalcReferenceBase list = parameters.EvaluateAt(context, i);
				if (list != null)
				{
					sb.Append(list.EvaluateText(context));
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// DOLLAR
	/// </summary>
	internal class DollarFunction : TextFunction
	{
		public DollarFunction()
			: base(new string[] { "DOLLAR" })
		{
			// The second operand, the number of decimals, defaults to 2 when omitted.
			FixedArguments =
				new OperandList(
					new Operand[]
						{new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 2d, false, false)});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			double num = args.GetNumberAt(context, 0);
			double decimalsLen = args.GetNumberAt(context, 1);
			// More than 99 decimals gives #VALUE!. Negative decimals pass through to the rounding
			// step.
			if (decimalsLen > 99)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			RoundFunction round = new RoundFunction();
			// Rounding goes through a new RoundFunction fed a built argument list of the number
			// and the decimals, so DOLLAR rounds the way ROUND does. Any error it sets ends
			// evaluation with empty text.
			double res = round.EvaluateSafeNumber(context, new ArgumentList(args.Context, round, new object[] { num, decimalsLen }));
			if (context.Error != CalcError.None)
				return string.Empty;
			// CurrencyDigits is set on the object returned by Clone(), and negative decimals are
			// clamped to 0 fraction digits. The "C" format then renders the rounded value with
			// that provider.
			NumberFormatProvider2 formatter = args.Host.Culture.i.Clone();
			formatter.CurrencyDigits = (int)decimalsLen < 0 ? 0 : (int)decimalsLen;
			return res.ToString("C", formatter);
		}
	}

	/// <summary>
	/// EXACT
	/// </summary>
	internal class ExactFunction : LogicalFunction
	{
		public ExactFunction()
			: base(new string[] { "EXACT" })
		{
			// Two operands, each read as a single element.
			FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Element) });
		}

		public override bool EvaluateLogical(EvalContext context, ArgumentReader args)
		{
			var globals = args.Settings;
			var t1 = args.GetScalarAt(context, 0);
			var t2 = args.GetScalarAt(context, 1);

			var t1Type = t1.RawType;
			var t2Type = t2.RawType;

			// Two user-defined values are compared with == before any error or text handling runs.
			if (t1Type == ValueKind2.UserDefined && t2Type == ValueKind2.UserDefined)
			{
				var o2 = t2.GetUserValue(globals);
				var o1 = t1.GetUserValue(globals);
				return o1 == o2;
			}

			// A user-defined value against any other kind is never equal.
			if (t1Type == ValueKind2.UserDefined || t2Type == ValueKind2.UserDefined)
			{
				return false;
			}

			// An error in either argument propagates, and the first argument's error is checked
			// first.
			if (t1Type == ValueKind2.Error)
			{
				context.Error = t1.ErrorValue;
				return false;
			}
			if (t2Type == ValueKind2.Error)
			{
				context.Error = t2.ErrorValue;
				return false;
			}

			// Both values are then read as text and count as equal only when the culture comparer
			// returns 0.
			string s1 = args.GetTextAt(context, 0);
			string s2 = args.GetTextAt(context, 1);
			var res = args.Host.Culture.h.Compare(s1, s2) == 0;
			return res;
		}
	}

	/// <summary>
	/// FIND
	/// </summary>
	internal class FindFunction : NumberFunction
	{
		public FindFunction()
			: base(new string[] { "FIND" })
		{
			// The optional start position defaults to 1.
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text),
							new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string strToFind = args.GetTextAt(context, 0);
			string whole = args.GetTextAt(context, 1);
			double pos = args.GetNumberAt(context, 2);
			// An error from any of the three reads ends evaluation with 0.
			if (context.Error != CalcError.None)
				return 0;
			// The start is truncated, so 2.9 behaves as 2.
			int r = (int)pos;
			// An empty search text at start 1 matches at position 1, even when the searched text
			// is empty.
			if (string.IsNullOrEmpty(strToFind) && r == 1)
			{
				return 1;
			}
			// The start must lie between 1 and the length of the text, so FIND("b","abc",4) gives
			// #VALUE!.
			if (whole == null || r < 1 || whole.Length < r)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			// Ordinal, case-sensitive search from the zero-based start. For FIND("c","abcabc",4),
			// the search begins at index 3, finds index 5 and returns 6. An empty search text with
			// a later start matches at that start.
			int idx = whole.IndexOf(strToFind, r - 1, StringComparison.Ordinal);
			if (idx == -1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			return idx + 1;
		}
	}

	/// <summary>
	/// FINDB
	/// </summary>
	internal class FindBFunction : NumberFunction
	{
		public FindBFunction()
			: base(new string[] { "FINDB" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text),
							new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string strToFind = args.GetTextAt(context, 0);
			string whole = args.GetTextAt(context, 1);
			double pos = args.GetNumberAt(context, 2);
			if (context.Error != CalcError.None)
				return 0;
			int r = (int)pos;
			if (string.IsNullOrEmpty(strToFind) && r == 1)
			{
				return 1;
			}
			// Unlike FIND, the upper bound on the start is checked later, in width units or in
			// chars depending on the locale.
			if (whole == null || r < 1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			// In an East Asian locale, positions are counted with the base-class width helpers
			// rather than in chars.
			if (IsEastAsianLocale(args))
			{
				if (MeasureWidth(whole, args.Host.Culture) < r)
				{
					context.Error = CalcError.Value;
					return 0;
				}
				// When the width of the prefix before the char that FindWidthIndex gives for r is
				// below r, r is moved up by one before the search.
				if (MeasureWidthPrefix(whole, FindWidthIndex(whole, r)) < r)
				{
					r++;
				}
				int idx1 = whole.IndexOf(strToFind, FindWidthIndex(whole, r), StringComparison.Ordinal);
				if (idx1 == -1)
				{
					context.Error = CalcError.Value;
					return 0;
				}
				// The result is the width that MeasureWidthPrefix reports for the text before the
				// match.
				return MeasureWidthPrefix(whole, idx1);
			}
			// Outside East Asian locales, FINDB follows the same steps as FIND.
			if (whole.Length < r)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			int idx = whole.IndexOf(strToFind, r - 1, StringComparison.Ordinal);
			if (idx == -1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			return idx + 1;
		}
	}

	/// <summary>
	/// FIXED
	/// </summary>
	internal class FixedFunction : TextFunction
	{
		public FixedFunction()
			: base(new string[] { "FIXED" })
		{
			// Decimals default to 2 and the no-commas flag defaults to false.
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 2d, false, false),
							new Operand(ArgumentValueFlags.Logical, false, false, false)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			double num = args.GetNumberAt(context, 0);
			double decimalsLen = args.GetNumberAt(context, 1);
			bool noComma = args.GetLogicalAt(context, 2);
			if (context.Error != CalcError.None)
				return string.Empty;
			// More than 127 decimals gives #VALUE!.
			if (decimalsLen > 127)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			long decimalsLen2 = (long)decimalsLen;
			long roundPrecision = 0;
			// Negative decimals round to the left of the point by scaling. For FIXED(1234.5,-2),
			// roundPrecision is 100 and num becomes 12.345; it is rounded with 0 decimals to 12
			// and then multiplied back to 1200.
			if (decimalsLen < 0)
			{
				roundPrecision = (long)Math.Pow(10, Math.Abs(decimalsLen));
				num = (num / roundPrecision);
				decimalsLen2 = 0;
			}
			RoundFunction round = new RoundFunction();
			// Rounding reuses a new RoundFunction with the possibly scaled number and the
			// non-negative decimal count.
			double res = round.EvaluateSafeNumber(context, new ArgumentList(args.Context, round, new object[] { num, decimalsLen2 }));
			if (decimalsLen < 0)
			{
				res = res * roundPrecision;
			}
			// The no-commas flag selects the "F" format, which has no group separators; otherwise
			// "N" groups digits according to the host culture. Decimals of 0 or below produce a
			// "F0" or "N0" format.
			if (noComma)
			{
				var sb = new StringBuilder("F");
				if (decimalsLen <= 0)
					sb.Append(0);
				else
					sb.Append(decimalsLen);
				return res.ToString(sb.ToString(), args.Host.Culture);
			}
			else
			{
				var sb = new StringBuilder("N");
				if (decimalsLen <= 0)
					sb.Append(0);
				else
					sb.Append(decimalsLen);
				return res.ToString(sb.ToString(), args.Host.Culture);
			}
		}

	}

	/// <summary>
	/// LEFT
	/// </summary>
	internal class LeftFunction : TextFunction
	{
		public LeftFunction()
			: base(new string[] { "LEFT" })
		{
			// The optional count defaults to 1.
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double argsLen = args.GetNumberAt(context, 1);
			// Empty text returns before the count is checked, so LEFT("",-1) does not set an
			// error.
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			if (argsLen < 0)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			// A count at or beyond the length returns the whole text. Otherwise a fractional count
			// is truncated, so LEFT("abc",1.9) gives "a".
			if (argsLen >= s.Length)
			{
				return s;
			}
			return s.Substring(0, (int)argsLen);
		}
	}

	/// <summary>
	/// LEFTB
	/// </summary>
	internal class LeftBFunction : TextFunction
	{
		public LeftBFunction()
			: base(new string[] { "LEFTB" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string str = args.GetTextAt(context, 0);
			double num2 = args.GetNumberAt(context, 1);
			// The truncated count serves both branches, while the range checks use the untruncated
			// value.
			int num = (int)num2;
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}
			if (num2 < 0)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			if (num2 == 0)
			{
				return string.Empty;
			}
			// In an East Asian locale the count is a width. If the text is narrower than the
			// count, the whole text is returned; otherwise SubstringByWidth takes num width units
			// starting at position 1.
			if (IsEastAsianLocale(args))
			{
				if (MeasureWidth(str, args.Host.Culture) < num)
				{
					return str;
				}
				return SubstringByWidth(str, 1, num, MeasureWidth(str, args.Host.Culture));
			}
			else
			{
				if (num2 >= str.Length)
				{
					return str;
				}
				return str.Substring(0, num);
			}
		}
	}

	/// <summary>
	/// LEN
	/// </summary>
	internal class LenFunction : NumberFunction
	{
		public LenFunction()
			: base(new string[] { "LEN" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string p = args.GetTextAt(context, 0);
			// Counts UTF-16 code units; null or empty text counts as 0.
			return string.IsNullOrEmpty(p) ? 0 : p.Length;
		}
	}

	/// <summary>
	/// LENB
	/// </summary>
	internal class LenBFunction : NumberFunction
	{
		public LenBFunction()
			: base(new string[] { "LENB" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string p = args.GetTextAt(context, 0);
			var cs = args.Host.Culture;
			// In an East Asian locale, the width from MeasureWidth is returned instead of the char
			// count.
			if (IsEastAsianLocale(args))
			{
				return MeasureWidth(p, cs);
			}
			return string.IsNullOrEmpty(p) ? 0 : p.Length;
		}
	}

	/// <summary>
	/// LOWER
	/// </summary>
	internal class LowerFunction : TextFunction
	{
		public LowerFunction()
			: base(new string[] { "LOWER" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			if (!string.IsNullOrEmpty(s))
			{
				// Uses invariant casing rules, so the result does not depend on the host culture.
				return s.ToLowerInvariant();
			}
			return String.Empty;
		}
	}

	/// <summary>
	/// MID
	/// </summary>
	internal class MidFunction : TextFunction
	{
		public MidFunction()
			: base(new string[] { "MID" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double startIdx = args.GetNumberAt(context, 1);
			double len = args.GetNumberAt(context, 2);
			// The extraction is shared with MIDB, which calls ExtractMid directly for single-byte
			// text.
			return ExtractMid(context, s, startIdx, len);
		}

		/// <summary>
		/// Takes a 1-based start and truncates fractional start and length through the casts. Empty
		/// text returns empty text before any checks run.
		/// </summary>
		public static string ExtractMid(EvalContext context, string s, double startIdx, double len)
		{
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			// The start becomes zero-based, so a start below 1 or a negative length gives #VALUE!.
			startIdx -= 1;
			if (startIdx < 0 || len < 0)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			// A start past the end gives empty text without an error.
			if (startIdx >= s.Length)
			{
				return string.Empty;
			}
			// A range running past the end keeps the tail: MID("hello",4,10) gives Substring(3),
			// "lo", while MID("hello",2,3) takes Substring(1,3), "ell".
			if (s.Length < startIdx + len)
			{
				return s.Substring((int)startIdx);
			}
			return s.Substring((int)startIdx, (int)len);
		}
	}

	/// <summary>
	/// MIDB
	/// </summary>
	internal class MidBFunction : TextFunction
	{
		public MidBFunction()
			: base(new string[] { "MIDB" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double startIdx = args.GetNumberAt(context, 1);
			double len = args.GetNumberAt(context, 2);
			// The CultureTextInfo read here decides between the char-based path and the
			// width-based path.
			CultureTextInfo options = args.Formatting.j;
			if (options.IsSingleByte)	// Single byte characters
			{
				return MidFunction.ExtractMid(context, s, startIdx, len);
			}
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			startIdx -= 1;
			if (startIdx < 0 || len < 0)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}

			// The width-based slice is delegated to WidthText, with the zero-based start and the
			// truncated length.
			return WidthText.Create(options, s).Substring((int)startIdx, (int)len, true);
		}
	}

	/// <summary>
	/// PROPER
	/// </summary>
	internal class ProperFunction : TextFunction
	{
		public ProperFunction()
			: base(new string[] { "PROPER" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string arg = args.GetTextAt(context, 0);
			if (context.Error != CalcError.None)
				return string.Empty;
			if (string.IsNullOrEmpty(arg))
			{
				return string.Empty;
			}
			// Text is lower-cased with invariant rules before Capitalize runs, so "hELLO" is
			// passed in as "hello".
			return CalcHelpers.Capitalize(arg.ToLowerInvariant());
		}
	}

	/// <summary>
	/// REPLACE
	/// </summary>
	internal class ReplaceFunction : TextFunction
	{
		public ReplaceFunction()
			: base(new string[] { "REPLACE" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
							new Operand(ArgumentValueFlags.Text)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double pos = args.GetNumberAt(context, 1);
			double len = args.GetNumberAt(context, 2);
			string strToInsert = args.GetTextAt(context, 3);
			if (context.Error != CalcError.None)
				return string.Empty;
			// A start below 1 or a negative length gives #VALUE!. So does a start or length at or
			// over 32768, or a combined length of text plus insert at or over 32768.
			if (pos < 1 || len < 0 || pos >= 32768 || len >= 32768 || s.Length + strToInsert.Length >= 32768)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			var result = new StringBuilder(s);
			// Clamping lets a start past the end append. REPLACE("abc",10,2,"X") clamps pos to 4
			// and len to 0, giving "abcX". REPLACE("abcdef",3,2,"XY") keeps len 2, removes indices
			// 2 and 3 and inserts there, giving "abXYef".
			pos = Math.Min(pos, s.Length + 1);
			len = Math.Min(len, s.Length - pos + 1);
			result.Remove((int)pos - 1, (int)len);
			result.Insert((int)pos - 1, strToInsert);
			return result.ToString();
		}
	}

	/// <summary>
	/// REPLACEB
	/// </summary>
	internal class ReplaceBFunction : TextFunction
	{
		public ReplaceBFunction()
			: base(new string[] { "REPLACEB" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number),
							new Operand(ArgumentValueFlags.Text)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double pos = args.GetNumberAt(context, 1);
			double len = args.GetNumberAt(context, 2);
			string strToInsert = args.GetTextAt(context, 3);
			if (context.Error != CalcError.None)
				return string.Empty;
			if (pos < 1 || len < 0 || pos >= 32768 || len >= 32768 || s.Length + strToInsert.Length >= 32768)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			var result = new StringBuilder();
			// In an East Asian locale, the result is rebuilt from width-based slices: the part
			// before the start, then the insert, then the part from start plus length to the end.
			if (IsEastAsianLocale(args))
			{
				int l = MeasureWidth(s, args.Host.Culture);
				result.Append(SubstringByWidth(s, 1, (int)pos - 1, l));
				result.Append(strToInsert);
				result.Append(SubstringByWidth(s, (int)pos + (int)len, l - (int)pos - (int)len + 1, l));
				return result.ToString();
			}
			else
			{
				// Outside East Asian locales, the clamping and splice steps match those of
				// REPLACE.
				result = new StringBuilder(s);
				pos = Math.Min(pos, s.Length + 1);
				len = Math.Min(len, s.Length - pos + 1);
				result.Remove((int)pos - 1, (int)len);
				result.Insert((int)pos - 1, strToInsert);
				return result.ToString();
			}
		}
	}

	/// <summary>
	/// REPT
	/// </summary>
	internal class RepeatFunction : TextFunction
	{
		public RepeatFunction()
			: base(new string[] { "REPT" })
		{
			FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number)});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			// The count is truncated, so 2.9 repeats the text twice.
			int count = (int)args.GetNumberAt(context, 1);
			// This check runs before the negative-count test, so REPT("",-1) gives empty text
			// without an error.
			if (string.IsNullOrEmpty(s) || count == 0)
			{
				return string.Empty;
			}
			// Negative counts, and results longer than 32767 chars, give #VALUE!. Repeating "ab"
			// 20000 times would need 40000 chars, so it fails.
			if (count < 0 || count * s.Length > 32767)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			var result = new StringBuilder();
			for (int i = 0; i < count; i++)
			{
				result.Append(s);
			}
			return result.ToString();
		}
	}

	/// <summary>
	/// RIGHT
	/// </summary>
	internal class RightFunction : TextFunction
	{
		public RightFunction()
			: base(new string[] { "RIGHT" })
		{
			// The optional count defaults to 1.
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double argsLen = args.GetNumberAt(context, 1);
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			if (argsLen < 0)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			if (argsLen >= s.Length)
			{
				return s;
			}
			// Takes the last chars, with a fractional count truncated. RIGHT("hello",2) takes
			// Substring(3,2), "lo".
			return s.Substring(s.Length - (int)argsLen, (int)argsLen);
		}
	}

	/// <summary>
	/// RIGHTB
	/// </summary>
	internal class RightBFunction : TextFunction
	{
		public RightBFunction()
			: base(new string[] { "RIGHTB" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			double argsLen = args.GetNumberAt(context, 1);
			int idx = (int)argsLen;
			if (string.IsNullOrEmpty(s))
			{
				return string.Empty;
			}
			if (argsLen < 0)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			if (IsEastAsianLocale(args))
			{
				// Width-based slicing: for a text 6 units wide and a count of 2, the slice starts
				// at width position 5 and spans 2 units.
				int l = MeasureWidth(s, args.Host.Culture);
				if (idx >= l)
				{
					return s;
				}
				return SubstringByWidth(s, l - idx + 1, idx, l);
			}
			else
			{
				// Outside East Asian locales, RIGHTB follows the same steps as RIGHT.
				if (argsLen >= s.Length)
				{
					return s;
				}
				return s.Substring(s.Length - idx, idx);
			}
		}
	}

	/// <summary>
	/// SEARCH
	/// </summary>
	internal class SearchFunction : NumberFunction
	{
		public SearchFunction()
			: base(new string[] { "SEARCH" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text),
							new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string strToFind = args.GetTextAt(context, 0);
			string whole = args.GetTextAt(context, 1);
			double pos = args.GetNumberAt(context, 2);
			return FindPosition(context, strToFind, whole, pos);
		}

		/// <summary>
		/// Shared by SEARCH and by single-byte SEARCHB. An earlier error returns 0 unchanged. The
		/// 1-based start must address an existing char, so any search in empty text gives #VALUE!.
		/// </summary>
		public static double FindPosition(EvalContext context, string strToFind, string whole, double pos)
		{
			if (context.Error != CalcError.None)
				return 0;
			int r = (int)pos - 1;
			if (r < 0 || r > whole.Length - 1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			int idx = -1;
			try
			{
				// A lone tilde returns position 1 without searching.
				if (string.Equals(strToFind, "~"))
				{
					idx = 0;
				}
				else if (strToFind.IndexOf('*') == -1 && strToFind.IndexOf('?') == -1 && strToFind.IndexOf('~') == -1)
				{
					// Without wildcard characters, this is a plain ordinal, case-insensitive
					// IndexOf from the zero-based start.
					idx = whole.IndexOf(strToFind, r, StringComparison.OrdinalIgnoreCase);
				}
				else
				{
					// WildcardToSearchPattern builds the regex from the wildcard text. Case is ignored with
					// invariant culture, so results do not depend on the machine's culture.
					var r2 = new System.Text.RegularExpressions.Regex(
						ValueConversion.WildcardToSearchPattern(strToFind),
						System.Text.RegularExpressions.RegexOptions.IgnoreCase
						| System.Text.RegularExpressions.RegexOptions.CultureInvariant);
					// The regex match starts at the zero-based start, and m.Index counts from the
					// beginning of the whole text.
					var m = r2.Match(whole, r);
					if (m != null && m.Success)
					{
						idx = m.Index;
					}
				}
			}
			catch
			{
			}
			// An exception inside the try block leaves idx at -1, so it ends as #VALUE! just like
			// a failed match.
			if (idx == -1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			return idx + 1;
		}
	}

	/// <summary>
	/// SEARCHB
	/// </summary>
	internal class SearchBFunction : NumberFunction
	{
		public SearchBFunction()
			: base(new string[] { "SEARCHB" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text),
							new Operand(ArgumentValueFlags.Number, 1d, false, false)
						});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			string strToFind = args.GetTextAt(context, 0);
			string whole = args.GetTextAt(context, 1);
			double pos = args.GetNumberAt(context, 2);
			CultureTextInfo options = args.Formatting.j;
			if (options.IsSingleByte)	// Single byte characters
			{
				return SearchFunction.FindPosition(context, strToFind, whole, pos);
			}
			if (context.Error != CalcError.None)
				return 0;
			int r = (int)pos - 1;
			// Unlike FindPosition, null texts are rejected at once; the start rules are the same.
			if (strToFind == null || whole == null || r < 0 || r > whole.Length - 1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			int idx = -1;
			try
			{
				// The plain search finds a char index and then adds one for each double-width char
				// before it. For "ＡＢc" searching "c", index 2 becomes 4 if both letters report
				// Double, and 5 is returned. A None width before the match gives #N/A.
				if (strToFind.IndexOf('*') == -1 && strToFind.IndexOf('?') == -1 && strToFind.IndexOf('~') == -1)
				{
					idx = whole.IndexOf(strToFind, r, StringComparison.OrdinalIgnoreCase);
					for (int i = idx, j = 0; j < i; ++j)
					{
						var ki = options.GetCharWidth(whole[j]);
						if (ki == CultureTextInfo.CharWidth.None)
						{
							context.Error = CalcError.NA;
							return 0;
						}
						if (ki == CultureTextInfo.CharWidth.Double)
						{
							++idx;
						}
					}
				}
				else
				{
					// Wildcard patterns are translated by WildcardToDbcsRegex. After a match, each
					// earlier char with a code above 0xFF adds one to the position, and
					// GetCharWidth is used only to reject None widths with #N/A.
					var r2 = new System.Text.RegularExpressions.Regex(
						WildcardToDbcsRegex(strToFind),
						System.Text.RegularExpressions.RegexOptions.IgnoreCase
						| System.Text.RegularExpressions.RegexOptions.CultureInvariant);
					var m = r2.Match(whole, r);
					if (m != null && m.Success)
					{
						idx = m.Index;
						for (int i = 0; i < m.Index; ++i)
						{
							var ki = options.GetCharWidth(whole[i]);
							if (ki == CultureTextInfo.CharWidth.None)
							{
								context.Error = CalcError.NA;
								return 0;
							}
							if (Convert.ToInt32(whole[i]) > 0xff)
							{
								++idx;
							}
						}
					}
				}
			}
			catch
			{
			}
			if (idx == -1)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			return idx + 1;
		}

		private static string WildcardToDbcsRegex(string pattern)
		{
			// Regex.Escape turns ? and * into \? and \*, and these Replace calls undo that so the
			// later steps can see the wildcards. Escape leaves ~ as it is.
			string result = Regex.Escape(pattern).Replace("\\?", "?").Replace("\\*", "*");
			// A * not preceded by ~ matches any run of chars.
			result = Regex.Replace(result, "(?<!~)\\*", ".*");
			// A ?? pair not preceded by ~ stands for one char from U+0100 to U+FFFF. This step
			// must run before the single-? step, or each ? of the pair would be translated
			// separately.
			result = Regex.Replace(result, "(?<!~)\\?\\?", "[\\u0100-\\uFFFF]");
			result = Regex.Replace(result, "(?<!~)\\?", "[\\u0000-\\u00FF]");
			// A ~ not preceded by ~ becomes a backslash. So "~*", which the * step skipped, ends
			// as \* and matches a literal star.
			return Regex.Replace(result, "(?<!~)~", "\\");
		}
	}

	/// <summary>
	/// SUBSTITUTE
	/// </summary>
	internal class SubstituteFunction : TextFunction
	{
		public SubstituteFunction()
			: base(new string[] { "SUBSTITUTE" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text),
							new Operand(ArgumentValueFlags.Text)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string p0 = args.GetTextAt(context, 0);
			string p1 = args.GetTextAt(context, 1);
			string p2 = args.GetTextAt(context, 2);
			// An earlier error, or empty source text, gives empty text.
			if (context.Error != CalcError.None || string.IsNullOrEmpty(p0))
				return string.Empty;
			// An empty old text leaves the source unchanged instead of being replaced.
			if (string.IsNullOrEmpty(p1))
			{
				return p0;
			}
			// string.Replace is ordinal, case-sensitive and replaces every occurrence, so
			// SUBSTITUTE("aXa","a","b") gives "bXb".
			return p0.Replace(p1, p2);
		}
	}
	/// <summary>
	/// SUBSTITUTE
	/// </summary>
	internal class SubstituteNumberedFunction : TextFunction
	{
		/// <summary>
		/// Registered under the same SUBSTITUTE name as the three-operand class; its fourth operand
		/// defaults to NaN.
		/// </summary>
		public SubstituteNumberedFunction()
			: base(new string[] { "SUBSTITUTE" })
		{
			FixedArguments =
				new OperandList(
					new Operand[]
						{
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Text),
							new Operand(ArgumentValueFlags.Text), new Operand(ArgumentValueFlags.Number, double.NaN, false, false)
						});
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string p0 = args.GetTextAt(context, 0);
			string p1 = args.GetTextAt(context, 1);
			string p2 = args.GetTextAt(context, 2);
			double p3 = args.GetNumberAt(context, 3);
			if (context.Error != CalcError.None)
				return string.Empty;
			// NaN is the fourth operand's default, so omitting the instance number gives #VALUE!
			// here.
			if (double.IsNaN(p3))
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}
			// ReplaceOccurrence reports errors through a ref CalcError, so the context error is
			// copied in and the result is written back.
			CalcError err = context.Error;
			string result = CalcHelpers.ReplaceOccurrence(ref err, p0, p1, p2, p3);
			context.Error = err;
			return result;
		}
	}

	/// <summary>
	/// T
	/// </summary>
	internal class TypeCheckFunction : TextFunction
	{
		public TypeCheckFunction()
			: base(new string[] { "T" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Value, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			// The argument is evaluated as a reference rather than converted to text, so the
			// cell's own type can be checked.
			CalcReferenceBase p = args.EvaluateAt(context, 0);
			if (context.Error != CalcError.None)
				return string.Empty;
			// A reference with no areas gives #NULL!.
			if (p.AreaCount == 0)
			{
				context.Error = CalcError.Null;
				return String.Empty;
			}
			// Only the top-left cell of the reference is inspected.
			CalcValue item = p.GetCell(0, 0);
			// Text passes through and errors propagate. Empty, number and logical cells become
			// empty text, and any other kind gives #VALUE!.
			switch (item.Type)
			{
				case ValueKind2.Error:
					context.Error = item.ErrorValue;
					return string.Empty;
				case ValueKind2.Text:
					return item.GetText(args.Settings);
				case ValueKind2.Empty:
				case ValueKind2.Number:
				case ValueKind2.Logical:
					return string.Empty;
			}
			context.Error = CalcError.Value;
			return string.Empty;
		}
	}

	/// <summary>
	/// TRIM
	/// </summary>
	internal class TrimFunction : TextFunction
	{
		public TrimFunction()
			: base(new string[] { "TRIM" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string str = args.GetTextAt(context, 0);
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}
			// Trim removes leading and trailing whitespace, and the loop then keeps only the first
			// char of each inner whitespace run. spaceFound is true when the previous char was not
			// whitespace, so "a   b" and "a \t b" both become "a b".
			str = str.Trim();
			var result = new StringBuilder();
			bool spaceFound = true;
			for (int i = 0; i < str.Length; ++i)
			{
				if (!char.IsWhiteSpace(str[i]) | spaceFound)
				{
					result.Append(str[i]);
				}
				if (char.IsWhiteSpace(str[i]))
				{
					spaceFound = false;
				}
				else
				{
					spaceFound = true;
				}
			}
			return result.ToString();
		}
	}

	/// <summary>
	/// UPPER
	/// </summary>
	internal class UpperFunction : TextFunction
	{
		public UpperFunction()
			: base(new string[] { "UPPER" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
		}

		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			string s = args.GetTextAt(context, 0);
			if (!string.IsNullOrEmpty(s))
			{
				// Uses invariant casing rules, so the result does not depend on the host culture.
				return s.ToUpperInvariant();
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// VALUE
	/// </summary>
	internal class ValueFunction : NumberFunction
	{
		public ValueFunction()
			: base(new string[] { "VALUE" })
		{
			FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			// A conversion error from reading the scalar returns 0 at once.
			CalcValue param0 = args.GetScalarAt(context, 0);
			if (context.Error != CalcError.None)
				return 0;
			// Empty gives 0 and numbers pass through. Text is parsed with the host culture, and
			// any error from the parse is written back. Errors propagate, and any other kind, such
			// as a logical, gives #VALUE!.
			switch (param0.Type)
			{
				case ValueKind2.Empty:
					return 0;
				case ValueKind2.Number:
					return param0.NumberValue;
				case ValueKind2.Text:
					{
						var err = context.Error;
						double result = ValueConversion.ParseNumber(param0.GetText(args.Settings), ref err, args.Host.Culture);
						context.Error = err;
						return result;
					}
				case ValueKind2.Error:
					context.Error = param0.ErrorValue;
					return 0;
				default:
					context.Error = CalcError.Value;
					return 0;
			}
		}
	}

    /// <summary>
    /// CONCAT
    /// </summary>
    internal class ConcatFunction : TextFunction
    {
        public ConcatFunction()
            : base(new string[] { "CONCAT" })
        {
            VariableArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        public override string EvaluateText(EvalContext context, ArgumentReader parameters)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < parameters.Count; i++)
            {
                CalcReferenceBase list = parameters.EvaluateAt(context, i);
                if (list != null)
                {
					// Unlike CONCATENATE, a multi-area reference gives #VALUE!. So does any error
					// that GetError(false) returns for the reference, which stops evaluation with
					// that error.
					if (list.AreaCount > 1)
					{
						context.Error = CalcError.Value;
						return string.Empty;
					}
					var e2 = list.GetError(false);
					if (e2 != CalcError.None)
					{
						context.Error = e2;
						return string.Empty;
					}
                    {
                        // Cells are joined row by row, left to right, so a 2×2 range holding a, b
                        // over c, d yields "abcd".
                        for (int r = 0; r < list.RowCount; ++r)
                        {
                            for (int c = 0; c < list.ColumnCount; ++c)
                            {
                                var v0 = list.GetCell(r, c);
                                var err = context.Error;
                                // Each cell is converted by ValueConversion.ToText, and the
                                // context error is passed by ref and written back after every
                                // cell.
                                var v1 = ValueConversion.ToText(v0, ref err, parameters.Settings, parameters.Host.Culture);
                                context.Error = err;
                                sb.Append(v1);
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }
    }
}
