/*
 * A property-grid editor that shows the splash form through the designer's editor service when a
 * component instance is being edited. It returns null as the edited value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.Licenses
{
    internal class AboutEditor : UITypeEditor
    {
        /// <summary>
        /// Set on each EditValue call; it stays null when the provider lacks the service, and then
        /// no dialog is shown.
        /// </summary>
        private IWindowsFormsEditorService edSvc;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (this.edSvc != null)
                {
                    SplashForm splashForm = new SplashForm();
                    this.edSvc.ShowDialog((Form)splashForm);
                    splashForm.Dispose();
                }
            }
            return (object)null;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal is returned only when the context has an instance; otherwise the base style
            // applies.
            return context != null && context.Instance != null ? UITypeEditorEditStyle.Modal : base.GetEditStyle(context);
        }

        public UITypeEditorEditStyle GetEditStyle() => UITypeEditorEditStyle.Modal;
    }
}
