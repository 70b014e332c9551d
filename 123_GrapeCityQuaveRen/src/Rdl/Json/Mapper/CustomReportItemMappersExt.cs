/*
 * Provides extension helpers that move values between custom property collections and expressions.
 * The Set helpers pass a named property's value to a setter callback, and the Add helpers append
 * only when there is a value to add. The To helpers evaluate an expression into a bool, enum or
 * int and fall back to a caller-supplied default. All Set and Add helpers except AddIfNotNull
 * return the collection, so calls can be chained.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    public static class CustomReportItemMappersExt
    {
        /// <summary>
        /// Removes each consumed property, so once every known name has been read, the collection
        /// holds only the properties nobody handled.
        /// </summary>
        public static CustomPropertyDefinitionCollection SetIfNotNullAndRemove(this CustomPropertyDefinitionCollection props, string name, Action<ExpressionInfo> setter)
        {
            var prop = props[name];
            if (prop != null)
            {
                setter(prop.Value);
                props.Remove(prop);
            }
            return props;
        }

        /// <summary>
        /// The setter always runs: an absent name yields a parsed empty-string expression, and the
        /// property is not removed.
        /// </summary>
        public static CustomPropertyDefinitionCollection SetAnyway(this CustomPropertyDefinitionCollection props, string name, Action<ExpressionInfo> setter)
        {
            setter(props[name] != null ? props[name].Value : ExpressionInfo.Parse(string.Empty));
            return props;
        }

        /// <summary>
        /// Empty-string expressions are skipped just like null ones.
        /// </summary>
        public static CustomPropertyDefinitionCollection AddIfNotNullOrEmpty(this CustomPropertyDefinitionCollection props, string name, ExpressionInfo value)
        {
            if (value != null && !value.IsEmptyString)
            {
                props.Add(new CustomPropertyDefinition(name, value));
            }
            return props;
        }

        public static void AddIfNotNull(this CustomPropertyDefinitionCollection propertiesCollection, CustomPropertyDefinition property)
        {
            if (property != null)
            {
                propertiesCollection.Add(property);
            }
        }

        public static bool ToBoolean(this ExpressionInfo expressionValue, bool defaultValue)
        {
            // Any result that is not a bool, including the string "true", yields defaultValue.
            var evaluatedValue = expressionValue.EvalConst(false);
            if (evaluatedValue is bool)
            {
                return (bool)evaluatedValue;
            }
            return defaultValue;
        }

        /// <summary>
        /// The generic constraint cannot require an enum, so this is checked at run time.
        /// Enum.TryParse also accepts numeric text, so "2" becomes value 2 even when no member has
        /// that value.
        /// </summary>
        public static T ToEnum<T>(this ExpressionInfo expressionValue, T defaultValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be enum!");
            }
            var valueStr = expressionValue.EvalConstString();
            if (string.IsNullOrWhiteSpace(valueStr))
            {
                return defaultValue;
            }
            if (Enum.TryParse(valueStr, out T result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// Blank or unparsable text returns defaultValue, for example "1.5", "abc", or
        /// "3000000000", which overflows int.
        /// </summary>
        public static int ToInt32(this ExpressionInfo expressionValue, int defaultValue)
        {
            var valueStr = expressionValue.EvalConstString();
            if (string.IsNullOrWhiteSpace(valueStr))
            {
                return defaultValue;
            }
            if (int.TryParse(valueStr, out int number))
            {
                return number;
            }
            return defaultValue;
        }
    }
}
