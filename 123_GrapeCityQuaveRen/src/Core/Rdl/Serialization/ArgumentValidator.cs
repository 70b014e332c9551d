/*
 * Checks values in a report definition against allowed ranges or sets, and throws
 * report-definition exceptions when a value falls outside them. Each check has a plain-value form
 * and an ExpressionInfo form. The expression form returns quietly for null, non-constant or
 * empty-string expressions; otherwise it evaluates the constant, converts its text to the target
 * type and passes it to the plain-value form. Lengths are compared in twips so that mixed units
 * compare correctly. Enums are checked by defined name or value, and booleans by bool.TryParse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    internal sealed class ArgumentValidator
    {
        /// <summary>
        /// Bounds are inclusive: with min 0 and max 10, both 0 and 10 pass and 11 throws.
        /// </summary>
        public static int ValidateInteger(int value, int min, int max)
        {
            if (value < min || value > max)
            {
                string.Format(Resources.ena, min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture));
                throw ReportDefinitionException.InvalidIntegerRange(min, max);
            }
            return value;
        }

        /// <summary>
        /// The default range is 0 to int.MaxValue, so any non-negative int passes and -1 throws.
        /// </summary>
        public static int ValidateInteger(int value)
        {
            return ValidateInteger(value, 0, int.MaxValue);
        }

        /// <summary>
        /// A null value means unset and is accepted without any check.
        /// </summary>
        public static void ValidateInteger(int? value, int min, int max)
        {
            if (value.HasValue)
            {
                ValidateInteger(value.Value, min, max);
            }
        }

        public static void ValidateInteger(int? value)
        {
            if (value.HasValue)
            {
                ValidateInteger(value, 0, int.MaxValue);
            }
        }

        /// <summary>
        /// Text that is not a whole number, such as "1.5", fails int.TryParse and is left unchecked
        /// rather than rejected.
        /// </summary>
        public static void ValidateInteger(ExpressionInfo expression, int min, int max)
        {
            if (expression == null || !expression.IsConstant || expression.IsEmptyString)
            {
                return;
            }
            var constant = expression.EvalConst(false);
            if (constant == null) return;
            if (int.TryParse(constant.ToString(), out var value))
            {
                ValidateInteger(value, min, max);
            }
        }

        public static void ValidateDouble(double value, double min, double max)
        {
            // A range of exactly double.Epsilon to double.MaxValue asks for a positive non-zero
            // number, so a value below it gets that more specific error instead of the range
            // error. For example, 0 with min double.Epsilon lands here.
            if (Math.Abs(min - double.Epsilon)<double.Epsilon && Math.Abs(max - double.MaxValue)<double.Epsilon && value < min)
            {
                throw ReportDefinitionException.PostiveNonZeroValueRequired();
            }

            if (value < min || value > max)
            {
                throw ReportDefinitionException.InvalidIntegerRange(min, max);
            }
        }

        internal static void ValidateDouble(ExpressionInfo expression)
        {
            ValidateDouble(expression, double.MinValue, double.MaxValue);
        }

        public static void ValidateDouble(ExpressionInfo expression, double min, double max)
        {
            if (expression == null || !expression.IsConstant || expression.IsEmptyString)
            {
                return;
            }
            var constant = expression.EvalConst(false); 
            if (constant == null) return;
            // As in the integer form, non-numeric text is left unchecked.
            if (double.TryParse(constant.ToString(), out var value))
            {
                ValidateDouble(value, min, max);
            }
        }

        /// <summary>
        /// extraValues are checked first, so a listed value passes even when it is outside min..max
        /// or invalid. Length.Empty is likewise accepted before any other check.
        /// </summary>
        public static void ValidateLength(Length value, Length min, Length max, params Length[] extraValues)
        {
            if (extraValues != null)
            {
                if (extraValues.Any(value.Equals))
                {
                    return;
                }
            }

            if (value == Length.Empty)
            {
                return;
            }

            if (!value.IsValid)
            {
                throw new InvalidLengthException(Resources.end);
            }

            // Comparing twips lets lengths in different units be compared. 160in is 230400 twips,
            // so 161in (231840 twips) throws however min and max were written.
            if (value.ToTwips() < min.ToTwips() ||
                value.ToTwips() > max.ToTwips())
            {
                throw ReportDefinitionException.InvalidLengthUnitRange(min, max);
            }
        }

        /// <summary>
        /// These are the default bounds for lengths that have no explicit limits: zero up to 160
        /// inches.
        /// </summary>
        public static readonly Length lengthMin = Length.Zero;
        public static readonly Length lengthMax = new Length("160in");

        /// <summary>
        /// Returns the value so a call can wrap the value it checks. Extra values still bypass the
        /// range.
        /// </summary>
        public static Length ValidateLength(Length value, params Length[] extraValues)
        {
            ValidateLength(value, lengthMin, lengthMax, extraValues);
            return value;
        }

        /// <summary>
        /// With hasNoMaxValue false, this runs the full 0 to 160in check first. With true, only the
        /// lower bound applies, and the error reports a range whose upper end is float.MaxValue
        /// twips.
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
                throw new InvalidLengthException(Resources.end);
            }

            if (value.ToTwips() < lengthMin.ToTwips())
            {
                throw ReportDefinitionException.InvalidLengthUnitRange(lengthMin, Length.FromTwips(float.MaxValue, lengthMin.OriginalUnit));
            }
        }

        /// <summary>
        /// The constant's text is trimmed and converted to Length before the range check. A
        /// constant whose text is empty is skipped.
        /// </summary>
        public static void ValidateLength(ExpressionInfo expression, Length min, Length max)
        {
            if (expression == null || !expression.IsConstant || expression.IsEmptyString)
            {
                return;
            }
            var constant = expression.EvalConst(false);
            if (constant == null) return;
            var s = constant.ToString();
            if (s.Length > 0)
            {
                ValidateLength((Length)s.Trim(), min, max);
            }
        }

        public static void ValidateLength(ExpressionInfo expression)
        {
            ValidateLength(expression, lengthMin, lengthMax);
        }

        /// <summary>
        /// For a string value, Enum.IsDefined matches member names case-sensitively; for an enum
        /// value, it matches defined values. The exception carries all member names under
        /// Data["Values"] so callers can list the allowed choices.
        /// </summary>
        public static void ValidateEnum(object value, Type type)
        {
            if (Enum.IsDefined(type, value))
            {
                return;
            }

            throw new InvalidEnumArgumentException(string.Format(Resources.emi, value.ToString(), type.Name))
            {
                Data = { ["Values"] = Enum.GetNames(type) }
            };
        }


        public static void ValidateEnum(ExpressionInfo expression, Type type)
        {
            ValidateEnum(expression, type, null);
        }

        /// <summary>
        /// Unlike the numeric forms, an empty-string constant is not filtered up front; the length
        /// test below skips it instead.
        /// </summary>
        public static void ValidateEnum(ExpressionInfo expression, Type type, IList<string> additionalValues)
        {
            if (expression == null || !expression.IsConstant)
            {
                return;
            }
            var constant = expression.EvalConst(false);
            if (constant == null) return;
            var temp = constant.ToString();


            // additionalValues are extra accepted words compared ignoring case. They are tried
            // before the enum-name check, which is case-sensitive.
            if (additionalValues != null &&
                additionalValues.Any(value => string.Compare(value, temp, StringComparison.InvariantCultureIgnoreCase) == 0))
            {
                return;
            }

            if (temp.Length > 0)
            {
                ValidateEnum((object)temp, type);
            }
        }

        /// <summary>
        /// A constant text angle must be a number of degrees from -360 to 360 (the range the
        /// section report text wizard accepts); renderers fold it into one turn.
        /// </summary>
        public static void ValidateTextAngle(ExpressionInfo expression)
        {
            ValidateDouble(expression, -360, 360);
        }

        public static void ValidateBoolean(ExpressionInfo expression)
        {
            if (expression == null || !expression.IsConstant)
            {
                return;
            }
            var constant = expression.EvalConst(false);
            if (constant == null) return;
            var temp = constant.ToString();
            if (string.IsNullOrEmpty(temp))
                return;
            // bool.TryParse accepts True or False in any case, so "TRUE" passes while "yes" or "1"
            // throws.
            if (!bool.TryParse(temp, out _))
            {
                throw new InvalidBooleanExpressionException(string.Format(Resources.elg, temp));
            }
        }

        public static Length Validate(Length value)
        {
            // This resolves to the params overload with no extra values, so the 0 to 160in bounds
            // apply.
            ValidateLength(value);
            return value;
        }


        /// <summary>
        /// A value cast from an integer that matches no member, such as (T)99 when no member has
        /// 99, fails here.
        /// </summary>
        public static T Validate<T>(T value) where T : Enum
        {

            ValidateEnum(value, typeof(T));
            return value;
        }
    }
}
