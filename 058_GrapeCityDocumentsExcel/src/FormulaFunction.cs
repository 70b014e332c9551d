/*
 * Base class for formula functions. It holds per-function metadata that subclasses set in their
 * constructors: parameter names, declared result type, fixed and variable argument descriptors,
 * and flags such as volatility. It declares the typed evaluation entry points that each family of
 * subclasses wires together, and adds guards that turn infinite or NaN numbers into
 * CalcError.Div0. It also carries display-width helpers that count some characters as two columns;
 * TextFunction.SubstringByWidth uses them to cut text by column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
	internal abstract class FormulaFunction : FunctionCallInfo
	{
		private OperandList fixedArguments;

		private OperandList variableArguments;

		private bool isArrayArgument;

		private string[] parameterNames;

		private bool isVolatile;

		private ArgumentValueFlags resultType;

		private bool isRangeResult;

		private ArrayFormulaFlags resultFormat;

		private AxisKind resultCategory;

		private bool isLazy;

		/// <summary>
		/// -1 means no explicit count, so ArgumentCount then sums the two argument lists.
		/// </summary>
		private int argumentCount = -1;

		public bool IsArrayArgument
		{
			get
			{
				return isArrayArgument;
			}
			protected set
			{
				isArrayArgument = value;
			}
		}

		public string[] ParameterNames
		{
			get
			{
				return parameterNames;
			}
			protected set
			{
				parameterNames = value;
			}
		}

		public bool IsVolatile2
		{
			get
			{
				return isVolatile;
			}
			protected set
			{
				isVolatile = value;
			}
		}

		public ArgumentValueFlags ResultType
		{
			get
			{
				return resultType;
			}
			protected set
			{
				resultType = value;
			}
		}

		public bool IsRangeResult
		{
			get
			{
				return isRangeResult;
			}
			protected set
			{
				isRangeResult = value;
			}
		}

		public ArrayFormulaFlags ResultFormat
		{
			get
			{
				return resultFormat;
			}
			protected set
			{
				resultFormat = value;
			}
		}

		public AxisKind ResultCategory
		{
			get
			{
				return resultCategory;
			}
			protected set
			{
				resultCategory = value;
			}
		}

		public abstract bool IsAsync { get; }

		public virtual bool IsInlineResult => false;

		public virtual string FormatResult(InvariantFormats formats)
		{
			return null;
		}

		public int ArgumentCount
		{
			get
			{
				// An explicitly set count of 0 or more overrides the computed sum.
				if (this.argumentCount >= 0)
				{
					return this.argumentCount;
				}
				int num = 0;
				if (fixedArguments != null)
				{
					num += fixedArguments.Count;
				}
				if (variableArguments != null)
				{
					num += variableArguments.Count;
				}
				return num;
			}
			set
			{
				this.argumentCount = value;
			}
		}

		public int MaxArgumentCount
		{
			get
			{
				// Any variable arguments raise the limit to 255 regardless of the fixed count. For
				// example, 2 fixed plus 1 variable gives 255, and 2 fixed alone gives 2.
				if (variableArguments != null && variableArguments.Count > 0)
				{
					return 255;
				}
				if (fixedArguments != null)
				{
					return fixedArguments.Count;
				}
				return 0;
			}
		}

		public OperandList FixedArguments
		{
			get
			{
				// The property creates an empty list on first read, so its callers never see null.
				// The private field can still be null, which GetArgument and the count properties
				// check for.
				if (fixedArguments == null)
				{
					fixedArguments = new OperandList(new Operand[0]);
				}
				return fixedArguments;
			}
			protected set
			{
				fixedArguments = value;
			}
		}

		public OperandList VariableArguments
		{
			get
			{
				if (variableArguments == null)
				{
					variableArguments = new OperandList(new Operand[0]);
				}
				return variableArguments;
			}
			protected set
			{
				variableArguments = value;
			}
		}

		public bool IsLazy
		{
			get
			{
				return isLazy;
			}
			protected set
			{
				isLazy = value;
			}
		}

		public bool IsSpecial => false;

		protected FormulaFunction(params string[] parameterNames)
		{
			this.ParameterNames = parameterNames;
		}

		public abstract CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader reader);

		protected abstract CalcValue EvaluateValue(EvalContext context, ArgumentReader reader);

		protected abstract double EvaluateNumber(EvalContext context, ArgumentReader reader);

		public abstract string EvaluateText(EvalContext context, ArgumentReader reader);

		public abstract bool EvaluateLogical(EvalContext context, ArgumentReader reader);

		public Operand GetArgument(int index)
		{
			// Fixed descriptors are used by position, and past them the variable descriptors
			// repeat cyclically. With 2 fixed and 3 variable, index 7 becomes 5 after the fixed
			// ones, and 5 % 3 = 2 selects the third variable descriptor. Null is returned when the
			// index passes the fixed list and no variable descriptors exist.
			if (fixedArguments != null && fixedArguments.Count > 0)
			{
				if (index < fixedArguments.Count)
				{
					return fixedArguments.Items[index];
				}
				index -= fixedArguments.Count;
			}
			if (variableArguments != null && variableArguments.Count > 0)
			{
				index %= variableArguments.Count;
				return variableArguments.Items[index];
			}
			return null;
		}

		public virtual ArgumentValueFlags ResolveResultType(ArgumentValueFlags[] argumentTypes)
		{
			return ResultType;
		}

		public virtual CalcReferenceBase EvaluateWithContext(EvalContext context, ArgumentReader reader, CalcCallback callback)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Because this is an iterator, the default sets CalcError.Ref only when the sequence is
		/// enumerated, and it then yields a single error-flagged reference.
		/// </summary>
		public virtual IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader reader)
		{
			context.Error = CalcError.Ref;
			CellReference reference = default(CellReference);
			reference.Flags = ReferenceFlags.Error;
			yield return reference;
		}

		public CalcValue EvaluateSafeValue(EvalContext context, ArgumentReader reader)
		{
			CalcValue result = EvaluateValue(context, reader);
			// Non-finite numbers, such as the result of dividing by zero, are replaced by 0 and
			// flagged as CalcError.Div0; other value kinds pass through.
			if (result.Type == ValueKind2.Number)
			{
				if (double.IsInfinity(result.NumberValue) || double.IsNaN(result.NumberValue))
				{
					context.Error = CalcError.Div0;
					result.NumberValue = 0.0;
				}
			}
			return result;
		}

		public double EvaluateSafeNumber(EvalContext context, ArgumentReader reader)
		{
			double num = EvaluateNumber(context, reader);
			if (double.IsInfinity(num) || double.IsNaN(num))
			{
				context.Error = CalcError.Div0;
				return 0.0;
			}
			return num;
		}

		public virtual System.Threading.Tasks.Task<object> EvaluateAsync(EvalContext context, ArgumentReader reader)
		{
			throw new NotSupportedException();
		}

		public virtual CalcReferenceBase EvaluateReference(EvalContext context, ArgumentReader reader)
		{
			throw new NotSupportedException();
		}

		public bool IsEastAsianLocale(ArgumentReader reader)
		{
			InvariantFormats culture = reader.Host.Culture;
			if (culture.cd || culture.k == "ko-KR" || culture.k == "zh-TW")
			{
				return true;
			}
			return false;
		}

		public int GetCharWidth(char c)
		{
			// Code units below U+0081 and the listed ranges count one column, surrogate halves
			// count four, and everything else counts two.
			if ((c >= '\0' && c < '\u0081') || (c >= '\u31C0' && c <= '\u31CF') || (c >= '\u3300' && c <= '\u33FF') || (c >= '\uFF61' && c < '\uFFA0') || (c >= '\uF8F0' && c < '\uF8F4'))
			{
				return 1;
			}
			if (c >= '\uD800' && c <= '\uDFFF')
			{
				return 4;
			}
			return 2;
		}

		public int MeasureWidth(string text, InvariantFormats formats)
		{
			// Null or empty text measures 0.
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}
			int num = 0;
			for (int i = 0; i < text.Length; i++)
			{
				// Each width-2 character adds one column to the length. The exceptions are U+200B,
				// U+24AE and, when the k comparison with "ja-JP" holds, three further listed
				// characters. Surrogates (width 4) add nothing here. For example, "aあ" gives 2 + 1
				// = 3.
				if (text[i] != '\u200B' && GetCharWidth(text[i]) == 2 && text[i] != '\u24AE')
				{
					if (!(formats.k == "ja-JP") || (text[i] != '\u02C7' && text[i] != '\u248C' && text[i] != '\u2014'))
					{
						num++;
					}
				}
			}
			return text.Length + num;
		}

		public int MeasureWidthLimit(string text, int count)
		{
			int num = 0;
			// Only the first count characters are inspected, and any width other than 1 counts,
			// surrogates included. The result still starts from the full text length. A count
			// beyond text.Length makes the indexing throw.
			for (int i = 0; i < count; i++)
			{
				if (text[i] != '\u200B' && GetCharWidth(text[i]) != 1 && text[i] != '\u24AE')
				{
					num++;
				}
			}
			return text.Length + num;
		}

		public int FindWidthIndex(string text, int width)
		{
			int num = 0;
			for (int i = 0; i < text.Length; i++)
			{
				// U+200B adds no width. U+24AE also adds none, because its width is 2 but it is
				// excluded from the double branch.
				if (text[i] != '\u200B')
				{
					int charWidth = this.GetCharWidth(text[i]);
					if (charWidth != 1 && text[i] != '\u24AE')
					{
						num += 2;
					}
					else if (charWidth == 1)
					{
						num++;
					}
					// Returns the index of the character whose columns reach width. In "aあb",
					// width 2 falls in 'あ' (running total 1, then 3), giving index 1. If the text
					// ends first, width itself is returned.
					if (num >= width)
					{
						return i;
					}
				}
			}
			return width;
		}

		public int MeasureWidthPrefix(string text, int count)
		{
			int num = 0;
			for (int i = 0; i < count; i++)
			{
				if (text[i] != '\u200B')
				{
					int charWidth = GetCharWidth(text[i]);
					if (charWidth != 1 && text[i] != '\u24AE')
					{
						num += 2;
					}
					else if (charWidth == 1)
					{
						num++;
					}
				}
			}
			// Adding 1 gives the 1-based column where the character at index count starts. For
			// "aあb", count 1 gives 1 + 1 = 2, and count 2 gives 3 + 1 = 4.
			return num + 1;
		}
	}
}
