/*
 * Keeps a numeric value and a caret model behind a masked text editor, and turns keystrokes and
 * clipboard actions into edits of that value rather than of the raw text. The constructor splits
 * the format string into a positive and a negative NumberFormatParser. SetValue loads a typed
 * value into a DecimalNumber and picks the formatter for its sign, and UpdateSectionLayout rounds
 * the value to that formatter. RefreshDisplay then renders the text, together with a parallel map
 * of character kinds in cachedString. Editing handlers first read the caret into a section and a
 * caretLift count (UpdateSelectionIndex), then change the digit strings and rebuild the number
 * (RebuildNumeric). They redraw, and ResetPosition maps the section and count back to a caret
 * index, so the caret follows the same digit even when group separators move.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using C1.Win.Input;

	/// <summary>
	/// Every editing path depends on cachedString matching the text last written by RefreshDisplay,
	/// one kind symbol per displayed character, so any change to the value must be followed by
	/// RefreshDisplay before the caret is read or placed again.
	/// </summary>
	internal class NumericEditLogic {
		/// <summary>
		/// Kind codes written into cachedString for each displayed character: '0' marks literals
		/// and group separators, and the others mark digit slots, exponent marks and
		/// decimal-separator characters.
		/// </summary>
		private const char LiteralSymbol          = '0';
		private const char IntegerSymbol          = '1';
		private const char FractionSymbol         = '2';
		private const char ExponentMarkSymbol     = '3';
		private const char ExponentDigitSymbol    = '4';
		private const char DecimalSeparatorSymbol = '5';

		private const int NoSection       = 0;
		private const int IntegerSection  = 1;
		private const int FractionSection = 2;
		private const int ExponentSection = 3;

		private NumericInputHandler manager;
		private ITextEditorBase numericInput;
		private NumberFormatInfo numericInfo;
		private Type type;
		private NumberFormatParser positiveFormatter;
		private NumberFormatParser negativeFormatter;
		private bool hasNullValue;
		private bool isPositiveInfinity;
		private bool isNegativeInfinity;
		private bool isNaN;
		private DecimalNumber numeric;
		/// <summary>
		/// Either positiveFormatter or negativeFormatter, chosen by the sign of the current value.
		/// </summary>
		private NumberFormatParser currentFormatter;
		/// <summary>
		/// Holds the kind map from the last RefreshDisplay, aligned index by index with the editor
		/// text.
		/// </summary>
		private string cachedString;
		private bool hasFraction;
		private bool hasExponent;
		/// <summary>
		/// Set while SetTextSafely is writing text, so that ValidateEmpty can tell these internal
		/// writes from user edits.
		/// </summary>
		private bool updatingText;
		private bool isDecimalPlaced;
		/// <summary>
		/// Together with caretLift, this holds the caret as a digit position. In the integer and
		/// exponent sections caretLift counts digits to the right of the caret, and in the fraction
		/// section it counts fraction digits to its left.
		/// </summary>
		private int section;
		private int caretLift;
		private int caretIndex;

		internal NumericEditLogic(NumericInputHandler manager, ITextEditorBase control, Type instanceType, string format) {
			this.manager      = manager;
			this.numericInput = control;
			this.numericInfo  = control.CultureInfo.NumberFormat;
			this.type         = instanceType;
			int length        = format.Length;
			// A simple format is one letter followed by at most two digits, such as "N2" or "G" or
			// "D10". Its single section serves as both the positive and the negative formatter.
			bool isSimpleFormat = (format[0] >= 'A' && format[0] <= 'Z' || format[0] >= 'a' && format[0] <= 'z') && (length == 1 || (format[1] >= '0' && format[1] <= '9' && (length == 2 || (format[2] >= '0' && format[2] <= '9' && length == 3))));
			string positiveString, negativeString;
			bool isTerminal = false;
			if (isSimpleFormat) {
				positiveString = format;
				negativeString = format;
			} else {
				// Search for the location of the first separator (';').
				int firstSeparator = -1;
				// The scan skips any character after a backslash and anything inside single or
				// double quotes, so a ';' written as a literal does not split sections.
				int secondSeparator = -1;
				bool escaped = false;
				bool literalMode = false;
				bool customLiteralMode = false;
				char ch;
				for (int i = 0; i < format.Length; i++) {
					ch = format[i];
					if (escaped)
						escaped = false;
					else if (ch == '\\')
						escaped = true;
					else if (literalMode) {
						if (ch == '\'')
							literalMode = false;
					} else if (customLiteralMode) {
						if (ch == '"')
							customLiteralMode = false;
					} else if (ch == '\'')
						literalMode = true;
					else if (ch == '\"')
						customLiteralMode = true;
					else if (ch == ';') {
						if (firstSeparator == -1)
							firstSeparator = i;
						else {
							// A second section separator
							secondSeparator = i;
							break;
						}
					}
				} // for
				// For "#,##0.00;(#,##0.00)" the first ';' is at index 8, which gives positive
				// "#,##0.00" and negative "(#,##0.00)". With no ';' at all, both use the whole
				// format and the negative one is marked terminal.
				if (secondSeparator == -1) {
					// So there is less than two section separators.
					if (firstSeparator == -1) {
						// So there is no section separator.
						positiveString = format;
						negativeString = format;
						isTerminal = true;
					} else {
						// Let the first part be the preliminarily positive sub-formatter, the second part be the negative.
						positiveString = format.Substring(0, firstSeparator);
						negativeString = format.Substring(firstSeparator + 1);
					}  // if (firstSeparator == -1)
				} else {
					// So there are two or more separators.
					positiveString = format.Substring(0, firstSeparator);
					// In "0.0;;x" the separators are at 3 and 4, so the negative length is 0 and
					// the negative section reuses the positive text as terminal. Text after the
					// second separator is not kept.
					int negativeLength = secondSeparator - firstSeparator - 1;
					if (negativeLength == 0) {
						negativeString = positiveString;
						isTerminal = true;
					} else {
						negativeString = format.Substring(firstSeparator + 1, negativeLength);
					}
				}
			} // if (isSimpleFormat)
			positiveFormatter = new NumberFormatParser(positiveString, isSimpleFormat, false, this.type, this.numericInfo, false);
			negativeFormatter = new NumberFormatParser(negativeString, isSimpleFormat, true, this.type, this.numericInfo, isTerminal);
			// The front-sign flag is moved off the positive formatter; the negative formatter
			// keeps it only when it is terminal.
			if (positiveFormatter.NegativeSignAtFront) {
				positiveFormatter.NegativeSignAtFront = false;
				negativeFormatter.NegativeSignAtFront = isTerminal;
			}
		}
		/// <summary>
		/// Starting in the exponent section with a lift of 0 makes ResetPosition fall through to
		/// the end of the rightmost part present: the exponent, else the fraction, else the integer
		/// digits.
		/// </summary>
		internal void ResetState() {
			hasNullValue = false;
			isPositiveInfinity = false;
			isNegativeInfinity = false;
			isNaN = false;
			currentFormatter = this.positiveFormatter;
			hasFraction = false;
			hasExponent = false;
			section = ExponentSection;
			caretLift = 0;
		}
		/// <summary>
		/// Each branch stores the value, chooses the formatter by sign and rounds, and only then
		/// are the text and the caret model rebuilt from the result.
		/// </summary>
		internal void SetValue(object o) {
			ResetState();
			if (ValueHelper.IsNullOrDBNull(o)) {
				hasNullValue = true;
			} else if (type == typeof(decimal)) {
				decimal d = (decimal)o;
				this.numeric = new DecimalNumber(d);
				if (d < 0)
					currentFormatter = this.negativeFormatter;
				else
					currentFormatter = this.positiveFormatter;
				UpdateSectionLayout();
			} else if (type == typeof(double)) {
				double d = (double)o;
				if (double.IsPositiveInfinity(d))
					isPositiveInfinity = true;
				else if (double.IsNegativeInfinity(d))
					isNegativeInfinity = true;
				else if (double.IsNaN(d))
					isNaN = true;
				else {
					this.numeric = new DecimalNumber(d);
					if (d < 0)
						currentFormatter = this.negativeFormatter;
					else
						currentFormatter = this.positiveFormatter;
					UpdateSectionLayout();
				}
			} else if (type == typeof(float)) {
				float f = (float)o;
				if (float.IsPositiveInfinity(f))
					isPositiveInfinity = true;
				else if (float.IsNegativeInfinity(f))
					isNegativeInfinity = true;
				else if (float.IsNaN(f))
					isNaN = true;
				else {
					this.numeric = new DecimalNumber((double)f);
					if (f < 0)
						currentFormatter = this.negativeFormatter;
					else
						currentFormatter = this.positiveFormatter;
					UpdateSectionLayout();
				}
			} else {
				// Integer series
				bool isNegative = false;
				// Integer types are carried as an unsigned magnitude with a separate sign flag.
				ulong ul = 0;
				if (type == typeof(byte))
					ul = (byte)o;
				else if (type == typeof(ushort))
					ul = (ushort)o;
				else if (type == typeof(uint))
					ul = (uint)o;
				else if (type == typeof(ulong))
					ul = (ulong)o;
				else if (type == typeof(sbyte)) {
					sbyte value = (sbyte)o;
					if (value < 0) {
						isNegative = true;
						// For a hexadecimal format, a negative value keeps its two's-complement
						// bits, so sbyte -1 becomes 255 ("FF"). A MinValue has no positive
						// counterpart, so it is read as the same-width unsigned type, which is its
						// exact magnitude: (uint)int.MinValue is 2147483648.
						if (positiveFormatter.IsHexadecimal || value == sbyte.MinValue)
							ul = (byte)value;
						else
							ul = (ulong)-(int)value;
					} else
						 ul = (ulong)value;
				} else if (type == typeof(short)) {
					short value = (short)o;
					if (value < 0) {
						isNegative = true;
						if (positiveFormatter.IsHexadecimal || value == short.MinValue)
							ul = (ushort)value;
						else
							ul = (ulong)-value;
					} else
						ul = (ulong)value;
				} else if (type == typeof(int)) {
					int value = (int)o;
					if (value < 0) {
						isNegative = true;
						if (positiveFormatter.IsHexadecimal || value == int.MinValue)
							ul = (uint)value;
						else
							ul = (ulong)-value;
					} else
						ul = (ulong)value;
				} else if (type == typeof(long)) {
					long value = (long)o;
					if (value < 0) {
						isNegative = true;
						if (positiveFormatter.IsHexadecimal || value == long.MinValue)
							ul = (ulong)value;
						else
							ul = (ulong)-value;
					} else
						ul = (ulong)value;
				}
				this.numeric = new DecimalNumber(ul, isNegative, positiveFormatter.IsHexadecimal);
				if (isNegative)
					currentFormatter = this.negativeFormatter;
				else
					currentFormatter = this.positiveFormatter;
				UpdateSectionLayout();
			}
			// The text is written first so that UpdateSelectionIndex reads the caret against the
			// new kind map.
			RefreshDisplay(true);
			UpdateSelectionIndex();
		}
		internal void HandleEmptyText() {
			// Here the value becomes an empty negative number, the display is rebuilt without
			// pushing the text to the editor, and the caret is placed. After that, cachedString is
			// left as a single literal mark.
			if (numericInput.Text.Length < numericInput.GetCaretIndex()) {
				cachedString = "";
				ResetState();
				currentFormatter = this.negativeFormatter;
				this.numeric = new DecimalNumber(true, "", "", "", false, currentFormatter.IsHexadecimal, currentFormatter.ThousandsScale);
				RefreshDisplay(false);
				this.ResetPosition();
				cachedString = "0";
			}
		}
		/// <summary>
		/// The infinity and NaN flags are only reported for double and float. Every other type
		/// converts the DecimalNumber through ToValue.
		/// </summary>
		internal object GetValue() {
			// Return the general-typed variable whose value is represented by the numeric.
			if (hasNullValue)
				return DBNull.Value;
			else if (type == typeof(double)) {
				if (isPositiveInfinity)
					return double.PositiveInfinity;
				else if (isNegativeInfinity)
					return double.NegativeInfinity;
				else if (isNaN)
					return double.NaN;
				else
					return numeric.ToValue(type);
			} else if (type == typeof(float)) {
				if (isPositiveInfinity)
					return float.PositiveInfinity;
				else if (isNegativeInfinity)
					return float.NegativeInfinity;
				else if (isNaN)
					return float.NaN;
				else
					return numeric.ToValue(type);
			} else
				return numeric.ToValue(type);
		}
		/// <summary>
		/// Values whose Exponent lies between -3 and maxLength are laid out without an exponent,
		/// and the rest use exponent digits. For maxLength 6, Exponent 2 gives a PaddingWidth of 4
		/// and no spacing, while Exponent 8 gives a PaddingWidth of 5 plus ExponentDigitCount
		/// spacing.
		/// </summary>
		private void RoundFormat(DecimalNumber n, int maxLength) {
			if (n.Exponent <= maxLength && n.Exponent >= -3) {
				currentFormatter.PaddingWidth = maxLength - n.Exponent;
				currentFormatter.SpacingWidth = 0;
			} else {
				currentFormatter.PaddingWidth = maxLength - 1;
				currentFormatter.SpacingWidth = currentFormatter.ExponentDigitCount;
			}
			n.Format(currentFormatter);
		}
		internal void UpdateSectionLayout() {
			// The minimum digit counts are reset on each call because RoundFormat and Format work
			// on these shared formatter fields.
			currentFormatter.LeadingZeroCount  = currentFormatter.MinIntegerDigits;
			currentFormatter.TrailingZeroCount = currentFormatter.MinFractionDigits;
			if (currentFormatter.FormatSpecifier == 'g') {
				RoundFormat(numeric, currentFormatter.SignificantDigits);
			} else if (currentFormatter.FormatSpecifier == 'r') {
				// Round-trip mode rounds a copy to the significant digits. If that changes the
				// value, the original is formatted with two more digits; otherwise the rounded
				// copy is kept.
				DecimalNumber n_backup = numeric.Clone();
				RoundFormat(n_backup, currentFormatter.SignificantDigits);
				if (!n_backup.IsEqualTo(numeric)) {
					RoundFormat(numeric, currentFormatter.SignificantDigits + 2);
				} else
					numeric = n_backup;
			} else {
				// In the fixed path, PaddingWidth takes the formatter's own fraction digit count
				// instead of one derived from the exponent.
				currentFormatter.PaddingWidth    = currentFormatter.FractionDigitCount;
				currentFormatter.SpacingWidth    = currentFormatter.ExponentDigitCount;
				numeric.Format(currentFormatter);
			}
			// These flags decide whether RefreshDisplay shows the decimal separator and exponent
			// mark, even when their digit strings are empty.
			hasFraction                      = numeric.FractionDigits.Length > 0;
			hasExponent                      = numeric.ExponentText.Length > 0;
		}
		internal void RefreshDisplay(bool updatetext = true) {
			// A null value shows as empty text, and infinities and NaN show the culture symbols.
			// In these cases cachedString is left as it was, and the callers check IsCorrect
			// before reading it.
			if (!IsCorrect()) {
				if (hasNullValue) {
					SetTextSafely("", updatetext);
				} else if (isPositiveInfinity) {
					SetTextSafely(numericInfo.PositiveInfinitySymbol, updatetext);
				} else if (isNegativeInfinity) {
					SetTextSafely(numericInfo.NegativeInfinitySymbol, updatetext);
				} else {
					SetTextSafely(numericInfo.NaNSymbol, updatetext);
				}
				return;
			}
			// Pattern and PatternKinds are parallel templates. Each is copied so that slots can be
			// filled, inserted or removed in both at once, keeping the kind map aligned.
			StringBuilder result    = new StringBuilder(currentFormatter.Pattern.ToString());
			StringBuilder symbol    = new StringBuilder(currentFormatter.PatternKinds.ToString());
			int pos = 0;
			int slotCount = 0;
			// slotCount is decremented before each digit, so it starts at the group size plus one
			// and the separator lands before the (size + 1)th digit. When the group size is 0 or
			// missing, the count goes negative and never reaches zero, so no separators are
			// inserted.
			if (currentFormatter.GroupSizes.Length != 0 && currentFormatter.GroupSizes[0] > 0)
				slotCount = currentFormatter.GroupSizes[0] + 1;
			// Integer
			int leftNL = numeric.IntegerDigits.Length;
			int leftLength = result.Length;
			int lastFillIndex = -1;
			while (leftLength > 0) {
				leftLength--;
				if (symbol[leftLength] == IntegerSymbol) {
					if (leftNL > 0) {
						slotCount--;
						if (slotCount == 0) {
							// The separator goes just to the right of the slot about to be filled.
							// Once the last group size is reached it repeats, because pos stops
							// advancing.
							result.Insert(leftLength + 1, currentFormatter.GroupSeparator);
							symbol.Insert(leftLength + 1, new string(LiteralSymbol, currentFormatter.GroupSeparator.Length));
							if (pos != currentFormatter.GroupSizes.Length - 1)
								pos++;
							slotCount = currentFormatter.GroupSizes[pos];
						}
						leftNL--;
						result[leftLength] = numeric.IntegerDigits[leftNL];
						lastFillIndex = leftLength;
					} else {
						result.Remove(leftLength, 1);
						symbol.Remove(leftLength, 1);
					}
				}
			}
			// Digits beyond the template's slots are inserted before the leftmost filled slot, and
			// grouping continues. If the template has no integer slot at all, the digits are not
			// shown.
			if (lastFillIndex >= 0) {
				while (leftNL > 0) {
					slotCount--;
					if (slotCount == 0) {
						result.Insert(lastFillIndex, currentFormatter.GroupSeparator);
						symbol.Insert(lastFillIndex, new string(LiteralSymbol, currentFormatter.GroupSeparator.Length));
						if (pos != currentFormatter.GroupSizes.Length - 1)
							pos++;
						slotCount = currentFormatter.GroupSizes[pos];
					}
					leftNL--;
					result.Insert(lastFillIndex, numeric.IntegerDigits[leftNL]);
					symbol.Insert(lastFillIndex, IntegerSymbol);
				}
			}
			// Decimal
			leftNL = 0;
			leftLength = 0;
			int padLength = numeric.FractionDigits.Length;
			bool needsP = hasFraction;
			while (leftLength < result.Length) {
				if (symbol[leftLength] == FractionSymbol) {
					if (needsP) {
						needsP = false;
						result.Insert(leftLength, currentFormatter.DecimalSeparator);
						int lengthInserted = currentFormatter.DecimalSeparator.Length;
						symbol.Insert(leftLength, new string(DecimalSeparatorSymbol, lengthInserted));
						leftLength += lengthInserted;
					}
					// Fraction slots beyond the number of fraction digits are removed, so the text
					// never shows padding that is not in the value.
					if (leftNL < padLength) {
						result[leftLength] = numeric.FractionDigits[leftNL];
						leftNL++;
						leftLength++;
					} else {
						result.Remove(leftLength, 1);
						symbol.Remove(leftLength, 1);
					}
				} else if (symbol[leftLength] == ExponentMarkSymbol) {
					// The exponent placeholder is replaced by the positive or negative prefix only
					// when hasExponent is set, followed by the exponent digits.
					result.Remove(leftLength, 1);
					symbol.Remove(leftLength, 1);
					int padLength2 = numeric.ExponentText.Length;
					if (hasExponent && !numeric.IsExponentNegative) {
						result.Insert(leftLength, currentFormatter.PositiveExponentPrefix);
						symbol.Insert(leftLength, new string(ExponentMarkSymbol, currentFormatter.PositiveExponentPrefix.Length));
						leftLength += currentFormatter.PositiveExponentPrefix.Length;
					} else if (hasExponent && numeric.IsExponentNegative) {
						result.Insert(leftLength, currentFormatter.NegativeExponentPrefix);
						symbol.Insert(leftLength, new string(ExponentMarkSymbol, currentFormatter.NegativeExponentPrefix.Length));
						leftLength += currentFormatter.NegativeExponentPrefix.Length;
					}
					// Deal with exponent number
					if (padLength2 > 0) {
						result.Insert(leftLength, numeric.ExponentText);
						symbol.Insert(leftLength, new string(ExponentDigitSymbol, padLength2));
						leftLength += padLength2;
					}
				} else
					leftLength++;
			} // while
			// The kind map is stored before the text is set, so handlers that react to the text
			// change see a matching map.
			cachedString = symbol.ToString();
			SetTextSafely(result.ToString(), updatetext);
		}
		/// <summary>
		/// The previous flag is saved and restored rather than cleared, so nested calls keep the
		/// outer write marked. The finally block restores it even if SetText throws.
		/// </summary>
		internal void SetTextSafely(string text, bool updatetext = true) {
			bool previousState = updatingText;
			updatingText = true;
			try {
				numericInput.SetText(text, updatetext);
			} finally {
				updatingText = previousState;
			}
		}
		private bool IsCorrect() {
			return !hasNullValue && !isPositiveInfinity && !isNegativeInfinity && !isNaN;
		}
      #region Update selection index
		/// <summary>
		/// This converts the selection start into a section and caretLift. For "1,234.5" the kind
		/// map is "1011152"; a caret at index 2 falls in the integer section with caretLift 3,
		/// because the digits 2, 3 and 4 lie between the caret and the separator.
		/// </summary>
		private void UpdateSelectionIndex() {
			if (IsCorrect()) {
				this.caretIndex = numericInput.SelectionStart;
				this.caretLift = 0;
				if (caretIndex > 0) {
					// A caret right after an exponent mark or exponent digit is in the exponent
					// section, and caretLift counts the exponent digits to its right.
					if (cachedString[caretIndex - 1] == ExponentDigitSymbol || cachedString[caretIndex - 1] == ExponentMarkSymbol) {
						int it = caretIndex;
						section = ExponentSection;
						while (it < cachedString.Length) {
							if (cachedString[it] == ExponentDigitSymbol || cachedString[it] == ExponentMarkSymbol) {
								if (cachedString[it] == ExponentDigitSymbol)
									caretLift++;
								it++;
							} else
								break;
						}
						return;
					}
				}
				int firstIndex = cachedString.IndexOf(DecimalSeparatorSymbol);
				// After the decimal separator, caretLift counts the fraction slots between the
				// separator and the caret.
				if (firstIndex != -1 && firstIndex < caretIndex) {
					section = FractionSection;
					firstIndex++;
					while(firstIndex < caretIndex) {
						if (cachedString[firstIndex] == FractionSymbol)
							caretLift++;
						firstIndex++;
					}
					return;
				}
				// Default back to the integer section.
				section = IntegerSection;
				// Without a separator the count runs from the end of the text, so caretLift is the
				// number of integer digits at or right of the caret.
				if (firstIndex == -1)
					firstIndex = cachedString.Length;
				firstIndex--;
				while(firstIndex >= caretIndex) {
					if (cachedString[firstIndex] == IntegerSymbol)
						caretLift++;
					firstIndex--;
				}
			} else {
				// A value that is null, infinite or NaN has no digits, so the caret is recorded as
				// position 0 with lift -1.
				section = NoSection;
				this.caretLift = -1;
				this.caretIndex = 0;
			}
		}
      #endregion
      #region Process a single content.
		/// <summary>
		/// This is the inverse of UpdateSelectionIndex: it walks the kind map to find the index for
		/// the stored section and caretLift. A section that is missing falls through to the next
		/// one to the left.
		/// </summary>
		private void ResetPosition() {
			if (!IsCorrect()) {
				numericInput.ClearSelection();
				return;
			}
			if (section == NoSection) {
				section = ExponentSection;
				this.caretLift = 0;
			}
			if (section == ExponentSection) {
				// The caret starts after the last exponent digit and moves left one digit per unit
				// of caretLift. With no digits, it goes after the exponent mark.
				int exponentIndex = cachedString.LastIndexOf(ExponentDigitSymbol);
				if (exponentIndex == -1)
					exponentIndex = cachedString.LastIndexOf(ExponentMarkSymbol);
				if (exponentIndex != -1) {
					while (this.caretLift > 0 && exponentIndex >= 0 && cachedString[exponentIndex] == ExponentDigitSymbol)
						{this.caretLift--; exponentIndex--;}
					numericInput.SelectRange(exponentIndex + 1, 0);
					return;
				}
				section = FractionSection;
				// int.MaxValue means "after the last fraction digit", because the walk below stops
				// at the end of the text.
				this.caretLift = int.MaxValue;
			}
			if (section == FractionSection) {
				// A lift of 0 puts the caret on the first fraction slot, and each unit moves it
				// past one more fraction digit. Running off the end puts it after the last digit
				// seen.
				int fractionIndex = cachedString.IndexOf(FractionSymbol);
				if (fractionIndex != -1) {
					int tempIndex = fractionIndex;
					while (this.caretLift > 0) {
						fractionIndex++;
						if (fractionIndex == cachedString.Length) {
							fractionIndex = tempIndex + 1;
							break;
						}
						if (cachedString[fractionIndex] == FractionSymbol) {
							this.caretLift--;
							tempIndex = fractionIndex;
						}
					}
					numericInput.SelectRange(fractionIndex, 0);
					return;
				}
				// When the fraction is shown but empty, the caret goes right after the separator.
				fractionIndex = cachedString.IndexOf(DecimalSeparatorSymbol);
				if (fractionIndex != -1) {
					numericInput.SelectRange(fractionIndex + 1, 0);
					return;
				}
				section = IntegerSection;
				this.caretLift = 0;
			}
			// With no integer digits, the caret goes past the leading literal characters of the
			// pattern.
			int integralIndex = cachedString.LastIndexOf(IntegerSymbol);
			if (integralIndex == -1) {
				integralIndex = 0;
				while(integralIndex < currentFormatter.PatternKinds.Length && currentFormatter.PatternKinds[integralIndex] == LiteralSymbol)
					integralIndex++;
				numericInput.SelectRange(integralIndex, 0);
				return;
			}
			// A lift of 0 puts the caret after the last integer digit, and a lift of 1 puts it
			// before that digit.
			if (this.caretLift <= 1) {
				numericInput.SelectRange(integralIndex - this.caretLift + 1, 0);
				return;
			} else {
				// Larger lifts walk left over integer digits only, skipping group separators. For
				// "1,234" with lift 3, the caret lands at index 2, before the "2".
				int previousIndex = integralIndex;
				this.caretLift--;
				integralIndex--;
				while(integralIndex >= 0) {
					if (cachedString[integralIndex] == IntegerSymbol) {
						previousIndex = integralIndex;
						this.caretLift--;
						if (this.caretLift == 0)
							break;
					}
					integralIndex--;
				}
				numericInput.SelectRange(previousIndex, 0);
			}
		}
		/// <summary>
		/// Call this after changing any digit string, so that the number is re-created from its
		/// current parts.
		/// </summary>
		private void RebuildNumeric() {
			// For hexadecimal signed types, the sign comes from the top bit of the type's width:
			// "FF" on sbyte is 255, which is above 127, so it is negative. A value that does not
			// fit in a ulong throws here.
			if (numeric.IsHexadecimal && numeric.IntegerDigits.Length > 0) {
				ulong value = ulong.Parse(numeric.IntegerDigits, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				if (type == typeof(sbyte))
					numeric.IsNegative = (byte)value > sbyte.MaxValue;
				else if (type == typeof(short))
					numeric.IsNegative = (ushort)value > short.MaxValue;
				else if (type == typeof(int))
					numeric.IsNegative = (uint)value > int.MaxValue;
				else if (type == typeof(long))
					numeric.IsNegative = value > long.MaxValue;
			}
			numeric = new DecimalNumber(numeric.IsNegative, numeric.IntegerDigits, numeric.FractionDigits, numeric.ExponentText, numeric.IsExponentNegative, numeric.IsHexadecimal, numeric.Scale);
		}
		#region Set the symbol to be negative or positive
		/// <summary>
		/// With toggle set, the sign flips. Otherwise it is set to isNegative and nothing happens
		/// when it already matches, because the XOR is false. The caret section picks the target:
		/// in the exponent section the exponent sign changes, and otherwise the sign of the whole
		/// number changes.
		/// </summary>
		private void SetSymbol(bool toggle, bool isNegative) {
			UpdateSelectionIndex();
			if (section == NoSection)
				return;
			if (section == ExponentSection) {
				if (!toggle && !(numeric.IsExponentNegative ^ isNegative))
					return;
				numeric.IsExponentNegative = !numeric.IsExponentNegative;
				RebuildNumeric();
			} else if (section == IntegerSection || section == FractionSection) {
				if (!toggle && !(numeric.IsNegative ^ isNegative))
					return;
				// A sign change can alter the hexadecimal digits, so a nonzero hexadecimal value
				// is laid out again with the newly chosen formatter.
				numeric.NegateHexDigits(type);
				if (numeric.IsNegative)
					currentFormatter = this.negativeFormatter;
				else
					currentFormatter = this.positiveFormatter;
				if (numeric.IsHexadecimal && !numeric.IsZero)
					UpdateSectionLayout();
			}
			RefreshDisplay(true);
			ResetPosition();
		}
		#endregion
		/// <summary>
		/// If a fraction already exists, the caret just moves to its start. Otherwise the integer
		/// digits right of the caret become the fraction: with DigitCount 4 and selStart 2, "1234"
		/// splits into "12" and "34".
		/// </summary>
		private void PlaceDecimalPoint() {
			int selStart = numericInput.SelectionStart;
			SetEmptyIfDeleteAll(selStart, numericInput.SelectionLength);
			// section < FractionSection means the caret is in the integer section or there is no
			// value, so the point is placed at most once per fraction.
			if (currentFormatter.HasDecimalPoint && section < FractionSection) {
				section = FractionSection;
				this.caretLift = 0;
				if (hasFraction) {
					RebuildNumeric();
				} else {
					hasFraction = true;
					if (selStart < numeric.DigitCount) {
						int movedLength = numeric.DigitCount - selStart;
						string integerPart = numeric.IntegerDigits.Substring(0, numeric.IntegerDigits.Length - movedLength);
						string fractionPart = numeric.IntegerDigits.Substring(numeric.IntegerDigits.Length - movedLength, movedLength);
						numeric = new DecimalNumber(numeric.IsNegative, integerPart, fractionPart, numeric.ExponentText, numeric.IsExponentNegative, numeric.IsHexadecimal, numeric.Scale);
					}
				}
				RefreshDisplay(true);
				ResetPosition();
			}
		}
		/// <summary>
		/// A key counts as enabled only when all of its bits are set in the manager's KeyMode.
		/// </summary>
		private bool SupportsEditingKey(NumericInputKeys key) {
			return (manager.KeyMode & key) == key;
		}
		#region Set the exponent part
		/// <summary>
		/// Pressing the key again while an exponent exists clears its digits. In either case the
		/// caret goes to the exponent.
		/// </summary>
		private void SetExponent() {
			if (currentFormatter.UseExponent) {
				SetEmptyIfDeleteAll(numericInput.SelectionStart, numericInput.SelectionLength);
				section = ExponentSection;
				this.caretLift = 0;
				if (hasExponent) {
					numeric.ExponentText = "";
					RebuildNumeric();
				} else
					hasExponent = true;
				RefreshDisplay(true);
				ResetPosition();
			}
		}
		#endregion
		/// <summary>
		/// The kind map is walked from right to left, with a counter for each digit string, so each
		/// displayed digit maps to its index. Digits inside [selStart, selStart + selLength) are
		/// removed.
		/// </summary>
		private void DeleteString(int selStart, int selLength) {
			// These checks record whether the selection covered the separator or the exponent
			// mark, which decides below whether an emptied part is hidden.
			bool hadDecimalSeparator = (cachedString.IndexOf(DecimalSeparatorSymbol, selStart, selLength) != -1);
			bool hadExponentMark     = (cachedString.IndexOf(ExponentMarkSymbol, selStart, selLength) != -1);
			StringBuilder integralNumber = new StringBuilder(this.numeric.IntegerDigits);
			StringBuilder decimalNumber = new StringBuilder(this.numeric.FractionDigits);
			StringBuilder exponentNumber = new StringBuilder(this.numeric.ExponentText);
			int end = selStart + selLength;
			int intDeleter = integralNumber.Length;
			int decDeleter = decimalNumber.Length;
			int expDeleter = exponentNumber.Length;
			bool hasIntegralDeleted = false;           // Has integer part been deleted
			bool hasExponentDeleted = false;           // Has exponent part been deleted
			for (int i = cachedString.Length - 1; i >= 0; i--) {
				if (cachedString[i] == IntegerSymbol) {
					intDeleter--;
					if (i >= selStart && i < end) {
						integralNumber.Remove(intDeleter, 1);
						// For the integer part, the rightmost deleted digit sets the caret to the
						// count of digits left to its right. Deleting "34" from "12345" leaves
						// "1235" with lift 1.
						if (!hasIntegralDeleted) {
							section = IntegerSection;
							this.caretLift = integralNumber.Length - intDeleter;
							hasIntegralDeleted = true;
						}
					}
				}
				if (cachedString[i] == FractionSymbol) {
					decDeleter--;
					if (i >= selStart && i < end) {
						decimalNumber.Remove(decDeleter, 1);
						// For the fraction, each deletion overwrites the lift, so the leftmost
						// deleted digit wins, and its index is the number of digits before the
						// caret.
						section = FractionSection;
						this.caretLift = decDeleter;
					}
				}
				if (cachedString[i] == ExponentDigitSymbol) {
					expDeleter--;
					if (i >= selStart && i < end) {
						exponentNumber.Remove(expDeleter, 1);
						if (!hasExponentDeleted) {
							section = ExponentSection;
							this.caretLift = (exponentNumber.Length - expDeleter);
							hasExponentDeleted = true;
						}
					}
				}
			}
			this.numeric.IntegerDigits = integralNumber.ToString();
			this.numeric.FractionDigits = decimalNumber.ToString();
			this.numeric.ExponentText = exponentNumber.ToString();
			RebuildNumeric();
			// A part is hidden only when it is now empty and its marker was inside the selection.
			if (decimalNumber.Length == 0 & hadDecimalSeparator)
				hasFraction = false;
			if (exponentNumber.Length == 0 & hadExponentMark)
				hasExponent = false;
			// If the selection covered a leading minus sign, the value is made positive. SetSymbol
			// does the redraw and caret placement, hence the early return.
			if (currentFormatter.NegativeSignAtFront) {
				int indexOfMinus = numericInput.Text.IndexOf(numericInfo.NegativeSign);
				if (indexOfMinus != -1 && selStart <= indexOfMinus && selStart +
					selLength > indexOfMinus) {
					SetSymbol(false, false);
					return;
				}
			}
			RefreshDisplay(true);
			ResetPosition();
		}
		/// <summary>
		/// This returns true when it replaced the value with an empty one, either because the value
		/// was null, infinite or NaN, or because the whole text was selected.
		/// </summary>
		private bool SetEmptyIfDeleteAll(int selStart, int selLength) {
			if (!IsCorrect() || (selStart == 0 && selLength == cachedString.Length)) {
				ResetState();
				this.numeric = new DecimalNumber(false, "", "", "", false, currentFormatter.IsHexadecimal, currentFormatter.ThousandsScale);
				RefreshDisplay(false);
				ResetPosition();
				return true;
			}
			return false;
		}
		internal bool ValidateEmpty() {
			// While an internal write is in progress, the text is always accepted. Non-empty user
			// text is discarded by redrawing from the model, and only empty text turns the value
			// into null.
			if (updatingText)
				return true;
			if (!string.IsNullOrEmpty(numericInput.Text)) {
				RefreshDisplay(true);
				return false;
			} else {
				ResetState();
				hasNullValue = true;
				return true;
			}
		}
		#endregion

		internal void HandleKeyDown(KeyEventArgs e) {
			// GetCaretIndex supplies the length limit that the insert paths below check against.
			this.isDecimalPlaced = false;
			int maxLength = numericInput.GetCaretIndex();
			switch (e.KeyCode) {
			// Up, Down, PageUp and PageDown are marked handled without action, while Home and End
			// return unhandled and are left to the editor.
			case Keys.PageDown:
			case Keys.PageUp:
			case Keys.Down  :
			case Keys.Up    :
				break;
			case Keys.Home  :
			case Keys.End   :
				return;
			case Keys.Left  :
			#region key left
				if (!IsCorrect())
					return;
				// The caret jumps left to the next non-literal character, skipping literals. It
				// repeats while it lands on a decimal separator or exponent mark preceded by a
				// literal or by the same kind, so it does not stop inside or in front of those
				// marks.
				int selectionStart = numericInput.SelectionStart;
				int delta;
				while (true) {
					delta = 0;
					for (int i = selectionStart - 1;i >= 0;i--) {
						if (cachedString[i] != LiteralSymbol) {
							delta = i + 1;
							if (delta != selectionStart)
								break;
							delta--;
							break;
						}
					}
					selectionStart = delta;
					if (delta <= 0)
						break;
					if (cachedString[delta] == DecimalSeparatorSymbol && (cachedString[delta - 1] == LiteralSymbol | cachedString[delta - 1] == DecimalSeparatorSymbol))
						continue;
					if (cachedString[delta] == ExponentMarkSymbol && (cachedString[delta - 1] == LiteralSymbol | cachedString[delta - 1] == ExponentMarkSymbol))
						continue;
					break;
				} // while
				numericInput.SelectRange(delta, 0);
				break;
			#endregion
			case Keys.Right :
			#region key right
				if (!IsCorrect())
					return;
				// This mirrors the Left key: the caret moves right over literals to the next
				// non-literal character, with the same repeat rule for separators and exponent
				// marks.
				selectionStart = numericInput.SelectionStart;
				int end;
				while (true) {
					end = cachedString.Length;
					for (int i = selectionStart;i < end;i++) {
						if (cachedString[i] != LiteralSymbol) {
							if (i == selectionStart) {
								end = i + 1;
								break;
							}
							end = i;
							break;
						}
					}
					selectionStart = end;
					if (end >= cachedString.Length)
						break;
					if (cachedString[end] == DecimalSeparatorSymbol && (cachedString[end - 1] == LiteralSymbol | cachedString[end - 1] == DecimalSeparatorSymbol))
						continue;
					if (cachedString[end] == ExponentMarkSymbol && (cachedString[end - 1] == LiteralSymbol | cachedString[end - 1] == ExponentMarkSymbol))
						continue;
					break;
				} // while
				numericInput.SelectRange(end, 0);
				break;
			#endregion
			case Keys.Delete:
			#region Delete
				// Retrieve the text in the inputer.
				int selStart = numericInput.SelectionStart;
				int selLength = numericInput.SelectionLength;
				string text = numericInput.Text;
				// For a valid value, this stays true only if the caret is before the end and the
				// map has only literals, or if the selection spans the whole map. For null,
				// infinite or NaN text, any caret before the end clears the value to null.
				bool isSelAll = selStart < text.Length;     // Is it select all
				if (IsCorrect() & isSelAll) {
					for (int i = 0; i < cachedString.Length; i++) {
						if (cachedString[i] != LiteralSymbol) {
							isSelAll = false;
							break;
						}
					}
					isSelAll |= (selLength == cachedString.Length);
				}
				if (isSelAll) {
					ResetState();
					hasNullValue = true;
				}
				UpdateSelectionIndex();
				if (section != NoSection) {
					// A selection is deleted as a block. With no selection, a caret at or before a
					// leading minus sign removes the sign instead of a digit.
					if (selLength > 0) {
						DeleteString(selStart, selLength);
						break;
					}
					if (currentFormatter.NegativeSignAtFront) {
						int indexOfMinus = text.IndexOf(numericInfo.NegativeSign);
						if (indexOfMinus != -1 && selStart <= indexOfMinus) {
							SetSymbol(false, false);
							break;
						} // if (indexOfMinus != -1)
					}
				} // if (section != NoSection)
				#region Reset the flags from the numeric values
				// Delete at the end of the integer part removes an empty decimal separator, or
				// else an empty exponent mark after the caret. At the end of the fraction, it
				// removes an empty exponent mark.
				if (section == IntegerSection && this.caretLift == 0) {
					if (hasFraction) {
						if (numeric.FractionDigits.Length == 0)
							hasFraction = false;
					} else if (hasExponent && this.caretIndex <= cachedString.IndexOf(ExponentMarkSymbol) && numeric.ExponentText.Length == 0) {
						hasExponent = false;
					}
				} else if (section == FractionSection && this.caretLift == numeric.FractionDigits.Length && hasExponent && this.caretIndex <= cachedString.IndexOf(ExponentMarkSymbol) && numeric.ExponentText.Length == 0) {
					hasExponent = false;
				}
				#endregion
				// The digit right of the caret is removed. In the integer and exponent parts that
				// digit sits at Length - caretLift, and the lift shrinks by one. In the fraction
				// it sits at index caretLift.
				if (section == IntegerSection && this.caretLift > 0) {
					numeric.IntegerDigits = numeric.IntegerDigits.Remove(numeric.IntegerDigits.Length - this.caretLift, 1);
					this.caretLift--;
					RebuildNumeric();
				} else if (section == FractionSection && this.caretLift < numeric.FractionDigits.Length) {
					numeric.FractionDigits = numeric.FractionDigits.Remove(this.caretLift, 1);
					RebuildNumeric();
				} else if (section == ExponentSection && this.caretLift > 0) {
					numeric.ExponentText = numeric.ExponentText.Remove(numeric.ExponentText.Length - this.caretLift, 1);
					this.caretLift--;
					RebuildNumeric();
				}
				RefreshDisplay(true);
				ResetPosition();
				break;
			#endregion
			case Keys.X     :
			#region X
				if (!SupportsEditingKey(NumericInputKeys.X))
					return;
				// The exponent key needs Text.Length + 1 to stay below the limit.
				if (numericInput.Text.Length + 1 >= maxLength)
					return;
				SetExponent();
				break;
			#endregion
			case Keys.Decimal:
				// The keypad decimal key is ignored when the caret is already in the fraction or
				// the format has no decimal point.
				if (!SupportsEditingKey(NumericInputKeys.Decimal) || !currentFormatter.HasDecimalPoint || section == FractionSection)
					return;
				if (numericInput.Text.Length >= maxLength)
					return;
				PlaceDecimalPoint();
				break;
			#region F keys
			case Keys.F2      :
			case Keys.F3      :
			case Keys.F4      :
				// Only float and double accept F2 for negative infinity, F3 for positive infinity
				// and F4 for NaN. The value is replaced and the selection cleared.
				if ((type != typeof(float)) && (type != typeof(double)))
					return;
				if ((e.KeyCode == Keys.F2 && !SupportsEditingKey(NumericInputKeys.F2)) ||
					(e.KeyCode == Keys.F3 && !SupportsEditingKey(NumericInputKeys.F3)) ||
					(e.KeyCode == Keys.F4 && !SupportsEditingKey(NumericInputKeys.F4))) {
					return;
				}
				ResetState();
				if (e.KeyCode == Keys.F2)
					isNegativeInfinity = true;
				else if (e.KeyCode == Keys.F3)
					isPositiveInfinity = true;
				else if (e.KeyCode == Keys.F4)
					isNaN = true;
				RefreshDisplay(true);
				numericInput.ClearSelection();
				break;
			#endregion
			case Keys.F9      :
				if (!SupportsEditingKey(NumericInputKeys.F9))
					return;
				// F9 toggles the sign of the number, or of the exponent when the caret is in the
				// exponent section.
				SetSymbol(true, false);
				break;
			default:
				return;
			}
			// Only the keys that reach this point are marked handled, and every return above
			// leaves them to the editor.
			e.Handled = true;
		}
		internal void HandleKeyPress(KeyPressEventArgs e) {
			int maxLength = numericInput.GetCaretIndex();
			char c = e.KeyChar;
			// If the charater is 0~9.
			if (c >= '0' && c <= '9' || (currentFormatter.IsHexadecimal && ((c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')))) {
				int selStart  = numericInput.SelectionStart;
				int selLength = numericInput.SelectionLength;
				// A partial selection is deleted before the character is inserted, and a full
				// selection empties the value first.
				if (!SetEmptyIfDeleteAll(selStart, selLength) && selLength > 0) {
					UpdateSelectionIndex();
					DeleteString(selStart, selLength);
				}
				if (numericInput.Text.Length < maxLength) {
					UpdateSelectionIndex();
					if (section == IntegerSection && numeric.IntegerDigits.Length < currentFormatter.MaxIntegerDigits) {
						// Inserting at Length - caretLift keeps the same digits to the right of
						// the caret, so the lift does not change. In the fraction, the insert
						// index is caretLift and the lift grows by one.
						numeric.IntegerDigits = numeric.IntegerDigits.Insert(numeric.IntegerDigits.Length-this.caretLift, new string(c, 1));
						RebuildNumeric();
					} else if (section == FractionSection && numeric.FractionDigits.Length < currentFormatter.FractionDigitCount) {
						numeric.FractionDigits = numeric.FractionDigits.Insert(this.caretLift, new string(c, 1));
						this.caretLift++;
						RebuildNumeric();
					} else if (section == ExponentSection && numeric.ExponentText.Length < 4) {
						// The exponent holds at most 4 digits, and extra keystrokes are dropped.
						numeric.ExponentText = numeric.ExponentText.Insert(numeric.ExponentText.Length-this.caretLift, new string(c, 1));
						RebuildNumeric();
					}
					// After editing the number ...
					RefreshDisplay(true);
					ResetPosition();
				}
			} else if (c == '+' || c == '-') {
				// The sign keys set the sign rather than toggle it. '-' also needs room below the
				// length limit, and '+' does not.
				if (c == '-' && !SupportsEditingKey(NumericInputKeys.Minus) ||
					c == '+' && !SupportsEditingKey(NumericInputKeys.Plus)) {
					return;
				}
				SetEmptyIfDeleteAll(numericInput.SelectionStart, numericInput.SelectionLength);
				if (c != '-' || numericInput.Text.Length < maxLength) {
					SetSymbol(false, c == '-');
				}
			} else if (currentFormatter.HasDecimalPoint && !isDecimalPlaced && currentFormatter.DecimalSeparator.Length > 0 && c == currentFormatter.DecimalSeparator[0] && SupportsEditingKey(NumericInputKeys.Decimal)) {
				// Only the first character of the culture's decimal separator is matched against
				// the key.
				if (numericInput.Text.Length < maxLength) {
					PlaceDecimalPoint();
				}
			} else if (c == 'e' || c == 'E') {
				if (numericInput.Text.Length + 1 < maxLength) {
					SetExponent();
				}
			} else if (c == 0x8) {
				int selStart = numericInput.SelectionStart;
				int selLength = numericInput.SelectionLength;
				// This backspace check starts true unless the caret is at 0 with no selection, and
				// it is then narrowed the same way as for the Delete key.
				bool isSelAll = (selStart > 0) || (selLength > 0);     // Is it select all
				if (IsCorrect() & isSelAll) {
					for (int i = 0; i < cachedString.Length; i++) {
						if (cachedString[i] != LiteralSymbol) {
							isSelAll = false;
							break;
						}
					}
					isSelAll |= (selLength == cachedString.Length);
				}
				if (isSelAll) {
					ResetState();
					hasNullValue = true;
				}
				UpdateSelectionIndex();
				if (section != NoSection) {
					if (selLength > 0) {
						DeleteString(selStart, selLength);
						return;
					}
					if (currentFormatter.NegativeSignAtFront) {
						int indexOfMinus = numericInput.Text.IndexOf(numericInfo.NegativeSign);
						// Backspace after a leading minus sign, with only literals between the
						// start and the caret, removes the sign.
						if (indexOfMinus != -1 && selStart > indexOfMinus) {
							bool isAllLiteral = true;
							for (int i = 0;i < selStart;i++)
								if (cachedString[i] != LiteralSymbol) {
									isAllLiteral = false;
									break;
								}
							if (isAllLiteral) {
								SetSymbol(false, false);
								return;
							}
						} // if (indexOfMinus != -1)
					} // if (NegativeSignAtFront)
				} // if (section != NoSection)
				// Backspace in an empty fraction or an empty exponent hides that part. Otherwise
				// it removes the digit left of the caret: in the integer and exponent parts that
				// is Length - caretLift - 1, and in the fraction it is caretLift - 1 after the
				// lift drops.
				if (section == FractionSection && numeric.FractionDigits.Length == 0) {
					hasFraction = false;
				} else if (section == ExponentSection && numeric.ExponentText.Length == 0) {
					hasExponent = false;
				} else if (section == IntegerSection && this.caretLift < numeric.IntegerDigits.Length) {
					numeric.IntegerDigits = numeric.IntegerDigits.Remove(numeric.IntegerDigits.Length - this.caretLift - 1, 1);
					RebuildNumeric();
				} else if (section == FractionSection && this.caretLift > 0) {
					this.caretLift--;
					numeric.FractionDigits = numeric.FractionDigits.Remove(this.caretLift, 1);
					RebuildNumeric();
				} else if (section == ExponentSection && this.caretLift < numeric.ExponentText.Length) {
					numeric.ExponentText = numeric.ExponentText.Remove(numeric.ExponentText.Length - this.caretLift - 1, 1);
					RebuildNumeric();
				}
				RefreshDisplay(true);
				ResetPosition();
			}
		}
	  #region process the clipboard
		internal void DeleteSelection() {
			int selLength = numericInput.SelectionLength;
			if (selLength > 0) {
				// Selecting the whole text and deleting it makes the value null, rather than
				// leaving an empty number.
				if (selLength == numericInput.Text.Length) {
					ResetState();
					hasNullValue = true;
					RefreshDisplay(true);
					return;
				}
				UpdateSelectionIndex();
				if (section != NoSection)
					DeleteString(numericInput.SelectionStart, selLength);
			}
		}
		internal void CutSelection() {
			// The copy must happen before the delete, because deleting changes both the text and
			// the selection.
			CopySelection();
			DeleteSelection();
		}
		internal void CopySelection() {
			int length = numericInput.SelectionLength;
			if (length > 0) {
				int index = numericInput.SelectionStart;
				string text = numericInput.Text;
				// When HasSelection reports false, only non-literal characters in the range are
				// copied, plus the minus sign if the range covers it, so group separators and
				// other pattern literals are left out.
				if (numericInput.HasSelection()) {
					text = text.Substring(index, length);
				} else {
					if (!IsCorrect())
						return;
					StringBuilder builder = new StringBuilder(length);
					if (currentFormatter.NegativeSignAtFront) {
						int indexOfMinus = text.IndexOf(numericInfo.NegativeSign);
						if (indexOfMinus != -1 && index <= indexOfMinus && index +
							length > indexOfMinus) {
							builder.Append(numericInfo.NegativeSign);
						}
					}
					for (int i = index;i < index + length;i++) {
						if (cachedString[i] != LiteralSymbol) {
							builder.Append(text[i]);
						}
					}
					text = builder.ToString();
				}
				if (text.Length > 0) {
					// Passing true asks the clipboard to keep the data after the application
					// exits. A failure to reach the clipboard is ignored, so Copy and Cut do not
					// throw.
					try {
						System.Windows.Forms.Clipboard.SetDataObject(text, true);
					} catch (Exception) {
					}
				}
			}
		}
		#endregion
	}
