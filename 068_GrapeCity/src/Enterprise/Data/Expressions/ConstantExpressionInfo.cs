using System;
using System.Globalization;
using GrapeCity.Enterprise.Data.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.Expressions
{
	/// <summary>
	/// Represents a simple expression that resolves to a constant value.
	/// </summary>
	[Serializable]
	public sealed class ConstantExpressionInfo : ExpressionInfo
	{
		readonly object _constantResult;
		readonly bool _isExpression;

		internal static readonly ConstantExpressionInfo EmptyString = new ConstantExpressionInfo(@"""""", "", ExpressionResultType.String, true);

		/// <summary>
		/// Creates an instance of <see cref="ConstantExpressionInfo"/>.
		/// </summary>
		/// <param name="expression">The expression string.</param>
		/// <param name="constantResult">The constant result value for the expression.</param>
		/// <param name="resultType">The result type of the expression.</param>
		/// <param name="isExpression">Indicates if this expression was built from an "=" expression. (Ambiguous between "=2" and "=\"2\"")</param>
		public ConstantExpressionInfo(string expression, object constantResult, ExpressionResultType resultType, bool isExpression)
			: base(expression, resultType)
		{
			_constantResult = constantResult;
			_isExpression = isExpression;
		}

		/// <summary>
		/// Constant value for this expression.
		/// </summary>
		public object Value { get { return _constantResult; } }

		/// <summary>
		/// <c>true</c> if the expression resolves to a constant value; otherwise,
		/// <c>false</c>.
		/// </summary>
		public override bool IsConstant { get { return true; } }

		/// <summary>
		/// <c>true</c> if this expression was built from an "=" expression (Ambiguous
		/// between "=2" and "=\"2\"")
		/// </summary>
		/// <remarks>
		/// This information is only useful to know about expressions that have a string
		/// value.
		/// </remarks>
		public override bool IsExpression { get { return _isExpression; } }

		/// <summary>
		/// Regenerates the string represented by this expressionInfo
		/// </summary>
		/// <returns>regenerated string</returns>
		public override String GenerateExpressionString()
		{
			// Only a String built from an "=" expression is re-quoted, so "=\"2\"" round-trips as
			// "2" in quotes while a literal string value is written bare. Other values use the
			// invariant culture, so 1.5 stays "1.5" in every locale.
			Expression = ResultType == ExpressionResultType.String && IsExpression
							 ? @"""" + _constantResult?.ToString().Replace("\"", "\"\"").Replace("“", "““").Replace("”", "””") + @""""
							 : _constantResult == null ? "" : string.Format(CultureInfo.InvariantCulture, @"{0}", _constantResult);
			return Expression;
		}

		/// <summary>
		/// Given a specific string, returns a constant expression from that string.
		/// </summary>
		/// <param name="expression">the expression to parse</param>
		/// <param name="isExpression">indicates whether the expression is known to be an "=EXPR" type of expression</param>
		/// <returns>a ConstantExpressionInfo based on the arguments sent</returns>
		internal static ConstantExpressionInfo Recognize(string expression, bool isExpression)
		{
			// Null or empty input always yields the shared EmptyString instance, so the
			// isExpression argument is ignored in that case.
			if (string.IsNullOrEmpty(expression))
			{
				return EmptyString;
			}

			ExpressionResultType resultType;
			var constantResult = GetConstantResult(expression, out resultType);
			return new ConstantExpressionInfo(expression, constantResult, resultType, isExpression);
		}

		/// <summary>
		/// Tries the literal forms in a fixed order: integer, floating point, boolean, then #date#.
		/// Integer must come first because "12" would also parse as a float if it had a fraction.
		/// Text that matches none of them is kept as a String constant holding the raw input.
		/// </summary>
		static object GetConstantResult(string expression, out ExpressionResultType resultType)
		{
			object result;

			if (IsInteger(expression, out result))
			{
				resultType = ExpressionResultType.Integer;
				return result;
			}

			if (IsFloatingPointLiteral(expression, out result))
			{
				resultType = ExpressionResultType.Float;
				return result;
			}

			if (IsBoolean(expression, out result))
			{
				resultType = ExpressionResultType.Boolean;
				return result;
			}

			if (IsDateTime(expression, out result))
			{
				resultType = ExpressionResultType.DateTime;
				return result;
			}

			resultType = ExpressionResultType.String;
			return expression;
		}

		internal static bool IsBoolean(string s, out object result)
		{
			if (StringComparer.InvariantCultureIgnoreCase.Equals(Boolean.TrueString, s))
			{
				result = true;
				return true;
			}
			if (StringComparer.InvariantCultureIgnoreCase.Equals(Boolean.FalseString, s))
			{
				result = false;
				return true;
			}
			result = false;
			return false;
		}

		enum DigitType { IntLiteral, HexLiteral, OctalLiteral };

		internal static bool IsInteger(string s, out object result)
		{
			result = null;
			int sign = 1;

			// 1. What's the sign and is this an empty string?
			if (String.IsNullOrEmpty(s))
				return false;

			int index = 0;
			if (s[index] == '-')
			{
				++index;
				sign = -1;
				if (index >= s.Length)
				{
					return false;
				}
			}
			else
				if (s[index] == '+')
				{
					++index;
					if (index >= s.Length)
					{
						return false;
					}
				}

			DigitType type = DigitType.IntLiteral;
			// 2. Get intrinsic type if any (& part of the shortcuts)
			if (s[index] == '&')
			{
				++index;
				if (index >= s.Length)
				{
					return false;
				}
				if (s[index] == 'h' || s[index] == 'H')
				{
					++index;
					type = DigitType.HexLiteral;
				}
				else
					if (s[index] == 'o' || s[index] == 'O')
					{
						++index;
						type = DigitType.OctalLiteral;
					}
					else
						return false;

				if (index >= s.Length)
				{
					return false;
				}
			}

			// 3. Get rest of the number
			int digit = 0;
			if (!ValidateDigit(s[index], type, out digit))
				return false;

			long workingValue = digit;
			++index;

			// 4. WHILE there are digits, add the digits in one at a time
			//    according to their type and order of magnitude
			while (index < s.Length && ValidateDigit(s[index], type, out digit))
			{
				switch (type)
				{
					case DigitType.HexLiteral:
						workingValue *= 16;
						break;

					case DigitType.OctalLiteral:
						workingValue *= 8;
						break;

					default:
						workingValue *= 10;
						break;
				}
				workingValue += digit;
				++index;
			}
			// The sign is applied after all digits are accumulated, so "-5" is built as 5 and then
			// negated. Overflow of the long accumulator is not checked.
			workingValue *= sign;
			// 5. Get ending letter indicating size of the number
			if (index >= s.Length)
			{
				// With no suffix the result is an Int32 when it fits and an Int64 otherwise, so
				// 3000000000 comes back as a long.
				if (workingValue <= Int32.MaxValue && workingValue >= Int32.MinValue)
					result = Convert.ToInt32(workingValue);
				else
					result = workingValue;
				return true;
			}

			if (s[index] == 's' || s[index] == 'S')
			{
				if (workingValue <= Int16.MaxValue && workingValue >= Int16.MinValue)
					result = Convert.ToInt16(workingValue);
				else
				{
					result = 0;
					return false;
				}

				++index;
				if (index >= s.Length)
				{
					return true;
				}
			}

			if (s[index] == 'i' || s[index] == 'I')
			{
				if (workingValue <= Int32.MaxValue && workingValue >= Int32.MinValue)
					result = Convert.ToInt32(workingValue);
				else
				{
					result = 0;
					return false;
				}

				++index;
				if (index >= s.Length)
				{
					return true;
				}
			}

			if (s[index] == 'l' || s[index] == 'L')
			{
				result = workingValue;
				++index;
				if (index >= s.Length)
				{
					return true;
				}
			}

			// Any trailing character that is not an accepted suffix rejects the whole string as an
			// integer.
			result = 0;
			return false;
		}

		/// <summary>
		/// Converts a single character to its digit value in the given base. The out value is 0
		/// when the character is not a valid digit.
		/// </summary>
		static bool ValidateDigit(char c, DigitType type, out int result)
		{
			result = 0;
			switch (type)
			{
				case DigitType.HexLiteral:
					if (c >= '0' && c <= '9')
					{
						result = c - '0';
						return true;
					}
					if (c >= 'a' && c <= 'f')
					{
						result = 10 + (c - 'a');
						return true;
					}
					if (c >= 'A' && c <= 'F')
					{
						result = 10 + (c - 'A');
						return true;
					}
					return false;

				case DigitType.OctalLiteral:
					if (c >= '0' && c <= '7')
					{
						result = c - '0';
						return true;
					}
					return false;

				default:
					if (c >= '0' && c <= '9')
					{
						result = c - '0';
						return true;
					}
					return false;
			}
		}

		enum DateTimeResult { Success, NonExistant, Fail };

		/// <summary>
		/// Accepts "#date#", "#time#" or "#date time#", with whitespace allowed after the opening
		/// '#' and before the closing '#'. Parts that are not written default to month 1, day 1,
		/// year 1, 12:00:00.
		/// </summary>
		internal static bool IsDateTime(string s, out object result)
		{
			result = default(DateTime);

			if (String.IsNullOrEmpty(s))
				return false;

			// Date must begin with a '#'
			int index = 0, month = 1, day = 1, year = 1, hour = 12, minute = 0, second = 0;
			if (s[index] != '#')
				return false;
			++index;
			if (index >= s.Length)
				return false;

			for (; index < s.Length && Char.IsWhiteSpace(s, index); ++index)
				;
			if (index >= s.Length)
				return false;

			// First, we see what kind of stuff this is.  The first item is
			// the date, the second is the time, both of which are optional,
			// but at least one of which is required.

			DateTimeResult dateReturnVal = IsDate(s, ref index, ref month, ref day, ref year);
			if (dateReturnVal == DateTimeResult.Fail)
				return false;
			// The date part must never consume the rest of the string, because a closing '#' is
			// still required.
			if (index >= s.Length)
				return false;

			if (dateReturnVal == DateTimeResult.Success)
			{
				for (; index < s.Length && Char.IsWhiteSpace(s, index); ++index)
					;
				if (index >= s.Length)
					return false;
			}

			DateTimeResult timeReturnVal = IsTime(s, ref index, ref hour, ref minute, ref second);
			if (timeReturnVal == DateTimeResult.Fail)
				return false;
			if (index >= s.Length)
				return false;

			if (dateReturnVal == DateTimeResult.NonExistant && timeReturnVal == DateTimeResult.NonExistant)
				return false;

			for (; index < s.Length && Char.IsWhiteSpace(s, index); ++index)
				;
			if (index >= s.Length)
				return false;

			// Time must end with a '#'
			if (s[index] != '#')
				return false;
			++index;

			if (index < s.Length)
				return false;

			// The fields were range-checked by IsDate and IsTime, including days in the month, so
			// this constructor does not throw for input that reached here.
			result = new DateTime(year, month, day, hour, minute, second);
			return true;
		}

		/// <summary>
		/// The separator ('/' or '-') is detected within the first three characters. If neither is
		/// found, the date is reported as NonExistant and index and the fields are restored, so the
		/// same text can still be tried as a time.
		/// </summary>
		static DateTimeResult IsDate(string s, ref int index, ref int month, ref int day, ref int year)
		{
			int originalIndex = index;
			bool dateExists = false;
			// Date is formatted as 00-00-0000 or 00/00/0000
			char datePart = ' ';
			if (s.Length - index < 3)
				dateExists = true;
			else if (s.IndexOf('/', index, 3) == -1)
			{
				if (s.IndexOf('-', index, 3) == -1)
					dateExists = true;
				else
					datePart = '-';
			}
			else
				datePart = '/';

			if (!dateExists)
			{
				int partVal;
				if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
				{
					month = partVal;
					++index;
					if (index >= s.Length)
						return DateTimeResult.Fail;

					if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
					{
						month *= 10;
						month += partVal;
						++index;
						if (index >= s.Length)
							return DateTimeResult.Fail;
					}
				}
				else
				{
					index = originalIndex;
					month = 1;
					day = 1;
					year = 1;
					return DateTimeResult.NonExistant;
				}

				if (s[index] != datePart || month < 1 || month > 12)
					return DateTimeResult.Fail;
				++index;
				if (index >= s.Length)
					return DateTimeResult.Fail;

				if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
				{
					day = partVal;
					++index;
					if (index >= s.Length)
						return DateTimeResult.Fail;

					if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
					{
						day *= 10;
						day += partVal;
						++index;
						if (index >= s.Length)
							return DateTimeResult.Fail;
					}
				}
				else
					return DateTimeResult.Fail;

				if (s[index] != datePart)
					return DateTimeResult.Fail;
				++index;
				if (index >= s.Length)
					return DateTimeResult.Fail;

				// Year is four digits and occurs anywhere through the 4th part
				int digit = 0;
				// Reads at most four year digits. Fewer than four digits fail after the loop, so
				// "1/2/99" is rejected.
				while (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
				{
					if (digit == 0)
					{
						year = partVal;
					}
					else
					{
						year *= 10;
						year += partVal;
					}
					++index;
					++digit;
					if (digit == 4)
						break;
					if (index >= s.Length)
						return DateTimeResult.Fail;
				}
				if (digit < 4 || year < 1 || day < 1 || day > DateTime.DaysInMonth(year, month))
					return DateTimeResult.Fail;

				return DateTimeResult.Success;
			}
			else
			{
				index = originalIndex;
				month = 1;
				day = 1;
				year = 1;
				return DateTimeResult.NonExistant;
			}
		}

		/// <summary>
		/// Accepts H or HH, then either AM/PM directly ("3pm") or ":MM" with optional ":SS" and an
		/// optional AM/PM. With PM, 12 is added when hour is below 12, and with AM an hour of 12
		/// becomes 0.
		/// </summary>
		static DateTimeResult IsTime(string s, ref int index, ref int hour, ref int minute, ref int second)
		{
			int originalIndex = index;
			int partVal;
			if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
			{
				hour = partVal;
				++index;
				if (index >= s.Length)
					return DateTimeResult.Fail;

				if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
				{
					hour *= 10;
					hour += partVal;
					++index;
					if (index >= s.Length)
						return DateTimeResult.Fail;
				}
			}
			else
			{
				index = originalIndex;
				hour = 12;
				minute = 0;
				second = 0;
				return DateTimeResult.NonExistant;
			}

			if (hour < 0 || hour > 23)
				return DateTimeResult.Fail;

			bool hourIsPM = false;
			if (s[index] != ':')
			{
				if (s[index] == 'p' || s[index] == 'P')
					hourIsPM = true;
				else if (s[index] != 'a' && s[index] != 'A')
				{
					// A leading digit that is followed by neither ':' nor a/p is treated as no
					// time part, and index is rewound.
					index = originalIndex;
					hour = 1;
					minute = 1;
					second = 1;
					return DateTimeResult.NonExistant;
				}

				++index;
				if (index >= s.Length)
					return DateTimeResult.Fail;

				if (s[index] == 'm' || s[index] == 'M')
				{
					if (hour > 12)
						return DateTimeResult.Fail;

					if (hourIsPM && hour < 12)
						hour += 12;
					else if (!hourIsPM && hour == 12)
						hour = 0;

					++index;
					if (index >= s.Length)
						return DateTimeResult.Fail;
				}
				else
					return DateTimeResult.Fail;

				return DateTimeResult.Success;
			}

			++index;
			if (index >= s.Length)
				return DateTimeResult.Fail;

			if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
			{
				minute = partVal;
				++index;
				if (index >= s.Length)
					return DateTimeResult.Fail;

				if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
				{
					minute *= 10;
					minute += partVal;
					++index;
					if (index >= s.Length)
						return DateTimeResult.Fail;
				}

				if (minute < 0 || minute >= 60)
					return DateTimeResult.Fail;
			}
			else
				return DateTimeResult.Fail;

			if (s[index] == ':')
			{
				++index;
				if (index >= s.Length)
					return DateTimeResult.Fail;

				if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
				{
					second = partVal;
					++index;
					if (index >= s.Length)
						return DateTimeResult.Fail;

					if (ValidateDigit(s[index], DigitType.IntLiteral, out partVal))
					{
						second *= 10;
						second += partVal;
						++index;
						if (index >= s.Length)
							return DateTimeResult.Fail;
					}

					if (second < 0 || second >= 60)
						return DateTimeResult.Fail;
				}
				else
					return DateTimeResult.Fail;
			}

			for (; index < s.Length && Char.IsWhiteSpace(s, index); ++index)
				;
			if (index >= s.Length)
				return DateTimeResult.Fail;

			if (s[index] == 'p' || s[index] == 'P')
				hourIsPM = true;
			else if (s[index] != 'a' && s[index] != 'A')
				return DateTimeResult.Success;

			++index;
			if (index >= s.Length)
				return DateTimeResult.Fail;
			if (s[index] == 'm' || s[index] == 'M')
			{
				if (hour > 12)
					return DateTimeResult.Fail;
				if (hourIsPM && hour < 12)
					hour += 12;
				else if (!hourIsPM && hour == 12)
					hour = 0;
				++index;

				return DateTimeResult.Success;
			}

			return DateTimeResult.Fail;
		}

		/// <summary>
		/// Accepts forms such as ".5", "1.5", "1.5e+3" or "2F". The exponent requires an explicit
		/// sign, so "1e3" is rejected. Without a suffix the result is a double, an F suffix gives a
		/// float, a D suffix gives a decimal, and an R suffix gives a double. A plain "12" is
		/// rejected here so that it stays an integer.
		/// </summary>
		internal static bool IsFloatingPointLiteral(string s, out object result)
		{
			result = null;
			long intPart = 0, fracPart = 0, expPart = 0;

			if (String.IsNullOrEmpty(s))
				return false;

			// 1. Get either the point or the int part of the fp number
			int index = 0;
			bool fraction = false;

			if (s[index] == '.')
			{
				++index;
				fraction = true;
				if (index >= s.Length)
					return false;
			}

			int digit = 0, pointEnd = 0;
			if (!ValidateDigit(s[index], DigitType.IntLiteral, out digit))
				return false;

			if (fraction)
				fracPart = digit;
			else
				intPart = digit;
			++index;
			++pointEnd;

			// 2. Get the fp number
			while (index < s.Length && ValidateDigit(s[index], DigitType.IntLiteral, out digit))
			{
				if (fraction)
				{
					fracPart *= 10;
					fracPart += digit;
				}
				else
				{
					intPart *= 10;
					intPart += digit;
				}
				++index;
				++pointEnd;
			}

			if (index >= s.Length)
			{
				if (fraction)
				{
					// pointEnd counts the fraction digits, so ".25" gives 25 / 10^2 = 0.25.
					result = fracPart / (Math.Pow(10, pointEnd));
					return true;
				}
				return false;
			}

			// 3. Get the point and the accompanying number for the case of a number
			//    of the form 1234.567
			if (s[index] == '.')
			{
				// The count is reset so that pointEnd counts only the digits after the point, not
				// the integer digits.
				pointEnd = 0;

				if (fraction)
					return false; // has to be 12.34.5

				++index;
				if (index >= s.Length)
					return false; // can't have 12.34.

				fraction = true;
				if (!ValidateDigit(s[index], DigitType.IntLiteral, out digit))
					return false; // can't have 12.letter

				fracPart = digit;
				++pointEnd;
				++index;

				while (index < s.Length && ValidateDigit(s[index], DigitType.IntLiteral, out digit))
				{
					fracPart *= 10;
					fracPart += digit;
					++index;
					++pointEnd;
				}

				if (index >= s.Length)
				{
					result = intPart + (fracPart / (Math.Pow(10, pointEnd)));
					return true;
				}
			}

			// 4. Get the exponent if any of the form e or E
			if (s[index] == 'e' || s[index] == 'E')
			{
				++index;
				if (index >= s.Length)
					return false;

				int sign = 1;
				if (s[index] == '-')
				{
					sign = -1;
					++index;
					if (index >= s.Length)
						return false;
				}
				else
					if (s[index] == '+')
					{
						++index;
						if (index >= s.Length)
							return false;
					}
					else
						return false;

				if (!ValidateDigit(s[index], DigitType.IntLiteral, out digit))
					return false;

				expPart = digit;
				++index;

				while (index < s.Length && ValidateDigit(s[index], DigitType.IntLiteral, out digit))
				{
					expPart *= 10;
					expPart += digit;
					++index;
				}
				expPart *= sign;
				if (index >= s.Length)
				{
					double fp = intPart;
					if (fracPart != 0)
						fp += fracPart / (Math.Pow(10, pointEnd));

					// The value is computed in double arithmetic, so a value such as 0.1e+1 may
					// carry binary rounding error.
					result = fp * Math.Pow(10, expPart);
					return true;
				}
			}

			// 5. Get the specifier for a float
			if (s[index] == 'f' || s[index] == 'F')
			{
				double fp = intPart;
				if (fracPart != 0)
					fp += fracPart / (Math.Pow(10, pointEnd));

				result = Convert.ToSingle(fp * Math.Pow(10, expPart));
				++index;
				if (index >= s.Length)
					return true;
			}

			// 6. Get the specifier for a decimal
			if (s[index] == 'd' || s[index] == 'D')
			{
				double fp = intPart;
				if (fracPart != 0)
					fp += fracPart / (Math.Pow(10, pointEnd));

				result = Convert.ToDecimal(fp * Math.Pow(10, expPart));
				++index;
				if (index >= s.Length)
					return true;
			}

			// 7. Get the specifier for a double (one distinct from above)
			if (s[index] == 'r' || s[index] == 'R')
			{
				++index;

				double fp = intPart;
				if (fracPart != 0)
					fp += fracPart / (Math.Pow(10, pointEnd));

				result = fp * Math.Pow(10, expPart);
				if (index >= s.Length)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Parses a double-quoted string in which a doubled quote stands for one quote character.
		/// Curly quotes count as quotes, so “abc” also matches. A quote on its own must be last, so
		/// "a"b fails.
		/// </summary>
		internal static bool IsString(string s, out object result)
		{
			result = null;
			string curString = String.Empty;
			int index = 0;

			if (s.Length <= index)
				return false;

			if (!IsDoubleQuote(s[index]))
				return false;
			++index;

			bool closeQuote = false;
			while (index < s.Length)
			{
				if (closeQuote)
				{
					if (IsDoubleQuote(s[index]))
					{
						closeQuote = false;
						curString += s[index];
						++index;
					}
					else
						return false;
				}
				else
				{
					if (!IsDoubleQuote(s[index]))
					{
						closeQuote = false;
						curString += s[index];
						++index;
					}
					else
					{
						closeQuote = true;
						++index;
					}
				}
			}

			if (closeQuote)
			{
				result = curString;
				return true;
			}
			return false;
		}

		private static bool IsDoubleQuote(char c) => c=='"' || c=='“' || c=='”';

		static readonly int HashSalt = typeof(ConstantExpressionInfo).GetHashCode();

		/// <summary>
		/// Determines whether the specified <see cref="ConstantExpressionInfo"/> is equal to this <see cref="ConstantExpressionInfo"/>.
		/// </summary>
		/// <param name="expression">The <see cref="ConstantExpressionInfo"/> to compare with the current <see cref="ConstantExpressionInfo"/>.</param>
		/// <returns>Returns true if the <see cref="ConstantExpressionInfo"/> instances are equal, otherwise false.</returns>
		public override bool Equals(ExpressionInfo expression)
		{
			var that = expression as ConstantExpressionInfo;
			if (that == null)
				return false;
			// Equality compares only the constant values, so "&H10" and "16" are equal. Boxed
			// values of different types are never equal, for example 1 as Int32 and 1L.
			return object.Equals(this._constantResult, that._constantResult);

		}

		/// <summary>
		/// Returns a hash code (value-based) for this ConstantExpressionInfo.
		/// </summary>
		/// <returns>A hash code (value-based) for this ConstantExpressionInfo.</returns>
		public override int GetHashCode()
		{
			// Mixing in a per-type salt keeps these hashes apart from other ExpressionInfo types
			// that hash the same value. It stays consistent with Equals because both depend only
			// on the value.
			return HashSalt ^ (_constantResult != null ? _constantResult.GetHashCode() : 0);
		}
	}
}
