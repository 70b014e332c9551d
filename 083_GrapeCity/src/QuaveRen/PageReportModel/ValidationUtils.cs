/*
 * Range and format checks for report model values: integers, doubles, lengths, enum names and
 * booleans. Each failure builds a localized message and throws whatever DiagContext.RaiseException
 * returns for it. Expression overloads check only constant expressions. They evaluate them with
 * EvalConst, turn the result into a string, parse it, and pass it to the plain-value overloads.
 * Non-constant expressions, null results, nullable values without a value and Length.Empty all
 * pass without a check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
  internal sealed class ValidationUtils
  {

    #region Int

    /// <summary>
    /// Both bounds are inclusive: with min 0 and max 10, a value of 10 passes and 11 throws.
    /// </summary>
    public static void ValidateInteger(int value, int min, int max)
    {
      if (value < min || value > max)
      {
        var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.ValueMustBeInInterval, new object[] { min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture) });
        throw DiagContext.RaiseException(strException, new ArgumentOutOfRangeException(strException));
      }
    }

    /// <summary>
    /// Accepts any non-negative integer.
    /// </summary>
    public static void ValidateInteger(int value)
    { ValidateInteger(value, 0, Int32.MaxValue); }

    public static void ValidateInteger(int? value, int min, int max)
    {
      if (value.HasValue)
        ValidateInteger(value.Value, min, max);
    }

    /// <summary>
    /// Goes through the nullable overload above, which checks HasValue again before delegating.
    /// </summary>
    public static void ValidateInteger(int? value)
    {
      if (value.HasValue)
        ValidateInteger(value, 0, Int32.MaxValue);
    }

    public static void ValidateInteger(ExpressionInfo expression, int min, int max)
    {
      if (expression == null || !expression.IsConstant || expression.IsEmptyString)
        return; //it's OK, data binding will handle it
      int integerValue;
      object value = expression.EvalConst();
      if (value == null)
        return;
      string strValue = value.ToString();
      // Text that does not parse as an Int32 returns without error, for example "abc" or a number
      // too big for Int32. A parsed value of "-1" with min 0 throws.
      if (Int32.TryParse(strValue, out integerValue))
        ValidateInteger(integerValue, min, max);
    }

    #endregion

    #region Float

    /// <summary>
    /// Both bounds are inclusive, as in the integer version.
    /// </summary>
    public static void ValidateDouble(double value, double min, double max)
    {
      if (value < min || value > max)
      {
        var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.ValueMustBeInInterval, min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture));
        throw DiagContext.RaiseException(strException, new ArgumentOutOfRangeException(strException));
      }
    }

    /// <summary>
    /// The bounds span every finite double, so only a parsed infinity falls outside them.
    /// </summary>
    internal static void ValidateDouble(ExpressionInfo value)
    { ValidateDouble(value, Double.MinValue, Double.MaxValue); }

    public static void ValidateDouble(ExpressionInfo expression, double min, double max)
    {
      if (expression == null || !expression.IsConstant || expression.IsEmptyString)
        return; //it's OK, data binding will handle it
      double doubleValue;
      object value = expression.EvalConst();
      if (value == null)
        return;
      string strValue = value.ToString();
      if (Double.TryParse(strValue, out doubleValue))
        ValidateDouble(doubleValue, min, max);
    }

    #endregion

    #region Length

    /// <summary>
    /// Default length range used by the overloads that take no bounds: zero to 160 inches.
    /// </summary>
    public static readonly Length lengthMin = Length.Zero;
    public static readonly Length lengthMax = new Length("160in");

    /// <summary>
    /// Empty passes, and an invalid unit throws InvalidLengthException before any range test.
    /// Values are compared in twips, so units may differ: 161in is 231840 twips, which is above
    /// 160in's 230400, so it throws.
    /// </summary>
    public static void ValidateLength(Length value, Length min, Length max)
    {
      if (value == Length.Empty)
        return;
      if (!value.IsValid)
      {
        var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.InvalidLengthUnit);
        throw DiagContext.RaiseException(strException, new InvalidLengthException(strException));
      }
      if (value.ToTwips() < min.ToTwips() || value.ToTwips() > max.ToTwips())
      {
        var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.ValueMustBeInInterval, new object[] { min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture) });
        throw DiagContext.RaiseException(strException, new ArgumentOutOfRangeException(strException));
      }
    }

    public static void ValidateLength(Length value)
    { ValidateLength(value, lengthMin, lengthMax); }

    /// <summary>
    /// With hasNoMaxValue set, only the zero lower bound is enforced, and the message shows
    /// "unlimited" as the upper bound.
    /// </summary>
    public static void ValidateLength(Length value, bool hasNoMaxValue)
    {
      if (value == Length.Empty)
        return;
      if (!hasNoMaxValue)
        ValidateLength(value, lengthMin, lengthMax);
      else
      {
        if (!value.IsValid)
        {
          var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.InvalidLengthUnit);
          throw DiagContext.RaiseException(strException, new InvalidLengthException(strException));
        }
        if (value.ToTwips() < lengthMin.ToTwips())
        {
          var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.ValueMustBeInInterval, new object[] { lengthMin.ToString(CultureInfo.InvariantCulture), "unlimited" });
          throw DiagContext.RaiseException(strException, new ArgumentOutOfRangeException(strException));
        }
      }
    }

    /// <summary>
    /// A null or zero-length evaluated string is skipped.
    /// </summary>
    public static void ValidateLength(ExpressionInfo expression, Length min, Length max)
    {
      if (expression != null && (expression.IsConstant && !expression.IsEmptyString))
      {

        object value = expression.EvalConst();
        var strValue = value?.ToString();
        if (strValue != null && (strValue.Length > 0))
        {
          // The text is trimmed before the cast to Length, so " 2in " is read as "2in".
          Length len = (Length)strValue.Trim();
          ValidateLength(len, min, max);
        }
      }
    }

    public static void ValidateLength(ExpressionInfo expression)
    {
      ValidateLength(expression, lengthMin, lengthMax);
    }

    #endregion

    #region Enum

    /// <summary>
    /// With a string value, Enum.IsDefined checks for a constant of that exact name, and the match
    /// is case-sensitive.
    /// </summary>
    public static void ValidateEnum(object value, Type type)
    {
      if (!Enum.IsDefined(type, value))
      {
        var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.ValueIsNotDefined, new object[] { value.ToString(), type.Name });
        throw DiagContext.RaiseException(strException, new InvalidEnumArgumentException(strException));
      }
    }

    public static void ValidateEnum(ExpressionInfo expression, Type type)
    {
      ValidateEnum(expression, type, null);
    }

    /// <summary>
    /// Names in additionalValues are accepted case-insensitively before the enum itself is checked.
    /// Unlike the other expression overloads, this one does not test IsEmptyString; an empty result
    /// is skipped further down.
    /// </summary>
    public static void ValidateEnum(ExpressionInfo expression, Type type, IList<string> additionalValues)
    {
      if (expression == null || !expression.IsConstant)
        return; //it's OK, data binding will handle it
      var temp = expression.EvalConst()?.ToString();   
      if (additionalValues != null && additionalValues.Any(s => String.Compare(s, temp, StringComparison.InvariantCultureIgnoreCase) == 0))
      {
        return;
      }
      if (temp?.Length > 0)
        ValidateEnum(temp, type);
    }

    #endregion

    #region Boolean

    /// <summary>
    /// Boolean.TryParse accepts "true" or "false" in any case, so "True" passes and "Yes" throws
    /// InvalidBooleanExpressionException.
    /// </summary>
    public static void ValidateBoolean(ExpressionInfo expression)
    {
      if (expression == null || !expression.IsConstant)
        return; //it's OK, data binding will handle it
      var value = expression.EvalConst();
      if (value == null)
        return;
      string stringValue = value.ToString();
      if (string.IsNullOrEmpty(stringValue))
        return;
      bool boolValue;
      if (!Boolean.TryParse(stringValue, out boolValue))
      {

        var strException = AssemblyResources.DdrResources.GetString(AssemblyResources.DdrResources.ResourceKey.InvalidBooleanExpression, stringValue);
        throw DiagContext.RaiseException(strException, new InvalidBooleanExpressionException(strException));
      }
    }
    #endregion
  }
}
