/*
 * Type converter for C1SuperTooltipBase components that always reports that properties are
 * supported, so a property grid can expand the value.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Win.SuperTooltip;

internal class SuperTooltipConverter : ComponentConverter
{
    public SuperTooltipConverter()
        : base(typeof(C1.Win.SuperTooltip.C1SuperTooltipBase))
    { }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }
}
