/*
 * Supplies the control's license check by passing its type and this instance to the shared
 * licensing helper.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace C1.WPF.SpreadSheet
{
    public partial class C1DropDownButton
    {
        internal override void LicenseCheck()
        {
            C1.Util.Licensing.LicenseHelper.License(typeof(C1DropDownButton), this);
        }
    }
}
