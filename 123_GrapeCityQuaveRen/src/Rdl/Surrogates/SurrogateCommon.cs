/*
 * Shared static checks that turn raw XML text into validated lengths, integers and expressions,
 * throwing with an explanatory message when the text is malformed or out of range. Each Validate
 * method parses first, reports a bad unit or data type, and then compares the result against
 * bounds given by the caller. The Process helpers throw instead of returning, so a Validate method
 * does not reach the code after a failed check. Bounds for plain lengths are given in inches and
 * bounds for length expressions in points, and only constant expressions are checked.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using ExpressionExtensions = GrapeCity.Enterprise.Data.Expressions.Evaluation.ExpressionExtensions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class SurrogateCommon
    {
        #region Fields

        /// <summary>
        /// Format slots hold the element name, then the line and position from the reader, as
        /// passed by ValidateInteger, ValidateBooleanExpression and ProcessInvalidDataTypeError.
        /// </summary>
        private const string InvalidDataTypeMessage = "Deserialization Failed: The {0} element has an invalid value according to its data type. Error occured at line {1}, position {2}.";
        
        /// <summary>
        /// ProcessInvalidUnitDesignator fills the first slot with the offending value and the
        /// second with the element name.
        /// </summary>
        private const string InvalidUnitDesignatorMessage = "Deserialization Failed: {0} is not a valid unit for {1}. Valid unit designators are in, mm, cm, pt, pc.";

        private const string OutOfRangeLengthMessage = "Deserialization Failed: The value for {0} must be between {1} and {2}.";

        #endregion

        #region Public Methods

        /// <summary>
        /// Public so that surrogates can report a bad value together with its position; it throws
        /// FormatException every time.
        /// </summary>
        public static void ProcessInvalidDataTypeError(string elementName, int lineNumber, int linePosition)
        {
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage, elementName, lineNumber, linePosition));
        }

        #endregion

        #region Private Methods

        private static void ProcessInvalidUnitDesignator(string elementName, string value)
        {
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidUnitDesignatorMessage, value, elementName));
        }

        /// <summary>
        /// The bounds arrive already formatted with their unit, so a message reads, for example,
        /// between 0in and 160in.
        /// </summary>
        private static void ProcessOutOfRangeValue(string elementName, string min, string max)
        {
            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, OutOfRangeLengthMessage, elementName, min, max));
        }

        #endregion

        #region Properties and Invariant Methods

        /// <summary>
        /// Both bounds become Length values in inches, so minValue 0 and maxValue 160 compare the
        /// trimmed input against 0in and 160in; an invalid unit throws before the range check runs.
        /// </summary>
        public static Length ValidateLength(string xmlString, string localName, float minValue, float maxValue)
        {
            var min = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            var max = new Length(maxValue.ToString(CultureInfo.InvariantCulture) + "in");

            var value = (Length)xmlString.Trim();
            if (!value.IsValid)
            {
                ProcessInvalidUnitDesignator(localName, xmlString);
            }
            if (value < min || value > max)
            {
                ProcessOutOfRangeValue(localName, minValue.ToString(CultureInfo.InvariantCulture) + "in", maxValue.ToString(CultureInfo.InvariantCulture) + "in");
            }
            return value;
        }

        /// <summary>
        /// Checks only a lower bound; the error message gives float.MaxValue in inches as the upper
        /// end.
        /// </summary>
        public static Length ValidateLength(string xmlString, string localName, float minValue)
        {
            var min = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            var value = (Length)xmlString.Trim();
            if (!value.IsValid)
            {
                ProcessInvalidUnitDesignator(localName, xmlString);
            }
            if (value < min)
            {
                ProcessOutOfRangeValue(localName, minValue.ToString(CultureInfo.InvariantCulture)
                        + "in", float.MaxValue.ToString(CultureInfo.InvariantCulture) + "in");
            }
            return value;
        }

        /// <summary>
        /// Non-constant expressions are returned unchecked; a constant one is evaluated to its
        /// string, read as a Length and compared in points, so minValue and maxValue here are point
        /// counts, not inches.
        /// </summary>
        public static ExpressionInfo ValidateLengthExpression(string xmlValue, string localName, float minValue, float maxValue)
        {
            var e = ExpressionInfo.Parse(xmlValue);
            if (e.IsConstant)
            {
                var value = (Length)ExpressionExtensions.EvalConstString(e)?.Trim();
                if (!value.IsValid)
                {
                    ProcessInvalidUnitDesignator(localName, e.ToString());
                }
                if (value.ToPoints() < minValue || value.ToPoints() > maxValue)
                {
                    ProcessOutOfRangeValue(localName, minValue.ToString(CultureInfo.InvariantCulture) + "pt",
                            maxValue.ToString(CultureInfo.InvariantCulture) + "pt");
                }
            }
            return e;
        }

        /// <summary>
        /// Parsing uses the invariant culture, and a parse failure is rethrown as the same
        /// exception type with the element name, line and position added: "abc" gives
        /// FormatException and "3000000000" gives OverflowException, while a value that parses but
        /// falls outside minValue..maxValue gives ArgumentOutOfRangeException.
        /// </summary>
        public static int ValidateInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
        {
            int value = 0;
            try
            {
                value = int.Parse(xmlValue, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                throw new OverflowException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage, localName, lineNumber, linePosition));
            }
            catch (FormatException)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, InvalidDataTypeMessage, localName, lineNumber, linePosition));
            }
            if (value < minValue || value > maxValue)
            {
                ProcessOutOfRangeValue(localName, minValue.ToString(CultureInfo.InvariantCulture),
                        maxValue.ToString(CultureInfo.InvariantCulture));
            }
            return value;
        }

        public static int? ValidateNullableInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition)
        {
            int? value = null;
            // Empty or whitespace-only text means the value is absent, so the method returns null
            // instead of raising FormatException.
            if (xmlValue.Trim().Length > 0)
            {
                value = ValidateInteger(xmlValue, localName, minValue, maxValue, lineNumber, linePosition);
            }
            return value;
        }

        /// <summary>
        /// The expression is parsed as Boolean, and only a constant one is checked: it must
        /// evaluate to a bool, and a non-bool result is reported as FormatException with its
        /// position.
        /// </summary>
        public static ExpressionInfo ValidateBooleanExpression(string xmlValue, string localName, int lineNumber, int linePosition)
        {
            var e = ExpressionInfo.Parse(xmlValue, ExpressionResultType.Boolean);
            if (e.IsConstant)
            {
                try
                {
                    if (!(ExpressionExtensions.EvalConst(e, false) is bool))
                    {
                        // This throw exists only to reach the catch below, which sends both this
                        // case and any InvalidCastException from EvalConst to the same error.
                        throw new InvalidCastException();
                    }
                }
                catch (InvalidCastException)
                {
                    ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
                }
            }
            return e;
        }

        #endregion
    }
}
