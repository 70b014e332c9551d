/*
 * Turns a time-span format into the ordered field descriptors for input. The order is an optional
 * prefix sign field, then in pattern order one field per day, hour, minute or second token and one
 * literal field per run of literal text. A decimal point and fraction field follow the smallest
 * unit present, and an optional suffix sign field comes last. The string overload unpacks seven
 * parts and calls the detailed one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using C1.Framework.Text.Lexicons;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System.Globalization;
using System.Threading;
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal abstract class TimeSpanFieldInfosBuilder
	{
		/// <summary>
		/// Example with ',' as list separator: "P,2,.,+,,-," gives pattern P, decimal places 2,
		/// point '.', positive prefix '+', empty positive suffix, negative prefix '-' and empty
		/// negative suffix.
		/// </summary>
		public static TimeSpanFieldInfo[] BuildFields(string format)
		{
			if (string.IsNullOrEmpty(format))
				return new TimeSpanFieldInfo[0];
			try
			{
				// The separator comes from the current thread culture, so one packed string may
				// split differently under another culture; an empty decimal-point part becomes
				// '\0', which the detailed overload rejects.
				char listSeparator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
				string[] args = format.Split(listSeparator);
				if (args.Length == 7)
					return BuildFields(args[0], int.Parse(args[1], CultureInfo.CurrentCulture), (args[2].Length > 0) ? args[2][0] : '\0', args[3], args[4], args[5], args[6]);
				// Any part count other than seven is a format error, which the catch below
				// rethrows as ArgumentException.
				throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
			}
			catch (Exception ex)
			{
				throw new ArgumentException(ex.Message, ex);
			}
		}
		public static TimeSpanFieldInfo[] BuildFields(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			if (string.IsNullOrEmpty(pattern))
				return new TimeSpanFieldInfo[0];
			// These checks run outside the try, so they throw ArgumentOutOfRangeException or
			// FormatException directly; decimal places must lie in 0..7.
			if (decimalPlaces < 0)
				throw new ArgumentOutOfRangeException("DecimalPlaces", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "DecimalPlaces", decimalPlaces, 0));
			if (decimalPlaces > 7)
				throw new ArgumentOutOfRangeException("DecimalPlaces", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "DecimalPlaces", decimalPlaces, 7));
			if (decimalPoint == 0)
				throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "DecimalPoint", decimalPoint.ToString()));
			// The decimal point may not be a digit, '+' or '-'.
			string oldValue = "1234567890+-";
			if (oldValue.IndexOf(decimalPoint) != -1)
				throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "DecimalPoint", decimalPoint.ToString()));
			try
			{
				List<TimeSpanFieldInfo> fields = new List<TimeSpanFieldInfo>();
				StringBuilder sbLiterals = new StringBuilder();
				Lexicon.MatchCollection matches = TimeSpanFormatLexicons.Lexicon.BuildMatches(pattern);
				if (matches.Count <= 0)
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
				// Slots run from the smallest unit to the largest (second, minute, hour, day), and
				// each is filled if that unit appears anywhere in the pattern.
				object[] ids = new object[4]
				{
					null,
					null,
					null,
					null
				};
				for (int i = 0; i < matches.Count; i++)
				{
					if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Second)
						ids[0] = TimeSpanFormatLexicons.Keywords.Second;
					if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Minute)
						ids[1] = TimeSpanFormatLexicons.Keywords.Minute;
					if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Hour)
						ids[2] = TimeSpanFormatLexicons.Keywords.Hour;
					if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Day)
						ids[3] = TimeSpanFormatLexicons.Keywords.Day;
				}
				object formerestId = null;
				// The first filled slot is the smallest unit present, such as minute for a pattern
				// with only hour and minute tokens; a pattern with no unit is a format error.
				for (int i = 0; i < 4; i++)
				{
					if (ids[i] != null)
					{
						formerestId = ids[i];
						break;
					}
				}
				if (formerestId == null)
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
				// When either prefix is non-empty, a sign field holding both prefix texts goes
				// first.
				if (!string.IsNullOrEmpty(positivePrefix) || !string.IsNullOrEmpty(negativePrefix))
					fields.Add(new TimeSpanSignFieldInfo(positivePrefix, negativePrefix));
				// Widths are capped at this limit: a unit token of length n gives Math.Min(n,
				// limit), and decimal places above it are cut down to it.
				int limit = GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits;
				for (int i = 0; i < matches.Count; i++)
				{
					// Adjacent literal matches are merged, then emitted as one literal field just
					// before the next unit field.
					if (matches[i].ID == Lexicon.LiteralsID)
						sbLiterals.Append(matches[i].Text);
					else
					{
						if (sbLiterals.Length != 0)
						{
							fields.Add(new TimeSpanLiteralFieldInfo(sbLiterals.ToString()));
							sbLiterals.Remove(0, sbLiterals.Length);
						}
						if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Day)
						{
							fields.Add(new TimeSpanDayFieldInfo(Math.Min(matches[i].Text.Length, limit)));
							// Only the smallest unit present gets the point and the fraction, and
							// decimal places of 0 add neither.
							if (formerestId == matches[i].ID && decimalPlaces > 0)
							{
								fields.Add(new TimeSpanLiteralFieldInfo(decimalPoint.ToString()));
								fields.Add(new TimeSpanDecimalFieldInfo((decimalPlaces > limit) ? limit : decimalPlaces));
							}
						}
						else if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Hour)
						{
							fields.Add(new TimeSpanHourFieldInfo(Math.Min(matches[i].Text.Length, limit)));
							if (formerestId == matches[i].ID && decimalPlaces > 0)
							{
								fields.Add(new TimeSpanLiteralFieldInfo(decimalPoint.ToString()));
								fields.Add(new TimeSpanDecimalFieldInfo((decimalPlaces > limit) ? limit : decimalPlaces));
							}
						}
						else if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Minute)
						{
							// Example: for the matches hour, literal, minute with 2 places and
							// '.', the output is Hour, Literal, Minute, Literal ".", Decimal(2).
							fields.Add(new TimeSpanMinuteFieldInfo(Math.Min(matches[i].Text.Length, limit)));
							if (formerestId == matches[i].ID && decimalPlaces > 0)
							{
								fields.Add(new TimeSpanLiteralFieldInfo(decimalPoint.ToString()));
								fields.Add(new TimeSpanDecimalFieldInfo((decimalPlaces > limit) ? limit : decimalPlaces));
							}
						}
						else if (matches[i].ID == TimeSpanFormatLexicons.Keywords.Second)
						{
							fields.Add(new TimeSpanSecondFieldInfo(Math.Min(matches[i].Text.Length, limit)));
							if (formerestId == matches[i].ID && decimalPlaces > 0)
							{
								fields.Add(new TimeSpanLiteralFieldInfo(decimalPoint.ToString()));
								fields.Add(new TimeSpanDecimalFieldInfo((decimalPlaces > limit) ? limit : decimalPlaces));
							}
						}
						else
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Pattern", pattern));
					}
				}
				// Flushes any literal text that trails the last unit.
				if (sbLiterals.Length != 0)
				{
					fields.Add(new TimeSpanLiteralFieldInfo(sbLiterals.ToString()));
					sbLiterals.Remove(0, sbLiterals.Length);
				}
				if (!string.IsNullOrEmpty(positiveSuffix) || !string.IsNullOrEmpty(negativeSuffix))
					fields.Add(new TimeSpanSignFieldInfo(positiveSuffix, negativeSuffix));
				return fields.ToArray();
			}
			catch (Exception ex)
			{
				// Rethrows every failure inside the try, the FormatExceptions above included, as
				// ArgumentException with the same message and the original as inner exception.
				throw new ArgumentException(ex.Message, ex);
			}
		}
	}
}
