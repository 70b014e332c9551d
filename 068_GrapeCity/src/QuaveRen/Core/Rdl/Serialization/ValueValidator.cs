/*
 * Turns raw XML text from a report definition into checked lengths, integers and expressions, and
 * reports bad input by throwing exceptions with formatted messages. Fixed lengths are checked
 * against bounds built as inch Lengths. Constant length expressions are checked in points.
 * Non-constant expressions are returned without any value check. Integer parse failures are
 * rethrown with the element name and its line and position. Range failures throw
 * ArgumentOutOfRangeException, while format and unit failures throw FormatException, so callers
 * that catch must handle both types.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization {
    using System;
    using System.Globalization;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.Enterprise.Data.Expressions;
    using GrapeCity.Enterprise.Data.Expressions.Evaluation;
    
    
    internal sealed class ValueValidator {
        
        /// <summary>
        /// The placeholders are the element name, then the line and position.
        /// </summary>
        private const string InvalidDataTypeMessage = "Deserialization Failed: The {0} element has an invalid value according to its data t" +
            "ype. Error occured at line {1}, position {2}.";
        
        private const string InvalidUnitMessage = "Deserialization Failed: {0} is not a valid unit for {1}. Valid unit designators are" +
            " in, mm, cm, pt, pc.";
        
        private const string OutOfRangeMessage = "Deserialization Failed: The value for {0} must be between {1} and {2}.";
        
        /// <summary>
        /// Public so other readers can raise the same data-type error, and it always throws.
        /// </summary>
        public static void ProcessInvalidDataTypeError(string elementName, int lineNumber, int linePosition) {
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Deserialization Failed: The {0} element has an invalid value according to its data t" +
                        "ype. Error occured at line {1}, position {2}.", elementName, lineNumber, linePosition));
        }
        
        private static void ThrowInvalidUnit(string elementName, string value) {
            throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Deserialization Failed: {0} is not a valid unit for {1}. Valid unit designators are" +
                        " in, mm, cm, pt, pc.", value, elementName));
        }
        
        private static void ThrowOutOfRange(string elementName, string min, string max) {
            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "Deserialization Failed: The value for {0} must be between {1} and {2}.", elementName, min, max));
        }
        
        public static Length ValidateLength(string xmlString, string localName, float minValue, float maxValue) {
            // The bounds become inch Lengths, so minValue 0 and maxValue 160 give "0in" and
            // "160in", and the parsed value is compared with them through Length's own operators.
            Length length1 = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length length = new Length(maxValue.ToString(CultureInfo.InvariantCulture) + "in");
            // The input is trimmed before parsing, but the error message shows the original
            // untrimmed string.
            Length length2 = ((Length)(xmlString.Trim()));
            if ((length2.IsValid == false)) {
                ValueValidator.ThrowInvalidUnit(localName, xmlString);
            }
            // The bounds are inclusive, so a value equal to maxValue passes.
            if (((length2 < length1) || (length2 > length))) {
                ValueValidator.ThrowOutOfRange(localName, (minValue.ToString(CultureInfo.InvariantCulture) + "in"), (maxValue.ToString(CultureInfo.InvariantCulture) + "in"));
            }
            return length2;
        }
        
        public static Length ValidateLength(string xmlString, string localName, float minValue) {
            Length length1 = new Length(minValue.ToString(CultureInfo.InvariantCulture) + "in");
            Length length = ((Length)(xmlString.Trim()));
            if ((length.IsValid == false)) {
                ValueValidator.ThrowInvalidUnit(localName, xmlString);
            }
            if ((length < length1)) {
                // There is no upper check, and the message names float.MaxValue in inches as the
                // upper bound.
                ValueValidator.ThrowOutOfRange(localName, (minValue.ToString(CultureInfo.InvariantCulture) + "in"), (float.MaxValue.ToString(CultureInfo.InvariantCulture) + "in"));
            }
            return length;
        }
        
        public static ExpressionInfo ValidateLengthExpression(string xmlValue, string localName, float minValue, float maxValue) {
            ExpressionInfo info = ExpressionInfo.Parse(xmlValue);
            // Only a constant expression is checked, and anything else is returned as parsed.
            if (info.IsConstant) {
                Length length = (Length)(info.EvalConst(false) as string).Trim();
                if ((length.IsValid == false)) {
                    ValueValidator.ThrowInvalidUnit(localName, info.ToString());
                }
                // Unlike ValidateLength, these bounds are in points, so maxValue 160 here means
                // 160pt rather than 160in.
                if (((length.ToPoints() < minValue) || (length.ToPoints() > maxValue))) {
                    ValueValidator.ThrowOutOfRange(localName, (minValue.ToString(CultureInfo.InvariantCulture) + "pt"), (maxValue.ToString(CultureInfo.InvariantCulture) + "pt"));
                }
            }
            return info;
        }
        
        public static int ValidateInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition) {
            int result;
            try {
                // This uses the invariant culture with default integer styles, so "-5" and " 12 "
                // parse, while "5.0" gives a FormatException.
                result = int.Parse(xmlValue, CultureInfo.InvariantCulture);
            }
            catch (OverflowException ) {
                // The rethrown exception carries the element name and location but no inner
                // exception.
                throw new OverflowException(string.Format(CultureInfo.InvariantCulture, "Deserialization Failed: The {0} element has an invalid value according to its data t" +
                            "ype. Error occured at line {1}, position {2}.", localName, lineNumber, linePosition));
            }
            catch (FormatException ) {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Deserialization Failed: The {0} element has an invalid value according to its data t" +
                            "ype. Error occured at line {1}, position {2}.", localName, lineNumber, linePosition));
            }
            // Also inclusive: with minValue 0 and maxValue 10, both 0 and 10 are accepted and 11
            // throws.
            if (((result < minValue) 
                        || (result > maxValue))) {
                ValueValidator.ThrowOutOfRange(localName, minValue.ToString(CultureInfo.InvariantCulture), maxValue.ToString(CultureInfo.InvariantCulture));
            }
            return result;
        }
        
        public static int? ValidateNullableInteger(string xmlValue, string localName, int minValue, int maxValue, int lineNumber, int linePosition) {
            // Empty or whitespace-only text means no value and gives null, and any other text must
            // pass the full integer check.
            if ((xmlValue.Trim().Length > 0)) {
                return ValidateInteger(xmlValue, localName, minValue, maxValue, lineNumber, linePosition);
            }
            return null;
        }
        
        public static ExpressionInfo ValidateBooleanExpression(string xmlValue, string localName, int lineNumber, int linePosition) {
            ExpressionInfo info = ExpressionInfo.Parse(xmlValue, ExpressionResultType.Boolean);
            if (info.IsConstant) {
                try {
                    object val = info.EvalConst(false);
                    // A null constant is treated as a cast failure, so it gets the same data-type
                    // error as a wrong type.
                    if ((val == null)) {
                        throw new InvalidCastException();
                    }
                    // This unboxing cast succeeds only for a boxed bool, so a constant that
                    // evaluates to a string or a number throws InvalidCastException.
                    _ = ((bool)(val));
                }
                catch (InvalidCastException ) {
                    // This always throws, so the method returns only for valid boolean constants
                    // or non-constant expressions.
                    ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
                }
            }
            return info;
        }
    }
}
