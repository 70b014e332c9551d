using GrapeCity.Documents.Excel.Resources;
using System;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal static class ValueConverter
	{
		/// <summary>
		/// DateTime and TimeSpan count as numeric here, while bool, char and string do not.
		/// </summary>
		internal static bool IsNumeric(object value)
		{
			return value is double || value is float || value is decimal || value is long || value is int || value is short || value is sbyte || value is ulong || value is uint || value is ushort || value is byte || value is DateTime || value is TimeSpan;
		}

		public static double? ToNullableDouble(object value, InvariantFormats formats)
		{
			if (value == null)
			{
				return new double?(0.0);
			}
			if (ValueConverter.IsNumeric(value))
			{
				if (value is DateTime)
				{
					return new double?(DateSerial.DateTimeToSerialRounded((DateTime)value));
				}
				if (value is TimeSpan)
				{
					TimeSpan timeSpan = (TimeSpan)value;
					return new double?(timeSpan.TotalDays);
				}
				try
				{
					return new double?(Convert.ToDouble(value, InvariantFormats.e));
				}
				catch (InvalidCastException)
				{
					return default(double?);
				}
			}
			if (value is string)
			{
				CalcError calcError = CalcError.None;
				double number;
				if (ValueConversion.TryParseNumeric(ref calcError, value as string, out number, formats))
				{
					return new double?(number);
				}
			}
			return default(double?);
		}

		public static int? ToNullableInt(object value)
		{
			if (value == null)
			{
				return new int?(0);
			}
			if (ValueConverter.IsNumeric(value))
			{
				if (value is DateTime)
				{
					return new int?((int)DateSerial.DateTimeToSerialRounded((DateTime)value));
				}
				if (value is TimeSpan)
				{
					TimeSpan timeSpan = (TimeSpan)value;
					return new int?((int)timeSpan.TotalDays);
				}
				try
				{
					// Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5
					// gives 2 and 3.5 gives 4, whereas a time span's days are truncated by the
					// cast. Numbers outside the int range give null.
					return new int?(Convert.ToInt32(value, InvariantFormats.e));
				}
				catch (InvalidCastException)
				{
					return default(int?);
				}
				catch (OverflowException)
				{
					return default(int?);
				}
			}
			// Strings are parsed with NumberStyles.Any, and an unparsable string falls through to
			// Convert.ToInt32, whose FormatException yields null. Non-numeric, non-string values
			// such as bool also reach that fallback, so true gives 1.
			int parsed;
			if (value is string && int.TryParse(value as string, NumberStyles.Any, InvariantFormats.e, out parsed))
			{
				return new int?(parsed);
			}
			try
			{
				return new int?(Convert.ToInt32(value, InvariantFormats.e));
			}
			catch (InvalidCastException)
			{
				return default(int?);
			}
			catch (FormatException)
			{
				return default(int?);
			}
		}

		/// <summary>
		/// Null gives false. Numbers are true when non-zero, as are dates by serial and time spans
		/// by days. Strings accept only what bool.TryParse does, so "true" or "False" parse but "1"
		/// gives null.
		/// </summary>
		public static bool? ToNullableBool(object value)
		{
			if (value == null)
			{
				return new bool?(false);
			}
			if (value is bool)
			{
				return new bool?((bool)value);
			}
			if (ValueConverter.IsNumeric(value) || value is string)
			{
				if (value is DateTime)
				{
					return new bool?(DateSerial.DateTimeToSerialRounded((DateTime)value) != 0.0);
				}
				if (value is TimeSpan)
				{
					TimeSpan timeSpan = (TimeSpan)value;
					return new bool?(timeSpan.TotalDays != 0.0);
				}
				if (value is string)
				{
					bool parsed;
					if (bool.TryParse(value as string, out parsed))
					{
						return new bool?(parsed);
					}
					return default(bool?);
				}
				else
				{
					try
					{
						return new bool?(Convert.ToBoolean(value));
					}
					catch (FormatException)
					{
						return default(bool?);
					}
					catch (InvalidCastException)
					{
					}
					return default(bool?);
				}
			}
			return default(bool?);
		}

		/// <summary>
		/// Null gives the date for serial 0. Numbers other than dates and time spans are read as
		/// serials through ToNullableDouble; strings are parsed as date text, and anything else
		/// gives null.
		/// </summary>
		public static DateTime? ToNullableDateTime(object value, InvariantFormats formats)
		{
			if (value == null)
			{
				return new DateTime?(DateSerial.SerialToDateTimeRounded(0.0));
			}
			if (ValueConverter.IsNumeric(value))
			{
				if (value is DateTime)
				{
					return new DateTime?((DateTime)value);
				}
				if (value is TimeSpan)
				{
					TimeSpan timeSpan = (TimeSpan)value;
					return new DateTime?(DateSerial.SerialToDateTimeRounded(timeSpan.TotalDays));
				}
				double? serial = ValueConverter.ToNullableDouble(value, formats);
				if (serial != null)
				{
					return new DateTime?(DateSerial.SerialToDateTimeRounded(serial.Value));
				}
			}
			else
			{
				DateTime parsed;
				if (value is string && DateTime.TryParse(value as string, InvariantFormats.e, DateTimeStyles.None, out parsed))
				{
					return new DateTime?(parsed);
				}
			}
			return default(DateTime?);
		}

		public static double ToDouble(object value, InvariantFormats formats)
		{
			double result;
			try
			{
				if (value == null)
				{
					result = 0.0;
				}
				else if (value is double)
				{
					result = (double)value;
				}
				else if (value is float)
				{
					result = (float)value;
				}
				else if (value is decimal)
				{
					result = (double)((decimal)value);
				}
				else if (value is long)
				{
					result = (long)value;
				}
				else if (value is int)
				{
					result = (int)value;
				}
				else if (value is short)
				{
					result = (short)value;
				}
				else if (value is sbyte)
				{
					result = (sbyte)value;
				}
				else if (value is ulong)
				{
					result = (double)((ulong)value);
				}
				else if (value is uint)
				{
					result = (uint)value;
				}
				else if (value is ushort)
				{
					result = (ushort)value;
				}
				else if (value is byte)
				{
					result = (byte)value;
				}
				else if (value is bool)
				{
					result = (((bool)value) ? 1.0 : 0.0);
				}
				else if (value is string)
				{
					CalcError calcError = CalcError.None;
					double parsed;
					ValueConversion.TryParseNumeric(ref calcError, value as string, out parsed, formats);
					result = parsed;
				}
				else if (value is DateTime)
				{
					result = DateSerial.DateTimeToSerialRounded((DateTime)value);
				}
				else if (value is TimeSpan)
				{
					result = ((TimeSpan)value).TotalDays;
				}
				else
				{
					result = Convert.ToDouble(value, InvariantFormats.e);
				}
			}
			catch
			{
				throw new InvalidCastException();
			}
			return result;
		}

		/// <summary>
		/// Numbers are taken as days, so 1.5 gives 1 day 12 hours, and bool gives 1 or 0 days.
		/// Strings go through TimeSpan.Parse and dates use their serial. Any other type, or any
		/// failure, ends in InvalidCastException.
		/// </summary>
		public static TimeSpan ToTimeSpan(object value)
		{
			TimeSpan result;
			try
			{
				if (value == null)
				{
					result = TimeSpan.FromDays(0.0);
				}
				else if (value is double)
				{
					result = TimeSpan.FromDays((double)value);
				}
				else if (value is float)
				{
					result = TimeSpan.FromDays((float)value);
				}
				else if (value is decimal)
				{
					result = TimeSpan.FromDays((double)((decimal)value));
				}
				else if (value is long)
				{
					result = TimeSpan.FromDays((long)value);
				}
				else if (value is int)
				{
					result = TimeSpan.FromDays((int)value);
				}
				else if (value is short)
				{
					result = TimeSpan.FromDays((short)value);
				}
				else if (value is sbyte)
				{
					result = TimeSpan.FromDays((sbyte)value);
				}
				else if (value is ulong)
				{
					result = TimeSpan.FromDays((ulong)value);
				}
				else if (value is uint)
				{
					result = TimeSpan.FromDays((uint)value);
				}
				else if (value is ushort)
				{
					result = TimeSpan.FromDays((ushort)value);
				}
				else if (value is byte)
				{
					result = TimeSpan.FromDays((byte)value);
				}
				else if (value is bool)
				{
					result = TimeSpan.FromDays((((bool)value) ? 1.0 : 0.0));
				}
				else if (value is string)
				{
					result = TimeSpan.Parse((string)value);
				}
				else if (value is DateTime)
				{
					result = TimeSpan.FromDays(DateSerial.DateTimeToSerialRounded((DateTime)value));
				}
				else
				{
					if (!(value is TimeSpan))
					{
						throw new InvalidCastException();
					}
					result = (TimeSpan)value;
				}
			}
			catch
			{
				throw new InvalidCastException();
			}
			return result;
		}

		/// <summary>
		/// Each character, counted from the right, is shifted left four bits per position and
		/// added: "1F" gives 15 plus 1 &lt;&lt; 4, which is 31. Null or empty text throws
		/// FormatException.
		/// </summary>
		public static int ParseHex(string text)
		{
			if (text == null || text == string.Empty)
			{
				throw new FormatException(ResourceStrings.ExceptionFormatEmptyString2);
			}
			int result = 0;
			for (int i = 0; i < text.Length; i++)
			{
				result += ValueConverter.HexDigitValue(text[text.Length - i - 1]) << i * 4;
			}
			return result;
		}

		/// <summary>
		/// Accepts ASCII '0' to '9', 'a' to 'f' and 'A' to 'F' by character code, and throws
		/// FormatException for anything else.
		/// </summary>
		public static int HexDigitValue(char digit)
		{
			int code = (int)digit;
			if (code >= 48 && code <= 57)
			{
				return code - 48;
			}
			if (code >= 97 && code <= 102)
			{
				return code - 97 + 10;
			}
			if (code < 65 || code > 70)
			{
				throw new FormatException(ResourceStrings.ExceptionFormatInvalidChar2);
			}
			return code - 65 + 10;
		}
	}
}
