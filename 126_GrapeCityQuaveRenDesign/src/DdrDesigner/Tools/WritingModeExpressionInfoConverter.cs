/*
 * Supplies the base enum-style expression converter with the two writing-mode codes it offers and
 * the designer's default writing-mode expression.
 */
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class WritingModeExpressionInfoConverter : ExtendedEnumExpressionInfoConverter
    {
        /// <summary>
        /// GetPseudoEnums returns this same array instance on every call.
        /// </summary>
        private static string[] _pseudoEnumValues = { "lr-tb", "tb-rl" };

        protected override string[] GetPseudoEnums()
        {
            return _pseudoEnumValues;
        }

        protected override ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context)
        {
            return DesignerDefaults.WritingMode;
        }
    }
}
