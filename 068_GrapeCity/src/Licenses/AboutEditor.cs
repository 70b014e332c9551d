/*
 * Design-time modal editor that shows the About dialog through the host's
 * IWindowsFormsEditorService when a property with an instance behind it is edited, then disposes
 * the dialog. GetEditStyle reports Modal only for such contexts, which makes the property grid
 * offer the ellipsis button.
 */
using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    internal class AboutEditor : UITypeEditor
    {
        IWindowsFormsEditorService edSvc = null;

        public AboutEditor()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                // If the provider offers no editor service, no dialog is created or shown.
                if (edSvc != null)
                {
                    SplashForm form = new SplashForm();
                    edSvc.ShowDialog(form);
                    form.Dispose();
                }
            }
            object returnValue = null;
            return returnValue;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null && context.Instance != null)
                return UITypeEditorEditStyle.Modal;
            else
                return base.GetEditStyle(context);
        }

        public UITypeEditorEditStyle GetEditStyle()
        {
            UITypeEditorEditStyle retVal = UITypeEditorEditStyle.Modal;
            return retVal;
        }
    }
}
