/*
 * Holds a number as a list of significant digits, a sign and a power-of-base exponent, so that
 * decimal, floating-point, integer and hexadecimal values can be rounded, formatted and converted
 * digit by digit. The constructors fill Digits from a ulong, a decimal, a double, or from separate
 * integer, fraction and exponent strings. Format rounds the digits and splits them into
 * IntegerDigits, FractionDigits and ExponentText, and ToValue rebuilds a typed value from them.
 * For signed hexadecimal values, NegateHexDigits stores a two's-complement pattern and flips
 * IsNegative, and ToValue turns that pattern back into a magnitude. Format and RoundAt change the
 * digits in place, and Clone gives a separate copy that keeps the unrounded value.
 */
using System;
using System.Globalization;
using System.Text;

internal class DecimalNumber
{
	/// <summary>
	/// Significant digits, most significant first, each 0–9, or 0–15 when IsHexadecimal; only the
	/// first DigitCount entries count, and the array may be longer.
	/// </summary>
	internal byte[] Digits;

	internal int DigitCount;

	/// <summary>
	/// Place of the point: the value is 0.D1D2… times the base (10 or 16) to this power, so 123 is
	/// digits 1,2,3 with Exponent 3, and 0.05 is digit 5 with Exponent -1.
	/// </summary>
	internal int Exponent;

	internal bool IsZero;

	internal bool IsNegative;

	internal bool IsHexadecimal;

	/// <summary>
	/// Shift in decimal places: the parsing constructor subtracts it from Exponent and Format adds
	/// the format's ThousandsScale back, so parsing and formatting with the same scale cancel out.
	/// </summary>
	internal int Scale;

	internal bool IsExponentNegative;

	/// <summary>
	/// IntegerDigits, FractionDigits and ExponentText are the text parts read by the parsing
	/// constructor and rewritten by Format; Format writes ExponentText without a sign and keeps the
	/// sign in IsExponentNegative.
	/// </summary>
	internal string IntegerDigits = "";

	internal string FractionDigits = "";

	internal string ExponentText = "";

	/// <summary>
	/// Used by Clone, which sets every field itself.
	/// </summary>
	private DecimalNumber()
	{
	}

	/// <summary>
	/// Takes digits least significant first, by division by 10 or by 4-bit shifts for hexadecimal,
	/// then reverses them; Exponent equals the digit count because every digit is integral.
	/// Example: 1200 gives 0,0,2,1, reversed to 1,2,0,0 and trimmed to 1,2 with Exponent 4. Arrays
	/// of 20 and 16 bytes hold the longest ulong in each base.
	/// </summary>
	internal DecimalNumber(ulong value, bool negative, bool hexadecimal)
	{
		// Zero keeps no digits and no sign, so no negative zero is stored.
		if (value == 0L)
		{
			this.IsZero = true;
			this.Digits = new byte[0];
			this.IsHexadecimal = hexadecimal;
			return;
		}
		this.IsNegative = negative;
		if (!hexadecimal)
		{
			this.Digits = new byte[20];
			while (value != 0L)
			{
				this.Digits[this.DigitCount] = (byte)(value % 10L);
				this.DigitCount++;
				value /= 10L;
			}
		}
		else
		{
			this.Digits = new byte[16];
			this.IsHexadecimal = true;
			while (value != 0L)
			{
				this.Digits[this.DigitCount] = (byte)(value & 15L);
				this.DigitCount++;
				value >>= 4;
			}
		}
		this.Exponent = this.DigitCount;
		this.ReverseDigits();
		this.TrimTrailingZeros();
	}

	internal DecimalNumber(decimal value)
	{
		// new decimal(0, 0, 0, false, 1) is 0.0, which compares equal to every decimal zero
		// whatever its scale.
		if (value == new decimal(0, 0, 0, false, 1))
		{
			this.IsZero = true;
			this.Digits = new byte[0];
			return;
		}
		this.Digits = new byte[29];
		if (value < new decimal(0, 0, 0, false, 1))
		{
			this.IsNegative = true;
			value = -value;
		}
		// The custom format writes a point, exactly 29 digits and an exponent with sign and two
		// digits, so digit i sits at index i + 1 and the exponent at 31 to 33. With no digit
		// before the point, this already matches the 0.D × 10^Exponent form: 123 gives ".123",
		// then 26 zeros, then "e+03".
		string text = value.ToString(".00000000000000000000000000000e+00", CultureInfo.InvariantCulture);
		int zero = 48;
		this.DigitCount = 29;
		for (int i = 0; i < this.DigitCount; i++)
		{
			this.Digits[i] = (byte)(text[i + 1] - zero);
		}
		// The sign and the two exponent digits, which int.Parse accepts with the invariant
		// culture.
		this.Exponent = int.Parse(text.Substring(31, 3), CultureInfo.InvariantCulture);
		// Drops the zeros that pad the fixed 29-digit width.
		this.TrimTrailingZeros();
	}

	internal DecimalNumber(double value)
	{
		// -0.0 also equals 0.0 here, so it becomes an unsigned zero.
		if (value == 0.0)
		{
			this.IsZero = true;
			this.Digits = new byte[0];
			return;
		}
		this.Digits = new byte[17];
		if (value < 0.0)
		{
			this.IsNegative = true;
			value = -value;
		}
		// Same scheme as the decimal constructor, with 17 significant digits (enough to keep a
		// double's value) and a sign plus three exponent digits at indexes 19 to 22.
		string text = value.ToString(".00000000000000000e+000", CultureInfo.InvariantCulture);
		int zero = 48;
		this.DigitCount = 17;
		for (int i = 0; i < this.DigitCount; i++)
		{
			this.Digits[i] = (byte)(text[i + 1] - zero);
		}
		this.Exponent = int.Parse(text.Substring(19, 4), CultureInfo.InvariantCulture);
		this.TrimTrailingZeros();
	}

	/// <summary>
	/// Swaps the first DigitCount digits end for end in place; the constructors that collect digits
	/// least significant first rely on it.
	/// </summary>
	private void ReverseDigits()
	{
		int low = 0;
		int high = this.DigitCount - 1;
		while (low < high)
		{
			byte swap = this.Digits[low];
			this.Digits[low] = this.Digits[high];
			this.Digits[high] = swap;
			low++;
			high--;
		}
	}

	/// <summary>
	/// Lowers DigitCount past zeros at the end without touching Exponent or IsZero, since trailing
	/// zeros in the 0.D form do not change the value.
	/// </summary>
	private void TrimTrailingZeros()
	{
		while (this.DigitCount > 0 && this.Digits[this.DigitCount - 1] == 0)
		{
			this.DigitCount--;
		}
	}

	/// <summary>
	/// Builds the number from text already split into parts; null parts count as empty. Decimal
	/// text joins the integer and fraction digits and places the point with Exponent = explicit
	/// exponent + integer length − Scale: "12", "34", exponent "2" and Scale 0 give digits 1,2,3,4
	/// with Exponent 4, which is 1234. Hexadecimal text uses only the integer part and ignores the
	/// exponent text.
	/// </summary>
	internal DecimalNumber(bool negative, string integerDigits, string fractionDigits, string exponentText, bool exponentNegative, bool hexadecimal, int scale)
	{
		this.IntegerDigits = ((integerDigits != null) ? integerDigits : "");
		this.FractionDigits = ((fractionDigits != null) ? fractionDigits : "");
		this.ExponentText = ((exponentText != null) ? exponentText : "");
		this.IsExponentNegative = exponentNegative;
		this.Scale = scale;
		int zero = 48;
		this.IsNegative = negative;
		if (hexadecimal)
		{
			this.IsHexadecimal = true;
			this.DigitCount = this.IntegerDigits.Length;
			this.Digits = new byte[this.DigitCount];
			for (int i = 0; i < this.DigitCount; i++)
			{
				char digit = this.IntegerDigits[i];
				if ((digit >= '0') && (digit <= '9'))
				{
					this.Digits[i] = (byte)(digit - zero);
				}
				else if ((digit >= 'A') && (digit <= 'F'))
				{
					this.Digits[i] = (byte)((digit - 65) + 10);
				}
				else
				{
					this.Digits[i] = (byte)((digit - 97) + 10);
				}
			}
			this.Exponent = (this.DigitCount - this.Scale);
		}
		else
		{
			this.DigitCount = this.IntegerDigits.Length + this.FractionDigits.Length;
			this.Digits = new byte[this.DigitCount];
			int target = 0;
			int integerIndex = 0;
			while (integerIndex < this.IntegerDigits.Length)
			{
				this.Digits[target] = (byte)(this.IntegerDigits[integerIndex] - zero);
				integerIndex++;
				target++;
			}
			int fractionIndex = 0;
			while (fractionIndex < this.FractionDigits.Length)
			{
				this.Digits[target] = (byte)(this.FractionDigits[fractionIndex] - zero);
				fractionIndex++;
				target++;
			}
			if (this.ExponentText.Length == 0)
			{
				this.Exponent = 0;
			}
			else
			{
				// int.Parse throws FormatException for exponent text that is not an integer, and
				// OverflowException beyond int's range.
				this.Exponent = int.Parse(this.ExponentText, CultureInfo.InvariantCulture);
				if (this.IsExponentNegative)
				{
					this.Exponent = -this.Exponent;
				}
			}
			this.Exponent += this.IntegerDigits.Length - this.Scale;
		}
		// Strips leading zeros such as those in "007", and marks input made only of zeros as
		// IsZero.
		this.Normalize();
	}

	/// <summary>
	/// Copies the digits into an array sized exactly DigitCount, so rounding one copy later leaves
	/// the other unchanged.
	/// </summary>
	internal DecimalNumber Clone()
	{
		DecimalNumber copy = new DecimalNumber();
		copy.Digits = new byte[this.DigitCount];
		for (int i = 0; i < this.DigitCount; i++)
		{
			copy.Digits[i] = this.Digits[i];
		}
		copy.DigitCount = this.DigitCount;
		copy.IsZero = this.IsZero;
		copy.IsNegative = this.IsNegative;
		copy.Exponent = this.Exponent;
		copy.IsHexadecimal = this.IsHexadecimal;
		copy.IntegerDigits = this.IntegerDigits;
		copy.FractionDigits = this.FractionDigits;
		copy.ExponentText = this.ExponentText;
		copy.IsExponentNegative = this.IsExponentNegative;
		copy.Scale = this.Scale;
		return copy;
	}

	/// <summary>
	/// Brings the digits to canonical form. Trailing zeros are cut, and leading zeros are shifted
	/// out while Exponent drops by their count, so the value stays the same: "0075" with Exponent 3
	/// (7.5) becomes 7,5 with Exponent 1. A number left with no digits becomes zero with Exponent
	/// 0. This method sets IsZero but never clears it.
	/// </summary>
	internal void Normalize()
	{
		while (this.DigitCount > 0 && this.Digits[this.DigitCount - 1] == 0)
		{
			this.DigitCount--;
		}
		int leading = 0;
		while (leading < this.DigitCount && this.Digits[leading] == 0)
		{
			leading++;
		}
		if (leading > 0)
		{
			for (int i = leading; i < this.DigitCount; i++)
			{
				this.Digits[i - leading] = this.Digits[i];
			}
			this.Exponent -= leading;
			this.DigitCount -= leading;
		}
		if (this.DigitCount == 0)
		{
			this.IsZero = true;
			this.Exponent = 0;
		}
	}

	/// <summary>
	/// Normalizes both operands in place, then compares digit count, base, sign, exponent and
	/// digits. Two zeros are equal whatever their sign or base, but hexadecimal and decimal numbers
	/// with the same digits compare unequal.
	/// </summary>
	internal bool IsEqualTo(DecimalNumber other)
	{
		this.Normalize();
		other.Normalize();
		if (this.DigitCount != other.DigitCount)
		{
			return false;
		}
		if ((this.IsZero) && (other.IsZero))
		{
			return true;
		}
		if (this.IsHexadecimal ^ other.IsHexadecimal || this.IsNegative ^ other.IsNegative || this.Exponent != other.Exponent)
		{
			return false;
		}
		for (int i = 0; i < this.DigitCount; i++)
		{
			if (this.Digits[i] != other.Digits[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Rounds half up, keeping only the digits whose place is at or above position, counted in
	/// scaled digits from the point (position -2 keeps two fraction digits). Example: 1.2355
	/// (digits 1,2,3,5,5, Exponent 1) at -2 keeps three digits, and the next digit 5 raises 3 to 4,
	/// giving 1.24.
	/// </summary>
	private void RoundAt(int position)
	{
		// Every digit lies below the rounding place, so the result is zero.
		if (this.Exponent + this.Scale < position)
		{
			this.DigitCount = 0;
			this.Exponent = position - this.Scale + 1;
		}
		else
		{
			// Callers only round when a digit exists after the kept ones, because
			// Digits[DigitCount] is read next.
			this.DigitCount = this.Exponent + this.Scale - position;
			if (this.Digits[this.DigitCount] < 5)
			{
				return;
			}
			// Carries leftward: a digit that reaches 10 becomes 0 and the carry moves on, and the
			// first digit that stays below 10 ends the method.
			for (int i = this.DigitCount - 1; i >= 0; i--)
			{
				this.Digits[i]++;
				if (this.Digits[i] == 10)
				{
					this.Digits[i] = 0;
					continue;
				}
				return;
			}
			// The carry passed every kept digit, which are now all 0, so they shift right under a
			// leading 1 and Exponent rises. Example: 9.999 at -2 becomes 1,0,0,0 with Exponent 2,
			// which is 10.00; with no digit kept, 0.6 at 0 becomes 1 with Exponent 1.
			for (int i = this.DigitCount - 1; i >= 0; i--)
			{
				this.Digits[i + 1] = this.Digits[i];
			}
			this.Digits[0] = 1;
			this.DigitCount++;
			this.Exponent++;
		}
		// A value with no digits left is stored as an unsigned zero.
		if (this.DigitCount == 0)
		{
			this.IsZero = true;
			this.IsNegative = false;
		}
	}

	/// <summary>
	/// Rewrites IntegerDigits, FractionDigits and ExponentText from the digits, using the counts
	/// read from format, and rounds the stored digits in place where needed. With an exponent width
	/// of zero it lays out a fixed-point number. Otherwise it keeps minIntegerDigits +
	/// maxFractionDigits significant digits and puts minIntegerDigits of them before the point.
	/// </summary>
	internal void Format(NumberFormatParser format)
	{
		int minIntegerDigits = format.LeadingZeroCount;
		int minFractionDigits = format.TrailingZeroCount;
		int maxFractionDigits = format.PaddingWidth;
		int exponentDigits = format.SpacingWidth;
		StringBuilder builder = new StringBuilder();
		this.IntegerDigits = "";
		this.FractionDigits = "";
		this.ExponentText = "";
		this.IsExponentNegative = false;
		// Scale here is the format's scale, added to Exponent so that integerLength counts the
		// digits before the point after scaling.
		this.Scale = format.ThousandsScale;
		int zero = 48;
		int index;
		int integerLength;
		if (exponentDigits == 0)
		{
			index = 0;
			integerLength = this.Exponent + this.Scale;
			if (this.IsHexadecimal)
			{
				// Hexadecimal letters follow the case of the format specifier, and hexadecimal
				// values are not rounded.
				int letterBase = (format.FormatSpecifier == 'X' ? 65 : 97);
				while (index < this.DigitCount && index < integerLength)
				{
					if (this.Digits[index] < 10)
					{
						builder.Append((char)(zero + this.Digits[index]));
					}
					else
					{
						builder.Append((char)(letterBase + this.Digits[index] - 10));
					}
					index++;
				}
			}
			else
			{
				// There are more fraction digits than maxFractionDigits allows, so the digits are
				// rounded there. integerLength is then recomputed because a carry may raise
				// Exponent. Example: 1.2355 with at most two fraction digits gives 1 − 5 = −4 <
				// −2, so it rounds to 1.24.
				if (integerLength - this.DigitCount < -maxFractionDigits)
				{
					this.RoundAt(-maxFractionDigits);
					integerLength = this.Exponent + this.Scale;
				}
				while (index < this.DigitCount && index < integerLength)
				{
					builder.Append((char)(zero + this.Digits[index]));
					index++;
				}
			}
			int length = builder.Length;
			// Integer zeros that were trimmed from the digits come back here: 1200, stored as 1,2
			// with Exponent 4, writes "12" and pads "00". When no digit went to the integer part
			// (a value below 1, or zero), only minIntegerDigits decides the zeros.
			if (index != 0 && integerLength > length)
			{
				builder.Append('0', integerLength - length);
				length = integerLength;
			}
			if (length < minIntegerDigits)
			{
				builder.Insert(0, new string('0', minIntegerDigits - length));
			}
			this.IntegerDigits = builder.ToString();
			builder.Length = 0;
			// A negative integerLength means zeros between the point and the first digit: 0.00123
			// (digits 1,2,3, Exponent −2) gives the fraction "00123".
			if (integerLength < 0)
			{
				builder.Append('0', -integerLength);
			}
			while (index < this.DigitCount)
			{
				builder.Append((char)(zero + this.Digits[index]));
				index++;
			}
			length = builder.Length;
			// Trailing zeros, such as those left by a rounding carry, are cut down to
			// minFractionDigits, then the fraction is padded up to it.
			if (length > minFractionDigits && builder[length - 1] == '0')
			{
				do
				{
					length--;
				}
				while (length > minFractionDigits && builder[length - 1] == '0');
				builder.Length = length;
			}
			if (length < minFractionDigits)
			{
				builder.Append('0', minFractionDigits - length);
			}
			this.FractionDigits = builder.ToString();
			return;
		}
		// Scientific layout: rounds to a fixed count of significant digits.
		int significantDigits = minIntegerDigits + maxFractionDigits;
		if (this.DigitCount > significantDigits)
		{
			this.RoundAt(this.Exponent + this.Scale - significantDigits);
		}
		// A carry can leave one digit too many, and the second rounding drops it. Example: 999
		// with 2 significant digits rounds at 1 to 1,0,0 with Exponent 4, then the second call at
		// 2 leaves 1,0.
		if (this.DigitCount > significantDigits)
		{
			this.RoundAt(this.Exponent + this.Scale - significantDigits);
		}
		int digitIndex = 0;
		while (digitIndex < this.DigitCount && digitIndex < minIntegerDigits)
		{
			builder.Append((char)(zero + this.Digits[digitIndex]));
			digitIndex++;
		}
		int builderLength = builder.Length;
		// With fewer digits than minIntegerDigits, zeros are added on the right, and the exponent
		// below accounts for them.
		if (builderLength < minIntegerDigits)
		{
			builder.Append('0', minIntegerDigits - builderLength);
		}
		this.IntegerDigits = builder.ToString();
		builder.Length = 0;
		while (digitIndex < this.DigitCount)
		{
			builder.Append((char)(zero + this.Digits[digitIndex]));
			digitIndex++;
		}
		builderLength = builder.Length;
		if (builderLength > minFractionDigits && builder[builderLength - 1] == '0')
		{
			do
			{
				builderLength--;
			}
			while (builderLength > minFractionDigits && builder[builderLength - 1] == '0');
			builder.Length = builderLength;
		}
		if (builderLength < minFractionDigits)
		{
			builder.Append('0', minFractionDigits - builderLength);
		}
		this.FractionDigits = builder.ToString();
		// Putting minIntegerDigits digits before the point lowers the power by that count: 1234
		// (Exponent 4) with one integer digit gives "1", "234" and exponent 3. A zero gets
		// exponent 0.
		int exponentValue = (this.DigitCount > 0) ? (this.Exponent + this.Scale - minIntegerDigits) : 0;
		// The "d" format pads the exponent's magnitude with leading zeros to exponentDigits, so −5
		// with width 3 gives "005" and sets IsExponentNegative.
		string exponentFormat = "d" + exponentDigits.ToString(CultureInfo.InvariantCulture);
		if (exponentValue >= 0)
		{
			this.ExponentText = exponentValue.ToString(exponentFormat, CultureInfo.InvariantCulture);
			return;
		}
		exponentValue = -exponentValue;
		this.IsExponentNegative = true;
		this.ExponentText = exponentValue.ToString(exponentFormat, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Converts to the requested type by writing the digits as invariant-culture text and parsing
	/// it, so out-of-range values throw from that type's Parse. Integer types drop the fraction
	/// without rounding, and any type not handled below falls back to long.
	/// </summary>
	internal object ToValue(Type type)
	{
		StringBuilder builder = new StringBuilder();
		int zero = 48;
		if (type == typeof(decimal))
		{
			if (this.IsZero)
			{
				return 0m;
			}
			if (this.IsNegative)
			{
				builder.Append('-');
			}
			// An Exponent at or below zero gives a leading point and −Exponent zeros: 1,2,3 with
			// Exponent −2 gives ".00123". Otherwise the point goes after Exponent digits and
			// missing integer places become zeros, so 1,2 with Exponent 4 gives "1200".
			int position = this.Exponent;
			if (position <= 0)
			{
				builder.Append('.');
				while (position < 0)
				{
					builder.Append('0');
					position++;
				}
				for (int i = 0; i < this.DigitCount; i++)
				{
					builder.Append((char)(this.Digits[i] + zero));
				}
			}
			else
			{
				for (int i = 0; i < this.DigitCount; i++)
				{
					if (position == 0)
					{
						builder.Append('.');
					}
					builder.Append((char)(this.Digits[i] + zero));
					position--;
				}
				while (position > 0)
				{
					builder.Append('0');
					position--;
				}
			}
			return decimal.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		if ((type == typeof(double) || type == typeof(float)))
		{
			if (this.IsZero)
			{
				if (type == typeof(double))
				{
					return 0.0;
				}
				return 0f;
			}
			else
			{
				if (this.IsNegative)
				{
					builder.Append('-');
				}
				// The text matches the 0.D × 10^Exponent form directly: 1,2,3,4 with Exponent 4
				// gives ".1234e4".
				builder.Append('.');
				for (int i = 0; i < this.DigitCount; i++)
				{
					builder.Append((char)(this.Digits[i] + zero));
				}
				builder.Append('e');
				builder.Append(this.Exponent.ToString(CultureInfo.InvariantCulture));
				if (type == typeof(double))
				{
					return double.Parse(builder.ToString(), CultureInfo.InvariantCulture);
				}
				return float.Parse(builder.ToString(), CultureInfo.InvariantCulture);
			}
		}
		// Only the first Exponent digits are integral. The rest are dropped, and missing integer
		// places are filled by multiplying by the base: 1,2,3,4 with Exponent 2 gives 12, and an
		// Exponent of 0 or less gives 0.
		ulong result = 0;
		int remaining = this.Exponent;
		if (!this.IsHexadecimal)
		{
			for (int i = 0; i < this.DigitCount; i++)
			{
				if (remaining <= 0)
				{
					break;
				}
				result = result * 10 + this.Digits[i];
				remaining--;
			}
			while (remaining > 0)
			{
				result *= 10;
				remaining--;
			}
		}
		else
		{
			for (int i = 0; i < this.DigitCount; i++)
			{
				if (remaining <= 0)
				{
					break;
				}
				result = (result << 4) + (ulong)this.Digits[i];
				remaining--;
			}
			while (remaining > 0)
			{
				result <<= 4;
				remaining--;
			}
			// A negative hexadecimal value holds a two's-complement pattern. It is sign-extended
			// from the type's width to 64 bits and negated into a magnitude, and the minus sign is
			// added back below. Example: after NegateHexDigits turns 0x01 for sbyte into F,F, this
			// gives 255, extended to all ones (−1), negated to 1, then the text "-1".
			if (this.IsNegative)
			{
				if (type == typeof(sbyte))
				{
					// A pattern wider than the type reaches that type's Parse as a large positive
					// number, which throws OverflowException.
					if (result > 255)
					{
						return sbyte.Parse(result.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					}
					result = 0xffffffffffffff00 | result;
				}
				else if (type == typeof(short))
				{
					if (result > 65535)
					{
						return short.Parse(result.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					}
					result = 0xffffffffffff0000 | result;
				}
				else if (type == typeof(int))
				{
					if (result > 4294967295UL)
					{
						return int.Parse(result.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					}
					result = 0xffffffff00000000 | result;
				}
				// 2^63 is kept as it is, because negating it does not fit in long; with the minus
				// sign added it parses as long.MinValue.
				if (result != 9223372036854775808UL)
				{
					result = (ulong)(-(long)result);
				}
			}
		}
		// ulong is returned without building text, so IsNegative has no effect on it.
		if (type == typeof(ulong))
		{
			return result;
		}
		if (this.IsNegative)
		{
			builder.Append('-');
		}
		builder.Append(result.ToString(CultureInfo.InvariantCulture));
		if (type == typeof(byte))
		{
			return byte.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		if (type == typeof(sbyte))
		{
			return sbyte.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		if (type == typeof(ushort))
		{
			return ushort.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		if (type == typeof(short))
		{
			return short.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		if (type == typeof(uint))
		{
			return uint.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		if (type == typeof(int))
		{
			return int.Parse(builder.ToString(), CultureInfo.InvariantCulture);
		}
		return long.Parse(builder.ToString(), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Negates the value for a signed target type and leaves unsigned types alone. For a nonzero
	/// hexadecimal value it rebuilds the digits as the two's-complement pattern of the negation
	/// within the type's width, then flips IsNegative; ToValue later turns that pattern back.
	/// Example: 0x01 for sbyte becomes digits F,F with IsNegative set.
	/// </summary>
	internal void NegateHexDigits(Type type)
	{
		if (type != typeof(byte) && type != typeof(ushort) && type != typeof(uint) && type != typeof(ulong))
		{
			if (this.IsHexadecimal && !this.IsZero)
			{
				// Rebuilds the integer the same way ToValue does, using only the integral digits.
				ulong value = 0;
				int remaining = this.Exponent;
				for (int i = 0; i < this.DigitCount; i++)
				{
					if (remaining <= 0)
					{
						break;
					}
					value = (value << 4) + (ulong)this.Digits[i];
					remaining--;
				}
				while (remaining > 0)
				{
					value <<= 4;
					remaining--;
				}
				if (type == typeof(sbyte))
				{
					sbyte sbyteValue = (sbyte)(byte)value;
					// A type's minimum value is its own negation, so here and in the branches
					// below the method returns with digits and sign unchanged.
					if (sbyteValue == -128)
					{
						return;
					}
					value = (ulong)(byte)(-sbyteValue);
				}
				else if (type == typeof(short))
				{
					short shortValue = (short)(ushort)value;
					if (shortValue == -32768)
					{
						return;
					}
					value = (ulong)(ushort)(-shortValue);
				}
				else if (type == typeof(int))
				{
					int intValue = (int)(uint)value;
					if (intValue == int.MinValue)
					{
						return;
					}
					value = (ulong)(uint)(-intValue);
				}
				else if (type == typeof(long))
				{
					long longValue = (long)value;
					if (longValue == long.MinValue)
					{
						return;
					}
					value = (ulong)(-longValue);
				}
				// Re-encodes the new pattern the same way the ulong constructor does.
				this.DigitCount = 0;
				this.Digits = new byte[16];
				while (value != 0)
				{
					this.Digits[this.DigitCount] = (byte)(value & 15);
					this.DigitCount++;
					value >>= 4;
				}
				this.Exponent = this.DigitCount;
				this.ReverseDigits();
				this.TrimTrailingZeros();
			}
			// Non-hexadecimal values and zero only change sign.
			this.IsNegative = !this.IsNegative;
		}
	}
}
