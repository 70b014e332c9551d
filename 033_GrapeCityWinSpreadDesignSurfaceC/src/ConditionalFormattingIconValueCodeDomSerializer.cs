/*
 * Builds a CodeDom constructor call that recreates a ConditionalFormattingIconValue in
 * designer-generated code, passing its value, type and comparison flag plus either the custom icon
 * info or the built-in icon.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [Obfuscation(Exclude = true)]
    internal class ConditionalFormattingIconValueCodeDomSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // The cast is unchecked, so any other value type throws InvalidCastException.
            ConditionalFormattingIconValue icfv = (ConditionalFormattingIconValue)value;
            // For Custom, the fourth argument is CustomIconInfo rather than the Icon enum, so the
            // generated call targets the constructor taking custom icon data.
            if (icfv.Icon == ConditionalFormattingIcon.Custom)
            {
                return new CodeObjectCreateExpression(typeof(ConditionalFormattingIconValue),
                new CodeExpression[] {
                     SerializeToExpression(manager, icfv.Value),
                     SerializeToExpression(manager, icfv.Type),
                     SerializeToExpression(manager, icfv.IsGreaterOrEquals),
                     SerializeToExpression(manager, icfv.CustomIconInfo)
                     });
            }
            else
            {
                // For a built-in icon, the Icon enum value itself is the fourth constructor
                // argument.
                return new CodeObjectCreateExpression(typeof(ConditionalFormattingIconValue),
                    new CodeExpression[] {
                    SerializeToExpression(manager, icfv.Value),
                    SerializeToExpression(manager, icfv.Type),
                    SerializeToExpression(manager, icfv.IsGreaterOrEquals),
                    SerializeToExpression(manager, icfv.Icon)});
            }
        }
    }
}
