/*
 * Implements TEXTBEFORE and TEXTAFTER, told apart by the function id. It reads the text, then
 * either one delimiter or a list of them. It then reads instance_num (default 1; negative values
 * search from the end) and match_mode (case-insensitive when true). Last come match_end and
 * if_not_found (default #N/A). Empty delimiters and instance numbers larger than the text length
 * are settled before any search. A search that finds nothing jumps to lastLabel, which returns
 * if_not_found.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
#pragma warning disable CS1591

	/// <summary>
	/// Returns text that occurs before a given character or string.
	/// Returns text that occurs after a given character or string.
	/// </summary>
	internal sealed class TextBefore_AfterFunctionExpression : MultiArgumentsFunctionExpression
	{
		public TextBefore_AfterFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			// The delimiter argument is always taken as a whole array, so a list of delimiters
			// reaches GetDelimiters intact.
			if (expressionIndex == 1)
				return false;
			return base.IsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);
		}

		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			return expressionIndex == 1;
		}

		protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
		{
			var exprCount = ExpressionCount;
			var firstText = context.GetValue(startIndex).GetText(context, true);
			int firstTextLength = firstText.Length;
			var delimiterOperand = context.GetValue(startIndex + 1);
			bool isSignelDelimiter;
			string delimiter;

			var delimiters = TextSplitFunctionExpression.GetDelimiters(context, delimiterOperand, false);
			if (delimiters != null)
			{
				if (delimiters.Length == 1)
				{
					isSignelDelimiter = true;
					delimiter = delimiters[0];
				}
				else
				{
					isSignelDelimiter = false;
					delimiter = null;
				}
			}
			else
			{
				// A null delimiter list is handled as a single empty delimiter.
				isSignelDelimiter = true;
				delimiter = System.String.Empty;
			}

			int instanceNum = 1;
			// Stays true only while instance_num is omitted or empty. For empty text with a
			// non-empty delimiter, an explicit instance_num gives #VALUE!, while an omitted one
			// falls through to if_not_found.
			bool error_if_empty = true;

			if (exprCount > 2)
			{
				var instaceNumOperand = context.GetValue(startIndex + 2);
				if (instaceNumOperand._valueType != ValueType.Empty)
				{
					instanceNum = context.CastToInt(instaceNumOperand.GetNumber(context, true));
					error_if_empty = false;
				}
			}

			bool matchMode = exprCount > 3 && GetLogicalArgument(context, context.GetValue(startIndex + 3));
			bool matchEnd = exprCount > 4 && GetLogicalArgument(context, context.GetValue(startIndex + 4));

			var comparisonType = matchMode ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;

			var if_not_found = CellValue.NotAvailable;
			if (exprCount > 5)
			{
				var ifNotfoundOperand = context.GetValue(startIndex + 5);
				if (ifNotfoundOperand._valueType != ValueType.Empty)
				{
					ifNotfoundOperand.AssignValue(context, ref if_not_found, false, false);
				}
			}

			if (instanceNum == 0)
			{
				context.Error = CalcError.Value;
			}
			else if (Math.Abs(instanceNum) > firstTextLength)
			{
				//first_text is an empty string ("") or the length of instance_num is greater than the length of the text, TEXTAFTER returns an empty string ("").
				if (firstTextLength == 0)
				{
					//if both first_text and delimiters are empty strings. 
					if (isSignelDelimiter && delimiter.Length == 0)
					{
						result.SetValue("");
						return;
					}
					else if (HasEmptyDelimiter(delimiters))
					{
						result.SetValue("");
						return;
					}
					else if(!error_if_empty)
					{
						context.Error = CalcError.Value;
						return;
					}
				}
				else //first_text is not empty and instance_num is greater than its length: an empty delimiter returns first_text or an empty string, otherwise #VALUE!.
				{
					if ((isSignelDelimiter && delimiter.Length == 0) || HasEmptyDelimiter(delimiters))
					{
						// An empty delimiter matches at the start for positive instances and at
						// the end for negative ones. So TEXTAFTER with a positive instance, or
						// TEXTBEFORE with a negative one, returns the whole text, and the other
						// combinations return "".
						if ((_function._functionId == BuiltinFunction.TEXTBEFORE) ^ instanceNum > 0)
						{
							result.SetValue(context, firstText);
							return;
						}
						result.SetValue("");
						
						return;
					}
					context.Error = CalcError.Value;
					return;
				}
			}
			else
			{
				//* The delimiter is an empty string("") or all instances are empty strings, TEXTAFTER returns the full text(first_text).
				if ((isSignelDelimiter && delimiter.Length == 0) || HasEmptyDelimiter(delimiters))
				{
					if ((_function._functionId == BuiltinFunction.TEXTBEFORE) ^ instanceNum > 0)
					{
						result.SetValue(context, firstText);
						return;
					}
					result.SetValue("");
					return;
				}

				int index;
				int dsLen = isSignelDelimiter ? delimiter.Length : 0;
				bool reverseFind = instanceNum < 0;
				if (reverseFind)
				{
					// Searches backwards, and each hit moves instanceNum one step toward 0. The
					// loop stops at a hit at position 0 or when nothing more is found. For
					// example, in "a-b-c" with "-" and -2, hits at 3 and then 1 stop at index 1,
					// giving "a" before and "b-c" after.
					index = firstTextLength;
					do
					{
						index = isSignelDelimiter ? firstText.LastIndexOf(delimiter, index - 1, comparisonType)
							: firstText.LastIndexOfAny(delimiters, index - 1, comparisonType, out dsLen);
						if (index >= 0)
						{
							instanceNum++;
						}
						if (index <= 0)
							break;
					} while (instanceNum < 0);
					if (instanceNum < 0)
						index = -1;
				}
				else
				{
					// Searches forwards from the start, and each hit counts instanceNum down. The
					// loop stops at a hit on the last character. For example, in "a-b-c" with "-"
					// and 2, hits at 1 and then 3 stop at index 3, giving "a-b" before and "c"
					// after.
					index = -1;
					int firstTextLen_1 = firstTextLength - 1;
					do
					{
						index = isSignelDelimiter ? firstText.IndexOf(delimiter, index + 1, comparisonType)
							: firstText.IndexOfAny(delimiters, index + 1, comparisonType, out dsLen);
						if (index >= 0)
						{
							instanceNum--;
						}
					} while (index >= 0 && index < firstTextLen_1 && instanceNum > 0);
					if (instanceNum > 0)
						index = -1;
				}

				if (index < 0)
				{
					// With match_end, the end of the text (or the start, for negative instances)
					// counts as one extra delimiter once the real hits run out. For example, "a-b"
					// with "-" and instance 2 finds one hit, leaves instanceNum at 1 and uses
					// index 3, giving "a-b" before and "" after.
					if (!matchEnd || (Math.Abs(instanceNum) != 1))
					{
						goto lastLabel;
					}
					index = (instanceNum > 0 ? firstTextLength : 0);
				}

				if (_function._functionId == BuiltinFunction.TEXTBEFORE)
				{
					result.SetValue(context, firstText.Substring(0, index));
				}
				else
				{
					if (instanceNum == 0)
					{
						// The delimiter length is skipped only after a real match. A match_end
						// position has no delimiter to skip.
						index += dsLen;
					}
					result.SetValue(context, firstText.Substring(index, firstTextLength - index));
				}
				return;
			}
		// Error values in if_not_found are returned as they are; any other value is converted to
		// text.
		lastLabel:
			//if_not_found
			if (if_not_found._valueType == ValueType.Error)
			{
				result = if_not_found;
				return;
			}
			result.SetValue(if_not_found.GetText(context));
		}
		
		/// <summary>
		/// Treats a null or empty entry in the list as an empty delimiter; a null list has none.
		/// </summary>
		private bool HasEmptyDelimiter(string[] delimiters)
		{
			if (delimiters != null)
			{
				for (int i = 0; i < delimiters.Length; i++)
				{
					if (string.IsNullOrEmpty(delimiters[i]))
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Reads an optional flag. Empty gives false and a logical is used as it is. Any other
		/// value must cast to 0 or 1; otherwise it sets #VALUE! and returns false.
		/// </summary>
		private bool GetLogicalArgument(EvaluationContext context, Value arg)
		{
			int i;
			switch (arg._valueType)
			{
				case ValueType.Empty:
					break;
				case ValueType.Logical:
					return arg._boolean;
				case ValueType.Number:
				default:
					i = context.CastToInt(arg.GetNumber(context, true));
					if (i < 0 || i > 1)
					{
						context.Error = CalcError.Value;
					}
					else
					{
						return i == 1;
					}
					break;
			}
			return false;
		}
		
	}

#pragma warning restore CS1591
}
