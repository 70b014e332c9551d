/*
 * Forwards the drop-down host contract's visibility and owner-form queries to this Windows Forms
 * control, and reports UI Automation as disabled.
 */
using System.Windows.Forms;

namespace C1.Win.Input.Base
{
    partial class C1DropDownControlBase : IDropDownHost
    {
        internal override bool IsUiaEnabled
        {
            get { return false; }
        }

        bool IDropDownHost.Visible
        {
            get { return Visible; }
        }

        bool IDropDownHost.IsLoaded
        {
            get { return IsDisposed; }
        }

        Form IDropDownHost.GetOwnerForm()
        {
            // FindForm walks up the parent chain, so this returns null while the control is not
            // placed on a form.
            return FindForm();
        }
    }
}
