/*
 * Checks report definition values against allowed ranges or enum names and throws a typed
 * exception on failure. Each check has a plain-value overload and an ExpressionInfo overload. The
 * expression overloads validate only constant expressions: they evaluate the constant, turn the
 * result into text and pass it to the plain-value check, so expressions computed at run time go
 * through unchecked. Lengths default to the range from zero to 160 inches, and integers to zero
 * through int.MaxValue.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	internal sealed class ValidationUtils
	{
		/// <summary>
		/// Both bounds are inclusive: with min 0 and max 10, 10 passes and 11 throws. The value is
		/// returned so callers can validate and assign in one step.
		/// </summary>
		public static int ValidateInteger(int value, int min, int max)
		{
			if (value < min || value > max)
			{
				var message = String.Format(Resources.InvalidIntegerRange, 
					min.ToString(CultureInfo.InvariantCulture),
					max.ToString(CultureInfo.InvariantCulture));

				throw ReportDefinitionException.InvalidIntegerRange(min, max);
			}
			return value;
		}

		public static int ValidateInteger(int value)
		{
			return ValidateInteger(value, 0, int.MaxValue);
		}

		public static void ValidateInteger(int? value, int min, int max)
		{
			if (value.HasValue)
			{
				ValidateInteger(value.Value, min, max);
			}
		}

		/// <summary>
		/// A null value is skipped; otherwise the default range of zero and above applies, so -1
		/// throws.
		/// </summary>
		public static void ValidateInteger(int? value)
		{
			if (value.HasValue)
			{
				ValidateInteger(value, 0, int.MaxValue);
			}
		}

		/// <summary>
		/// Text that int.TryParse rejects under the current culture, such as a decimal, is skipped
		/// rather than reported.
		/// </summary>
		public static void ValidateInteger(ExpressionInfo expression, int min, int max)
		{
			// we expect ti be either ExpressionInfo.CreateConstExpression(Empty String) or a numeric constant ('1' for example)
			if (expression == null || !expression.IsConstant || expression.IsEmptyString) // for now we only consider Const expression
				return;

			int number;

			object result = expression.EvalConst();
			if (result == null) return;

			// in case someone typed '9', also transition can keep version '9.5'
			if (int.TryParse(result.ToString(), out number)) 
			{
				ValidateInteger(number, min, max);
			}
		}

		/// <summary>
		/// Passing double.Epsilon and double.MaxValue as the bounds asks for a strictly positive
		/// value. In that case 0 or -2 throws the positive-value error instead of the range error.
		/// </summary>
		public static void ValidateDouble(double value, double min, double max)
		{
			// Positive number(greater then zero) is required 
			if (min == double.Epsilon && max == double.MaxValue && value < min)
				throw ReportDefinitionException.PostiveNonZeroValueRequired();

			if (value < min || value > max)
			{
				throw ReportDefinitionException.InvalidIntegerRange(min, max);
			}
		}

		internal static void ValidateDouble(ExpressionInfo value)
		{
			ValidateDouble(value, double.MinValue, double.MaxValue);
		}

		public static void ValidateDouble(ExpressionInfo expression, double min, double max)
		{
			// we expect ti be either ExpressionInfo.CreateConstExpression(Empty String) or a numeric constant ('1' for example)
			if (expression == null || !expression.IsConstant || expression.IsEmptyString) // for now we only consider Const expression
				return;

			double number;

			object result = expression.EvalConst();
			if (result == null) return;

			// in case someone typed '9', also transition can keep version '9.5'
			if (double.TryParse(result.ToString(), out number)) 
			{
				ValidateDouble(number, min, max);
			}
		}

		/// <summary>
		/// A value equal to any of extraValues is accepted before any other check, even if its unit
		/// is invalid, and Length.Empty is also accepted. Any other value must have a valid unit
		/// and lie inclusively between min and max. All three are converted to twips first, so
		/// values in different units compare correctly.
		/// </summary>
		public static void ValidateLength(Length value, Length min, Length max, params Length[] extraValues)
		{
			if (extraValues != null &&
				extraValues.Any(value.Equals))
			{
				return;
			}
			if (value == Length.Empty)
			{
				return;
			}

			if (!value.IsValid)
			{
				throw new InvalidLengthException(Resources.InvalidLengthUnit);
			}

			if (value.ToTwips() < min.ToTwips() ||
				value.ToTwips() > max.ToTwips())
			{
				throw ReportDefinitionException.InvalidLengthUnitRange(min, max);
			}
		}

		public static Length ValidateLength(Length value, params Length[] extraValues)
		{
			ValidateLength(value, lengthMin, lengthMax, extraValues);
			return value;
		}

		/// <summary>
		/// With hasNoMaxValue false, the value is first checked against the full default range.
		/// Either way it must then be valid and not below zero. With it true, 500in passes while a
		/// negative length throws, and the error reports the upper bound as float.MaxValue twips in
		/// the unit of lengthMin.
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
				throw new InvalidLengthException(Resources.InvalidLengthUnit);
			}

			if (value.ToTwips() < lengthMin.ToTwips())
			{
				throw ReportDefinitionException.InvalidLengthUnitRange(lengthMin, Length.FromTwips(float.MaxValue, lengthMin.OriginalUnit));
			}

		}

		/// <summary>
		/// Default bounds used by the overloads that take no explicit range.
		/// </summary>
		public static readonly Length lengthMin = Length.Zero;

		public static readonly Length lengthMax = new Length("160in");

		public static void ValidateLength(ExpressionInfo expression, Length min, Length max)
		{
			// we expect ti be either ExpressionInfo.CreateConstExpression(Empty String) or a numeric constant ('1' for example)
			if (expression == null ||
				!expression.IsConstant || // for now we only consider Const expression
				expression.IsEmptyString)
				return;

			// The evaluated constant is trimmed and converted from text to a Length; empty text
			// skips the check.
			object o = expression.EvalConst();
			if (o == null) return;

			string exp = o.ToString();
			if (exp.Length > 0)
			{
				ValidateLength((Length)exp.Trim(), min, max);
			}
		}

		public static void ValidateLength(ExpressionInfo expression)
		{
			ValidateLength(expression, lengthMin, lengthMax);
		}

		/// <summary>
		/// For a string value, Enum.IsDefined matches member names exactly, including case. The
		/// thrown exception carries all member names under the Values key of its Data dictionary.
		/// </summary>
		public static void ValidateEnum(Object value, Type type)
		{
			if (Enum.IsDefined(type, value))
			{
				// OK, a valid value for this type
			}
			else
			{
				var exception =
					new InvalidEnumArgumentException(
						string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.InvalidEnumValue, value.ToString(), type.Name));
				exception.Data["Values"] = Enum.GetNames(type);
				throw exception;
			}
		}

		public static void ValidateEnum(ExpressionInfo expression, Type type)
		{
			ValidateEnum(expression, type, null);
		}

		/// <summary>
		/// Entries in additionalValues are accepted case-insensitively before the enum check, and
		/// an empty constant passes. Any other text must exactly match a member name of type.
		/// </summary>
		public static void ValidateEnum(ExpressionInfo expression, Type type, IList<string> additionalValues)
		{
			// we expect ti be either ExpressionInfo.CreateConstExpression(Empty String) or a numeric constant ('1' for example)
			if (expression == null || !expression.IsConstant)
				return; // for now we only consider Const expression

			object o = expression.EvalConst();
			if (o == null)
				return;

			string v = o.ToString();
			if (additionalValues != null && additionalValues.Any(s => string.Compare(s, v, StringComparison.InvariantCultureIgnoreCase) == 0))
				return;

			if (v.Length > 0)
			{
				ValidateEnum(v, type);
			}
		}

		public static void ValidateBoolean(ExpressionInfo expression)
		{
			if (expression == null || !expression.IsConstant) return;

			object o = expression.EvalConst();
			if (o == null) return;

			var textVal = o.ToString();
			if (String.IsNullOrEmpty(textVal)) return;

			bool val;
			// Boolean.TryParse accepts true or false in any letter case, so text such as "1" or
			// "yes" throws.
			if (!Boolean.TryParse(textVal, out val))
			{
				throw new InvalidBooleanExpressionException(String.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.InvalidBooleanExpression, textVal));
			}
		}

		/// <summary>
		/// Applies the default range of zero to 160 inches, with no extra accepted values.
		/// </summary>
		public static Length Validate(Length value)
		{
			ValidateLength(value);
			return value;
		}

		public static T Validate<T>(T value) where T : Enum
		{
			ValidateEnum(value, typeof (T));
			return value;
		}
	}
}
