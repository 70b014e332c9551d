/*
 * Opens a modal font dialog from the property grid through the designer's IUIService, then returns
 * whatever the base editor yields for the original value. If the context, the provider, the
 * Windows Forms editor service or the UI service is missing, it skips the dialog and falls back to
 * the base editor. Report items and their children get a dialog built from the type descriptor
 * context, and any other instance gets one built from the designer host.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class FontUITypeEditor : UITypeEditor
	{
		/// <summary>
		/// Overridden method to indicate UITypeEditorEditStyle as Modal
		/// </summary>
		/// <param name="context">TypeDescriptorContext</param>
		/// <returns>UITypeEditorEditStyle as Modal</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Overridden method that shows the font editor dialog
		/// </summary>
		/// <param name="context">TypeDescriptorContext</param>
		/// <param name="provider">IServiceProvider</param>
		/// <param name="value">value</param>
		/// <returns>value returned by the base editor</returns>
		public override System.Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || provider == null)
				return base.EditValue(context, provider, value);

			var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService; 
			if (edSvc == null) 
				return base.EditValue(context, provider, value);

			var uiSvc = Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), context) as IUIService;
			if (uiSvc == null)
				return base.EditValue(context, provider, value);

		    FontEditorForm fontEditorForm;
			if (context.Instance != null && (context.Instance is PageReportModel.ReportItem || context.Instance is Designers.IReportItemChild))
			{
				fontEditorForm = new FontEditorForm(context);
			}
		    else
		    {
		        var designerHost = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
                fontEditorForm = new FontEditorForm(designerHost);
            }
			
			uiSvc.ShowDialog(fontEditorForm);

            // The dialog's outcome is not read here, and the base UITypeEditor returns the
            // incoming value, so a font change has to reach the edited object through the dialog
            // rather than through this return value.
            return base.EditValue(context, provider, value);
		}
	}
}
