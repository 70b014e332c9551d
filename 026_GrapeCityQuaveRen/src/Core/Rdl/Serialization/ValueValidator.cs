using System;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Utility class to validate the values in RDL file
    /// </summary>
    internal sealed class ValueValidator
	{
		private const string InvalidDataTypeElement = "Deserialization Failed: The {0} element has an invalid value according to its data type. Error occured at line {1}, position {2}.";
		private const string InvalidUnitValueInLength = "Deserialization Failed: {0} is not a valid unit for {1}. Valid unit designators are in, mm, cm, pt, pc.";
		private const string InvalidLengthRange = "Deserialization Failed: The value for {0} must be between {1} and {2}.";

		/// <summary>
		/// Throw a FormatException.
		/// </summary>
		/// <param name="elementName"></param>
		/// <param name="lineNumber"></param>
		/// <param name="linePosition"></param>
		public static void ProcessInvalidDataTypeError(string elementName, int lineNumber, int linePosition)
		{
			throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeElement, elementName, lineNumber, linePosition));
		}

		/// <summary>
		/// Throw a FormatException when the Length has an invalid unit
		/// </summary>
		/// <param name="elementName"></param>
		/// <param name="value"></param>
		private static void ProcessInvalidLengthValueError(string elementName, string value)
		{
			throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidUnitValueInLength, value, elementName));
		}

		/// <summary>
		/// Throw a ArgumentOutOfRangeException when the Length is out of range
		/// </summary>
		/// <param name="elementName"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		private static void ProcessInvalidLengthRangeError(string elementName, string min, string max)
		{
			throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, InvalidLengthRange, elementName, min, max));
		}

		/// <summary>
		/// Convert an xml string of a length to a Length struct
		/// </summary>
		/// <param name="xmlString"></param>
		/// <param name="localName"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		/// <returns>Length</returns>
		public static Length ValidateLength(string xmlString, string localName, float minValue, float maxValue)
		{
			// Bounds are built in inches with the invariant culture, so a bound of 0.5 becomes
			// "0.5in" and never "0,5in" under a comma-decimal locale.
			var min = $"{minValue.ToString(CultureInfo.InvariantCulture)}in";
			var max = $"{maxValue.ToString(CultureInfo.InvariantCulture)}in";
			var minLength = new Length(min);
			var maxLength = new Length(max);
			// Surrounding whitespace is trimmed before parsing, but the error message still
			// reports the raw untrimmed text.
			var length = (Length)xmlString.Trim();
			if (!length.IsValid)
			{
				ProcessInvalidLengthValueError(localName, xmlString);
			}

			// Both bounds are inclusive; with bounds 0 and 160, "160in" passes and "161in" throws
			// ArgumentOutOfRangeException.
			if ((length < minLength) || (length > maxLength))
			{
				// The message for the range error repeats the bounds as inch strings, matching the
				// units used in the comparison.
				ProcessInvalidLengthRangeError(localName, $"{minValue.ToString(CultureInfo.InvariantCulture)}in", $"{maxValue.ToString(CultureInfo.InvariantCulture)}in");
			}

			return length;
		}

		/// <summary>
		/// Convert an xml string of a length to a Length struct
		/// </summary>
		/// <param name="xmlString"></param>
		/// <param name="localName"></param>
		/// <param name="minValue"></param>
		/// <returns>Length</returns>
		public static Length ValidateLength(string xmlString, string localName, float minValue)
		{
			var min = $"{minValue.ToString(CultureInfo.InvariantCulture)}in";
			var minLength = new Length(min);
			var length = (Length)xmlString.Trim();
			if (!length.IsValid)
			{
				ProcessInvalidLengthValueError(localName, xmlString);
			}

			if (length < minLength)
			{
				// With no upper bound, the message cites float.MaxValue inches so it keeps the
				// same "between" wording.
				ProcessInvalidLengthRangeError(localName, $"{minValue.ToString(CultureInfo.InvariantCulture)}in", $"{float.MaxValue.ToString(CultureInfo.InvariantCulture)}in");
			}

			return length;
		}

		/// <summary>
		/// Convert an xml string of a length 
		/// </summary>
		/// <param name="xmlValue"></param>
		/// <param name="localName"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		/// <returns>ExpressionInfo</returns>
		public static ExpressionInfo ValidateLengthExpression(string xmlValue, string localName, float minValue, float maxValue)
		{
			var expr = ExpressionInfo.Parse(xmlValue);
			// Only constant expressions are checked here; a non-constant expression is returned
			// without any unit or range validation.
			if (expr.IsConstant)
			{
				// A constant that does not evaluate to a string gives null from the as-cast, so
				// Trim throws NullReferenceException instead of a FormatException.
				var val = (Length)(expr.EvalConst(false) as string).Trim();
				if (!val.IsValid)
				{
					ProcessInvalidLengthValueError(localName, expr.ToString());
				}

				// This overload compares in points, not inches, so minValue and maxValue are point
				// values; for example 1in is 72pt.
				if ((val.ToPoints() < minValue) || (val.ToPoints() > maxValue))
				{
					ProcessInvalidLengthRangeError(localName, minValue.ToString(CultureInfo.InvariantCulture) + "pt", maxValue.ToString(CultureInfo.InvariantCulture) + "pt");
				}
			}

			return expr;
		}

		/// <summary>
		/// Convert an xml string of an integer
		/// </summary>
		/// <param name="xmlValue"></param>
		/// <param name="localName"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		/// <param name="lineNumber"></param>
		/// <param name="linePosition"></param>
		/// <returns>Integer</returns>
		public static int ValidateInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
		{
			int integer = 0;
			try
			{
				// Leading or trailing whitespace is allowed by int.Parse, but a decimal point or
				// thousands separator causes a FormatException.
				integer = int.Parse(xmlValue, CultureInfo.InvariantCulture);
			}
			catch (OverflowException)
			{
				// The exception type is kept but the message is replaced with the element name and
				// position; the original exception is not attached as the inner exception.
				throw new OverflowException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeElement, localName, lineNumber, linePosition));
			}
			catch (FormatException)
			{
				throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeElement, localName, lineNumber, linePosition));
			}

			if ((integer < minValue) || (integer > maxValue))
			{
				// The range is inclusive, so ZIndex read with 0..Int32.MaxValue accepts 0 but
				// rejects -1.
				ProcessInvalidLengthRangeError(localName, minValue.ToString(CultureInfo.InvariantCulture), maxValue.ToString(CultureInfo.InvariantCulture));
			}

			return integer;
		}

		/// <summary>
		/// Convert an xml string of a nullable integer
		/// </summary>
		/// <param name="xmlValue"></param>
		/// <param name="localName"></param>
		/// <param name="minValue"></param>
		/// <param name="maxValue"></param>
		/// <param name="lineNumber"></param>
		/// <param name="linePosition"></param>
		/// <returns>Nullable Integer</returns>
		public static int? ValidateNullableInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
		{
			// Empty or whitespace-only text means no value and returns null; a null xmlValue
			// throws here instead.
			if (xmlValue.Trim().Length > 0)
			{
				return ValidateInteger(xmlValue, localName, minValue, maxValue, lineNumber, linePosition);
			}
			return null;
		}

		/// <summary>
		/// Convert an xml string of a boolean
		/// </summary>
		/// <param name="xmlValue"></param>
		/// <param name="localName"></param>
		/// <param name="lineNumber"></param>
		/// <param name="linePosition"></param>
		/// <returns>ExpressionInfo</returns>
		public static ExpressionInfo ValidateBooleanExpression(string xmlValue, string localName, int lineNumber, int linePosition)
		{
			// The parse asks for a Boolean result, but a constant can still evaluate to a
			// non-bool, which the check below catches.
			var expr = ExpressionInfo.Parse(xmlValue, ExpressionResultType.Boolean);
			if (expr.IsConstant)
			{
				try
				{
					var val = expr.EvalConst(false);
					if (val == null)
					{
						// A null constant is treated the same as a failed cast, so both produce
						// one data-type error that carries the line and position.
						throw new InvalidCastException();
					}
					// The unboxing cast only tests the type; the value is thrown away and the
					// expression is returned unchanged.
					_ = (bool)val;
				}
				catch (InvalidCastException)
				{
					ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
				}
			}

			return expr;
		}
	}
}
