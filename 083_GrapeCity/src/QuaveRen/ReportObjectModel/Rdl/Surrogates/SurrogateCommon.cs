/*
 * Shared helpers that the surrogates use while reading report XML. They validate lengths, integers
 * and boolean expressions, and turn bad input into a formatted message that is passed to
 * DiagContext.RaiseException along with a matching exception. Each Validate method returns the
 * parsed value even after reporting an error, so what happens next depends on whether
 * RaiseException returns.
 */
using System;
using System.Globalization;

using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    /// <summary>
    /// SurrogateCommon is a class that contains validation methods for the length elements in the XML Schema.
    /// </summary>
    sealed internal class SurrogateCommon
    {
        #region Constants
        /// <summary>
        /// The placeholders are filled using CultureInfo.InvariantCulture, so line and position
        /// numbers are formatted the same way in every culture.
        /// </summary>
        private const string InvalidDataTypeMessage = "Deserilization Failed: The {0} element has an invalid value according to its data type. Error occured at line {1}, position {2}.";
        private const string InvalidUnitDesignatorMessage = "Deserilization Failed: {0} is not a valid unit for {1}. Valid unit designators are in, mm, cm, pt, pc.";
        private const string OutOfRangeLengthMessage = "Deserialization Failed: The value for {0} must be between {1} and {2}.";
        #endregion

        /// <summary>
        /// Builds the message from the element name and the location the caller captured, then
        /// hands a FormatException with that text to DiagContext; callers supply their own fallback
        /// value afterwards.
        /// </summary>
        public static void ProcessInvalidDataTypeError(string elementName, int lineNumber,
                                                                        int linePosition)
        {
            string errText = string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage,
                                            elementName, lineNumber, linePosition);
            FormatException ex = new FormatException(errText);
            DiagContext.RaiseException(errText, ex);
        }

        private static void ProcessInvalidUnitDesignator(string elementName, string value)
        {
            string errText = string.Format(CultureInfo.InvariantCulture, InvalidUnitDesignatorMessage,
                                           value, elementName);
            FormatException ex = new FormatException(errText);
            DiagContext.RaiseException(errText, ex);
        }

        private static void ProcessOutOfRangeValue(string elementName, string min, string max)
        {
            string errText = string.Format(CultureInfo.InvariantCulture, OutOfRangeLengthMessage, elementName, min, max);
            ArgumentOutOfRangeException ex = new ArgumentOutOfRangeException(errText);
            DiagContext.RaiseException(errText, ex);
        }

        /// <summary>
        /// Bounds are given in inches: a minValue of 0 and a maxValue of 160 become the Length
        /// values "0in" and "160in". An invalid unit and an out-of-range value are reported
        /// separately, so one input can raise both. For example, "200in" is valid but above 160in,
        /// so the report says the value must be between 0in and 160in.
        /// </summary>
        public static Length ValidateLength(string xmlString, string localName, float minValue, float maxValue)
        {
            Length minLength = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length maxLength = new Length(maxValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length length = xmlString.Trim();
            if (!length.IsValid) ProcessInvalidUnitDesignator(localName, xmlString);
            if (length < minLength || length > maxLength) ProcessOutOfRangeValue(localName,
                                                               minValue.ToString(CultureInfo.InvariantCulture) + "in", maxValue.ToString(CultureInfo.InvariantCulture) + "in");

            return length;
        }

        /// <summary>
        /// Same as the bounded overload but with only a lower limit; the message reports the upper
        /// bound as float.MaxValue inches.
        /// </summary>
        public static Length ValidateLength(string xmlString, string localName, float minValue)
        {
            Length minLength = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length length = xmlString.Trim();
            if (!length.IsValid) ProcessInvalidUnitDesignator(localName, xmlString);
            if (length < minLength) ProcessOutOfRangeValue(localName,
                                                               minValue.ToString(CultureInfo.InvariantCulture) + "in", float.MaxValue.ToString(CultureInfo.InvariantCulture) + "in");

            return length;
        }

        /// <summary>
        /// Non-constant expressions are returned unchecked. A constant is evaluated, trimmed and
        /// converted to a Length, and its bounds are compared in points rather than inches; for
        /// example, "1in" is 72pt.
        /// </summary>
        public static ExpressionInfo ValidateLengthExpression(string xmlValue, string localName, float minValue, float maxValue)
        {
            ExpressionInfo length = ExpressionInfo.Parse(xmlValue);

            if (length.IsConstant)
            {
                Length validDim = (Length)((ExpressionExtentions.EvalConst(length, false) as string).Trim());
                if (!validDim.IsValid) ProcessInvalidUnitDesignator(localName, length.ToString());
                if (validDim.ToPoints() < minValue || validDim.ToPoints() > maxValue) ProcessOutOfRangeValue(localName,
                                                               minValue.ToString(CultureInfo.InvariantCulture) + "pt", maxValue.ToString(CultureInfo.InvariantCulture) + "pt");
            }

            return length;
        }

        public static int ValidateInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
        {
            // Starts at 0 so that, if a parse error is reported and control returns, the range
            // check and the result both use 0.
            int intValue = 0;
            try
            {
                intValue = int.Parse(xmlValue, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                string errText = string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage,
                                  localName, lineNumber, linePosition);
                OverflowException ex = new OverflowException(errText);
                DiagContext.RaiseException(errText, ex);
            }
            catch (FormatException)
            {
                string errText = string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage,
                                   localName, lineNumber, linePosition);
                FormatException ex = new FormatException(errText);
                DiagContext.RaiseException(errText, ex);
            }
            // This check still runs after a parse error. For example, "abc" with a range of 0 to
            // Int32.MaxValue reports the format error, then 0 passes the range check and is
            // returned.
            if (intValue < minValue || intValue > maxValue) ProcessOutOfRangeValue(localName,
                                                               minValue.ToString(CultureInfo.InvariantCulture), maxValue.ToString(CultureInfo.InvariantCulture));

            return intValue;
        }

        public static int? ValidateNullableInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
        {
            int? value = null;
            // Blank or whitespace-only text means no value and returns null without validation;
            // any other text goes through ValidateInteger with the given range.
            if (xmlValue.Trim().Length > 0)
            {
                value = ValidateInteger(xmlValue, localName, minValue, maxValue, lineNumber, linePosition);
            }
            return value;
        }

        public static ExpressionInfo ValidateBooleanExpression(string xmlValue, string localName, int lineNumber, int linePosition)
        {
            // The text is parsed with a Boolean result type, and only a constant expression is
            // checked now, by evaluating it.
            ExpressionInfo booleanExp = ExpressionInfo.Parse(xmlValue, ExpressionResultType.Boolean);
            if (booleanExp.IsConstant)
            {
                try
                {
                    object result = booleanExp.EvalConst(false);
                    // A null result and a non-boolean result both end in an InvalidCastException,
                    // which is caught below and reported as an invalid data type; the expression
                    // is returned either way.
                    if (result != null)
                    {
                        bool toBeThrown = (bool)result;
                        //The cast throws if the constant is not a boolean.
                    }
                    else throw new InvalidCastException();
                }
                catch (InvalidCastException)
                {
                    ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
                }
            }
            return booleanExp;
        }
    }
}
