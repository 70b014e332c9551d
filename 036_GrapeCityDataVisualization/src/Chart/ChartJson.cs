/*
 * Provides a JSON writer over an in-memory UTF-8 buffer and small helpers for numbers, dates and
 * lists used by chart code. Callers of _JsonWriter emit names, values and array or object
 * boundaries in order. They then read the text with ToString before calling Dispose, which
 * releases both the writer and its stream. The null-tolerant converters return null for a null
 * input instead of converting it. The date helpers change a copy of the input Date, and the
 * _Utility methods cover angle conversion, rounding, clamping, searching for the minimum or
 * maximum and growing a list to an index.
 */
using System;
using System.Text;
using System.IO;
using System.Text.Json;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using Date = GrapeCity.DataVisualization.TypeScript.Date;
using DataValueType = GrapeCity.DataVisualization.Options.DataValueType;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
	public class _JsonWriter : IJsonWriter, System.IDisposable
	{
		private MemoryStream _stream;
		private Utf8JsonWriter _writer;

		public _JsonWriter()
		{
			_stream = new MemoryStream();
			_writer = new Utf8JsonWriter(_stream);
		}

		public void _writeName(string name)
		{
			_writer.WritePropertyName(name);
		}

		/// <summary>
		/// Enums are written as their name strings through ToString, not as numbers.
		/// </summary>
		public void _writeValue(object value)
		{
			if (value == null)
			{
				_writer.WriteNullValue();
			}
			else if (value.GetType().IsEnum)
			{
				_writer.WriteStringValue(value.ToString());
			}
			else if (value is bool)
			{
				_writer.WriteBooleanValue((bool)value);
			}
			else if (value is string)
			{
				_writer.WriteStringValue((string)value);
			}
			else if (value is double)
			{
				_writer.WriteNumberValue((double)value);
			}
			else if (value is int || value is short || value is sbyte)
			{
				// Smaller signed integers are widened to int, and unsigned ones are widened
				// further down.
				_writer.WriteNumberValue(Convert.ToInt32(value));
			}
			else if (value is long)
			{
				_writer.WriteNumberValue((long)value);
			}
			else if (value is JsonElement)
			{
				var jsonElement = (JsonElement)value;
				// A JsonElement is copied as already-formed JSON.
				jsonElement.WriteTo(_writer);
			}
			else if (value is DataValueType)
			{
				// The wrapper is unwrapped, and its inner Value goes back through this same
				// dispatch.
				_writeValue(((DataValueType)value).Value);
			}
			else if (value is DateTime)
			{
				var dateTime = (DateTime)value;
				// Both DateTime and Date values become strings in the Iso pattern.
				_writer.WriteStringValue(dateTime.ToString(DateTimePattern.Iso));
			}

			else if (value is Date)
			{
				var date = (Date)value;
				_writer.WriteStringValue(date.ToString(DateTimePattern.Iso));
			}

			else if (value is uint || value is ushort || value is byte)
			{
				_writer.WriteNumberValue(Convert.ToUInt32(value));
			}
			else if (value is ulong)
			{
				_writer.WriteNumberValue((ulong)value);
			}
			else if (value is float)
			{
				_writer.WriteNumberValue((float)value);
			}
			else if (value is decimal)
			{
				_writer.WriteNumberValue((decimal)value);
			}
			else
			{
				// Any other type, such as char or a plain object, raises an error. Composite
				// values must therefore be built by the caller with the start and end methods.
				throw new RuntimeError(ErrorCode.Log_Error_Unknown_Error);
			}
		}

		public void _writeStartArray()
		{
			_writer.WriteStartArray();
		}

		public void _writeEndArray()
		{
			_writer.WriteEndArray();
		}

		public void _writeStartObject()
		{
			_writer.WriteStartObject();
		}

		public void _writeEndObject()
		{
			_writer.WriteEndObject();
		}

		/// <summary>
		/// A lower-case alias, so callers using the dispose naming reach the same cleanup.
		/// </summary>
		public void dispose()
		{
			Dispose();
		}

		public void Dispose()
		{
			// Each field is set to null after disposal, so a second call does nothing and ToString
			// can tell that the writer is gone.
			if (_writer != null)
			{
				_writer.Dispose();
				_writer = null;
			}
			if (_stream != null)
			{
				_stream.Dispose();
				_stream = null;
			}
		}

		public override string ToString()
		{
			if (_stream != null)
			{
				if (_writer != null)
				{
					// The flush is needed because Utf8JsonWriter buffers its output; without it
					// the stream could hold only part of the JSON.
					_writer.Flush();
					return Encoding.UTF8.GetString(_stream.ToArray());
				}
			}
			// After Dispose, this returns the default type name instead of the JSON.
			return base.ToString();
		}
	}

	public partial class _AnyTypeUtility
	{
		public static double? _toNumberOrNull(object value)
		{
			if (value == null)
			{
				return null;
			}
			return value._toNumber();
		}

		public static string _toStringOrNull(object value)
		{
			if (value == null)
			{
				return null;
			}
			return value._toString();
		}

		public static Date _toDateOrNull(object value)
		{
			if (value == null)
			{
				return null;
			}
			return value._toDate();
		}
	}
	
	public class _DateUtility
	{
		public static Date _addDays(Date value, int days)
		{
			var clone = new Date(value.getTime());
			// Only the copy is changed. _isMonthLastDay relies on setDate rolling a day past the
			// end of the month into the next month.
			clone.setDate(clone.getDate() + days);
			return clone;
		}

		public static Date _addMonths(Date value, int months)
		{
			var clone = new Date(value.getTime());
			clone.setMonth(clone.getMonth() + months);
			return clone;
		}

		public static Date _addYears(Date value, int years)
		{
			var clone = new Date(value.getTime());
			clone.setFullYear(clone.getFullYear() + years);
			return clone;
		}

		public static Date _addHours(Date value, int hours)
		{
			var clone = new Date(value.getTime());
			clone.setHours(clone.getHours() + hours);
			return clone;
		}

		public static Date _addMinutes(Date value, int minutes)
		{
			var clone = new Date(value.getTime());
			clone.setMinutes(clone.getMinutes() + minutes);
			return clone;
		}

		public static Date _addSeconds(Date value, int seconds)
		{
			var clone = new Date(value.getTime());
			clone.setSeconds(clone.getSeconds() + seconds);
			return clone;
		}

		public static bool _isMonthLastDay(Date date)
		{
			// Moves a copy one day ahead and checks whether the month changed. For example, Apr 30
			// becomes May 1, so the result is true.
			var next = new Date(date.getTime());
			next.setDate(next.getDate() + 1);
			return (next.getMonth() == date.getMonth()) == false;
		}
	}

	public class _SystemUtility
	{
		public static string DefaultFontFamily()
		{
			if (_NativeExtension._isMacOS())
			{
				return "HelveticaNeue-Light";
			}

			return "Calibri";
		}
	}

	public partial class _Utility
	{
		public static readonly double _PI2 = TypeScript.Math.PI * 2;

		public static double _radianToDegree(double value)
		{
			return value * 180 / TypeScript.Math.PI;
		}

		public static double _degreeToRadian(double value)
		{
			return value * TypeScript.Math.PI / 180;
		}

		/// <summary>
		/// With truncate, the decimal string is cut rather than rounded. For 3.14159 with precision
		/// 2, the dot is at index 1, so the first 1+1+2=4 characters "3.14" are kept. Without
		/// truncate, toFixed rounds, so 3.146 gives 3.15.
		/// </summary>
		public static double _toFixed(double value, double precision = default, bool truncate = default)
		{
			if (truncate)
			{
				string numberString = value.toString();
				int dotIndex = numberString.indexOf(".");
				// A string with no dot returns the value unchanged.
				if (dotIndex > -1)
				{
					numberString = numberString.substr(0, dotIndex + 1 + precision);
					value = TypeScript.Functions.parseFloat(numberString);
				}
				return value;
			}

			return TypeScript.Functions.parseFloat(value.toFixed(precision));
		}

		public static bool _isInteger(double value)
		{
			// The remainder is zero only for whole numbers. NaN and infinities give NaN, so they
			// return false.
			return value % 1 == 0;
		}

		public static string _toNonNullString(string value, string defaultValue)
		{
			if (value == null)
			{
				return defaultValue;
			}
			return value;
		}

		public static double _findMinValue(List<double> array)
		{
			// An empty list returns double.MaxValue. NaN elements never pass the comparison.
			var minValue = double.MaxValue;
			for (int i = 0, l = array.Count; i < l; i++)
			{
				if (array.get(i) < minValue)
				{
					minValue = array.get(i);
				}
			}
			return minValue;
		}

		public static double _findMaxValue(List<double> array)
		{
			// double.MinValue is the most negative double, so an empty list returns it.
			var maxValue = double.MinValue;
			for (int i = 0, l = array.Count; i < l; i++)
			{
				if (array.get(i) > maxValue)
				{
					maxValue = array.get(i);
				}
			}
			return maxValue;
		}

		public static double _clamp(double value, double min, double max)
		{
			// If min exceeds max, the min check runs last and wins. For example, clamp(5, 10, 0)
			// first becomes 0 and then 10.
			if (value > max)
			{
				value = max;
			}
			if (value < min)
			{
				value = min;
			}
			return value;
		}

		/// <summary>
		/// Writes value at index and grows the list when needed. For a list of length 2 and index
		/// 4, defaults are pushed at positions 2 and 3, then value at 4.
		/// </summary>
		public static void _assignValueToArray<T>(List<T> array, double index, T value, T defaultValue = default)
		{
			var length = array.Count;
			if (index < 0)
			{
				throw new RuntimeError(ErrorCode.Log_Error_Argument_Error, index);
			}
			if (index >= length)
			{
				for (int i = length; i < index; i++)
				{
					array.push(defaultValue);
				}
				array.push(value);
			}
			else
			{
				array.set(index, value);
			}
		}
	}
}
