/*
 * Parses cell input text and reference strings for the spreadsheet UI. The number helpers each
 * strip one decoration (sign, currency symbol, parentheses, percent) from a string passed by ref,
 * updating text, length and lastIndex together; they return true when nothing but the decoration
 * and whitespace would remain. TryParseDateTimeText rewrites partial date and time input into
 * forms DateTime.TryParse accepts, and splits date-and-time text at a space so each half can be
 * parsed on its own through ParseInput. The reference members parse A1 or R1C1 text,
 * sheet-qualified formulas, defined names and table names into WorksheetReference values, and turn
 * a reference back into an address string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Spreadsheet.UI
{
	public static partial class UIHelper
	{
		#region Static members

		/// <summary>
		/// Detects a leading negative sign, an optional trailing negative sign, or a leading
		/// positive sign. Returns true when only the sign and whitespace are present. Otherwise it
		/// returns false, and text may have been shortened. A negative sign is removed along with
		/// the spaces after it. A positive sign is kept, and only the spaces after it are removed.
		/// </summary>
		private static bool TryStripNumberSign(ref string text, ref int length, ref int lastIndex, CultureInfo culture, bool allowTrailingSign, out bool isNegative, out bool positiveSignTrimmed)
		{
			positiveSignTrimmed = false;
			var numberFormat = culture.NumberFormat;
			var sign = numberFormat.NegativeSign;

			if ((isNegative = text.StartsWith(sign)) == false)
			{
				if (allowTrailingSign && text.EndsWith(sign))
				{
					isNegative = true;
					var end = text.Length - sign.Length;
					// Backs over any whitespace before the trailing sign. For example, "12 -"
					// yields text "12", length 2 and lastIndex 1.
					while (end > 0 && CoreRT.IsWhiteSpace(text[end - 1]))
						end--;
					if (end == 0)
						return true;
					text = text.Substring(0, end);
					lastIndex = (length = end) - 1;
					return false;
				}

				sign = numberFormat.PositiveSign;
				if (!text.StartsWith(sign))
					sign = null;
			}

			if (sign != null)
			{
				var signLength = sign.Length;
				int index;
				// Skips the whitespace that follows the sign. The resulting index is where the
				// digits begin.
				for (index = signLength; index != length && CoreRT.IsWhiteSpace(text[index]); index++)
				{ }
				if (index == length)
					return true;

				if (isNegative)
				{
					text = text.Substring(index);
					lastIndex = (length -= index) - 1;
				}
				else if (index != signLength)
				{
					positiveSignTrimmed = true;
					// The positive sign stays attached to the digits. For example, "+ 5" becomes
					// "+5", with index reduced to the number of spaces removed, and length goes
					// from 3 to 2.
					text = sign + text.Substring(index);
					index -= signLength;
					lastIndex = (length -= index) - 1;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks the culture's currency symbol first, then "$" on the already stripped text. When
		/// the culture symbol is "$", there is one pass only. Returns true when the text ends with
		/// the symbol being checked, or when only the symbol and whitespace are present.
		/// </summary>
		private static bool TryStripCurrencySymbol(ref string text, ref int length, ref int lastIndex, CultureInfo culture, out bool hasCurrencySymbol)
		{
			var symbol = culture.NumberFormat.CurrencySymbol;
			hasCurrencySymbol = false;
			while (true)
			{
				if (text.EndsWith(symbol))
				{
					hasCurrencySymbol = false;
					return true;
				}

				if (text.StartsWith(symbol))
				{
					hasCurrencySymbol = true;
					var index = symbol.Length;
					while (index != length && CoreRT.IsWhiteSpace(text[index]))
						index++;
					if (index == length)
						return true;
					text = text.Substring(index);
					lastIndex = (length -= index) - 1;
				}

				if (symbol == "$")
					break;
				symbol = "$";
			}

			return false;
		}

		private static bool TryStripParentheses(ref string text, ref int length, ref int lastIndex, out bool isParenthesized)
		{
			// Both ends must hold the parentheses. A single "(" cannot qualify, because index 0
			// and lastIndex are then the same character.
			isParenthesized = text[0] == '(' && text[lastIndex] == ')';
			if (isParenthesized)
			{
				int start;
				// This loop needs no bound, because text[lastIndex] is ')' and stops it.
				for (start = 1; CoreRT.IsWhiteSpace(text[start]); start++)
				{ }
				var end = lastIndex - 1;
				// For example, "( 12 )" has start 2 and end 4, and end falls to 3, giving "12".
				// The text "()" leaves end below start, so it returns true.
				while (end > start && CoreRT.IsWhiteSpace(text[end]))
					end--;
				if (end >= start)
				{
					text = text.Substring(start, end - start + 1);
					lastIndex = (length = text.Length) - 1;
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Text that both starts and ends with '%' returns true. A leading '%' is removed along
		/// with the spaces after it.
		/// </summary>
		private static bool TryStripPercent(ref string text, ref int length, ref int lastIndex, out bool leadingPercent, out bool trailingPercent)
		{
			trailingPercent = text[lastIndex] == '%';
			leadingPercent = text[0] == '%';
			if (leadingPercent)
			{
				if (trailingPercent)
					return true;
				var start = 1;
				for (; start != length && CoreRT.IsWhiteSpace(text[start]); start++)
				{ }

				if (start == length)
					return true;

				text = text.Substring(start);
				lastIndex = (length -= start) - 1;
			}
			else if (trailingPercent)
			{
				var end = lastIndex - 1;

				for (; end >= 0 && CoreRT.IsWhiteSpace(text[end]); end--)
				{ }

				if (end < 0)
					return true;
				// Only the '%' itself is cut. Any spaces before it stay in text, but length and
				// lastIndex stop at the last non-space character. For example, "12 %" gives text
				// "12 ", length 2 and lastIndex 1.
				text = text.Substring(0, lastIndex);
				length = (lastIndex = end) + 1;
			}

			return false;
		}

		/// <summary>
		/// Searches for the culture separator first. When it is missing, the search falls back to
		/// the other of '-' and '/'. Any other separator falls back to '-' and then '/'. Returns -1
		/// when none is found.
		/// </summary>
		private static int IndexOfDateSeparator(string text, char separator, int index, int count)
		{
			var start = index;
			index = CoreRT.IndexOf(text, separator, start, count);
			if (index == -1)
			{
				switch (separator)
				{
					case '-':
						index = CoreRT.IndexOf(text, '/', start, count);
						break;

					case '/':
						index = CoreRT.IndexOf(text, '-', start, count);
						break;

					default:
						index = CoreRT.IndexOf(text, '-', start, count);
						if (index == -1)
							index = CoreRT.IndexOf(text, '/', start, count);
						break;
				}
			}

			return index;
		}

		/// <summary>
		/// Tries, in order: expanding a two-digit year; inserting a "0" hour before a
		/// minutes:seconds.fraction value; completing a one-letter AM/PM designator; elapsed time
		/// of 24 hours or more; and date plus time split at a space. On success, text may be
		/// replaced by the rewritten string. dummyPartAdded is set when an hour field is inserted.
		/// </summary>
		private static bool TryParseDateTimeText(Worksheet worksheet, ref string text, ref int length, ref int lastIndex, out DateTime dateTime, out TimeSpan timeSpan, CultureInfo culture, ref bool dummyPartAdded)
		{
			char ch;
			int separatorIndex, index;
			var dateTimeFormat = culture.DateTimeFormat;
			char timeSeparator = dateTimeFormat.TimeSeparator[0];
			char dateSeparator = dateTimeFormat.DateSeparator[0];
			int hours;
			const int maxDaysOfMonth = 31;

			if (length >= 4)
			{
				int number;

				if ((uint)(text[lastIndex] - '0') <= 9)
				{
					// Applies when everything after the first date separator parses as an integer.
					// For example, "5/99" gives 99, and "5/1999" is then tried.
					if ((separatorIndex = IndexOfDateSeparator(text, dateSeparator, 0, length)) != -1 && Converter.TryParseInt32Fast(text, separatorIndex + 1, lastIndex - separatorIndex, out number))
					{
						if (number <= 0)
						{
							dateTime = DateTime.MinValue;
							timeSpan = TimeSpan.MinValue;
							return false;
						}

						if (number < 100)
						{
							var s = text.Substring(0, separatorIndex + 1) + (number + 1900).ToString(culture);
							timeSpan = TimeSpan.MinValue;
							if (DateTime.TryParse(s, out dateTime))
							{
								lastIndex = (length = (text = s).Length) - 1;
								return true;
							}
						}
					}
				}

				// Looks for a fraction after a single time separator. For example, "12:30.5" has
				// no earlier time separator, so the digits before it are the first field.
				if ((separatorIndex = CoreRT.LastIndexOf(text, '.', lastIndex, length)) > 0)
				{
					if ((separatorIndex = CoreRT.LastIndexOf(text, timeSeparator, separatorIndex - 1, separatorIndex)) > 0)
					{
						var start = CoreRT.LastIndexOf(text, timeSeparator, separatorIndex - 1, separatorIndex);
						if (start < 0)
						{
							start = separatorIndex - 1;
							ch = '\0';
							while (start >= 0 && char.IsDigit(ch = text[start]))
							{
								start--;
							}

							dummyPartAdded = true;
							if (start < 0)
							{
								// The digits reach the start of the text, so "0" plus the time
								// separator is prefixed. For example, "12:30.5" becomes
								// "0:12:30.5", and this form is parsed with the given culture.
								lastIndex = (length = (text = "0" + timeSeparator + text).Length) - 1;
								if (DateTime.TryParse(text, culture, DateTimeStyles.None, out dateTime))
								{
									timeSpan = TimeSpan.MinValue;
									return true;
								}
							}
							else if (CoreRT.IsWhiteSpace(ch))
							{
								// A space precedes the digits, so the "0:" hour is inserted after
								// that space. The rewritten text is then handled by the later
								// steps.
								lastIndex = (length = (text = text.Substring(0, start + 1) + "0" + timeSeparator + text.Substring(start + 1)).Length) - 1;
							}
						}
					}
				}

				// Finds the last non-whitespace character, upper-cased, so that it can be compared
				// with the first letter of a designator.
				for (index = lastIndex, ch = text[index]; CoreRT.IsWhiteSpace(ch) && index > 0; index--, ch = text[index])
				{ }
				if (index >= 0)
				{
					ch = char.ToUpper(ch);
					string
						alternateDesignator,
						designator = dateTimeFormat.AMDesignator;

					alternateDesignator = null;

					// The designators are tried in this order: the culture AM, then the culture PM
					// (or "PM" when AM is "AM"), and then "AM" and "PM" if the culture PM was
					// something else. The loop ends at the first "PM" alternate.
					do
					{
						if (designator.Length > 1 && designator[0] == ch)
						{
							var textLength = text.Length;
							for (index = textLength - 2; index >= 0 && CoreRT.IsWhiteSpace(text[index]); index--)
							{ }
							// The text is only the designator letter, with no time before it.
							if (index < 0)
								return NotParsed(out dateTime, out timeSpan);

							if ((separatorIndex = text.LastIndexOf(dateSeparator)) > 0)
							{
								for (; separatorIndex + 1 < textLength && CoreRT.IsWhiteSpace(text[separatorIndex + 1]) == false; separatorIndex++)
								{ }
								// When the token after the last date separator does not end in a
								// digit, the designator completion is abandoned.
								if (!char.IsDigit(text[separatorIndex]))
									break;
							}
							// Appends the rest of the designator. For example, "9:30 a" becomes
							// "9:30 aM".
							var candidate = text + designator.Substring(1);
							if (DateTime.TryParse(candidate, out dateTime))
							{
								text = candidate;
								timeSpan = TimeSpan.MinValue;
								return true;
							}
						}

						if (alternateDesignator == null)
						{
							designator = alternateDesignator = CoreRT.EqualsOrdinalIgnoreCase(designator, "AM") ? "PM" : dateTimeFormat.PMDesignator;
						}
						else
						{
							if (CoreRT.EqualsOrdinalIgnoreCase(alternateDesignator, "PM"))
								break;
							designator = "AM";
							alternateDesignator = null;
						}
					} while (true);
				}
			}

			// Only a leading hour of 24 or more takes this path. For example, "25:30" gives
			// 25:30:00, and "30:15:10" gives 30:15:10. Minutes and seconds must be between 0 and
			// 59.
			if ((index = CoreRT.IndexOf(text, timeSeparator, 0, length)) > 0 && Converter.TryParseInt32Fast(text, 0, index, out hours) && hours >= 24)
			{
				int minutes = 0, seconds = 0, start = index + 1;

				index = CoreRT.IndexOf(text, timeSeparator, start, length - start);
				if (index > 0)
				{
					if (!Converter.TryParseInt32Fast(text, start, index - start, out minutes) || minutes >= 60 || minutes < 0)
					{
						return NotParsed(out dateTime, out timeSpan);
					}

					start = index + 1;
					if (!Converter.TryParseInt32Fast(text, start, length - start, out seconds) || seconds >= 60 || seconds < 0)
					{
						return NotParsed(out dateTime, out timeSpan);
					}
				}
				else if (!Converter.TryParseInt32Fast(text, start, length - start, out minutes) || minutes >= 60 || minutes < 0)
				{
					return NotParsed(out dateTime, out timeSpan);
				}

				// An elapsed time is reported through timeSpan, with dateTime left at MinValue.
				dateTime = DateTime.MinValue;
				timeSpan = new TimeSpan(hours, minutes, seconds);
				return true;
			}

			var spaceIndex = IndexOfDateTimeSpace(text, dateSeparator, timeSeparator, length);
			if (spaceIndex != -1 && spaceIndex < lastIndex)
			{
				//spaceIndex: last space before parsing

				if ((separatorIndex = LastIndexOfDateSeparator(text, dateSeparator, spaceIndex - 1, spaceIndex)) > 0
					&& Converter.TryParseInt32Fast(text, separatorIndex + 1, spaceIndex - separatorIndex - 1, out var day)
					&& day <= maxDaysOfMonth)
				{
					// The date part before the space ends in a day of at most 31, so the current
					// year is inserted. For example, "3/15 10:30" becomes "3/15/<current year>
					// 10:30".
					var withYear = text.Substring(0, spaceIndex) + dateSeparator + DateTime.Today.Year.ToString(culture) + text.Substring(spaceIndex);
					timeSpan = TimeSpan.MinValue;
					if (DateTime.TryParse(withYear, out dateTime))
					{
						lastIndex = (length = (text = withYear).Length) - 1;
						return true;
					}
				}

				{
					// Parses each half on its own. Exactly one half must be a date kind and the
					// other a time kind, in either order.
					if (ParseInput(worksheet, text.Substring(0, spaceIndex), null, 0, 0, out var firstValue, out _, out var firstType, ParseInputMode.DateSupported)
						&& ParseInput(worksheet, text.Substring(spaceIndex + 1), null, 0, 0, out var secondValue, out _, out var secondType, ParseInputMode.DateSupported))
					{
						switch (firstType)
						{
							case (int)InputType.Date:
							case (int)InputType.DateTime:
							case (int)InputType.DateStep:
							case (int)InputType.DateTimeStep:
								if (secondType != (int)InputType.Time
									&& secondType != (int)InputType.TimeStep
									&& secondType != (int)InputType.TimeZone
									&& secondType != (int)InputType.TimeZoneStep
									&& secondType != (int)InputType.ElapsedTime
									&& secondType != (int)InputType.ElapsedTimeStep)
								{
									return NotParsed(out dateTime, out timeSpan);
								}
								break;

							case (int)InputType.Time:
							case (int)InputType.TimeStep:
							case (int)InputType.TimeZone:
							case (int)InputType.TimeZoneStep:
							case (int)InputType.ElapsedTime:
							case (int)InputType.ElapsedTimeStep:
								if (secondType != (int)InputType.Date
									&& secondType != (int)InputType.DateTime
									&& secondType != (int)InputType.DateStep
									&& secondType != (int)InputType.DateTimeStep)
								{
									return NotParsed(out dateTime, out timeSpan);
								}
								break;

							default:
								return NotParsed(out dateTime, out timeSpan);
						}

						if (firstValue.ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Number
							&& secondValue.ValueType == GrapeCity.CalcEngine.PrimitiveValueType.Number)
						{
							// Adds the two serial numbers, so the date part plus the time fraction
							// gives one moment. This follows the workbook's 1904 setting and the
							// sheet's Lotus flag.
							dateTime = GrapeCity.CalcEngine.CalcHelper.ToDate(firstValue.GetNumber(null) + secondValue.GetNumber(null), worksheet._workbook._date1904, worksheet.LotusCompatible);
							timeSpan = TimeSpan.MinValue;
							return true;
						}
					}
				}
			}

			dateTime = DateTime.MinValue;
			timeSpan = TimeSpan.MinValue;
			return false;

			// Sets both outputs to MinValue and returns false.
			static bool NotParsed(out DateTime dateTime, out TimeSpan timeSpan)
			{
				dateTime = DateTime.MinValue;
				timeSpan = TimeSpan.MinValue;
				return false;
			}
		}

		/// <summary>
		/// Searches backward for the separator. When it is not found, it searches for '-' if the
		/// separator was '/', and for '/' otherwise.
		/// </summary>
		private static int LastIndexOfDateSeparator(string text, char separator, int startIndex, int count)
		{
			var index = CoreRT.LastIndexOf(text, separator, startIndex, count);
			if (index < 0)
			{
				index = CoreRT.LastIndexOf(text, separator == '/' ? '-' : '/', startIndex, count);
			}
			return index;
		}

		private static int IndexOfDateSeparatorWithFallback(string text, char separator, int startIndex, int count)
		{
			var index = CoreRT.IndexOf(text, separator, startIndex, count);
			if (index < 0)
			{
				index = CoreRT.IndexOf(text, separator == '/' ? '-' : '/', startIndex, count);
			}
			else
			{
				// After a hit, the search switches to the alternate separator. It steps back from
				// two characters before the hit, moving index to each earlier alternate separator
				// found.
				separator = separator == '/' ? '-' : '/';

				for (var previous = index - 2; previous >= 0 && (previous = CoreRT.LastIndexOf(text, separator, previous, count - previous)) >= 0; previous -= 2)
				{
					index = previous;
				}
			}
			return index;
		}

		/// <summary>
		/// Returns the last space before the later of the first date separator and the first time
		/// separator. For example, in "3/15 10:30", last is 7 and the space is at 4. Returns -1
		/// when either separator is missing.
		/// </summary>
		private static int IndexOfDateTimeSpace(string text, char dateSeparator, char timeSeparator, int count)
		{
			var dateIndex = IndexOfDateSeparatorWithFallback(text, dateSeparator, 0, count);
			if (dateIndex >= 0)
			{
				var timeIndex = CoreRT.IndexOf(text, timeSeparator, 0, count);
				if (timeIndex >= 0)
				{
					var last = Math.Max(dateIndex, timeIndex);
					return CoreRT.LastIndexOf(text, ' ', last, last);
				}
			}

			return -1;
		}
		#endregion

		public static bool IsShownInCardView(object cellValue)
		{
			return cellValue is GrapeCity.CalcEngine.IRichValue;
		}

		/// <summary>
		/// A null target sheet from the parse means the reference lies on the given worksheet.
		/// Failure yields WorksheetReference.Empty.
		/// </summary>
		public static WorksheetReference ParseReference(IWorksheet worksheet, int baseRow, int baseColumn, string reference, bool isA1Reference)
		{
			var sourceSheet = (Worksheet)worksheet;
			if (ParseRangeReference(sourceSheet, baseRow, baseColumn, reference, isA1Reference, false, out var refer, out var targetSheet))
				return new WorksheetReference(targetSheet ?? sourceSheet, (Reference)refer);

			return WorksheetReference.Empty;
		}

		internal static bool ParseRangeReference(Worksheet worksheet, int baseRow, int baseColumn, string destination, bool isA1Reference, bool extractingRef, out GrapeCity.CalcEngine.RangeReference reference, out Worksheet targetWorksheet)
		{
			reference = default(GrapeCity.CalcEngine.RangeReference);

			if (isA1Reference)
			{
				// A single cell with a negative row is rejected here. Such text then falls through
				// to the sheet-qualified and table checks.
				if (GrapeCity.CalcEngine.FormulaEngine.TryParseA1ReferenceInternal(destination, baseRow, baseColumn, ref reference)
					&& (reference.Row >= 0 || !reference._bottomRight.IsEmpty()))
				{
					if (!reference._bottomRight.IsEmpty())
					{
						// Orders the corners so that the first one is the top-left.
						reference.Reorder();
					}

					targetWorksheet = null;
					return true;
				}
			}
			else if (GrapeCity.CalcEngine.FormulaEngine.TryParseR1C1ReferenceInternal(destination, ref reference))
			{
				if (reference.Row >= 0 || !reference._bottomRight.IsEmpty())
				{
					if (!reference._bottomRight.IsEmpty())
					{
						reference.Reorder();
					}

					targetWorksheet = null;
					return true;
				}
			}

			var workbook = worksheet._workbook;
			int bangIndex;
			if ((bangIndex = CoreRT.IndexOf(destination, '!', 0, destination.Length)) > 0)
			{
				if (bangIndex > 0)
				{
					bool result = false;

					targetWorksheet = null;
					var formulaEngine = workbook.FormulaEngine;
					// The formula engine needs the sheet, base cell and style entered before
					// Parse. ExitContext runs whether or not parsing succeeds.
					formulaEngine.EnterContext(worksheet, baseRow, baseColumn, isA1Reference);
					GrapeCity.CalcEngine.Expression expr;
					if (formulaEngine.Parse(destination, out expr))
					{
						var references = new List<WorksheetReference>();
						// Exactly one reference must come out. A union of several ranges fails.
						result = CollectWorksheetReferences(references, expr, baseRow, baseColumn) && references.Count == 1;
						if (result)
						{
							targetWorksheet = references[0].WorksheetInternal;
							reference = (GrapeCity.CalcEngine.RangeReference)references[0].Range;
						}
					}
					formulaEngine.ExitContext();

					return result;
				}
			}
			else if (bangIndex < 0)
			{
				if (extractingRef == false)
				{
					// Without a '!', the text is tried as a table name, unless a reference is only
					// being extracted. A '!' at index 0 goes to the final false.
					var table = workbook.GetTable(destination);
					if (table != null)
					{
						if ((targetWorksheet = table.Worksheet) == worksheet)
						{
							targetWorksheet = null;
						}

						reference = (GrapeCity.CalcEngine.RangeReference)table._rangeRef;
						return true;
					}
				}
			}

			targetWorksheet = null;
			return false;
		}

		private static bool CollectWorksheetReferences(List<WorksheetReference> references, GrapeCity.CalcEngine.Expression expression, int baseRow, int baseColumn)
		{
			// Holds the sheet named by the nearest enclosing sheet qualifier. It stays null for
			// unqualified references.
			Worksheet sheet = null;

			while (expression != null)
			{
				switch (expression._exprType)
				{
					case GrapeCity.CalcEngine.ExpressionTypes.SourceOperator:
						sheet = (((GrapeCity.CalcEngine.SourceOperatorExpression)expression)._leftExpr as GrapeCity.CalcEngine.ReferenceSourceExpression)?.ConstantValue as Worksheet;
						if (sheet == null)
						{
							// A qualifier that does not resolve to a Worksheet is recorded as
							// UndefinedWorksheet rather than null.
							sheet = Worksheet.UndefinedWorksheet;
						}
						expression = ((GrapeCity.CalcEngine.SourceOperatorExpression)expression)._rightExpr;
						break;

					case GrapeCity.CalcEngine.ExpressionTypes.CellReference:
					{
						var cell = ((GrapeCity.CalcEngine.CellReferenceExpression)expression).ConstantValue;
						// Relative references are resolved against baseRow and baseColumn before
						// they are stored.
						cell = cell.ToAbsolute(baseRow, baseColumn);
						references.Add(new WorksheetReference(sheet, cell.Row, cell.Column, cell.Row, cell.Column));
						return true;
					}

					case GrapeCity.CalcEngine.ExpressionTypes.RangeReference:
					{
						var range = ((GrapeCity.CalcEngine.RangeReferenceExpression)expression).ConstantValue;
						var absoluteRange = (GrapeCity.CalcEngine.RangeReference)range.ToAbsolute(baseRow, baseColumn);
						references.Add(new WorksheetReference(sheet, absoluteRange.Row, absoluteRange.Column, absoluteRange.Row2, absoluteRange.Column2));
						return true;
					}

					case GrapeCity.CalcEngine.ExpressionTypes.DefinedName:
						// Follows the name's expression. A name with no expression ends the loop
						// and returns false.
						expression = ((GrapeCity.CalcEngine.DefinedNameExpression)expression).GetDefinedName()?.Expression;
						break;

					case GrapeCity.CalcEngine.ExpressionTypes.ExpressionList:
					{
						var expressions = expression.ExpressionCount;
						for (var x = 0; x < expressions; x++)
						{
							// Each list element starts with no sheet of its own, and every element
							// must be a reference.
							if (!CollectWorksheetReferences(references, expression.GetExpression(x), baseRow, baseColumn))
							{
								return false;
							}
						}

						return true;
					}

					case GrapeCity.CalcEngine.ExpressionTypes.Parentheses:
						expression = ((GrapeCity.CalcEngine.ParenthesesExpression)expression).GetExpression(0);
						break;

					default:
						return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns null when parsing fails or any part of the expression is not a reference. The
		/// engine context is exited on both paths.
		/// </summary>
		internal static WorksheetReference[] ParseReferences(Worksheet worksheet, int baseRow, int baseColumn, string destination, bool isA1Reference)
		{
			var workbook = worksheet._workbook;
			var formulaEngine = workbook.FormulaEngine;
			formulaEngine.EnterContext(worksheet, baseRow, baseColumn, isA1Reference);
			GrapeCity.CalcEngine.Expression expr;
			if (formulaEngine.Parse(destination, out expr))
			{
				formulaEngine.ExitContext();

				var parsedReference = new System.Collections.Generic.List<WorksheetReference>();
				if (!CollectWorksheetReferences(parsedReference, expr, baseRow, baseColumn))
				{
					return null;
				}

				return parsedReference.ToArray();
			}
			formulaEngine.ExitContext();
			return null;
		}

		public static bool IsFieldNameEncodeRequired(string fieldName)
		{
			return !WorksheetDocument.IsFieldNameValidNoCache(fieldName);
		}

		/// <summary>
		/// Determines if the specified node can be deleted from a shape on its worksheet.
		/// </summary>
		public static bool IsShapePointsRemovable(GrapeCity.Spreadsheet.Drawing.IShape shape, GrapeCity.Spreadsheet.API.Drawing.FreeFormNode node)
		{
			// Nodes can only be deleted while the shape's editing data exists and its builder
			// allows it.
			var editingData = ((GrapeCity.Spreadsheet.Drawing.Shape)shape).WorksheetDrawing.ShapeEditingData;
			return editingData != null && editingData.Builder is { } builder && builder.CanDeleteNode(ref node);
		}

		public static string GetAddress(WorksheetReference place, bool includeWorkbook = false, bool relative = true)
		{
			if (place.WorksheetInternal == null)
				return null;
			var ws = place.WorksheetInternal;
			var wb = ws._workbook;
			var formulaEngine = wb.FormulaEngine;
			var reference = place.Range;

			var sb = GrapeCity.StringBuilderCache.Acquire();
			if (reference.IsOneCell())
			{
				// The relative flag chooses AbsolouteInformation, and otherwise ZeroBased, for the
				// unparsed cell.
				var cell = new GrapeCity.CalcEngine.CellReference(reference.Row, reference.Column, relative ? GrapeCity.CalcEngine.CellRelation.AbsolouteInformation : GrapeCity.CalcEngine.CellRelation.ZeroBased);
				if (formulaEngine.IsA1Reference)
				{
					GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(cell, sb, ws, null);
				}
				else
				{
					GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(cell, sb, ws, null);
				}
			}
			else
			{
				GrapeCity.CalcEngine.RangeReference range;
				// A negative row marks a column-only range, and a negative column a row-only
				// range. Each is unparsed with only the matching relation.
				if (reference.Row < 0)
				{
					var relation = relative ? GrapeCity.CalcEngine.CellRelation.AbsoluteColumn : GrapeCity.CalcEngine.CellRelation.ZeroBased;
					range = new GrapeCity.CalcEngine.RangeReference(-1, reference.Column, relation, -1, reference.Column2, relation);
				}
				else if (reference.Column < 0)
				{
					var relation = relative ? GrapeCity.CalcEngine.CellRelation.AbsoluteRow : GrapeCity.CalcEngine.CellRelation.ZeroBased;
					range = new GrapeCity.CalcEngine.RangeReference(reference.Row, -1, relation, reference.Row2, -1, relation);
				}
				else
				{
					var relation = relative ? GrapeCity.CalcEngine.CellRelation.AbsolouteInformation : GrapeCity.CalcEngine.CellRelation.ZeroBased;
					range = new GrapeCity.CalcEngine.RangeReference(reference.Row, reference.Column, relation, reference.Row2, reference.Column2, relation);
				}
				if (formulaEngine.IsA1Reference)
				{
					GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(range, sb, ws, null);
				}
				else
				{
					GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(range, sb, ws, null);
				}
			}
			if (includeWorkbook)
			{
				// The workbook's FullName is prefixed with " - ". The cached builder is released
				// on both return paths.
				return wb.FullName + " - " + GrapeCity.StringBuilderCache.GetStringAndRelease(sb);
			}

			return GrapeCity.StringBuilderCache.GetStringAndRelease(sb);
		}

		public static WorksheetReference GetWorksheetPlace(string address, IWorksheet worksheet, int row, int column, bool navigate, bool? isA1Reference = null)
		{
			var ws = (Worksheet)worksheet;

			// An address that is only the prefix yields a default reference.
			if (address.StartsWith(SpreadUriPrefix, StringComparison.OrdinalIgnoreCase))
			{
				address = address.Substring(9);
				if (string.IsNullOrEmpty(address))
					return default(WorksheetReference);
			}

			if (isA1Reference == null)
				isA1Reference = ws.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;

			// address could be defined name
			var definedName = ws.Names[address];
			if (definedName == null)
				definedName = ws.Workbook.Names[address];
			if (definedName != null)
				address = isA1Reference.Value ? definedName.GetRefersTo(row, column) : definedName.RefersToR1C1;

			if (string.IsNullOrEmpty(address))
				return default(WorksheetReference);

			var wsRef = ParseReference(ws, row, column, address, isA1Reference.Value);
			if (wsRef.IsValid(navigate))
			{
				ws = wsRef.WorksheetInternal;
				var refer = wsRef.Range;
				row = refer.Row;
				column = refer.Column;
				int bottomRow, bottomColumn;
				if (refer.BottomRight.IsEmpty())
				{
					// A single cell needs both a row and a column. Otherwise the bottom-right
					// corner is set equal to the top-left.
					if (row < 0 || column < 0)
						return default(WorksheetReference);
					bottomRow = row;
					bottomColumn = column;
				}
				else
				{
					bottomRow = refer.Row2;
					bottomColumn = refer.Column2;
				}

				return new WorksheetReference(ws, new Reference(row, column, bottomRow, bottomColumn));
			}

			return default(WorksheetReference);
		}

		private static bool IsHyperlinkCandidate(GrapeCity.CalcEngine.CellValue value)
		{
			// Only non-empty string values that the hyperlink command accepts qualify.
			return value.IsValid() && value.Type2 == GrapeCity.CalcEngine.ValueType.String && !string.IsNullOrEmpty(value.Text) && Commands.CreateHyperlinkCommand.CanCreateHyperlink(value.Text);
		}
	}
}
