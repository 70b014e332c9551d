/*
 * Holds one lexical token of a formula: a kind, an integer sub-kind and a half-open character span
 * [Start, End) in the formula text, plus an Offset and Extent pair that only the six-argument
 * constructor sets. The properties classify the kind (operator, range operator, additive, dynamic
 * range, scoped name) and give it a precedence number. The operator and range-operator checks
 * compare against the declared order of FormulaTokenKind rather than listing kinds.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel.Expressions
{
	internal class FormulaToken
	{
		public FormulaTokenKind Kind;

		public int SubKind;

		/// <summary>
		/// Start is inclusive and End exclusive; for example, start 3 with length 4 gives End 7 and
		/// Length 4.
		/// </summary>
		public int Start;

		public int End;

		/// <summary>
		/// Offset and Extent stay 0 unless the six-argument constructor is used.
		/// </summary>
		public int Offset;

		public int Extent;

		public int Length
		{
			get
			{
				return End - Start;
			}
		}

		public bool IsOperator
		{
			get
			{
				// Relies on the declared order of FormulaTokenKind; every kind declared between
				// Add and GreaterThanOrEqualto counts, so reordering that enum changes this result.
				if (Kind >= FormulaTokenKind.Add && Kind <= FormulaTokenKind.GreaterThanOrEqualto)
				{
					return true;
				}
				return false;
			}
		}

		public bool IsReference
		{
			get
			{
				return Kind == FormulaTokenKind.Reference;
			}
		}

		public bool IsName
		{
			get
			{
				return Kind == FormulaTokenKind.Name;
			}
		}

		public bool IsSheetScopedName
		{
			get
			{
				// SubKind is tested only for Name tokens, so a token of another kind with SubKind
				// 2 or 3 is not reported as a scoped name.
				if (Kind == FormulaTokenKind.Name)
				{
					return SubKind == 2;
				}
				return false;
			}
		}

		public bool IsWorkbookScopedName
		{
			get
			{
				if (Kind == FormulaTokenKind.Name)
				{
					return SubKind == 3;
				}
				return false;
			}
		}

		public bool IsRangeOperator
		{
			get
			{
				// Also an enum-order range check, from Range through Intersect inclusive.
				if (Kind >= FormulaTokenKind.Range && Kind <= FormulaTokenKind.Intersect)
				{
					return true;
				}
				return false;
			}
		}

		public bool IsRangeOnly
		{
			get
			{
				// The result is every kind declared from Range through Intersect except Per,
				// DynamicRange and Single, so it depends on that enum order too.
				if (IsRangeOperator && Kind != FormulaTokenKind.Per && Kind != FormulaTokenKind.DynamicRange && Kind != FormulaTokenKind.Single)
				{
					return true;
				}
				return false;
			}
		}

		public bool IsAdditive
		{
			get
			{
				if (Kind != FormulaTokenKind.Add)
				{
					return Kind == FormulaTokenKind.Sub;
				}
				return true;
			}
		}

		public int Precedence
		{
			get
			{
				// Values run Concat 1, Add and Sub 2, Mul and Div 3, Exp 4, then 5 to 10 for the
				// range-style kinds; comparisons and any unlisted kind all return 0 and cannot be
				// told apart here.
				switch (Kind)
				{
				case FormulaTokenKind.Concat:
					return 1;
				case FormulaTokenKind.Add:
					return 2;
				case FormulaTokenKind.Sub:
					return 2;
				case FormulaTokenKind.Mul:
					return 3;
				case FormulaTokenKind.Div:
					return 3;
				case FormulaTokenKind.Exp:
					return 4;
				case FormulaTokenKind.Per:
					return 5;
				case FormulaTokenKind.Union:
					return 6;
				case FormulaTokenKind.Intersect:
					return 7;
				case FormulaTokenKind.Range:
					return 8;
				case FormulaTokenKind.DynamicRange:
					return 9;
				case FormulaTokenKind.Single:
					return 10;
				case FormulaTokenKind.EqualTo:
					return 0;
				case FormulaTokenKind.NotEqualTo:
					return 0;
				case FormulaTokenKind.LessThan:
					return 0;
				case FormulaTokenKind.LessThanOrEqualTo:
					return 0;
				case FormulaTokenKind.GreaterThan:
					return 0;
				case FormulaTokenKind.GreaterThanOrEqualto:
					return 0;
				default:
					return 0;
				}
			}
		}

		public bool IsAdditiveOrSingle
		{
			get
			{
				if (Kind != FormulaTokenKind.Add && Kind != FormulaTokenKind.Sub)
				{
					return Kind == FormulaTokenKind.Single;
				}
				return true;
			}
		}

		public bool IsDynamicRange
		{
			get
			{
				// Per counts as dynamic range here, the same pair that IsRangeOnly leaves out.
				if (Kind != FormulaTokenKind.Per)
				{
					return Kind == FormulaTokenKind.DynamicRange;
				}
				return true;
			}
		}

		/// <summary>
		/// Length is not checked: a negative length gives End before Start and a negative Length.
		/// </summary>
		public FormulaToken(FormulaTokenKind kind, int subKind, int start, int length)
		{
			Kind = kind;
			SubKind = subKind;
			Start = start;
			End = start + length;
		}

		public FormulaToken(FormulaTokenKind kind, int subKind, int start, int length, int offset, int extent)
			: this(kind, subKind, start, length)
		{
			this.Offset = offset;
			this.Extent = extent;
		}
	}
}
