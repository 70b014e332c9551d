namespace GrapeCity.QuaveRen.PageReportModel.Json.Mapper
{
    /// <summary>
    /// Contains extension methods for the specialized type.
    /// </summary>
    public static class CustomReportItemMappersExt
    {
        /// <summary>
        /// Setts the property value if not null.
        /// </summary>
        /// <param name="props">Collection of the report properties.</param>
        /// <param name="name">The property name.</param>
        /// <param name="setter">Method for setting the property value.</param>
        /// <returns>Collection of the report properties.</returns>
        public static CustomPropertyDefinitionCollection SetIfNotNull(this CustomPropertyDefinitionCollection props, string name, System.Action<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> setter)
        {
            // A missing name leaves the target as it was. The setter only runs when the collection
            // holds the property.
            if (props[name] != null)
                setter.Invoke(props[name].Value);
            // The same collection is returned so calls can be chained.
            return props;
        }

        /// <summary>
        /// Setts the property value.
        /// </summary>
        /// <param name="props">Collection of the report properties.</param>
        /// <param name="name">The property name.</param>
        /// <param name="setter">Method for setting the property value.</param>
        /// <returns>Collection of the report properties.</returns>
        public static CustomPropertyDefinitionCollection SetAnyway(this CustomPropertyDefinitionCollection props, string name, System.Action<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> setter)
        {
            // A missing property still calls the setter, passing an expression parsed from an
            // empty string, so the target is always overwritten.
            setter.Invoke(props[name] != null
                ? props[name].Value
                : GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(string.Empty));
            return props;
        }

        /// <summary>
        /// Adds the property.
        /// </summary>
        /// <param name="props">Collection of the report properties.</param>
        /// <param name="name">The property name.</param>
        /// <param name="value">The property value.</param>
        /// <returns>Collection of the report properties.</returns>
        public static CustomPropertyDefinitionCollection AddIfNotNullOrEmpty(this CustomPropertyDefinitionCollection props, string name, GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo value)
        {
            // Null and empty-string values are skipped, so no property is added that would later
            // be read back as empty.
            if (value != null && !value.IsEmptyString)
                props.Add(new CustomPropertyDefinition(name, value));
            return props;
        }

        /// <summary>
        /// Converts value to Boolean.
        /// </summary>
        /// <param name="expressionValue">Evaluated expression value.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <returns>The Boolean value of expressionValue if it evaluates to one; otherwise, defaultValue.</returns>
        public static bool ToBoolean(this GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expressionValue, bool defaultValue)
        {
            // A constant that evaluates to anything other than a bool, such as the string "true"
            // or a number, yields defaultValue instead of being converted.
            var obj = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionExtentions.EvalConst(expressionValue, false);

            if (obj is bool)
            {
                return (bool)obj;
            }
            else
            {
                return defaultValue;
            }
        }
    }

    internal static class LengthExpressionExt
    {
        public static GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo NormalizeLengthExpression(this GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo ei)
        {
            // A null expression falls through and null is returned.
            if (ei != null && !ei.IsEmptyString && !ei.IsInheritedValue() && ei.IsConstant)
            {
                // Only constant, non-empty, non-inherited sizes are rewritten, with every space
                // removed and the text parsed again, so "10 in" becomes "10in". Expressions that
                // must be evaluated are returned unchanged.
                return GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(ei.ToString().Replace(" ", ""));
            }
            return ei;
        }
    }
}
