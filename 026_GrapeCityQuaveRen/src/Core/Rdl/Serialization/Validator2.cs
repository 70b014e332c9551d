/*
 * Validates report-definition values against ranges, enum names and boolean text, throwing a
 * specific exception when a value fails. Each check has an overload for a plain value and one for
 * an ExpressionInfo. The expression overloads ignore null and non-constant expressions, evaluate
 * the constant and turn its text into the target type. They then pass the result to the
 * plain-value check, so every rule lives in one place.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	internal sealed class Validator2
	{
		#region Integer

		/// <summary>
		/// Bounds are inclusive: with min 0 and max 10, the value 10 passes and 11 throws.
		/// </summary>
		public static void ValidateInteger(int value, int min, int max)
		{
			if (value < min || value > max)
			{
				throw ReportDefinitionException.InvalidIntegerRange(min, max);
			}
		}

		/// <summary>
		/// The default range of 0 to int.MaxValue only rejects negatives, such as -1.
		/// </summary>
		public static void ValidateInteger(int value)
		{
			ValidateInteger(value, 0, int.MaxValue);
		}

		public static void ValidateInteger(int? value, int min, int max)
		{
			if (value != null)
			{
				ValidateInteger(value.Value, min, max);
			}
		}

		public static void ValidateInteger(int? value)
		{
			if (value != null)
			{
				// Calls the nullable overload again, which unwraps the value and forwards to the
				// plain check.
				ValidateInteger(value, 0, int.MaxValue);
			}
		}

		public static void ValidateInteger(ExpressionInfo expression, int min, int max)
		{
			if (expression == null || !expression.IsConstant || expression.IsEmptyString)
			{
				return;
			}
			var c = expression.EvalConst(false);
			// A constant whose text does not parse as an int, such as "abc" or "2.5", returns
			// without any exception.
			if (c != null && int.TryParse(c.ToString(), out var value))
			{
				ValidateInteger(value, min, max);
			}
		}

		#endregion

		#region Double

		public static void ValidateDouble(double value, double min, double max)
		{
			if (value < min || value > max)
			{
				throw ReportDefinitionException.InvalidIntegerRange(min, max);
			}
		}

		internal static void ValidateAnyDouble(ExpressionInfo value)
		{
			// Uses the full double range, so only constants that parse as doubles are checked.
			ValidateDouble(value, double.MinValue, double.MaxValue);
		}

		public static void ValidateDouble(ExpressionInfo expression, double min, double max)
		{
			if (expression == null || !expression.IsConstant || expression.IsEmptyString)
			{
				return;
			}
			var c = expression.EvalConst(false);
			if (c != null && double.TryParse(c.ToString(), out var value))
			{
				ValidateDouble(value, min, max);
			}
		}

		#endregion

		#region Length

		/// <summary>
		/// Default bounds for the overloads without explicit limits run from zero to 160 inches,
		/// which is 230400 twips at 1440 twips per inch.
		/// </summary>
		public static readonly Length lengthMin = Length.Zero;

		public static readonly Length lengthMax = new Length("160in");

		public static void ValidateLength(Length value, Length min, Length max)
		{
			// An empty length counts as unset and is accepted before the validity check runs.
			if (value == Length.Empty)
			{
				return;
			}
			if (!value.IsValid)
			{
				throw new InvalidLengthException(Resources.InvalidLengthUnit);
			}
			// Comparing in twips lets units mix: "200pt" is 4000 twips, well inside the
			// 230400-twip default maximum.
			if (value.ToTwips() < min.ToTwips() || value.ToTwips() > max.ToTwips())
			{
				throw ReportDefinitionException.InvalidLengthUnitRange(min, max);
			}
		}

		public static void ValidateLength(Length value)
		{
			ValidateLength(value, lengthMin, lengthMax);
		}

		public static void ValidateLength(Length value, bool hasNoMaxValue)
		{
			if (value == Length.Empty)
			{
				return;
			}
			// When hasNoMaxValue is true, only the lower bound of zero applies. The range in the
			// exception then reports float.MaxValue twips, expressed in lengthMin's unit, as the
			// upper limit.
			if (!hasNoMaxValue)
			{
				ValidateLength(value, lengthMin, lengthMax);
			}
			else
			{
				if (!value.IsValid)
				{
					throw new InvalidLengthException(Resources.InvalidLengthUnit);
				}
				if (value.ToTwips() < lengthMin.ToTwips())
				{
					throw ReportDefinitionException.InvalidLengthUnitRange(lengthMin, Length.FromTwips(float.MaxValue, lengthMin.OriginalUnit));
				}
			}
		}

		public static void ValidateLength(ExpressionInfo expression, Length min, Length max)
		{
			if (expression == null || !expression.IsConstant || expression.IsEmptyString)
			{
				return;
			}
			var value = expression.EvalConst(false)?.ToString();
			if (!string.IsNullOrEmpty(value))
			{
				// The trimmed text goes through Length's explicit string conversion. An invalid
				// unit then fails IsValid and throws InvalidLengthException.
				ValidateLength((Length)value.Trim(), min, max);
			}
		}

		public static void ValidateLength(ExpressionInfo expression)
		{
			ValidateLength(expression, lengthMin, lengthMax);
		}

		#endregion

		#region Enum

		public static void ValidateEnum(object value, Type type)
		{
			// For a string value, Enum.IsDefined matches names case-sensitively, so "left" fails
			// where "Left" passes.
			if (Enum.IsDefined(type, value))
			{
				return;
			}
			var param = new InvalidEnumArgumentException(string.Format(Resources.InvalidEnumValue, value.ToString(), type.Name))
			{
				// Stores every name of the enum under Data["Values"] so a caller can list the
				// accepted choices.
				Data = { ["Values"] = Enum.GetNames(type) }
			};
			throw param;
		}

		public static void ValidateEnum(ExpressionInfo expression, Type type)
		{
			ValidateEnum(expression, type, null);
		}

		public static void ValidateEnum(ExpressionInfo expression, Type type, IList<string> additionalValues)
		{
			if (expression == null || !expression.IsConstant)
			{
				return;
			}
			var evaluatedObject = expression.EvalConst(false);
			if (evaluatedObject == null)
			{
				return;
			}
			string value = evaluatedObject.ToString();
			// Extra allowed values match case-insensitively, unlike the enum names.
			if (additionalValues != null && additionalValues.Any(s => String.Compare(s, value, StringComparison.InvariantCultureIgnoreCase) == 0))
			{
				return;
			}
			// Empty text counts as unset and passes.
			if (value.Length > 0)
			{
				ValidateEnum((object)value, type);
			}
		}

		#endregion

		#region Boolean

		public static void ValidateBoolean(ExpressionInfo expression)
		{
			if (expression == null || !expression.IsConstant)
			{
				return;
			}
			var evaluatedObject = expression.EvalConst(false);
			if (evaluatedObject == null)
			{
				return;
			}
			string value = evaluatedObject.ToString();
			if (String.IsNullOrEmpty(value))
			{
				return;
			}
			// bool.TryParse accepts "true" or "False" in any case, while "1" or "yes" throws.
			if (!bool.TryParse(value, out _))
			{
				throw new InvalidBooleanExpressionException(string.Format(Resources.InvalidBooleanExpression, value));
			}
		}

		#endregion
	}
}
