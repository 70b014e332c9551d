using GrapeCity.Documents.Barcode;

using System;
using System.Linq;

namespace GrapeCity.Documents.DataMatrix
{
	#region BigNumber

	/// <summary>
	/// Represents a signed integer that has no upper or lower bounds.
	/// </summary>
	internal class BigNumber
	{
		#region Numeric Error

		/// <summary>
		/// Only Overflow is defined; the exception falls back to "Error = " plus the name for any
		/// other code.
		/// </summary>
		public enum NumericError
		{
			Overflow = 1
		}

		public class ErrorTable
		{
			public class ErrorEntry
			{
				internal ErrorEntry(NumericError code, string msg)
				{
					this.error = code;
					this.text = msg;
				}

				internal NumericError error;
				internal string text;
			}
			public static ErrorEntry[] Entries =
				{
					new ErrorEntry(NumericError.Overflow, "Overflow"),
					};
		}

		/// <summary>
		/// Exception for numerical operations.
		/// </summary>
		public class BigNumberException : Exception
		{
			internal string message;

			#region Constructors and Destructor

			public BigNumberException()
			{
			}

			public BigNumberException(string message)
				: base(message)
			{
			}

			/// <summary>
			/// Neither the message nor the inner exception is passed to the base.
			/// </summary>
			public BigNumberException(string message, Exception innerException)
			{
			}

			public BigNumberException(NumericError code)
			{
				int index;
				for (index = 0; index < ErrorTable.Entries.Length && ErrorTable.Entries[index].error != code; index++)
				{
				}
				if (index < ErrorTable.Entries.Length)
					this.message = ErrorTable.Entries[index].text;
				else
					this.message = "Error = " + code.ToString();
			}
			#endregion Constructors and Destructor

			#region Public Properties

			/// <summary>
			/// Returns the field set by the error-code constructor; the string constructor leaves
			/// it null, so Message is null there.
			/// </summary>
			public override string Message
			{
				get { return this.message; }
			}
			#endregion Public Properties
		}
		#endregion Numeric Error

		#region Protected Methods

		/// <summary>
		/// Digits are read from the right into little-endian groups of four, least significant
		/// first.
		/// </summary>
		protected void ParseString(string value)
		{
			groups.Clear();
			int len = value.Length;
			// A group is pushed once shift passes 1000, so each group holds four digits.
			const int maxValue = 1000;
			if (len > 0)
			{
				// A leading '-' sets the sign and parsing starts after it; the sign is never
				// cleared here, so a reused instance keeps it.
				int digit = value[0] == '-' ? 1 : 0;
				if (digit == 1)
				{
					isNegative = true;
				}

				// Leading zeros are skipped; "000" and "" each leave a single zero group or no
				// groups.
				while (digit < len && value[digit] == '0')
				{
					digit++;
				}
				int index = value.Length - 1;
				int val = 0;
				int shift = 1;
				for (; index >= digit; index--)
				{
					char c = value[index];
					if (c >= '0' && c <= '9')
					{
						if (shift > maxValue)
						{
							groups.Add(val);
							shift = 1;
							val = 0;
						}
						// Example "123456": groups become [3456, 12].
						val += (c - '0') * shift;
						shift *= 10;
					}
					else
					{
						// Any non-digit discards what was read to its right, so only digits left
						// of the last non-digit survive.
						groups.Clear();
						shift = 1;
						val = 0;
					}
				}
				groups.Add(val);
			}
		}
		#endregion Protected Methods

		#region Fields

		protected bool isNegative = false;

		/// <summary>
		/// Each group stores a value 0..9999; carry and borrow work in this base.
		/// </summary>
		protected const int GroupBase = 10000;

		protected System.Collections.Generic.List<int> groups = new System.Collections.Generic.List<int>();

		#endregion Fields

		#region Constructors and Destructor

		/// <summary>
		/// n = 0
		/// </summary>
		public BigNumber()
		{
		}

		/// <summary>
		/// Constructs a <c>BigNumber</c> object by the specified string.
		/// </summary>
		/// <param name="str">The value of the new instance as decimal strings.</param>
		/// <remarks>The first '-' character means a negative number</remarks>
		public BigNumber(string str)
		{
			this.ParseString(str);
		}

		/// <summary>
		/// Constructs a <c>BigNumber</c> object by the specified value.
		/// </summary>
		/// <param name="val">The number used to initialize this instance.</param>
		public BigNumber(long val)
		{
			// Example 123456789 gives groups [6789, 2345, 1].
			groups.Clear();
			isNegative = val < 0;
			if (isNegative)
			{
				// Negating long.MinValue overflows and stays negative.
				val = -val;
			}
			do
			{
				groups.Add((int)(val % GroupBase));
				val /= GroupBase;
			} while (val != 0);
		}
		#endregion Constructors and Destructor

		#region Public Methods

		/// <summary>
		/// Creates a copy of the current BigNumber instance.
		/// </summary>
		/// <returns>A copy of the current BigNumber instance.</returns>
		public virtual object Clone()
		{
			// Copies the group list so the clone and original can be changed independently.
			var creation = new BigNumber();
			creation.isNegative = isNegative;
			creation.groups = groups.ToList();
			return creation;
		}

		public override bool Equals(object obj)
		{
			// Reference equality and hash, unlike == which compares values.
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Returns the string representation.
		/// </summary>
		/// <returns>string representation.</returns>
		public override string ToString()
		{
			string str = "";
			// An empty group list prints as "0".
			if (groups.Count == 0)
			{
				str = "0";
			}
			else
			{
				int i = 0;
				for (; i < groups.Count - 1; i++)
					str = groups[i].ToString("d4", System.Globalization.CultureInfo.CurrentCulture) + str;
				str = groups[i].ToString(System.Globalization.CultureInfo.CurrentCulture) + str;
			}
			// The sign is printed as stored, so a negative zero prints "-0".
			if (isNegative)
				str = "-" + str;
			return str;
		}
		#endregion Public Methods

		#region Operators

		/// <summary>
		/// Performs binary + operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator +(BigNumber a, string b)
		{
			return a + new BigNumber(b);
		}

		/// <summary>
		/// Performs binary + operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator +(BigNumber a, long b)
		{
			return a + new BigNumber(b);
		}

		/// <summary>
		/// Performs binary + operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator +(BigNumber a, BigNumber b)
		{
			// Mixed signs turn addition into subtraction of magnitudes, the result taking the sign
			// of the larger magnitude.
			if (!a.isNegative && b.isNegative)
			{
				if (BigNumber.Compare(a, b, false) >= 0)
					return BigNumber.Subtract(a, b);
				else
				{
					var new0 = BigNumber.Subtract(b, a);
					new0.isNegative = true;
					return new0;
				}
			}
			if (a.isNegative && !b.isNegative)
			{
				if (BigNumber.Compare(a, b, false) <= 0)
					return BigNumber.Subtract(b, a);
				else
				{
					BigNumber c = BigNumber.Subtract(a, b);
					c.isNegative = true;
					return c;
				}
			}

			// Same signs: magnitudes add and the shared sign is kept.
			var n = BigNumber.Add(a, b);
			n.isNegative = a.isNegative;
			return n;
		}

		/// <summary>
		/// Performs binary ++ operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator ++(BigNumber a)
		{
			return a + new BigNumber(1);
		}

		/// <summary>
		/// Performs binary - operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator -(BigNumber a, string b)
		{
			return a - new BigNumber(b);
		}

		/// <summary>
		/// Performs binary - operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator -(BigNumber a, long b)
		{
			return a - new BigNumber(b);
		}

		/// <summary>
		/// Performs binary - operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator -(BigNumber a, BigNumber b)
		{
			// Mixed signs turn subtraction into addition of magnitudes with the sign of a.
			if (a.isNegative && !b.isNegative)
			{
				var c = BigNumber.Add(a, b);
				c.isNegative = true;
				return c;
			}
			if (!a.isNegative && b.isNegative)
			{
				return BigNumber.Add(a, b);
			}
			// Same signs: subtract the smaller magnitude from the larger, flipping the sign when b
			// is larger.
			int cmp = BigNumber.Compare(a, b, false);
			if (cmp == 0)
				return new BigNumber(0);
			else if (cmp < 0)
			{
				BigNumber c = BigNumber.Subtract(b, a);
				c.isNegative = !a.isNegative;
				return c;
			}
			else
			{
				BigNumber c = BigNumber.Subtract(a, b);
				c.isNegative = a.isNegative;
				return c;
			}
		}

		/// <summary>
		/// Performs binary -- operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator --(BigNumber a)
		{
			return a - new BigNumber(1);
		}

		/// <summary>
		/// Performs binary * operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator *(BigNumber a, string b)
		{
			return a * new BigNumber(b);
		}

		/// <summary>
		/// Performs binary * operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator *(BigNumber a, long b)
		{
			return a * new BigNumber(b);
		}

		/// <summary>
		/// Performs binary * operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator *(BigNumber a, BigNumber b)
		{
			int a_len = a.groups.Count;
			int b_len = b.groups.Count;
			int c_len = a_len + b_len;
			var c = new BigNumber();
			// The product has at most a_len + b_len groups; the list is preallocated to that size.
			c.groups = new System.Collections.Generic.List<int>(new int[c_len]);
			for (int j = 0; j < b_len; j++)
			{
				for (int i = 0; i < a_len; i++)
				{
					// Each partial product is below 10000 * 10000, which fits an int.
					int w = b.groups[j] * a.groups[i];
					if (w < GroupBase)
						c.groups[j + i] = c.groups[j + i] + w;
					else
					{
						c.groups[j + i + 1] = c.groups[j + i + 1] + w / GroupBase;
						c.groups[j + i] = c.groups[j + i] + w % GroupBase;
					}
				}
			}

			// A second pass normalises every group back under GroupBase, moving the overflow up
			// one place.
			for (int j = 0; j < c_len; j++)
			{
				if (c.groups[j] >= GroupBase)
				{
					c.groups[j + 1] = c.groups[j + 1] + c.groups[j] / GroupBase;
					c.groups[j] = c.groups[j] % GroupBase;
				}
			}

			int n = c_len - 1;
			// Trailing zero groups are trimmed; a zero product keeps one zero group.
			while (n > 0 && c.groups[n] == 0)
			{
				n--;
				c_len--;
			}
			if (c.groups.Count != c_len)
				c.groups.RemoveRange(c_len, c.groups.Count - c_len);

			// The sign is the exclusive-or of the operand signs; a zero product stays positive.
			c.isNegative = a.isNegative != b.isNegative && !(c.groups.Count == 1 && c.groups[0] == 0);

			return c;
		}

		/// <summary>
		/// Performs binary / operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator /(BigNumber a, string b)
		{
			return a / new BigNumber(b);
		}

		/// <summary>
		/// Performs binary / operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator /(BigNumber a, long b)
		{
			return a / new BigNumber(b);
		}

		/// <summary>
		/// Performs binary / operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator /(BigNumber a, BigNumber b)
		{
			return BigNumber.DivRem(a, b, true);
		}

		/// <summary>
		/// Performs binary % operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator %(BigNumber a, string b)
		{
			return a % new BigNumber(b);
		}

		/// <summary>
		/// Performs binary % operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator %(BigNumber a, long b)
		{
			return a % new BigNumber(b);
		}

		/// <summary>
		/// Performs binary % operators on BigNumber objects.
		/// </summary>
		public static BigNumber operator %(BigNumber a, BigNumber b)
		{
			return BigNumber.DivRem(a, b, false);
		}

		/// <summary>
		/// Performs binary != operators on BigNumber objects.
		/// </summary>
		public static bool operator !=(BigNumber a, string b)
		{
			return a != new BigNumber(b);
		}

		/// <summary>
		/// Performs binary != operators on BigNumber objects.
		/// </summary>
		public static bool operator !=(BigNumber a, long b)
		{
			return a != new BigNumber(b);
		}

		/// <summary>
		/// Performs binary != operators on BigNumber objects.
		/// </summary>
		public static bool operator !=(BigNumber a, BigNumber b)
		{
			return BigNumber.Compare(a, b, true) != 0;
		}

		/// <summary>
		/// Performs binary == operators on BigNumber objects.
		/// </summary>
		public static bool operator ==(BigNumber a, string b)
		{
			return a == new BigNumber(b);
		}

		/// <summary>
		/// Performs binary == operators on BigNumber objects.
		/// </summary>
		public static bool operator ==(BigNumber a, long b)
		{
			return a == new BigNumber(b);
		}

		/// <summary>
		/// Performs binary == operators on BigNumber objects.
		/// </summary>
		public static bool operator ==(BigNumber a, BigNumber b)
		{
			return BigNumber.Compare(a, b, true) == 0;
		}

		/// <summary>
		/// Performs binary &gt;= operators on BigNumber objects.
		/// </summary>
		public static bool operator >=(BigNumber a, string b)
		{
			return a >= new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &gt;= operators on BigNumber objects.
		/// </summary>
		public static bool operator >=(BigNumber a, long b)
		{
			return a >= new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &gt;= operators on BigNumber objects.
		/// </summary>
		public static bool operator >=(BigNumber a, BigNumber b)
		{
			return BigNumber.Compare(a, b, true) >= 0;
		}

		/// <summary>
		/// Performs binary &lt;= operators on BigNumber objects.
		/// </summary>
		public static bool operator <=(BigNumber a, string b)
		{
			return a <= new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &lt;= operators on BigNumber objects.
		/// </summary>
		public static bool operator <=(BigNumber a, long b)
		{
			return a <= new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &lt;= operators on BigNumber objects.
		/// </summary>
		public static bool operator <=(BigNumber a, BigNumber b)
		{
			return BigNumber.Compare(a, b, true) <= 0;
		}

		/// <summary>
		/// Performs binary &gt; operators on BigNumber objects.
		/// </summary>
		public static bool operator >(BigNumber a, string b)
		{
			return a > new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &gt; operators on BigNumber objects.
		/// </summary>
		public static bool operator >(BigNumber a, long b)
		{
			return a > new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &gt; operators on BigNumber objects.
		/// </summary>
		public static bool operator >(BigNumber a, BigNumber b)
		{
			return BigNumber.Compare(a, b, true) > 0;
		}

		/// <summary>
		/// Performs binary &lt; operators on BigNumber objects.
		/// </summary>
		public static bool operator <(BigNumber a, string b)
		{
			return a < new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &lt; operators on BigNumber objects.
		/// </summary>
		public static bool operator <(BigNumber a, long b)
		{
			return a < new BigNumber(b);
		}

		/// <summary>
		/// Performs binary &lt; operators on BigNumber objects.
		/// </summary>
		public static bool operator <(BigNumber a, BigNumber b)
		{
			return BigNumber.Compare(a, b, true) < 0;
		}

		/// <summary>
		/// Implicitly converts a 64-bit signed integer to a BigNumber object.
		/// </summary>
		/// <param name="val">a 64-bit signed integer.</param>
		/// <returns>An object that contains the value of the val parameter.</returns>
		public static implicit operator BigNumber(long val)
		{
			return new BigNumber(val);
		}

		/// <summary>
		/// Implicitly converts a decimal string to a BigNumber object.
		/// </summary>
		/// <param name="val">a decimal string.</param>
		/// <returns>An object that contains the value of the val parameter.</returns>
		public static implicit operator BigNumber(string val)
		{
			return new BigNumber(val);
		}

		/// <summary>
		/// Implicitly converts a BigNumber object to a decimal string.
		/// </summary>
		/// <param name="val">a BigNumber object.</param>
		/// <returns>The decimal string that represents the value of the val parameter.</returns>
		public static implicit operator string(BigNumber val)
		{
			return val.ToString();
		}

		/// <summary>
		/// Explicitly converts a BigNumber object to a 64-bit signed integer.
		/// </summary>
		/// <param name="val">The value to convert to a 64-bit signed integer.</param>
		/// <returns>An object that contains the value of the val parameter.</returns>
		public static explicit operator long(BigNumber val)
		{
			// Builds the value from the most significant group down, checking each multiply and
			// add for long overflow.
			long result = 0;
			for (int i = val.groups.Count - 1; i >= 0; i--)
			{
				long before = result;
				result *= GroupBase;
				// Dividing back detects a multiply that wrapped.
				if (before != (result / GroupBase))
					throw new BigNumberException(NumericError.Overflow);
				result += val.groups[i];
				if (result < 0)
					throw new BigNumberException(NumericError.Overflow);
			}
			if (val.isNegative)
				result = -result;
			return result;
		}
		#endregion Operators

		#region Private Methods

		/// <summary>
		/// With ignoreSign false only magnitudes are compared; with true the signs decide first and
		/// magnitudes are compared in reverse for negatives.
		/// </summary>
		protected static int Compare(BigNumber a, BigNumber b, bool ignoreSign)
		{
			bool isNegative = false;
			if (ignoreSign)
			{
				isNegative = a.isNegative;
				if (a.isNegative && !b.isNegative)
				{
					return -1;
				}
				if (!a.isNegative && b.isNegative)
				{
					return 1;
				}
			}

			// Group counts are compared first, which assumes both numbers have no high zero
			// groups.
			int a_count = a.groups.Count;
			int b_count = b.groups.Count;
			if (a_count > b_count)
			{
				if (!isNegative)
					return 1;
				else
					return -1;
			}
			if (a_count < b_count)
			{
				if (!isNegative)
					return -1;
				else
					return 1;
			}
			for (int i = a_count - 1; i >= 0; i--)
			{
				if (a.groups[i] > b.groups[i])
				{
					if (!isNegative)
						return 1;
					else
						return -1;
				}
				if (a.groups[i] < b.groups[i])
				{
					if (!isNegative)
						return -1;
					else
						return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Adds magnitudes only; the caller sets the sign. The loop runs on while a carry remains,
		/// adding a new high group.
		/// </summary>
		protected static BigNumber Add(BigNumber a, BigNumber b)
		{
			var c = new BigNumber();
			int carry = 0, val, i;
			int a_len = a.groups.Count;
			int b_len = b.groups.Count;
			for (i = 0; (i < a_len || i < b_len || carry != 0); ++i)
			{
				val = carry;
				carry = 0;
				if (i < a_len)
					val += a.groups[i];
				if (i < b_len)
					val += b.groups[i];
				if (val >= GroupBase)
				{
					carry = val / GroupBase;
					val %= GroupBase;
				}
				c.groups.Add(val);
			}
			return c;
		}

		/// <summary>
		/// Subtracts magnitude b from magnitude a and expects |a| &gt;= |b|; the result is positive
		/// and the caller sets the sign.
		/// </summary>
		private static BigNumber Subtract(BigNumber a, BigNumber b)
		{
			var result = (BigNumber)a.Clone();
			int a_len = a.groups.Count;
			int b_len = b.groups.Count;
			int i = 0;

			for (; i < a_len || i < b_len; i++)
			{
				// A group left negative by an earlier borrow becomes 9999 and passes the borrow
				// up.
				if (result.groups[i] < 0)
				{
					result.groups[i] = 9999;
					result.groups[i + 1] = result.groups[i + 1] - 1;
				}
				if (i < b_len)
				{
					// Borrow 10000 from the next group when this group is smaller than b's.
					if (result.groups[i] < b.groups[i])
					{
						result.groups[i + 1] = result.groups[i + 1] - 1;
						result.groups[i] = result.groups[i] + 10000;
					}
					result.groups[i] = result.groups[i] - b.groups[i];
				}
			}

			// High zero groups are trimmed so later count comparisons stay valid.
			int n = a_len - 1;
			while (n > 0 && result.groups[n] == 0)
			{
				n--;
				a_len--;
			}
			if (result.groups.Count != a_len)
				result.groups.RemoveRange(a_len, result.groups.Count - a_len);
			return result;
		}

		/// <summary>
		/// Long division by repeated estimation; ff selects the quotient, otherwise the remainder.
		/// </summary>
		private static BigNumber DivRem(BigNumber a, BigNumber b, bool ff)
		{
			BigNumber quotient = new BigNumber(0);
			BigNumber remainder = (BigNumber)a.Clone();
			int b_count = b.groups.Count;
			int b_msdigit_index = b_count - 1;
			int cnt;
			int digit = 0;
			long b_msdigit;
			// Takes up to the top two groups of b as a long, for example 123456789 gives 12345678.
			for (digit = 0, b_msdigit = 0;
				 b_msdigit_index >= 0 && digit < 2;
				 digit++, b_msdigit = b_msdigit * GroupBase + b.groups[b_msdigit_index--])
			{ }
			int b_msindex = b_msdigit_index + 1;
			// Loops while the remaining magnitude is still at least |b|.
			while (BigNumber.Compare(b, remainder, false) <= 0)
			{
				int m_count = remainder.groups.Count;
				digit = 0;
				b_msdigit_index = m_count - 1;
				long divisor;
				// Reads groups from the top of the remainder until the prefix reaches b's leading
				// value.
				for (divisor = 0;
					 b_msdigit_index >= 0 && divisor < b_msdigit;
					 digit++, divisor = divisor * GroupBase + remainder.groups[b_msdigit_index--])
				{
				}
				cnt = b_msdigit_index + 1;
				divisor /= b_msdigit;
				BigNumber body;
				if (cnt > b_msindex)
				{
					// The estimate is shifted by four decimal zeros per group so it lines up with
					// the remainder's position.
					body = new BigNumber(divisor.ToString() + new string('0', (cnt - b_msindex) * 4));
				}
				else
				{
					body = new BigNumber(divisor);
				}
				BigNumber tmp;
				// The estimate may be too large, so it is decreased until body * b fits under the
				// remainder.
				while (BigNumber.Compare(remainder, tmp = body * b, false) < 0)
					body--;
				remainder = BigNumber.Subtract(remainder, tmp);
				quotient = BigNumber.Add(quotient, body);
			}
			BigNumber r = ff ? quotient : remainder;
			// The quotient takes the exclusive-or of the operand signs and the remainder the sign
			// of a; a zero result stays positive.
			r.isNegative = (ff ? a.isNegative ^ b.isNegative : a.isNegative) && BigNumber.Compare(r, new BigNumber(0), false) != 0;
			return r;
		}
		#endregion Private Methods
	}

	#endregion BigNumber
}
