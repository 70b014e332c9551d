/*
 * Extension helpers that read and write named custom properties and turn constant expressions into
 * booleans or enum values, falling back to a default the caller gives. The collection helpers
 * return the same collection, so calls can be chained.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    public static class CustomReportItemMappersExt
    {
        public static CustomPropertyDefinitionCollection SetIfNotNull(this CustomPropertyDefinitionCollection props, string name, Action<ExpressionInfo> setter)
        {
            var item = props[name];
            // A missing property leaves the setter uncalled.
            if (item == null) { return props; }

            setter(props[name].Value);
            return props;
        }

        public static CustomPropertyDefinitionCollection SetAnyway(this CustomPropertyDefinitionCollection props, string name, Action<ExpressionInfo> setter)
        {
            // When the name is absent the setter still runs, receiving a freshly parsed empty
            // expression.
            setter(props[name] == null ? ExpressionInfo.Parse(string.Empty) : props[name].Value);
            return props;
        }

        public static CustomPropertyDefinitionCollection AddIfNotNullOrEmpty(this CustomPropertyDefinitionCollection props, string name, ExpressionInfo value)
        {
            if (value == null) { return props; }
            if (value.IsEmptyString) { return props; }

            props.Add(new CustomPropertyDefinition(name, value));
            return props;
        }

        public static bool ToBoolean(this ExpressionInfo expressionValue, bool defaultValue)
        {
            object value = expressionValue.EvalConst(false);
            // Any constant result that is not a bool, including null, gives the default.
            if (value is bool) { return (bool)value; }
            return defaultValue;
        }

        public static T ToEnum<T>(this ExpressionInfo expressionValue, T defaultValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum) { throw new ArgumentException("T must be enum!"); }
            string value = expressionValue.EvalConstString();
            if (string.IsNullOrWhiteSpace(value)) { return defaultValue; }
            // Enum.TryParse here is case-sensitive, so for an enum member Center the text "center"
            // yields the default; numeric text is also accepted.
            return Enum.TryParse<T>(value, out var enumValue) ? enumValue : defaultValue;
        }
    }
}
