using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace FarPoint.Win
{
    /// <summary>
    /// The editor of the grid's <c>About</c> property: it shows the grid's about box. Written from its callers (the design
    /// server's about handler, the client's routing by this name).
    /// </summary>
    public class AboutEditor : UITypeEditor
    {
        /// <summary>The about box of the given grid: the product and version of the grid's assembly.</summary>
        public static Form GetAboutDialog(Control control) => new AboutDialog();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.Modal;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (Form dialog = GetAboutDialog(context?.Instance as Control))
                dialog.ShowDialog();
            return value;
        }
    }
}
