/*
 * Provides fluent helpers that read and write custom properties as expressions, and that turn
 * constant expressions into booleans or enum values with fallbacks. The Set and Add methods return
 * the same collection so that calls can be chained, and the Set methods pass each property's value
 * to a setter callback.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    public static class CustomReportItemMappersExt
    {
        public static CustomPropertyDefinitionCollection SetIfNotNull(this CustomPropertyDefinitionCollection props, string name, Action<ExpressionInfo> setter)
        {
            var p = props[name];
            // The setter runs only when the named property exists, so a missing property leaves
            // the target untouched.
            if (p != null)
            {
                setter(props[name].Value);
            }
            return props;
        }

        public static CustomPropertyDefinitionCollection SetAnyway(this CustomPropertyDefinitionCollection props, string name, Action<ExpressionInfo> setter)
        {
            // A missing property still calls the setter, passing an expression parsed from an
            // empty string.
            setter(props[name] != null ? props[name].Value : ExpressionInfo.Parse(string.Empty));
            return props;
        }

        public static CustomPropertyDefinitionCollection AddIfNotNullOrEmpty(this CustomPropertyDefinitionCollection props, string name, ExpressionInfo value)
        {
            if (value != null && !value.IsEmptyString)
                props.Add(new CustomPropertyDefinition(name, value));
            return props;
        }

        public static bool ToBoolean(this ExpressionInfo expressionValue, bool defaultValue)
        {
            var value = expressionValue.EvalConst(false);
            // Any constant result that is not a bool, such as a number or a string, falls back to
            // defaultValue.
            return value is bool ? (bool)value : defaultValue;
        }

        public static T ToEnum<T>(this ExpressionInfo expressionValue, T defaultValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
                throw new ArgumentException("T must be enum!");

            var strValue = expressionValue.EvalConstString();
            if (string.IsNullOrWhiteSpace(strValue))
                return defaultValue;

            T value;
            return Enum.TryParse(strValue, out value) ? value : defaultValue;
        }
    }
}
