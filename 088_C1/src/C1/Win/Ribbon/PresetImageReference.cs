/*
 * Holds two ribbon helpers. PresetImageReference pairs a name and a pixel size with either a ready
 * image or a preset index, and builds and caches the preset icon the first time Image is read.
 * DecimalNumber2 stores a number as up to 29 decimal digits with a sign and an exponent, so that
 * its value is 0.d1d2... times ten to the exponent. SetValue fills it from a decimal and Load
 * fills it from the text fields of a DisplayState. ToDecimal turns it back into a decimal, and
 * Format writes it into a DisplayState under a PatternFormatter, using the fields Load reads:
 * Title for integer digits, Subtitle for fraction digits, Tooltip and Checked for the exponent,
 * and Enabled for the sign. Format rounds the stored digits in place, so the number stays rounded
 * after formatting.
 */
#pragma warning disable 1591

namespace C1.Win.Ribbon {

	internal class PresetImageReference {
		
		
		// Member variables
		
		private string name;
		/// <summary>
		/// Either passed to the second constructor or built lazily by Image, then reused on later
		/// reads.
		/// </summary>
		private System.Drawing.Image image;
		private int size;
		/// <summary>
		/// The value -1 marks a reference built from a ready image; Image builds a preset icon only
		/// when this is zero or more.
		/// </summary>
		private readonly int presetIndex;
		
		
		// Constructors
		
		internal PresetImageReference(int size, int presetIndex, string name) {
			this.size = size;
			this.presetIndex = presetIndex;
			this.name = name;
		}
		
		internal PresetImageReference(int size, System.Drawing.Image image, string name) {
			this.size = size;
			this.presetIndex = -1;
			this.name = name;
			this.image = image;
		}
		
		
		// Properties
		
		internal int PresetIndex {
			get {
				return this.presetIndex;
			}
		}
		
		internal System.Drawing.Image Image {
			get {
				if (this.image == null) {
					if (this.PresetIndex >= 0) {
						// Sizes other than 16, 20 and 32 leave the image null, so Image returns
						// null and tries again on the next read.
						switch (this.size) {
							case 16:
								this.image = PresetImageManager.Create16Icon(this.PresetIndex);
								break;
							case 20:
								this.image = PresetImageManager.Create20Icon(this.PresetIndex);
								break;
							case 32:
								this.image = PresetImageManager.Create32Icon(this.PresetIndex);
								break;
						}
					}
				}
				return this.image;
			}
		}
		
		
		// Methods
		
		public override int GetHashCode() {
			// The hash depends on the name only, the same text ToString returns.
			return this.name.GetHashCode();
		}
		
		public override string ToString() {
			return this.name;
		}
	}
}

namespace C1.Win.Ribbon {
	
	internal class DecimalNumber2 {
		
		
		// Constants
		
		private const int DigitZero = 48;
		
		
		// Member variables
		
		private int digitCount;
		/// <summary>
		/// Holds digit values 0 to 9, not characters, and only the first digitCount entries count;
		/// 29 is the width SetValue formats a decimal to.
		/// </summary>
		private readonly byte[] digits = new byte[29];
		/// <summary>
		/// Marks the position of the decimal point: digits 123 with exponent 1 mean 1.23, and with
		/// exponent -1 they mean 0.0123.
		/// </summary>
		private int exponent;
		/// <summary>
		/// Is true only at construction and after Reset, so it marks an empty value. A numeric zero
		/// from SetValue or Load ends up invalid instead, and ToDecimal gives 0 for both.
		/// </summary>
		private bool isZero = true;
		private bool isNegative;
		private bool isInvalid;
		
		
		// Constructors
		
		internal DecimalNumber2() {
		}
		
		
		// Properties
		
		internal bool IsZero {
			get {
				return this.isZero;
			}
		}
		
		internal bool IsNegative {
			get {
				return this.isNegative;
			}
		}
		
		internal bool IsInvalid {
			get {
				return this.isInvalid;
			}
		}
		
		
		// Methods
		
		internal void Reset() {
			this.isZero = true;
			this.isNegative = false;
			this.isInvalid = false;
			this.digitCount = 0;
			this.exponent = 0;
		}
		
		internal void SetValue(decimal value) {
			if (value == decimal.Zero) {
				this.MakeInvalid();
				return;
			}
			this.isZero = false;
			this.isInvalid = false;
			if (value > decimal.Zero) {
				this.isNegative = false;
			} else {
				this.isNegative = true;
				value = -value;
			}
			string text;
			// Produces scientific form with 29 digits after a leading point; for example 123.45
			// gives ".12345000000000000000000000000e+03". The digits sit at indexes 1 to 29 and
			// the signed exponent at 31 to 33, and decimal's range keeps the exponent to two
			// digits.
			text = value.ToString(".00000000000000000000000000000e+00", global::System.Globalization.CultureInfo.InvariantCulture);
			this.digitCount = 29;
			
			{
				int index = 0;
				while (index < this.digitCount) {
					this.digits[index] = (byte) (text[index + 1] - 48);
					index++;
				}
			}
			this.exponent = int.Parse(text.Substring(31, 3), global::System.Globalization.CultureInfo.InvariantCulture);
			// Drops trailing zeros, leaving the digits 12345 with exponent 3 in the example; the
			// first digit is never zero for a nonzero value.
			while (this.digitCount > 0 && this.digits[this.digitCount - 1] == 0) {
				this.digitCount--;
			}
		}
		
		/// <summary>
		/// Reads the parts that Format writes. With allowEmpty set and Title, Subtitle and Tooltip
		/// all empty, the value becomes empty; otherwise missing or all-zero digits end up invalid
		/// through Normalize.
		/// </summary>
		internal void Load(DisplayState state, bool allowEmpty) {
			string integerText = state.Title;
			int integerLength = integerText.Length;
			int fractionLength = state.Subtitle.Length;
			if (allowEmpty && integerLength == 0 && fractionLength == 0 && state.Tooltip.Length == 0) {
				this.Reset();
				return;
			}
			this.isZero = false;
			this.isInvalid = false;
			this.isNegative = state.Enabled;
			// Pinned means Title is hex. A negative value is sign-extended with F to 16 digits,
			// read as a two's-complement long, then negated to its magnitude: "FF" gives -1 and
			// then 1, stored as digit 1 with isNegative set.
			if (state.Pinned) {
				if (this.isNegative) {
					if (integerLength < 16) {
						integerText = new string('F', 16 - integerLength) + integerText;
					}
				}
				long hexValue;
				hexValue = long.Parse(integerText, global::System.Globalization.NumberStyles.AllowHexSpecifier, global::System.Globalization.CultureInfo.InvariantCulture);
				// long.MinValue has no positive counterpart, but its ulong cast still gives the
				// magnitude 9223372036854775808.
				if (this.isNegative && hexValue != long.MinValue) {
					hexValue = -hexValue;
				}
				integerText = ((ulong) hexValue).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
				integerLength = integerText.Length;
			}
			this.exponent = 0;
			if (state.Tooltip.Length > 0) {
				this.exponent = int.Parse(state.Tooltip, global::System.Globalization.CultureInfo.InvariantCulture);
				if (state.Checked) {
					this.exponent = -this.exponent;
				}
			}
			// Keeps at most 29 digits and cuts fraction digits first. Integer digits beyond 29 are
			// dropped but still counted: 31 integer digits add 2 to the exponent here and 29
			// below.
			if (integerLength + fractionLength <= 29) {
				this.digitCount = integerLength + fractionLength;
			} else {
				this.digitCount = 29;
				if (integerLength <= 29) {
					fractionLength = 29 - integerLength;
				} else {
					this.exponent += integerLength - 29;
					integerLength = 29;
					fractionLength = 0;
				}
			}
			int position;
			position = 0;
			
			{
				int integerIndex = 0;
				while (integerIndex < integerLength) {
					this.digits[position] = (byte) (integerText[integerIndex] - 48);
					integerIndex++;
					position++;
				}
			}
			
			{
				int fractionIndex = 0;
				while (fractionIndex < fractionLength) {
					this.digits[position] = (byte) (state.Subtitle[fractionIndex] - 48);
					fractionIndex++;
					position++;
				}
			}
			// Moves the point to after the integer digits and subtracts Level. For example, Title
			// "1", Subtitle "23", Tooltip "2" and Level 0 give digits 123 with exponent 3, which
			// is 123.
			this.exponent += integerLength - state.Level;
			// Strips zeros at both ends, so Title "00" and Subtitle "12" become digits 12 with
			// exponent 0.
			this.Normalize();
		}
		
		/// <summary>
		/// Flips the sign; it returns false and leaves empty or invalid values unchanged.
		/// </summary>
		internal bool Negate() {
			if (this.isZero || this.isInvalid) {
				return false;
			}
			this.isNegative = !this.isNegative;
			return true;
		}
		
		/// <summary>
		/// Builds a plain decimal string and parses it with the invariant culture. If the decimal
		/// parse fails, it tries a double within the bounds from RibbonConst. If that also
		/// fails, it returns the largest decimal magnitude with the stored sign.
		/// </summary>
		internal decimal ToDecimal() {
			if (this.isZero || this.isInvalid) {
				return decimal.Zero;
			}
			int remaining;
			remaining = this.exponent;
			global::System.Text.StringBuilder builder;
			builder = new global::System.Text.StringBuilder();
			if (this.isNegative) {
				builder.Append('-');
			}
			// Writes the point first, then -exponent zeros, then the digits: digits 5 with
			// exponent -2 give ".005".
			if (remaining <= 0) {
				builder.Append('.');
				while (remaining < 0) {
					builder.Append('0');
					remaining++;
				}
				
				{
					int fractionIndex = 0;
					while (fractionIndex < this.digitCount) {
						builder.Append((char) (this.digits[fractionIndex] + 48));
						fractionIndex++;
					}
				}
			} else {
				
				{
					// Puts the point after the first exponent digits, and pads zeros when the
					// digits run out first. Digits 12345 with exponent 3 give "123.45"; digits 12
					// with exponent 4 give "1200".
					int digitIndex = 0;
					while (digitIndex < this.digitCount) {
						if (remaining == 0) {
							builder.Append('.');
						}
						builder.Append((char) (this.digits[digitIndex] + 48));
						remaining--;
						digitIndex++;
					}
				}
				while (remaining > 0) {
					builder.Append('0');
					remaining--;
				}
			}
			string text;
			text = builder.ToString();
			decimal decimalValue;
			if (decimal.TryParse(text, global::System.Globalization.NumberStyles.Number, global::System.Globalization.NumberFormatInfo.InvariantInfo, out decimalValue)) {
				return decimalValue;
			}
			double doubleValue;
			if (double.TryParse(text, global::System.Globalization.NumberStyles.Number, global::System.Globalization.NumberFormatInfo.InvariantInfo, out doubleValue) && doubleValue > RibbonConst.MinDecimalValue && doubleValue < RibbonConst.MaxDecimalValue) {
				return global::System.Convert.ToDecimal(doubleValue);
			}
			if (!this.isNegative) {
				return new decimal(-1, -1, -1, false, 0);
			}
			return new decimal(-1, -1, -1, true, 0);
		}
		
		/// <summary>
		/// Empty equals only empty and invalid equals only invalid. Otherwise sign, exponent and
		/// normalized digits must all match, so digits loaded from "1" and "10" with matching
		/// exponents compare equal.
		/// </summary>
		internal bool IsEqualTo(C1.Win.Ribbon.DecimalNumber2 other) {
			if (this.isZero || other.isZero) {
				return this.isZero && other.isZero;
			}
			if (this.isInvalid || other.isInvalid) {
				return this.isInvalid && other.isInvalid;
			}
			if (this.isNegative ^ other.isNegative || this.digitCount != other.digitCount || this.exponent != other.exponent) {
				return false;
			}
			
			{
				int index = 0;
				while (index < this.digitCount) {
					if (this.digits[index] != other.digits[index]) {
						return false;
					}
					index++;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Resets the state and then fills it; a default formatter or an empty value leaves it
		/// reset. An invalid value, which is how zero is held, has no digits and formats as zeros.
		/// </summary>
		internal void Format(PatternFormatter formatter, DisplayState state) {
			state.Reset(formatter, true);
			if (formatter.IsDefault || this.isZero) {
				return;
			}
			int scaledExponent;
			// ScaleShift moves the point right by that many places for output only.
			scaledExponent = this.exponent + formatter.ScaleShift;
			int minFraction;
			minFraction = formatter.MinFractionDigits;
			global::System.Text.StringBuilder builder;
			builder = new global::System.Text.StringBuilder();
			int index;
			index = 0;
			// Uses fixed-point output when there is no exponent, or in general mode when the
			// scaled exponent lies between -3 and GeneralDigits; everything else is scientific.
			if (!formatter.HasExponent || formatter.IsGeneral && scaledExponent > -4 && scaledExponent <= formatter.GeneralDigits) {
				if (formatter.IsHex) {
					string hexFormat;
					hexFormat = formatter.UpperHex ? "X" : "x";
					long hexValue;
					// Hex takes only the integer digits and drops the fraction, so 255.9 gives
					// 255.
					hexValue = this.ToInt64(scaledExponent);
					// Picks the narrowest of long, int, short and sbyte that both holds the value
					// and is wide enough for DigitCount. A negative value therefore prints as
					// two's complement at that width: -1 with DigitCount 2 gives "FF", and with
					// DigitCount 3 gives "FFFF".
					if (formatter.DigitCount > 8 || hexValue < global::System.Int32.MinValue || hexValue > global::System.Int32.MaxValue) {
						builder.Append(hexValue.ToString(hexFormat, global::System.Globalization.CultureInfo.InvariantCulture));
					} else {
						int intValue;
						intValue = (int) hexValue;
						if (formatter.DigitCount > 4 || intValue < global::System.Int16.MinValue || intValue > global::System.Int16.MaxValue) {
							builder.Append(intValue.ToString(hexFormat, global::System.Globalization.CultureInfo.InvariantCulture));
						} else if (formatter.DigitCount > 2 || intValue < global::System.SByte.MinValue || intValue > global::System.SByte.MaxValue) {
							short shortValue;
							shortValue = (short) intValue;
							builder.Append(shortValue.ToString(hexFormat, global::System.Globalization.CultureInfo.InvariantCulture));
						} else {
							sbyte sbyteValue;
							sbyteValue = (sbyte) intValue;
							builder.Append(sbyteValue.ToString(hexFormat, global::System.Globalization.CultureInfo.InvariantCulture));
						}
					}
				} else {
					if (formatter.IsGeneral) {
						// General mode keeps GeneralDigits significant digits; fixed mode keeps
						// FractionDigits places after the scaled point.
						this.Round(formatter.GeneralDigits - this.exponent, true);
					} else {
						this.Round(formatter.FractionDigits + formatter.ScaleShift, false);
					}
					// Rounding may carry into a new leading digit, so the exponent is read again.
					scaledExponent = this.exponent + formatter.ScaleShift;
					while (index < this.digitCount && index < scaledExponent) {
						builder.Append((char) (48 + this.digits[index]));
						index++;
					}
					// Pads integer zeros that the digits don't reach, so digits 12 at scaled
					// exponent 4 become "1200". When no digit lies left of the point, the integer
					// part stays empty and the DigitCount padding supplies any zeros.
					if (index != 0 && builder.Length < scaledExponent) {
						builder.Append('0', scaledExponent - builder.Length);
					}
				}
				if (builder.Length < formatter.DigitCount) {
					builder.Insert(0, new string('0', formatter.DigitCount - builder.Length));
				}
				state.Title = builder.ToString();
				if (!formatter.IsHex) {
					builder.Length = 0;
					// A negative scaled exponent puts zeros right after the point, so digits 5 at
					// -2 give the fraction "005".
					if (scaledExponent < 0) {
						builder.Append('0', -scaledExponent);
					}
					while (index < this.digitCount) {
						builder.Append((char) (48 + this.digits[index]));
						index++;
					}
					int fractionLength;
					fractionLength = builder.Length;
					// Trims trailing zeros, but never below MinFractionDigits; shorter fractions
					// are padded up to it.
					if (fractionLength > minFraction) {
						while (fractionLength > minFraction && builder[fractionLength - 1] == '0') {
							fractionLength--;
						}
						builder.Length = fractionLength;
					} else if (fractionLength < minFraction) {
						builder.Append('0', minFraction - fractionLength);
					}
					state.Subtitle = builder.ToString();
				}
			} else {
				int significantDigits;
				if (formatter.IsGeneral) {
					significantDigits = formatter.GeneralDigits;
				} else {
					// Shows DigitCount integer digits plus FractionDigits fraction digits.
					significantDigits = formatter.DigitCount + formatter.FractionDigits;
				}
				if (this.digitCount > significantDigits) {
					this.Round(significantDigits - this.exponent, true);
					scaledExponent = this.exponent + formatter.ScaleShift;
				}
				// Title gets the first DigitCount digits, padded with trailing zeros, and Subtitle
				// gets the rest. For example, digits 12345 at exponent 3 with DigitCount 1 and
				// FractionDigits 2 round to 123, giving "1", "23" and exponent 2.
				while (index < this.digitCount && index < formatter.DigitCount) {
					builder.Append((char) (48 + this.digits[index]));
					index++;
				}
				int partLength;
				partLength = builder.Length;
				if (partLength < formatter.DigitCount) {
					builder.Append('0', formatter.DigitCount - partLength);
				}
				state.Title = builder.ToString();
				builder.Length = 0;
				while (index < this.digitCount) {
					builder.Append((char) (48 + this.digits[index]));
					index++;
				}
				partLength = builder.Length;
				if (partLength > minFraction) {
					while (partLength > minFraction && builder[partLength - 1] == '0') {
						partLength--;
					}
					builder.Length = partLength;
				} else if (partLength < minFraction) {
					builder.Append('0', minFraction - partLength);
				}
				state.Subtitle = builder.ToString();
				int exponentValue;
				exponentValue = 0;
				if (this.digitCount > 0) {
					// Counts the exponent from after the DigitCount digits; with no digits it
					// stays 0.
					exponentValue = scaledExponent - formatter.DigitCount;
				}
				string exponentFormat;
				exponentFormat = "d" + formatter.ExponentDigits.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
				// Tooltip gets the magnitude and Checked the sign, as Load reads them.
				if (exponentValue < 0) {
					exponentValue = -exponentValue;
					state.Checked = true;
				}
				state.Tooltip = exponentValue.ToString(exponentFormat, global::System.Globalization.CultureInfo.InvariantCulture);
			}
			state.Enabled = this.isNegative;
		}
		
		/// <summary>
		/// Builds the integer from the first integerDigits digits and multiplies by ten for each
		/// position past the stored digits. An integerDigits of zero or less, or an invalid value,
		/// gives 0.
		/// </summary>
		private long ToInt64(int integerDigits) {
			if (this.isInvalid) {
				return 0;
			}
			ulong value;
			value = 0;
			
			{
				int index = 0;
				while (index < this.digitCount && integerDigits > 0) {
					value = (value * 10) + this.digits[index];
					integerDigits--;
					index++;
				}
			}
			while (integerDigits > 0) {
				value *= 10;
				integerDigits--;
			}
			
			{
				long result;
				result = (long) value;
				// A magnitude of exactly 2^63 casts straight to long.MinValue, so it is not
				// negated.
				if (this.isNegative && value < 9223372036854775808UL) {
					result = -result;
				}
				return result;
			}
		}
		
		/// <summary>
		/// decimals counts places after the point, so exponent + decimals is the number of digits
		/// kept, and the first dropped digit rounds half up. Below zero nothing is kept and the
		/// value turns invalid; at exactly zero, 0.6 rounds to 1 and 0.4 becomes invalid.
		/// </summary>
		private void Round(int decimals, bool retry) {
			if (this.exponent + decimals < 0) {
				this.MakeInvalid();
				return;
			}
			if (this.digitCount > this.exponent + decimals) {
				this.digitCount = this.exponent + decimals;
				if (this.digits[this.digitCount] >= 5) {
					bool carry = true;
					
					{
						int index = this.digitCount - 1;
						while (index >= 0) {
							this.digits[index]++;
							if (this.digits[index] < 10) {
								carry = false;
								break;
							}
							this.digits[index] = 0;
							index--;
						}
					}
					// A carry through every kept digit shifts them right and adds a leading 1: 996
					// kept to 2 digits becomes 100 with exponent 4, which is 1000. With retry it
					// rounds once more with one place fewer.
					if (carry) {
						
						{
							int index = this.digitCount - 1;
							while (index >= 0) {
								this.digits[index + 1] = this.digits[index];
								index--;
							}
						}
						this.digits[0] = 1;
						this.digitCount++;
						this.exponent++;
						if (retry) {
							this.Round(decimals - 1, false);
						}
					}
				}
				this.Normalize();
			}
		}
		
		/// <summary>
		/// Leaves the first and last digits nonzero, which IsEqualTo relies on; if no digits
		/// remain, the value becomes invalid.
		/// </summary>
		private void Normalize() {
			while (this.digitCount > 0 && this.digits[this.digitCount - 1] == 0) {
				this.digitCount--;
			}
			int leadingZeros;
			leadingZeros = 0;
			while (leadingZeros < this.digitCount && this.digits[leadingZeros] == 0) {
				leadingZeros++;
			}
			
			{
				int index;
				if (leadingZeros > 0) {
					index = leadingZeros;
					while (index < this.digitCount) {
						this.digits[index - leadingZeros] = this.digits[index];
						index++;
					}
				}
			}
			this.exponent -= leadingZeros;
			this.digitCount -= leadingZeros;
			if (this.digitCount == 0) {
				this.MakeInvalid();
			}
		}
		
		/// <summary>
		/// Clears the digits and flags into the invalid state; ToDecimal reads it as 0, and Negate
		/// leaves it unchanged.
		/// </summary>
		private void MakeInvalid() {
			this.digitCount = 0;
			this.exponent = 0;
			this.isZero = false;
			this.isNegative = false;
			this.isInvalid = true;
		}
	}
}
