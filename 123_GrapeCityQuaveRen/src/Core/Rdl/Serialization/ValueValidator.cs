/*
 * Parses and range-checks values read from report XML, turning bad input into exceptions whose
 * messages are formatted with the invariant culture. Plain lengths are checked against bounds
 * given in inches, while constant length expressions are checked against bounds in points.
 * Integers are parsed and range-checked, and constant boolean expressions must evaluate to a bool.
 * Non-constant expressions are returned as parsed without checks, and every Process helper throws,
 * ending the caller's path.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ValueValidator
    {
        private const string InvalidDataTypeMessage = "Deserialization Failed: The {0} element has an invalid value according to its data type. Error occured at line {1}, position {2}.";
        private const string InvalidUnitDesignatorMessage = "Deserialization Failed: {0} is not a valid unit for {1}. Valid unit designators are in, mm, cm, pt, pc.";
        private const string OutOfRangeLengthMessage = "Deserialization Failed: The value for {0} must be between {1} and {2}.";

        public static void ProcessInvalidDataTypeError(string elementName, int lineNumber, int linePosition)
        {
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage, elementName, lineNumber, linePosition));
        }

        private static void ProcessInvalidUnitDesignatorError(string elementName, string value)
        {
            // The value comes first, so the message reads like "5xx is not a valid unit for
            // Width".
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidUnitDesignatorMessage, value, elementName));
        }

        private static void ProcessOutOfRangeError(string elementName, string minValue, string maxValue)
        {
            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, OutOfRangeLengthMessage, elementName, minValue, maxValue));
        }

        public static Length ValidateLength(string xmlString, string localName, float minValue, float maxValue)
        {
            // Bounds become inch lengths, e.g. minValue 0.5f and maxValue 22f give "0.5in" and
            // "22in"; invariant formatting keeps the decimal point a period under any culture.
            var          min = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            var          max = new Length(maxValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length value = (Length) xmlString.Trim();
            // When IsValid is false, the error quotes the untrimmed input with the unit-designator
            // message.
            if (!value.IsValid)
            {
                ProcessInvalidUnitDesignatorError(localName, xmlString);
            }

            if (value < min || value > max)
            {
                ProcessOutOfRangeError(localName, minValue.ToString(CultureInfo.InvariantCulture) + "in", maxValue.ToString(CultureInfo.InvariantCulture) + "in");
            }

            return value;
        }

        public static Length ValidateLength(string xmlString, string localName, float minValue)
        {
            var min = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length value = (Length) xmlString.Trim();
            if (!value.IsValid)
            {
                ProcessInvalidUnitDesignatorError(localName, xmlString);
            }

            if (value < min)
            {
                // With no upper bound, the message reports float.MaxValue inches as the maximum.
                ProcessOutOfRangeError(localName, minValue.ToString(CultureInfo.InvariantCulture) + "in", float.MaxValue.ToString(CultureInfo.InvariantCulture) + "in");
            }

            return value;
        }

        public static ExpressionInfo ValidateLengthExpression(string xmlValue, string localName, float minValue, float maxValue)
        {
            ExpressionInfo expressionInfo = ExpressionInfo.Parse(xmlValue);
            if (expressionInfo.IsConstant)
            {
                // The ?. guards Trim when the constant gives no string; the Length conversion then
                // receives null.
                Length value = (Length) expressionInfo.EvalConstString()?.Trim();
                if (!value.IsValid)
                {
                    ProcessInvalidUnitDesignatorError(localName, expressionInfo.ToString());
                }

                // Here the bounds are in points and the value goes through ToPoints: "1in" is 72
                // points and fails a maxValue of 50.
                if (value.ToPoints() < minValue || value.ToPoints() > maxValue)
                {
                    ProcessOutOfRangeError(localName, minValue.ToString(CultureInfo.InvariantCulture) + "pt", maxValue.ToString(CultureInfo.InvariantCulture) + "pt");
                }
            }

            return expressionInfo;
        }

        public static int ValidateInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
        {
            int num = 0;
            try
            {
                // Invariant int.Parse accepts surrounding whitespace and a leading sign, but no
                // thousands separators or decimals; "1,000" and "2.5" become FormatException with
                // the element, line and position.
                num = int.Parse(xmlValue, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                // For example "3000000000" exceeds Int32 and is rethrown as OverflowException
                // carrying the data-type message.
                throw new OverflowException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage, localName, lineNumber, linePosition));
            }
            catch (FormatException)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage, localName, lineNumber, linePosition));
            }

            // Both bounds are inclusive: with 1 and 10, values 1 and 10 pass, 0 and 11 are
            // rejected.
            if (num < minValue || num > maxValue)
            {
                ProcessOutOfRangeError(localName, minValue.ToString(CultureInfo.InvariantCulture), maxValue.ToString(CultureInfo.InvariantCulture));
            }

            return num;
        }

        public static int? ValidateNullableInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
        {
            int? result = null;
            // Empty or whitespace-only text means no value and returns null without parsing.
            if (xmlValue.Trim().Length > 0)
            {
                result = ValidateInteger(xmlValue, localName, minValue, maxValue, lineNumber, linePosition);
            }

            return result;
        }

        public static ExpressionInfo ValidateBooleanExpression(string xmlValue, string localName, int lineNumber, int linePosition)
        {
            ExpressionInfo expressionInfo = ExpressionInfo.Parse(xmlValue, ExpressionResultType.Boolean);
            if (expressionInfo.IsConstant)
            {
                try
                {
                    object obj = expressionInfo.EvalConst(false);
                    if (obj != null)
                    {
                        // The unboxing cast throws InvalidCastException when the constant is not a
                        // bool; a null result reaches the same handler through the explicit throw
                        // below.
                        _ = (bool)obj;
                        return expressionInfo;
                    }

                    throw new InvalidCastException();
                }
                catch (InvalidCastException)
                {
                    // This call always throws, so the final return is reached only by non-constant
                    // expressions.
                    ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
                }
            }

            return expressionInfo;
        }
    }
}
