/*
 * Builds the ordered editable fields for a TimeSpan format. The single-string overload needs
 * exactly seven list-separated pieces: pattern, decimal places, decimal point, then the positive
 * and negative prefix and suffix. The main overload checks the decimal settings and tokenizes the
 * pattern with TimeSpanFormatLexicons. It requires at least one unit token and finds the smallest
 * unit present. It then walks the tokens, merging adjacent literals and emitting day, hour, minute
 * and second fields. Every digit count, including the decimal one, is capped at MaximumDigits.
 * Sign fields wrap the sequence, and failures inside the try come out as ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class TimeSpanFieldsBuilder
	{
		#region Methods (2) 

		// Public Methods (2) 

		public static TimeSpanField[] BuildFields(string format)
		{
			if (string.IsNullOrEmpty(format))
			{
				return new TimeSpanField[0];
			}
			try
			{
				// The list separator depends on the thread's current culture, and only its first
				// character is used.
				char separator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
				string[] arr = format.Split(separator);
				// Any piece count other than seven is a FormatException, which the catch below
				// rethrows as an ArgumentException.
				if (arr.Length == 7)
				{
					return BuildFields(
						arr[0],
						int.Parse(arr[1], System.Globalization.CultureInfo.CurrentCulture),
						(arr[2].Length > 0 ? arr[2][0] : ' '),
						arr[3],
						arr[4],
						arr[5],
						arr[6]);
				}
				else
				{
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException(ex.Message, ex);
			}
		}
		public static TimeSpanField[] BuildFields(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				return new TimeSpanField[0];
			}
			// These checks run outside the try block, so their exceptions reach the caller
			// unwrapped. Decimal places must be between 0 and 7 inclusive.
			if (decimalPlaces < 0)
			{
				throw new ArgumentOutOfRangeException("DecimalPlaces",
					SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "DecimalPlaces", decimalPlaces, 0));
			}
			if (decimalPlaces > 7)
			{
				throw new ArgumentOutOfRangeException("DecimalPlaces",
					SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "DecimalPlaces", decimalPlaces, 7));
			}
			if (decimalPoint == '\0')
			{
				throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "DecimalPoint", decimalPoint.ToString()));
			}
			string canNotDecimalPointString = "1234567890+-";
			// Digits and the signs '+' and '-' are rejected as a decimal point with a
			// FormatException.
			if (canNotDecimalPointString.IndexOf(decimalPoint) != -1)
			{
				throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "DecimalPoint", decimalPoint.ToString()));
			}
			try
			{
				List<TimeSpanField> result = new List<TimeSpanField>();
				StringBuilder sb = new StringBuilder();
				Lexicon.MatchCollection matches = TimeSpanFormatLexicons.Lexicon.BuildMatches(pattern);
				if (matches.Count <= 0)
				{
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
				}
				// Slots run from the smallest unit to the largest: 0 second, 1 minute, 2 hour, 3
				// day. The first filled slot is the unit that receives the decimal part. For
				// "hh:mm:ss" that unit is Second. Token IDs are compared with == on object, which
				// is reference equality.
				object[] orders = new object[4];
				for (int cnt = 0; cnt < matches.Count; cnt++)
				{
					if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Second)
					{
						orders[0] = TimeSpanFormatLexicons.Keywords.Second;
					}
					if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Minute)
					{
						orders[1] = TimeSpanFormatLexicons.Keywords.Minute;
					}
					if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Hour)
					{
						orders[2] = TimeSpanFormatLexicons.Keywords.Hour;
					}
					if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Day)
					{
						orders[3] = TimeSpanFormatLexicons.Keywords.Day;
					}
				}
				object lastOrder = null;
				for (int cnt = 0; cnt < 4; cnt++)
				{
					if (orders[cnt] != null)
					{
						lastOrder = orders[cnt];
						break;
					}
				}
				// A pattern made only of literals has no unit for the value to fill, so it is
				// rejected.
				if (lastOrder == null)
				{
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
				}
				if (!string.IsNullOrEmpty(positivePrefix) || !string.IsNullOrEmpty(negativePrefix))
				{
					result.Add(new TimeSpanSignField(positivePrefix, negativePrefix));
				}
				// A token run longer than this maximum is shortened to it, and so is
				// decimalPlaces.
				int max = GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits;
				for (int cnt = 0; cnt < matches.Count; cnt++)
				{
					// Literal tokens accumulate in the buffer and become one literal field when
					// the next unit token or the end of the pattern is reached.
					if (matches[cnt].ID == Lexicon.LiteralsID)
					{
						sb.Append(matches[cnt].Text);
					}
					else
					{
						if (sb.Length != 0)
						{
							result.Add(new TimeSpanLiteralField(sb.ToString()));
							sb.Remove(0, sb.Length);
						}
						if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Day)
						{
							result.Add(new TimeSpanDayField(Math.Min(matches[cnt].Text.Length, max)));
							// With pattern "mm:ss", decimal places 3 and '.', the result is the
							// minute field, a ":" literal and the second field, then a "." literal
							// and a three-digit decimal field. The decimals are attached only to
							// the smallest unit.
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalField(decimalPlaces > max ? max : decimalPlaces));
							}
						}
						else if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Hour)
						{
							result.Add(new TimeSpanHourField(Math.Min(matches[cnt].Text.Length, max)));
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalField(decimalPlaces > max ? max : decimalPlaces));
							}
						}
						else if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Minute)
						{
							result.Add(new TimeSpanMinuteField(Math.Min(matches[cnt].Text.Length, max)));
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalField(decimalPlaces > max ? max : decimalPlaces));
							}
						}
						else if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Second)
						{
							result.Add(new TimeSpanSecondField(Math.Min(matches[cnt].Text.Length, max)));
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalField(decimalPlaces > max ? max : decimalPlaces));
							}
						}
						else
						{
							// A token with any other ID makes the pattern invalid.
							throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
						}
					}
				}
				// Flushes literal text that trails the last unit token.
				if (sb.Length != 0)
				{
					result.Add(new TimeSpanLiteralField(sb.ToString()));
					sb.Remove(0, sb.Length);
				}
				if (!string.IsNullOrEmpty(positiveSuffix) || !string.IsNullOrEmpty(negativeSuffix))
				{
					result.Add(new TimeSpanSignField(positiveSuffix, negativeSuffix));
				}
				return result.ToArray();
			}
			catch (Exception ex)
			{
				// Rewraps every failure inside the try, including this method's own
				// FormatExceptions, keeping the message and inner exception.
				throw new ArgumentException(ex.Message, ex);
			}
		}

		#endregion Methods 
	}
}
