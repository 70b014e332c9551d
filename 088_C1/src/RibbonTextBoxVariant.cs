/*
 * Derives from RibbonTextBoxItem with only an empty constructor, so it behaves identically.
 */
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

internal class RibbonTextBoxVariant : RibbonTextBoxItem
{
    public RibbonTextBoxVariant()
    {
    }
}
