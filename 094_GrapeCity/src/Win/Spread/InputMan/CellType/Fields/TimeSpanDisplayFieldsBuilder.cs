/*
 * Builds the ordered display fields for a TimeSpan format. The single-string overload needs
 * exactly seven list-separated pieces: pattern, decimal places, decimal point, positive prefix,
 * positive suffix, negative prefix and negative suffix. The main overload checks the decimal
 * settings and tokenizes the pattern with TimeSpanDisplayFormatLexicons. It finds the smallest
 * unit present, then walks the tokens, merging adjacent literals and emitting one field per unit
 * with a capped digit count. The decimal point and a decimal field follow the smallest unit only.
 * Sign fields wrap the whole sequence.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class TimeSpanDisplayFieldsBuilder
	{
		#region Methods (2) 

		// Public Methods (2) 

		public static TimeSpanDisplayField[] BuildFields(string format)
		{
			if (string.IsNullOrEmpty(format))
			{
				return new TimeSpanDisplayField[0];
			}
			try
			{
				char separator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
				string[] arr = format.Split(separator);
				// With ';' as list separator, "hh:mm;2;.;;;-;" gives pattern "hh:mm", two decimal
				// places, '.', a negative prefix "-" and empty other sign texts.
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
		public static TimeSpanDisplayField[] BuildFields(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				return new TimeSpanDisplayField[0];
			}
			// These checks run outside the try block, so their exceptions reach the caller
			// unwrapped. The range is 0 to 7 inclusive.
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
			// Digits and sign characters are rejected as a decimal point. This rejection surfaces
			// as an ArgumentException, while a '\0' point gives a FormatException.
			if (canNotDecimalPointString.IndexOf(decimalPoint) != -1)
			{
				throw new ArgumentException(SR.GetString("FormatException.ValueIsNotValid", "DecimalPoint", decimalPoint.ToString()));
			}
			try
			{
				List<TimeSpanDisplayField> result = new List<TimeSpanDisplayField>();
				StringBuilder sb = new StringBuilder();
				Lexicon.MatchCollection matches = TimeSpanDisplayFormatLexicons.Lexicon.BuildMatches(pattern);
				// A pattern that yields no tokens is a FormatException, which is rewrapped at the
				// end.
				if (matches.Count <= 0)
				{
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
				}
				// Slots run from the smallest unit to the largest: 0 second, 1 minute, 2 hour, 3
				// day. The first filled slot is the smallest unit present. For "d.hh:mm" the slots
				// for minute, hour and day fill, so lastOrder is Minute and the decimals follow
				// the minute field. Token IDs are compared with == on object, which is reference
				// equality.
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
				// If the pattern has no unit tokens, lastOrder stays null and no decimal field is
				// ever added.
				object lastOrder = null;
				for (int cnt = 0; cnt < 4; cnt++)
				{
					if (orders[cnt] != null)
					{
						lastOrder = orders[cnt];
						break;
					}
				}
				if (!string.IsNullOrEmpty(positivePrefix) || !string.IsNullOrEmpty(negativePrefix))
				{
					result.Add(new TimeSpanSignDisplayField(positivePrefix, negativePrefix));
				}
				// Each unit field takes the length of its token run as its digit count, capped at
				// this maximum; the decimal field's count is not capped here.
				int max = GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits;
				for (int cnt = 0; cnt < matches.Count; cnt++)
				{
					// Literal text is buffered so that adjacent literal tokens become a single
					// literal field. The buffer is flushed before each unit field and once more
					// after the loop.
					if (matches[cnt].ID == Lexicon.LiteralsID)
					{
						sb.Append(matches[cnt].Text);
					}
					else
					{
						if (sb.Length != 0)
						{
							result.Add(new TimeSpanLiteralDisplayField(sb.ToString()));
							sb.Remove(0, sb.Length);
						}
						if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Day)
						{
							result.Add(new TimeSpanDayDisplayField(Math.Min(matches[cnt].Text.Length, max)));
							// The decimal point and decimal field are added only after the
							// smallest unit, and only when decimalPlaces is above zero.
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralDisplayField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalDisplayField(decimalPlaces));
							}
						}
						else if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Hour)
						{
							result.Add(new TimeSpanHourDisplayField(Math.Min(matches[cnt].Text.Length, max)));
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralDisplayField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalDisplayField(decimalPlaces));
							}
						}
						else if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Minute)
						{
							result.Add(new TimeSpanMinuteDisplayField(Math.Min(matches[cnt].Text.Length, max)));
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralDisplayField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalDisplayField(decimalPlaces));
							}
						}
						else if (matches[cnt].ID == TimeSpanFormatLexicons.Keywords.Second)
						{
							result.Add(new TimeSpanSecondDisplayField(Math.Min(matches[cnt].Text.Length, max)));
							if (lastOrder == matches[cnt].ID && decimalPlaces > 0)
							{
								result.Add(new TimeSpanLiteralDisplayField(decimalPoint.ToString()));
								result.Add(new TimeSpanDecimalDisplayField(decimalPlaces));
							}
						}
						else
						{
							// Any token that is neither a literal nor one of the four units makes
							// the whole pattern invalid.
							throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
						}
					}
				}
				if (sb.Length != 0)
				{
					result.Add(new TimeSpanLiteralDisplayField(sb.ToString()));
					sb.Remove(0, sb.Length);
				}
				if (!string.IsNullOrEmpty(positiveSuffix) || !string.IsNullOrEmpty(negativeSuffix))
				{
					result.Add(new TimeSpanSignDisplayField(positiveSuffix, negativeSuffix));
				}
				return result.ToArray();
			}
			catch (Exception ex)
			{
				// Every failure inside the try, including this method's own FormatExceptions,
				// leaves as an ArgumentException with the same message and the original as its
				// inner exception.
				throw new ArgumentException(ex.Message, ex);
			}
		}

		#endregion Methods 
	}
}
