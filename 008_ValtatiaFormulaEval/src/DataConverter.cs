/*
 * Holds two fixed lookup tables for the formula evaluator. One maps a source type to a destination
 * type, with a function that converts a value between them. The other maps a pair of operand types
 * to the type a binary operator's result takes. CanConvertParam and ConvertParamDataType both skip
 * the lookup for identical types, then scan the conversion table in order and use the first entry
 * whose source and destination types match exactly. GetOperandConversion scans the operand table
 * the same way by exact left and right types and throws when no pair matches.
 */
using System;
using System.Globalization;

namespace Valtatia.FormulaEval
{
	/// <summary>
	/// Abstract with a private constructor, so it is used only through its static members and can
	/// have no instances or outside subclasses.
	/// </summary>
	internal abstract class DataConverter
	{
		/// <summary>
		/// Exact patterns accepted when a string becomes a DateTime, parsed with the invariant
		/// culture and treated as local time; both year-first and day-first layouts are allowed,
		/// with or without a time and with an optional AM/PM designator.
		/// </summary>
		private static string[] ms_astrDateTimeFormats = { "yyyy/MM/dd", "yyyy/MM/dd HH:mm", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm tt", "yyyy/MM/dd HH:mm:ss tt", "dd/MM/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy hh:mm tt", "dd/MM/yyyy hh:mm:ss tt" };
		/// <summary>
		/// Exact patterns for string to TimeSpan: "01:30" matches the first and gives 1 hour 30
		/// minutes, while "1:02:03:04" matches the last and gives 1 day, 2 hours, 3 minutes and 4
		/// seconds.
		/// </summary>
		private static string[] ms_astrTimeSpanFormats = { @"hh\:mm", @"hh\:mm\:ss", @"d\:hh\:mm\:ss" };

		private DataConverter()
		{
		}

		/// <summary>
		/// True for identical types or when the conversion table has an entry for the exact pair;
		/// types are compared exactly, so a base or interface type passes only when it equals the
		/// source type.
		/// </summary>
		public static bool CanConvertParam(Type tSrcType, Type tDestType)
		{
			if (tSrcType == tDestType) return true;
			foreach (CMEntry cme in ms_acmeParameterConversionMatrix)
				if ((cme.Source == tSrcType) && (cme.Dest == tDestType)) return true;
			return false;
		}

        /// <summary>
        /// Converts objData to tDestType with the converter from the first table entry for the
        /// exact runtime type pair. The converter's own exceptions propagate: "abc" bound for int
        /// fails with FormatException, and 300 bound for byte fails with OverflowException.
        /// </summary>
        public static object ConvertParamDataType(object objData, Type tDestType)
        {
            // Null has no runtime type to look up, so it is returned unconverted whatever
            // tDestType is.
            if (objData is null) return objData;
            var tSrcType = objData.GetType();
            if (tSrcType == tDestType) return objData;
            // A value bound for object is returned as it is, without any table entry.
            if (tDestType == typeof(object)) return objData;
            foreach (CMEntry cme in ms_acmeParameterConversionMatrix)
                if ((cme.Source == tSrcType) && (cme.Dest == tDestType)) return cme.Func(objData);
            // Reached when no entry covers the pair, for example DateTime to int or bool to
            // anything.
            throw new InvalidCastException(string.Format("No implicit conversion exists for converting {0} to {1}", tSrcType.Name, tDestType.Name));
        }

        /// <summary>
        /// strOperator only appears in the error message. Order matters: (int, long) gives long and
        /// (string, int) gives string, but (int, string) has no entry and throws, as does any pair
        /// involving DateTime or TimeSpan.
        /// </summary>
        public static Type GetOperandConversion(string strOperator, Type tLeft, Type tRight)
		{
			foreach (OCEntry oce in m_aoceOperandConversionMatrix)
				if ((oce.Left == tLeft) && (oce.Right == tRight)) return oce.Result;
			throw new InvalidCastException(string.Format("Operator {0} is not valid between {1} and {2}", strOperator, tLeft.Name, tRight.Name));
		}

		/// <summary>
		/// One row of the conversion table: the exact source and destination types and the function
		/// that turns a boxed source value into a boxed destination value.
		/// </summary>
		private struct CMEntry
		{
			public readonly Type Source;
			public readonly Type Dest;
			public readonly Func<object, object> Func;

			public CMEntry(Type tSource, Type tDest, Func<object, object> fFunc)
			{
				Source = tSource;
				Dest = tDest;
				Func = fFunc;
			}
		}

		/// <summary>
		/// String rows parse the text; Parse without a provider reads numbers in the current
		/// culture, while dates and time spans use the fixed patterns above. Numeric rows use
		/// Convert, which rounds half to even when narrowing a fractional value (2.5 becomes 2, 3.5
		/// becomes 4) and throws OverflowException when the value does not fit. TimeSpan output
		/// drops the days, so 1 day 2 hours 3 minutes 4 seconds becomes "02:03:04".
		/// </summary>
		private static CMEntry[] ms_acmeParameterConversionMatrix =
		{
			new CMEntry(typeof(string), typeof(decimal), (o) => { return decimal.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(float), (o) => { return float.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(double), (o) => { return double.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(byte), (o) => { return byte.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(short), (o) => { return short.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(int), (o) => { return int.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(long), (o) => { return long.Parse(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o)); }),
			new CMEntry(typeof(string), typeof(DateTime), (o) => { return DateTime.ParseExact(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o), ms_astrDateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal); }),
			new CMEntry(typeof(string), typeof(TimeSpan), (o) => { return TimeSpan.ParseExact(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(o), ms_astrTimeSpanFormats, CultureInfo.InvariantCulture); }),

			new CMEntry(typeof(decimal), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(decimal), typeof(float), (o) => { return Convert.ToSingle(o); }),
			new CMEntry(typeof(decimal), typeof(double), (o) => { return Convert.ToDouble(o); }),
			new CMEntry(typeof(decimal), typeof(byte), (o) => { return Convert.ToByte(o); }),
			new CMEntry(typeof(decimal), typeof(short), (o) => { return Convert.ToInt16(o); }),
			new CMEntry(typeof(decimal), typeof(int), (o) => { return Convert.ToInt32(o); }),
			new CMEntry(typeof(decimal), typeof(long), (o) => { return Convert.ToInt64(o); }),

			new CMEntry(typeof(float), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(float), typeof(decimal), (o) => { return Convert.ToDecimal(o); }),
			new CMEntry(typeof(float), typeof(double), (o) => { return Convert.ToDouble(o); }),
			new CMEntry(typeof(float), typeof(byte), (o) => { return Convert.ToByte(o); }),
			new CMEntry(typeof(float), typeof(short), (o) => { return Convert.ToInt16(o); }),
			new CMEntry(typeof(float), typeof(int), (o) => { return Convert.ToInt32(o); }),
			new CMEntry(typeof(float), typeof(long), (o) => { return Convert.ToInt64(o); }),

			new CMEntry(typeof(double), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(double), typeof(decimal), (o) => { return Convert.ToDecimal(o); }),
			new CMEntry(typeof(double), typeof(float), (o) => { return Convert.ToSingle(o); }),
			new CMEntry(typeof(double), typeof(byte), (o) => { return Convert.ToByte(o); }),
			new CMEntry(typeof(double), typeof(short), (o) => { return Convert.ToInt16(o); }),
			new CMEntry(typeof(double), typeof(int), (o) => { return Convert.ToInt32(o); }),
			new CMEntry(typeof(double), typeof(long), (o) => { return Convert.ToInt64(o); }),

			new CMEntry(typeof(byte), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(byte), typeof(decimal), (o) => { return Convert.ToDecimal(o); }),
			new CMEntry(typeof(byte), typeof(float), (o) => { return Convert.ToSingle(o); }),
			new CMEntry(typeof(byte), typeof(double), (o) => { return Convert.ToDouble(o); }),
			new CMEntry(typeof(byte), typeof(short), (o) => { return Convert.ToInt16(o); }),
			new CMEntry(typeof(byte), typeof(int), (o) => { return Convert.ToInt32(o); }),
			new CMEntry(typeof(byte), typeof(long), (o) => { return Convert.ToInt64(o); }),

			new CMEntry(typeof(short), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(short), typeof(decimal), (o) => { return Convert.ToDecimal(o); }),
			new CMEntry(typeof(short), typeof(float), (o) => { return Convert.ToSingle(o); }),
			new CMEntry(typeof(short), typeof(double), (o) => { return Convert.ToDouble(o); }),
			new CMEntry(typeof(short), typeof(byte), (o) => { return Convert.ToByte(o); }),
			new CMEntry(typeof(short), typeof(int), (o) => { return Convert.ToInt32(o); }),
			new CMEntry(typeof(short), typeof(long), (o) => { return Convert.ToInt64(o); }),

			new CMEntry(typeof(int), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(int), typeof(decimal), (o) => { return Convert.ToDecimal(o); }),
			new CMEntry(typeof(int), typeof(float), (o) => { return Convert.ToSingle(o); }),
			new CMEntry(typeof(int), typeof(double), (o) => { return Convert.ToDouble(o); }),
			new CMEntry(typeof(int), typeof(byte), (o) => { return Convert.ToByte(o); }),
			new CMEntry(typeof(int), typeof(short), (o) => { return Convert.ToInt16(o); }),
			new CMEntry(typeof(int), typeof(long), (o) => { return Convert.ToInt64(o); }),

			new CMEntry(typeof(long), typeof(string), (o) => { return Convert.ToString(o); }),
			new CMEntry(typeof(long), typeof(decimal), (o) => { return Convert.ToDecimal(o); }),
			new CMEntry(typeof(long), typeof(float), (o) => { return Convert.ToSingle(o); }),
			new CMEntry(typeof(long), typeof(double), (o) => { return Convert.ToDouble(o); }),
			new CMEntry(typeof(long), typeof(byte), (o) => { return Convert.ToByte(o); }),
			new CMEntry(typeof(long), typeof(short), (o) => { return Convert.ToInt16(o); }),
			new CMEntry(typeof(long), typeof(int), (o) => { return Convert.ToInt32(o); }),

			new CMEntry(typeof(DateTime), typeof(string), (o) => { return ((DateTime) o).ToString("yyyy/MM/dd HH:mm:ss"); }),
			new CMEntry(typeof(TimeSpan), typeof(string), (o) => { return ((TimeSpan) o).ToString(@"hh\:mm\:ss"); })
		};

		/// <summary>
		/// One row of the operand table: the exact left and right operand types and the type of the
		/// result.
		/// </summary>
		private struct OCEntry
		{
			public readonly Type Left;
			public readonly Type Right;
			public readonly Type Result;

			public OCEntry(Type tLeft, Type tRight, Type tResult)
			{
				Left = tLeft;
				Right = tRight;
				Result = tResult;
			}
		}

		/// <summary>
		/// Among integers the larger type wins, so (byte, short) gives short and (int, long) gives
		/// long. An integer with decimal, float or double gives that fractional type. Decimal with
		/// float gives float, and double with any number gives double. Rows are unique, so their
		/// order does not change any result.
		/// </summary>
		private static OCEntry[] m_aoceOperandConversionMatrix =
		{
			// String operator valid operands and corresonding result type
			new OCEntry(typeof(string), typeof(string), typeof(string)),
			new OCEntry(typeof(string), typeof(decimal), typeof(string)),
			new OCEntry(typeof(string), typeof(float), typeof(string)),
			new OCEntry(typeof(string), typeof(double), typeof(string)),
			new OCEntry(typeof(string), typeof(byte), typeof(string)),
			new OCEntry(typeof(string), typeof(short), typeof(string)),
			new OCEntry(typeof(string), typeof(int), typeof(string)),
			new OCEntry(typeof(string), typeof(long), typeof(string)),

			new OCEntry(typeof(decimal), typeof(decimal), typeof(decimal)),
			new OCEntry(typeof(decimal), typeof(float), typeof(float)),
			new OCEntry(typeof(decimal), typeof(double), typeof(double)),
			new OCEntry(typeof(decimal), typeof(byte), typeof(decimal)),
			new OCEntry(typeof(decimal), typeof(short), typeof(decimal)),
			new OCEntry(typeof(decimal), typeof(int), typeof(decimal)),
			new OCEntry(typeof(decimal), typeof(long), typeof(decimal)),

			new OCEntry(typeof(float), typeof(decimal), typeof(float)),
			new OCEntry(typeof(float), typeof(float), typeof(float)),
			new OCEntry(typeof(float), typeof(double), typeof(double)),
			new OCEntry(typeof(float), typeof(byte), typeof(float)),
			new OCEntry(typeof(float), typeof(short), typeof(float)),
			new OCEntry(typeof(float), typeof(int), typeof(float)),
			new OCEntry(typeof(float), typeof(long), typeof(float)),

			new OCEntry(typeof(double), typeof(decimal), typeof(double)),
			new OCEntry(typeof(double), typeof(float), typeof(double)),
			new OCEntry(typeof(double), typeof(double), typeof(double)),
			new OCEntry(typeof(double), typeof(byte), typeof(double)),
			new OCEntry(typeof(double), typeof(short), typeof(double)),
			new OCEntry(typeof(double), typeof(int), typeof(double)),
			new OCEntry(typeof(double), typeof(long), typeof(double)),

			new OCEntry(typeof(byte), typeof(decimal), typeof(decimal)),
			new OCEntry(typeof(byte), typeof(float), typeof(float)),
			new OCEntry(typeof(byte), typeof(double), typeof(double)),
			new OCEntry(typeof(byte), typeof(byte), typeof(byte)),
			new OCEntry(typeof(byte), typeof(short), typeof(short)),
			new OCEntry(typeof(byte), typeof(int), typeof(int)),
			new OCEntry(typeof(byte), typeof(long), typeof(long)),

			new OCEntry(typeof(short), typeof(decimal), typeof(decimal)),
			new OCEntry(typeof(short), typeof(float), typeof(float)),
			new OCEntry(typeof(short), typeof(double), typeof(double)),
			new OCEntry(typeof(short), typeof(byte), typeof(short)),
			new OCEntry(typeof(short), typeof(short), typeof(short)),
			new OCEntry(typeof(short), typeof(int), typeof(int)),
			new OCEntry(typeof(short), typeof(long), typeof(long)),

			new OCEntry(typeof(int), typeof(decimal), typeof(decimal)),
			new OCEntry(typeof(int), typeof(float), typeof(float)),
			new OCEntry(typeof(int), typeof(double), typeof(double)),
			new OCEntry(typeof(int), typeof(byte), typeof(int)),
			new OCEntry(typeof(int), typeof(short), typeof(int)),
			new OCEntry(typeof(int), typeof(int), typeof(int)),
			new OCEntry(typeof(int), typeof(long), typeof(long)),

			new OCEntry(typeof(long), typeof(decimal), typeof(decimal)),
			new OCEntry(typeof(long), typeof(float), typeof(float)),
			new OCEntry(typeof(long), typeof(double), typeof(double)),
			new OCEntry(typeof(long), typeof(byte), typeof(long)),
			new OCEntry(typeof(long), typeof(short), typeof(long)),
			new OCEntry(typeof(long), typeof(int), typeof(long)),
			new OCEntry(typeof(long), typeof(long), typeof(long)),
		};
	}
}
