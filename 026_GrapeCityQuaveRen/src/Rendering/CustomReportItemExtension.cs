using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Diagnostics;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Extension methods for <see cref="CustomReportItem"/>.
    /// </summary>
    public static class CustomReportItemExtension
    {
        /// <summary>
        /// Returns value of custom property defined by <paramref name="propertyName"/> as <see cref="string"/>.
        /// </summary>
        public static string GetCustomPropertyAsString(this CustomReportItem reportItem, string propertyName)
        {
            // A missing property yields an empty string rather than null, so callers can test with
            // string.IsNullOrEmpty alone.
            var prop = reportItem.CustomProperties[propertyName];
            if (prop != null)
            {
                return prop.Value.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns value of custom property defined by <paramref name="propertyName"/> as <typeparamref name="T"/> or <paramref name="defaultValue"/> in case of error.
        /// </summary>
        public static T GetCustomPropertyAsEnum<T>(this CustomReportItem reportItem, string propertyName, T defaultValue)
        {
            var strValue = GetCustomPropertyAsString(reportItem, propertyName);
            if (!string.IsNullOrEmpty(strValue))
            {
                try
                {
                    // Parsing ignores case, and Enum.Parse also accepts numeric text and
                    // comma-separated names for flag enums.
                    return (T)Enum.Parse(typeof(T), strValue, true);
                }
                catch (ArgumentException)
                {
                    // Only ArgumentException is caught; an enum type argument that is not an enum
                    // also throws ArgumentException and so also falls back to the default.
                    Trace.TraceError($"Unable to convert {propertyName} to type of {typeof(T).Name}.");
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns value of custom property defined by <paramref name="propertyName"/> as <see cref="ExpressionInfo"/> or <paramref name="defaultValue"/> in case of error.
        /// </summary>
        public static ExpressionInfo GetCustomPropertyAsExpression(this CustomReportItem reportItem, string propertyName, ExpressionInfo defaultValue)
        {
            var prop = reportItem.CustomProperties[propertyName];
            if (prop != null)
            {
                // The expression is returned as stored, without evaluation; the default applies
                // only when the property is absent.
                return prop.Value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns value of custom property defined by <paramref name="propertyName"/> as <see cref="bool"/> or <paramref name="defaultValue"/> in case of error.
        /// </summary>
        public static bool GetCustomPropertyAsBoolean(this CustomReportItem reportItem, string propertyName, bool defaultValue)
        {
            var prop = reportItem.CustomProperties[propertyName];
            if (prop != null)
            {
                try
                {
                    // Convert.ToBoolean on a string accepts only "True" or "False" in any case,
                    // with surrounding whitespace; text such as "1" or "yes" is logged and yields
                    // the default.
                    return Convert.ToBoolean(prop.Value.ToString());
                }
                catch (FormatException)
                {
                    Trace.TraceError("Failed to evaluate boolean expression");
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("Failed to evaluate boolean expression");
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns value of custom property defined by <paramref name="propertyName"/> as <see cref="int"/> or <paramref name="defaultValue"/> in case of error.
        /// </summary>
        public static int GetCustomPropertyAsInteger(this CustomReportItem reportItem, string propertyName, int defaultValue)
        {
            var prop = reportItem.CustomProperties[propertyName];
            if (prop != null)
            {
                try
                {
                    // Text outside the Int32 range throws OverflowException, which neither catch
                    // block handles.
                    return Convert.ToInt32(prop.Value.ToString());
                }
                catch (FormatException)
                {
                    Trace.TraceError("Failed to evaluate integer expression");
                }
                catch (InvalidCastException)
                {
                    Trace.TraceError("Failed to evaluate integer expression");
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Any existing property with this name is removed first, so setting an empty value deletes
        /// the property instead of storing a blank one.
        /// </summary>
        public static void SetCustomProperty(this CustomReportItem reportItem, string name, ExpressionInfo value)
        {
            var prop = reportItem.CustomProperties[name];
            if (prop != null)
            {
                var prevValue = prop.Value;
                reportItem.CustomProperties.Remove(prop);
            }
            // Null, an empty expression and a quoted empty string literal all count as empty, so
            // none of them is stored.
            if (!IsEmptyExpression(value))
            {
                CustomPropertyDefinition newCustomProp = new CustomPropertyDefinition(name, value);
                reportItem.CustomProperties.Add(newCustomProp);
            }
        }

        public static void SetCustomProperty(this CustomReportItem reportItem, string name, string value)
        {
            ExpressionInfo expression = null;
            // Null or empty text becomes a null expression, which the overload below treats as a
            // removal.
            if (!string.IsNullOrEmpty(value))
            {
                expression = ExpressionInfo.FromString(value);
            }
            SetCustomProperty(reportItem, name, expression);
        }

        private static bool IsEmptyExpression(ExpressionInfo expression)
        {
            return expression == null || expression == ExpressionInfo.FromString("") || expression == ExpressionInfo.FromString("\"\"");
        }
    }
}
