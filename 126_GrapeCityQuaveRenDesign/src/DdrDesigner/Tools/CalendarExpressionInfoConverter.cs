/*
 * Supplies the base enum-style expression converter with its two inputs: the fixed list of
 * calendar names to offer, and the designer's default calendar expression.
 */
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class CalendarExpressionInfoConverter : ExtendedEnumExpressionInfoConverter
    {
        /// <summary>
        /// Entries are exact display strings, several containing spaces; GetPseudoEnums hands back
        /// this same array instance on every call.
        /// </summary>
        private static readonly string[] _pseudoEnumValues = { "Gregorian", "Gregorian Arabic", "Gregorian Middle East French",
                            "Gregorian Transliterated English", "Gregorian Transliterated French", "Gregorian US English",
                            "Hebrew", "Hijri", "Japanese", "Korea", "Taiwan", "Thai Buddhist" };

        protected override string[] GetPseudoEnums()
        {
            return _pseudoEnumValues;
        }

        protected override ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context)
        {
            return DesignerDefaults.Calendar;
        }
    }
}
