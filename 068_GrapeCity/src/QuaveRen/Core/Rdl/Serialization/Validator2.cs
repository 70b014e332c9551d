/*
 * Checks report definition values against ranges, enum names and boolean text, and throws when a
 * value is out of range or badly formed. The overloads that take an ExpressionInfo check only
 * constant expressions: they evaluate the constant, turn the result into a string, parse it and
 * pass it to the plain-value overloads. Null, non-constant, empty-string and null-result
 * expressions pass. The only shared state is the two read-only length bounds, which overloads
 * without explicit bounds use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class Validator2
    {
        /// <summary>
        /// Default bounds for lengths, applied by the overloads that take no min or max.
        /// </summary>
        public static readonly Length lengthMin = Length.Zero;
        public static readonly Length lengthMax = new Length("160in");

        /// <summary>
        /// The range is inclusive at both ends: with min 0 and max 4, a value of 4 passes and 5
        /// throws.
        /// </summary>
        public static void ValidateInteger(int value, int min, int max)
        {
            if (value < min || value > max)
            {
                throw ReportDefinitionException.InvalidIntegerRange(min, max);
            }
        }

        /// <summary>
        /// With no bounds given, any non-negative int passes.
        /// </summary>
        public static void ValidateInteger(int value)
        {
            ValidateInteger(value, 0, int.MaxValue);
        }

        /// <summary>
        /// A null value means the property is unset, so it passes without a check.
        /// </summary>
        public static void ValidateInteger(int? value, int min, int max)
        {
            if (value != null)
            {
                ValidateInteger(value ?? default(int), min, max);
            }
        }

        public static void ValidateInteger(int? value)
        {
            if (value != null)
            {
                ValidateInteger(value, 0, int.MaxValue);
            }
        }

        /// <summary>
        /// Only constant expressions are checked here; non-constant ones pass.
        /// </summary>
        public static void ValidateInteger(ExpressionInfo expression, int min, int max)
        {
            if (expression != null && expression.IsConstant)
            {
                if (expression.IsEmptyString)
                {
                    return;
                }
                var result = expression.EvalConst(false);
                if (result == null)
                {
                    return;
                }
                // A constant that does not parse as an int, such as "abc" or "3.5", passes without
                // error.
                if (int.TryParse(result.ToString(), out int parsedResult))
                {
                    ValidateInteger(parsedResult, min, max);
                }
            }
        }

        public static void ValidateDouble(double value, double min, double max)
        {
            if (value < min || value > max)
            {
                throw ReportDefinitionException.InvalidIntegerRange(min, max);
            }
        }

        internal static void ValidateUnboundedDouble(ExpressionInfo value)
        {
            ValidateDouble(value, double.MinValue, double.MaxValue);
        }

        public static void ValidateDouble(ExpressionInfo expression, double min, double max)
        {
            if (expression != null && expression.IsConstant)
            {
                if (expression.IsEmptyString)
                {
                    return;
                }
                var result = expression.EvalConst(false);
                if (result == null)
                {
                    return;
                }
                // ToString and double.TryParse both use the current culture, so decimal separators
                // follow that culture in both steps.
                if (double.TryParse(result.ToString(), out double parsedResult))
                {
                    ValidateDouble(parsedResult, min, max);
                }
            }
        }

        /// <summary>
        /// Values listed in extraValues are accepted before any other check, even if they are
        /// invalid or outside the range. The range is compared in twips (1/1440 inch), so units can
        /// differ: "1in" is 1440 twips and the 160in default maximum is 230400 twips.
        /// </summary>
        public static void ValidateLength(Length value, Length min, Length max, params Length[] extraValues)
        {
            if (extraValues != null && extraValues.Any(value.Equals))
            {
                return;
            }
            if (value == Length.Empty)
            {
                return;
            }
            if (!value.IsValid)
            {
                throw new InvalidLengthException(Resources.InvalidLength);
            }
            if (value.ToTwips() < min.ToTwips() || value.ToTwips() > max.ToTwips())
            {
                throw ReportDefinitionException.InvalidLengthUnitRange(min, max);
            }
        }

        public static void ValidateLength(Length value, params Length[] extraValues)
        {
            ValidateLength(value, lengthMin, lengthMax, extraValues);
        }

        /// <summary>
        /// When hasNoMaxValue is false, the full range check runs first and the later steps repeat
        /// part of it. When it is true, only the lower bound applies, and the error reports an
        /// upper bound of float.MaxValue twips in the unit of lengthMin.
        /// </summary>
        public static void ValidateLength(Length value, bool hasNoMaxValue)
        {
            if (value == Length.Empty)
            {
                return;
            }
            if (!hasNoMaxValue)
            {
                ValidateLength(value, lengthMin, lengthMax);
            }
            if (!value.IsValid)
            {
                throw new InvalidLengthException(Resources.InvalidLength);
            }
            if (value.ToTwips() < lengthMin.ToTwips())
            {
                throw ReportDefinitionException.InvalidLengthUnitRange(lengthMin, Length.FromTwips(float.MaxValue, lengthMin.OriginalUnit));
            }
        }

        public static void ValidateLength(ExpressionInfo expression, Length min, Length max)
        {
            if (expression != null)
            {
                if (expression.IsConstant)
                {
                    if (expression.IsEmptyString)
                    {
                        return;
                    }
                    var result = expression.EvalConst(false);
                    if (result == null)
                    {
                        return;
                    }
                    // The evaluated text is trimmed and cast to Length, so " 2in " is checked as
                    // "2in".
                    var value = result.ToString();
                    if (value.Length > 0)
                    {
                        ValidateLength((Length)value.Trim(), min, max);
                    }
                }
            }
        }

        public static void ValidateLength(ExpressionInfo expression)
        {
            ValidateLength(expression, lengthMin, lengthMax);
        }

        /// <summary>
        /// With a string value, Enum.IsDefined matches names case-sensitively. The defined names
        /// are attached to the exception's Data under "Values".
        /// </summary>
        public static void ValidateEnum(object value, Type type)
        {
            if (!Enum.IsDefined(type, value))
            {
                var ex = new InvalidEnumArgumentException(string.Format(Resources.EnumOutOfRange, value.ToString(), type.Name))
                {
                    Data =
                    {
                        ["Values"] = Enum.GetNames(type),
                    },
                };
                throw ex;
            }
        }

        public static void ValidateEnum(ExpressionInfo expression, Type type)
        {
            ValidateEnum(expression, type, null);
        }

        public static void ValidateEnum(ExpressionInfo expression, Type type, IList<string> additionalValues)
        {
            if (expression != null)
            {
                if (expression.IsConstant)
                {
                    var result = expression.EvalConst(false);
                    if (result == null)
                    {
                        return;
                    }
                    var temp = result.ToString();
                    // A value found in additionalValues, compared case-insensitively with the
                    // invariant culture, skips the enum check: if "Auto" is listed, "auto" is
                    // accepted. Empty results are skipped as well.
                    if (additionalValues == null || !additionalValues.Any(s => string.Compare(s, temp, StringComparison.InvariantCultureIgnoreCase) == 0))
                    {
                        if (temp.Length > 0)
                        {
                            ValidateEnum(temp, type);
                        }
                    }
                }
            }
        }

        public static void ValidateBoolean(ExpressionInfo expression)
        {
            if (expression != null)
            {
                if (expression.IsConstant)
                {
                    var result = (expression.EvalConst(false))?.ToString();
                    if (string.IsNullOrEmpty(result))
                    {
                        return;
                    }

                    // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
                    // whitespace allowed. Text such as "1" or "yes" throws.
                    if (!bool.TryParse(result, out bool _))
                    {
                        throw new InvalidBooleanExpressionException(string.Format(Resources.BooleanInvalidException, result));
                    }
                }
            }
        }
    }
}
