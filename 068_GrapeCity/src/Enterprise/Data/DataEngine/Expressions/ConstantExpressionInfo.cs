/*
 * Turns the text of a constant into a typed value and can write that value back as expression
 * text. Recognize tries the integer, floating-point, boolean and date-time recognizers in that
 * order and otherwise keeps the raw text as a string. Each recognizer walks the input with a
 * running index, checks characters through ValidateDigit, and succeeds only when the whole string
 * is consumed. GenerateExpressionString rebuilds the stored Expression from the value. Equality
 * and hashing look only at the value, not at the text or result type.
 */
using System;
using System.Globalization;
using GrapeCity.Enterprise.Data.Common;


namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	/// <summary>
	/// Represents constant object. It can be a string literal or some integer/real object or a null value.
	/// </summary>
    [Serializable]
	public sealed class ConstantExpressionInfo: ExpressionInfo 
	{
		#region Static Instances

		/// <summary>
		/// Shared instance that Recognize returns for null or empty input. Its text is two quote
		/// characters and its value is the empty string; because it is flagged as an expression,
		/// GenerateExpressionString writes it back as a quoted empty literal.
		/// </summary>
		internal static readonly ConstantExpressionInfo EmptyString = new ConstantExpressionInfo("\"\"","",ExpressionResultType.String, true);

		#endregion

		#region Fields
		/// <summary>
		/// Holds the typed value: Int16, Int32, Int64, Single, Double, Decimal, Boolean, DateTime
		/// or the raw string, depending on which recognizer matched. It may be null when the public
		/// constructor is used directly.
		/// </summary>
		private readonly object _constantResult;
		/// <summary>
		/// Read only by GenerateExpressionString, where true on a String constant causes the value
		/// to be re-quoted.
		/// </summary>
		private readonly bool _isExpression;
		#endregion

		#region .ctor

        /// <summary>
        /// Initializes instance of ConstantExpressionInfo class.
        /// </summary>
        /// <param name="expression">
        /// String built from constantResult.
        /// </param>
        /// <param name="constantResult">
        /// Constant object.
        /// </param>
        /// <param name="resultType">
        /// Resulting type of the constant.
        /// </param>
		/// <param name="isExpression">
        /// Determinate whether given expression is a constant.
        /// </param>
		public ConstantExpressionInfo( string expression, object constantResult, ExpressionResultType resultType, bool isExpression ) : base( expression, resultType )
		{
			_constantResult = constantResult;
			_isExpression = isExpression;
		}
		
		#endregion

		#region Members

		/// <summary>
		/// Constant value.
		/// </summary>
		public object Value
		{
			get{ return _constantResult; } 
		}

		/// <summary>
		/// Indicates whether calculation is done or not.
		/// </summary>
        public override bool IsConstant
		{
			get{ return true; }
		}

		/// <summary>
		/// Determinate whether given expression is always a constant.
		/// </summary>
        public override bool IsExpression
		{
			get{ return _isExpression; }
		}

		/// <summary>
		/// Generates expression string.
		/// </summary>
        public override string GenerateExpressionString()
		{
			// Only string constants flagged as expressions are quoted again, with inner quotes
			// doubled. Other values are formatted with the invariant culture, so 1.5 is always
			// written as "1.5", and a null value is written as an empty string.
			Expression = ( ResultType == ExpressionResultType.String && IsExpression ) ? "\"" + _constantResult?.ToString()?.Replace( "\"", "\"\"" ).Replace( "“", "““" ).Replace( "”", "””" ) + "\"" : ( _constantResult == null ? string.Empty : string.Format( CultureInfo.InvariantCulture, "{0}", _constantResult ));
			// Expression is assigned before it is returned, so calling this method also replaces
			// the instance's stored text with the generated form.
			return Expression;
		}

		#region Recognition functions

		/// <summary>
		/// Recognize expression and return an appropriate object.
		/// </summary>
		/// <param name="expression">Expression within the database engine will be built.</param>
		/// <param name="isExpression">Determinate whether given expression is a constant.</param>
		/// <returns>Built expression.</returns>
		internal static ConstantExpressionInfo Recognize( string expression, bool isExpression )
		{
			ExpressionResultType resultType;

			// The isExpression argument is ignored on this path, and every caller gets the same
			// shared instance.
			if ( string.IsNullOrEmpty( expression ))
                return EmptyString;

			// The order of the checks matters. "12" becomes an Int32, because the integer check
			// runs first. "12.5" fails the integer check at the dot and becomes a Double. "TRUE"
			// becomes a Boolean. "#1/2/2020#" becomes a DateTime.
			object result = GetConstantResult( expression, out resultType );

			return new ConstantExpressionInfo( expression, result, resultType, isExpression );
		}

		private static object GetConstantResult( string expression, out ExpressionResultType resultType )
		{
			object val;

			if( IsInteger( expression, out val ))
			{
				resultType = ExpressionResultType.Integer;
				return val;
			}

			if( IsFloatingPointLiteral( expression, out val ))
			{
				resultType = ExpressionResultType.Float;
				return val;
			}

			if( IsBoolean( expression, out val ))
			{
				resultType = ExpressionResultType.Boolean;
				return val;
			}
			else if( IsDateTime( expression, out val ))
			{
				resultType = ExpressionResultType.DateTime;
				return val;
			}

			// The string result is the original text unchanged, with any surrounding quotes still
			// in it.
			resultType = ExpressionResultType.String;

			return expression;
		}

		/// <summary>
		/// Recognizes string and turns it to a boolean value if the string equals to bool.TrueString or 
		/// bool.FalseString independent from the case sensitivity.
		/// </summary>
		/// <param name="s">String to be recognized.</param>
		/// <param name="result">Out parameter, bool value if recognition have been succeeded, otherwise false.</param>
		/// <returns>True if recognition have succeeded, otherwise false.</returns>
		internal static bool IsBoolean( string s, out object result )
		{
			// Comparison is culture-invariant and ignores case, so "true" and "FALSE" match. Text
			// padded with whitespace does not match.
			if ( StringComparer.InvariantCultureIgnoreCase.Equals( bool.TrueString, s ) )
			{
				result = true;
				return true;
			}
			if ( StringComparer.InvariantCultureIgnoreCase.Equals( bool.FalseString, s ) )
			{
				result = false;
				return true;
			}
			// On failure result is also false, so callers must rely on the return value rather
			// than the out value.
			result = false;
			return false;
		}

		/// <summary>
		/// Chooses the digit set ValidateDigit accepts and the multiplier IsInteger applies per
		/// digit: 10, 16 or 8.
		/// </summary>
		private enum DigitType
		{
			IntLiteral,
			HexLiteral,
			OctalLiteral
		}

		internal static bool IsInteger( string s, out object result )
		{
			result = null;
			if ( String.IsNullOrEmpty( s ) )
			{
				return false;
			}

			int index = 0;

			/* sign? */
			int sign;

			// A sign with nothing after it is rejected, as is a bare "&".
			if ( s[index] == '-' )
			{
				index++;
				sign = -1;
				if ( index >= s.Length )
					return false;
			}
			else if ( s[index] == '+' )
			{
				index++;
				if ( index >= s.Length )
					return false;
				sign = 1;
			}
			else
				sign = 1;

			DigitType digitType = DigitType.IntLiteral;

			// The prefix must be H or O in either case and must be followed by at least one more
			// character.
			if ( s[index] == '&' )
			{
				index++;
				if ( index >= s.Length )
					return false;
				if ( s[index] == 'h' || s[index] == 'H' )
				{
					index++;
					digitType = DigitType.HexLiteral;
				}
				else if ( s[index] == 'o' || s[index] == 'O' )
				{
					index++;
					digitType = DigitType.OctalLiteral;
				}
				else
					return false;
				if ( index >= s.Length )
					return false;
			}

			int temp = 0;

			// At least one valid digit for the chosen base is required. For example, "&O9" fails
			// here.
			if ( !ValidateDigit( s[index], digitType, out temp ) )
				return false;

			// Digits accumulate in a long, and the sign is applied only after the loop.
			long resultValue = temp;

			index++;
			while ( index < s.Length && ValidateDigit( s[index], digitType, out temp ) )
			{
				switch ( digitType )
				{
					case DigitType.IntLiteral:
						resultValue *= 10;
						break;

					case DigitType.HexLiteral:
						resultValue *= 16;
						break;

					default:
						resultValue *= 8;
						break;
				}

				resultValue += temp;
				index++;
			}

			resultValue *= sign;

			// With no suffix, the value is boxed as Int32 when it fits and as Int64 otherwise.
			// "3000000000" therefore yields a long.
			if ( index >= s.Length )
			{
				if ( resultValue <= int.MaxValue && resultValue >= int.MinValue )
				{
					result = Convert.ToInt32( resultValue );
					return true;
				}
				else
				{
					result = resultValue;
					return true;
				}
			}

			// The S suffix requires the value to fit in a short. "100S" gives Int16 100, while
			// "40000S" fails.
			if ( s[index] == 's' || s[index] == 'S' )
			{
				if ( resultValue <= short.MaxValue && resultValue >= short.MinValue )
					result = Convert.ToInt16( resultValue );
				else
				{
					result = 0;
					return false;
				}
				index++;
				if ( index >= s.Length )
					return true;
			}

			if ( s[index] == 'i' || s[index] == 'I' )
			{
				if ( resultValue <= int.MaxValue && resultValue >= int.MinValue )
					result = Convert.ToInt32( resultValue );
				else
				{
					result = 0;
					return false;
				}
				index++;
				if ( index >= s.Length )
					return true;
			}

			// The L suffix keeps the Int64 whatever the magnitude.
			if ( s[index] == 'l' || s[index] == 'L' )
			{
				result = resultValue;
				index++;
				if ( index >= s.Length )
					return true;
			}

			// Any other trailing character fails, and result is reset to 0.
			result = 0;
			return false;
		}

		/// <summary>
		/// Maps one character to its numeric value in the given base. The default branch serves
		/// HexLiteral and accepts both letter cases, so 'b' and 'B' give 11.
		/// </summary>
		private static bool ValidateDigit( char c, DigitType type, out int result )
		{
			result = 0;
			switch ( type )
			{
				case DigitType.IntLiteral:
					if ( c >= '0' && c <= '9' )
					{
						result = c - '0';
						return true;
					}
					return false;

				case DigitType.OctalLiteral:
					if ( c >= '0' && c <= '7' )
					{
						result = c - '0';
						return true;
					}
					return false;

				default:
					if ( c >= '0' && c <= '9' )
					{
						result = c - '0';
						return true;
					}
					if ( c >= 'a' && c <= 'f' )
					{
						result = 10 + ( c - 'a' );
						return true;
					}
					if ( c >= 'A' && c <= 'F' )
					{
						result = 10 + ( c - 'A' );
						return true;
					}
					return false;
			}
		}

		/// <summary>
		/// NonExistant means the part is absent and the index has been restored. Fail means the
		/// part began but is malformed, which aborts the whole date literal.
		/// </summary>
		private enum DateTimeResult
		{
			Success,
			NonExistant,
			Fail
		}

		/// <summary>
		/// Accepts "#date time#", "#date#" or "#time#", with whitespace allowed after the opening
		/// #, between the parts and before the closing #. Missing parts take defaults: "#1/2/2020#"
		/// yields 2020-01-02 12:00:00, and "#3:30 PM#" yields 0001-01-01 15:30:00.
		/// </summary>
		internal static bool IsDateTime( string s, out object result )
		{
			result = default( DateTime );
			if ( String.IsNullOrEmpty( s ) )
			{
				return false;
			}
			int index = 0;
			if ( s[index] != '#' )
				return false;

			index++;

			if ( index >= s.Length )
				return false;

			while ( index < s.Length && Char.IsWhiteSpace( s, index ) )
				index++;

			if ( index >= s.Length )
				return false;

			// These defaults survive into the DateTime when the matching part is absent. A missing
			// time therefore means noon, and a missing date means January 1 of year 1.
			int M = 1, D = 1, Y = 1, h = 12, m = 0, ss = 0;

			DateTimeResult dt = IsDate( s, ref index, ref M, ref D, ref Y );
			if ( dt == DateTimeResult.Fail )
				return false;

			// Each stage must leave characters behind, at minimum the closing #.
			if ( index >= s.Length )
				return false;

			// Whitespace is skipped only after a parsed date, because a NonExistant date has
			// restored the index to the first non-blank character.
			if ( dt == DateTimeResult.Success )
			{
				while ( index < s.Length && Char.IsWhiteSpace( s, index ) )
					index++;
				if ( index >= s.Length )
					return false;
			}

			DateTimeResult tm = IsTime( s, ref index, ref h, ref m, ref ss );
			if ( tm == DateTimeResult.Fail )
				return false;

			if ( index >= s.Length )
				return false;

			// At least one part must be present, so "# #" is rejected.
			if ( dt == DateTimeResult.NonExistant && tm == DateTimeResult.NonExistant )
				return false;

			while ( index < s.Length && Char.IsWhiteSpace( s, index ) )
				index++;

			if ( index >= s.Length )
				return false;

			if ( s[index] != '#' )
				return false;
			index++;

			// The closing # must be the final character. Nothing may follow it.
			if ( index >= s.Length )
			{
				result = new DateTime( Y, M, D, h, m, ss );
				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads month, day and year separated by '/' or '-'. Month and day take one or two digits,
		/// and the year takes exactly four. Example: "12-31-1999" finds '-' in "12-", reads 12, 31
		/// and 1999, and passes the DaysInMonth check.
		/// </summary>
		private static DateTimeResult IsDate( string s, ref int index, ref int month, ref int day, ref int year )
		{
			int oldIndex = index;

			// Fewer than three remaining characters cannot hold a date, so the date counts as
			// absent rather than failed.
			if ( s.Length - index < 3 )
			{
				index = oldIndex;
				month = 1; day = 1; year = 1;
				return DateTimeResult.NonExistant;
			}

			char separator;

			// The separator is taken from the first three characters, and the second separator
			// must match it. "1/2-2020" fails.
			if ( s.IndexOf( '/', index, 3 ) != -1 )
				separator = '/';
			else if ( s.IndexOf( '-', index, 3 ) != -1 )
				separator = '-';
			else
			{
				index = oldIndex;
				month = 1; day = 1; year = 1;
				return DateTimeResult.NonExistant;
			}

			int temp;

			if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
			{
				month = temp;
				index++;
				if ( index >= s.Length )
					return DateTimeResult.Fail;

				if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					month *= 10;
					month += temp;
					index++;
					if ( index >= s.Length )
						return DateTimeResult.Fail;
				}
			}
			else
			{
				index = oldIndex;
				month = 1; day = 1; year = 1;
				return DateTimeResult.NonExistant;
			}

			// The month must be 1 to 12 before the day is read.
			if ( s[index] != separator || month < 1 || month > 12 )
				return DateTimeResult.Fail;
			index++;

			if ( index >= s.Length )
				return DateTimeResult.Fail;

			if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
			{
				day = temp;
				index++;
				if ( index >= s.Length )
					return DateTimeResult.Fail;

				if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					day *= 10;
					day += temp;
					index++;
					if ( index >= s.Length )
						return DateTimeResult.Fail;
				}
			}
			else
				return DateTimeResult.Fail;

			if ( s[index] != separator )
				return DateTimeResult.Fail;
			index++;

			if ( index >= s.Length )
				return DateTimeResult.Fail;

			int counter = 0;

			// The year loop stops after four digits. A shorter year fails below, as does input
			// that ends inside the year.
			while ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
			{
				if ( counter == 0 )
					year = temp;
				else
				{
					year *= 10;
					year += temp;
				}
				index++;
				counter++;
				if ( counter == 4 )
					break;
				if ( index >= s.Length )
					return DateTimeResult.Fail;
			}

			// Day validity uses DateTime.DaysInMonth, so "2/29/2000" passes and "2/29/2001" fails.
			if ( counter < 4 || year < 1 || day < 1 || day > DateTime.DaysInMonth( year, month ) )
				return DateTimeResult.Fail;

			return DateTimeResult.Success;
		}

		/// <summary>
		/// Reads an hour of one or two digits, then either an AM/PM marker directly after the hour
		/// ("3PM") or ":mm" with optional ":ss", optional whitespace and an optional marker. Other
		/// characters after the hour make the time absent, with the index restored.
		/// </summary>
		private static DateTimeResult IsTime( string s, ref int index, ref int hour, ref int minute, ref int second )
		{
			int oldIndex = index;

			int temp;
			if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
			{
				hour = temp;
				index++;
				if ( index >= s.Length )
					return DateTimeResult.Fail;

				if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					hour *= 10;
					hour += temp;
					index++;
					if ( index >= s.Length )
						return DateTimeResult.Fail;
				}
			}
			else
			{
				index = oldIndex;
				hour = 12; minute = 0; second = 0;
				return DateTimeResult.NonExistant;
			}

			// The hour is limited to 0–23 here. When a marker follows, it is further limited to 12
			// or below.
			if ( hour < 0 || hour > 23 )
				return DateTimeResult.Fail;

			bool p = false;

			if ( s[index] != ':' )
			{
				if ( s[index] == 'p' || s[index] == 'P' )
					p = true;
				else if ( s[index] != 'a' && s[index] != 'A' )
				{
					// "3 PM", with a space after the hour, takes this path. The time counts as
					// absent, and IsDateTime then fails because the digit is not the closing #.
					index = oldIndex;
					hour = 1; minute = 1; second = 1;
					return DateTimeResult.NonExistant;
				}

				index++;
				if ( index >= s.Length )
					return DateTimeResult.Fail;

				if ( s[index] == 'm' || s[index] == 'M' )
				{
					if ( hour > 12 )
						return DateTimeResult.Fail;
					// PM adds 12, so "3 PM" becomes 15; hour 12 is taken as 0 first, so "12 PM"
					// stays 12 and "12 AM" becomes 0.
					if ( hour == 12 )
						hour = 0;
					if ( p )
						hour += 12;
					index++;
					if ( index >= s.Length )
						return DateTimeResult.Fail;
				}
				else
					return DateTimeResult.Fail;
				// The short form has no minutes or seconds, so "11AM" yields 11:00:00.
				return DateTimeResult.Success;
			}

			index++;
			if ( index >= s.Length )
				return DateTimeResult.Fail;

			if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
			{
				minute = temp;
				index++;
				if ( index >= s.Length )
					return DateTimeResult.Fail;

				if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					minute *= 10;
					minute += temp;
					index++;
					if ( index >= s.Length )
						return DateTimeResult.Fail;
				}

				if ( minute < 0 || minute >= 60 )
					return DateTimeResult.Fail;
			}
			else
				return DateTimeResult.Fail;

			if ( s[index] == ':' )
			{
				index++;
				if ( index >= s.Length )
					return DateTimeResult.Fail;

				if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					second = temp;
					index++;
					if ( index >= s.Length )
						return DateTimeResult.Fail;

					if ( ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
					{
						second *= 10;
						second += temp;
						index++;
						if ( index >= s.Length )
							return DateTimeResult.Fail;
					}

					if ( second < 0 || second >= 60 )
						return DateTimeResult.Fail;
				}
				else
					return DateTimeResult.Fail;
			}

			while ( index < s.Length && Char.IsWhiteSpace( s, index ) )
				index++;
			if ( index >= s.Length )
				return DateTimeResult.Fail;

			// Any other character, normally the closing #, ends a 24-hour time successfully and
			// leaves the index on that character.
			if ( s[index] == 'p' || s[index] == 'P' )
				p = true;
			else if ( s[index] != 'a' && s[index] != 'A' )
				return DateTimeResult.Success;

			index++;
			if ( index >= s.Length )
				return DateTimeResult.Fail;

			// A/P must be followed by M. "14:00 PM" fails because the hour exceeds 12.
			if ( s[index] == 'm' || s[index] == 'M' )
			{
				if ( hour > 12 )
					return DateTimeResult.Fail;
				if ( hour == 12 )
					hour = 0;
				if ( p )
					hour += 12;
				index++;
			}
			else
				return DateTimeResult.Fail;

			return DateTimeResult.Success;
		}

		/// <summary>
		/// Accepts "digits.digits" or ".digits", an optional exponent whose sign is required, and
		/// an optional suffix: F gives Single, D gives Decimal, R gives Double. Example: "1.5e+2"
		/// gives 1 + 5/10 = 1.5, then times 10^2 = 150.0. "1e5" fails because the exponent has no
		/// sign.
		/// </summary>
		internal static bool IsFloatingPointLiteral( string s, out object result )
		{
			result = null;
			long preDecimal = 0, postDecimal = 0, exponent = 0;

			if ( String.IsNullOrEmpty( s ) )
				return false;

			int index = 0;

			bool fractional = false;

			if ( s[index] == '.' )
			{
				index++;
				fractional = true;
				if ( index >= s.Length )
					return false;
			}

			int placesAfterDecimal = 0, temp = 0;

			if ( !ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				return false;

			// A leading dot sends the first digits into the fraction, so ".5" gives 5/10^1 = 0.5.
			if ( fractional )
				postDecimal = temp;
			else
				preDecimal = temp;

			index++;
			placesAfterDecimal++;

			while ( index < s.Length && ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
			{
				if ( fractional )
				{
					postDecimal *= 10;
					postDecimal += temp;
				}
				else
				{
					preDecimal *= 10;
					preDecimal += temp;
				}
				index++;
				placesAfterDecimal++;
			}

			// Digits alone with no dot are rejected, so plain integers are left to IsInteger.
			if ( index >= s.Length )
			{
				if ( fractional )
				{
					result = postDecimal / Math.Pow( 10, placesAfterDecimal );
					return true;
				}
				else
					return false;
			}

			// placesAfterDecimal also counted the integer digits, so it is reset here. For "1.25"
			// the fraction is 25/10^2, giving 1.25.
			if ( s[index] == '.' )
			{
				placesAfterDecimal = 0;
				// A literal that already began with a dot cannot contain a second one.
				if ( fractional )
					return false;

				index++;
				if ( index >= s.Length )
					return false;

				fractional = true;
				if ( !ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
					return false;

				postDecimal = temp;
				placesAfterDecimal++;
				index++;
				while ( index < s.Length && ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					postDecimal *= 10;
					postDecimal += temp;
					index++;
					placesAfterDecimal++;
				}

				if ( index >= s.Length )
				{
					result = preDecimal + postDecimal / Math.Pow( 10, placesAfterDecimal );
					return true;
				}
			}

			if ( s[index] == 'e' || s[index] == 'E' )
			{
				index++;
				if ( index >= s.Length )
					return false;

				int sign = 1;

				if ( s[index] == '-' )
				{
					sign = -1;
					index++;
					if ( index >= s.Length )
						return false;
				}
				else if ( s[index] == '+' )
				{
					index++;
					if ( index >= s.Length )
						return false;
				}
				else
					return false;

				if ( !ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
					return false;

				exponent = temp;
				index++;
				while ( index < s.Length && ValidateDigit( s[index], DigitType.IntLiteral, out temp ) )
				{
					exponent *= 10;
					exponent += temp;
					index++;
				}

				exponent *= sign;
				if ( index >= s.Length )
				{
					// Without a fraction, placesAfterDecimal holds the integer digit count. The
					// postDecimal check keeps it out of the result, so "2e+3" gives 2 × 10^3 =
					// 2000.
					double res = preDecimal;

					if ( postDecimal != 0 )
						res += postDecimal / Math.Pow( 10, placesAfterDecimal );

					result = ( res * Math.Pow( 10, exponent ) );
					return true;
				}
			}

			// For "1.5F" the value becomes Single 1.5. Any characters after F fall through to the
			// later checks and fail.
			if ( s[index] == 'f' || s[index] == 'F' )
			{
				double res = preDecimal;
				if ( postDecimal != 0 )
					res += postDecimal / Math.Pow( 10, placesAfterDecimal );

				result = Convert.ToSingle( res * Math.Pow( 10, exponent ) );

				index++;
				if ( index >= s.Length )
					return true;
			}

			// The D suffix converts the double result to Decimal, so "2D" gives decimal 2.
			if ( s[index] == 'd' || s[index] == 'D' )
			{
				double res = preDecimal;
				if ( postDecimal != 0 )
					res += postDecimal / Math.Pow( 10, placesAfterDecimal );

				result = Convert.ToDecimal( res * Math.Pow( 10, exponent ) );

				index++;
				if ( index >= s.Length )
					return true;
			}

			if ( s[index] == 'r' || s[index] == 'R' )
			{
				index++;
				double res = preDecimal;

				if ( postDecimal != 0 )
					res += postDecimal / Math.Pow( 10, placesAfterDecimal );

				result = ( res * Math.Pow( 10, exponent ) );
				if ( index >= s.Length )
					return true;
			}

			// Any other trailing character, or a dangling suffix sequence, fails.
			return false;
		}

		/// <summary>
		/// Reads text enclosed in straight or curly double quotes, where a doubled quote inside
		/// stands for one quote, and returns the inner text. Example: "a""b" in quotes yields a"b.
		/// Unlike the other recognizers, s must not be null, since its Length is read directly.
		/// </summary>
		internal static bool IsString( string s, out object result )
		{
			result = null;
			string resultValue = string.Empty;

			int index = 0;

			if ( s.Length <= index )
				return false;

			if ( !ConstantExpressionInfo.IsDoubleQuote( s[index] ) )
				return false;

			index++;

			bool endOfString = false;

			while ( index < s.Length )
			{
				// After a quote, only another quote may follow, and the pair becomes one literal
				// quote. Any other character means text follows the closing quote, which fails.
				if ( endOfString )
				{
					if ( ConstantExpressionInfo.IsDoubleQuote( s[index] ) )
					{
						endOfString = false;
						resultValue += s[index].ToString();
						index++;
					}
					else
						return false;
				}
				else if ( !ConstantExpressionInfo.IsDoubleQuote( s[index] ) )
				{
					endOfString = false;
					resultValue += s[index].ToString();
					index++;
				}
				else
				{
					endOfString = true;
					index++;
				}
			}

			// Success requires that the last character seen was an unpaired closing quote.
			if ( endOfString )
			{
				result = resultValue;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// The straight quote and both curly quotes count alike, so opening and closing quotes need
		/// not match in style.
		/// </summary>
		private static bool IsDoubleQuote( char c )
		{
			return c == '"' || c == '“' || c == '”';
		}

		#endregion

		#endregion

		#region Overriders

		/// <summary>
		/// Returns true if results of this constant and another one are equal.
		/// </summary>
		/// <param name="expression">Expression instance to compare with.</param>
		/// <returns>Determinate whether this instance is equal to given expression.</returns>
        public override bool Equals( ExpressionInfo expression )
        {
            // Only the values are compared, through object.Equals, so constants with different
            // text but equal values are equal. Boxed Int32 5 and Int64 5 are not equal.
            ConstantExpressionInfo ci = expression as ConstantExpressionInfo;
            return
                ci != null &&
                object.Equals( _constantResult, ci._constantResult );
        }

        /// <summary>
        /// Mixed into every hash so constant expressions spread differently from other expression
        /// types. It is computed once per process.
        /// </summary>
        private static readonly int HashSalt = typeof( ConstantExpressionInfo ).GetHashCode();

        /// <summary>
        /// Returns hash code of the this expression object.
        /// </summary>
        /// <returns>Expression hash code.</returns>
        public override int GetHashCode()
        {
            // A null value hashes to the salt alone. Equal values give equal hashes, which keeps
            // this consistent with Equals.
            return ConstantExpressionInfo.HashSalt ^ ( _constantResult != null ? _constantResult.GetHashCode() : 0 );
        }

		#endregion
	}
}
