/*
 * Shows a style sheet designer's value as its expression text in a property grid, or as an empty
 * string when that expression is empty. Any other value or target type goes to the expandable base
 * converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class StyleSheetConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || !(value is Designers.StyleSheetDesigner))
                return base.ConvertTo(context, culture, value, destinationType);

            var styleSheetDesigner = value as Designers.StyleSheetDesigner;
            var expression = styleSheetDesigner!.Value;

            return !Utils.IsEmptyExpression(expression) ? expression.ToString()! : string.Empty;
        }
    }
}
