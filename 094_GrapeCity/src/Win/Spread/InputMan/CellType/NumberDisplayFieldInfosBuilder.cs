using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Globalization;

using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Builds number display field infos (the cell type's DisplayFields) from a format string or from pattern plus sign settings.
	/// </summary>
	internal abstract class NumberDisplayFieldInfosBuilder
	{
		#region Methods (3)


		// Public Methods (2) 

		public static NumberDisplayFieldInfo[] BuildFields(string format)
		{
			if (string.IsNullOrEmpty(format))
			{
				return new NumberDisplayFieldInfo[0];
			}
			try
			{
				char separator = Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
				string[] arr = format.Split(separator);
				// The last four parts are the signs; everything before them is rejoined with the
				// separator, so the pattern itself may contain the list separator. For
				// "#,##0,-,,(,)" with a comma separator the pattern is "#,##0".
				if (arr.Length >= 5)
				{
					StringBuilder sb = new StringBuilder();
					for (int cnt = 0; cnt < arr.Length - 5; cnt++)
					{
						sb.Append(arr[cnt]);
						sb.Append(separator);
					}
					sb.Append(arr[arr.Length - 5]);
					return BuildFields(
						sb.ToString(),
						arr[arr.Length - 4],
						arr[arr.Length - 3],
						arr[arr.Length - 2],
						arr[arr.Length - 1]);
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
		public static NumberDisplayFieldInfo[] BuildFields(string pattern, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			if (string.IsNullOrEmpty(pattern))
			{
				return new NumberDisplayFieldInfo[0];
			}
			try
			{
				List<NumberDisplayFieldInfo> result = new List<NumberDisplayFieldInfo>();
				// The prefix sign field is added when either prefix is set and always comes first.
				if (!string.IsNullOrEmpty(positivePrefix) || !string.IsNullOrEmpty(negativePrefix))
				{
					result.Add(new NumberSignDisplayFieldInfo(positivePrefix, negativePrefix));
				}

				// --- < [DBNum1]G -> NumberDecimalGeneralFormatDisplayFieldInfo > ---------------
				if (pattern == "[DBNum1]G")
				{
					result.Add(new NumberDecimalGeneralFormatDisplayFieldInfo(DecimalGeneralFormat.DBNum1_G));
				}
				else if (pattern == "[DBNum2]G")
				{
					result.Add(new NumberDecimalGeneralFormatDisplayFieldInfo(DecimalGeneralFormat.DBNum2_G));
				}
				else if (pattern == "[DBNum3]G")
				{
					result.Add(new NumberDecimalGeneralFormatDisplayFieldInfo(DecimalGeneralFormat.DBNum3_G));
				}
				else if (pattern == "[DBNum4]G")
				{
					result.Add(new NumberDecimalGeneralFormatDisplayFieldInfo(DecimalGeneralFormat.DBNum4_G));
				}

				// --- < money/money > -------------------------------------------------------
				else
				{
					MoneyPatternTranslator mpt = new MoneyPatternTranslator(pattern);

					// A pattern the money translator accepts becomes a single field holding the
					// whole pattern.
					if (mpt.IsActive)
					{
						result.Add(new NumberMoneyPatternDisplayFieldInfo(pattern));
					}
					else
					{
						result.AddRange(ParsePattern(pattern));
					}
				}

				if (!string.IsNullOrEmpty(positiveSuffix) || !string.IsNullOrEmpty(negativeSuffix))
				{
					result.Add(new NumberSignDisplayFieldInfo(positiveSuffix, negativeSuffix));
				}
				return result.ToArray();
			}
			catch (Exception ex)
			{
				throw new ArgumentException(ex.Message, ex);
			}
		}
		// Private Methods (1) 

		private static NumberDisplayFieldInfo[] ParsePattern(string pattern)
		{
			// The -1 and null defaults are placeholders; the parser sets every out value.
			int minDigits = -1;
			int maxDigits = -1;
			int[] groupSizes = null;
			bool useDecimal = false;
			int minDecimalDigits = -1;
			int maxDecimalDigits = -1;
			NumberPatternParser.ParsePattern(
				pattern,
				out minDigits,
				out maxDigits,
				out groupSizes,
				out useDecimal,
				out minDecimalDigits,
				out maxDecimalDigits);
			List<NumberDisplayFieldInfo> result = new List<NumberDisplayFieldInfo>();
			// The integer part is always present; the separator and decimal part only when the
			// pattern uses a decimal.
			NumberIntegerPartDisplayFieldInfo integer = new NumberIntegerPartDisplayFieldInfo();
			integer.MinDigits = minDigits;
			integer.GroupSizes = groupSizes;
			result.Add(integer);
			if (useDecimal)
			{
				result.Add(new NumberDecimalSeparatorDisplayFieldInfo());
				NumberDecimalPartDisplayFieldInfo decimals = new NumberDecimalPartDisplayFieldInfo();
				decimals.MinDigits = minDecimalDigits;
				decimals.MaxDigits = maxDecimalDigits;
				result.Add(decimals);
			}
			return result.ToArray();
		}

		#endregion Methods 
	}
}
