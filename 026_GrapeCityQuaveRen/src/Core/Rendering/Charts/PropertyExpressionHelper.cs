using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GCExpression = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Provides extensions methods to <see cref="IPropertyBag">propertyBag</see>.
    /// </summary>
    internal static class PropertyExpressionHelper
    {
        /// <summary>
        /// This is the text of an empty string literal, two quote characters, which counts as "no
        /// binding" the same as an empty expression.
        /// </summary>
        public const string EmptyExpression = "\"\"";

        #region Helpers

        /// <summary>Combines two strings representing property names.</summary>
        /// <param name="prefix">The first part.</param>
        /// <param name="name">The second part.</param>
        /// <returns>
        /// The <see cref="string"/> resulting by concatenating the <paramref name="prefix">first part</paramref>,
        /// the "dot" character and the <paramref name="name">second part</paramref>.
        /// </returns>
        public static string CombinePropertyName(string prefix, string name)
        {
            return prefix + "." + name;
        }

        /// <summary>Determines whether [the specified expressionInfo] [has data binding expression].</summary>
        /// <param name="expression">The property value.</param>
        /// <returns>The result of the verification.</returns>
        private static bool HasDataBindingExpression(GCExpression expression)
        {
            // This relies on the expression type's equality operators to compare by value;
            // reference comparison would never match a freshly created instance.
            return
                expression != null &&
                expression != GCExpression.FromString("") &&
                expression != GCExpression.FromString(EmptyExpression);
        }

        /// <summary>Determines whether the specified property is constant cacheable.</summary>
        /// <param name="properties">The property set.</param>
        /// <param name="propertyName">The name of the property whose value is in question.</param>
        /// <returns>
        /// <c>true</c> if the specified property is constant cacheable; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValueCacheable(IPropertyBag properties, string propertyName)
        {
            // Non-expression content becomes null via as, so it counts as cacheable.
            var expression = properties.GetPropertyContent(propertyName) as GCExpression;
            // Only non-constant expressions that mention Theme.Colors, Theme.Fonts or
            // Theme.Constants are excluded, because their value changes with the theme.
            if (HasDataBindingExpression(expression) && IsThemeDependent(expression))
                return false;

            return true;
        }

        /// <summary>Determines whether the specified non-constant expression refers to theme values.</summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// <c>true</c> if the specified expression depends on the theme; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsThemeDependent(GCExpression expression)
        {

            return !expression.IsConstant && GetThemeRegex().Match(expression.Expression).Success;
        }

        /// <summary>Gets the regex used to identify theme references.</summary>
        /// <returns>The regex used to identify theme references.</returns>
        private static System.Text.RegularExpressions.Regex GetThemeRegex()
        {
            // Double-checked lazy creation; the volatile field ensures other threads see a fully
            // built Regex.
            if (themeRegex == null)
            {
                lock (themeRegexLock)
                {
                    if (themeRegex == null)
                    {
                        // With IgnorePatternWhitespace, the pattern has no literal spaces that
                        // could be lost, so it matches as written. \W allows any separator such as
                        // '.' or '!'.
                        themeRegex = new System.Text.RegularExpressions.Regex(
                            "Theme[\\W](Colors|Fonts|Constants)",
                            System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                            System.Text.RegularExpressions.RegexOptions.ExplicitCapture |
                            System.Text.RegularExpressions.RegexOptions.Singleline |
                            System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
                    }
                }
            }
            return themeRegex;
        }

        private static volatile System.Text.RegularExpressions.Regex themeRegex;
        private static readonly object themeRegexLock = new object();

        #endregion
    }
}
