/*
 * Provides a modal property-grid editor that opens a FontEditorForm for the edited object.
 * EditValue falls back to the base result when the context, provider, editor service, UI service
 * or instance is missing. It hands the dialog the instance itself when that is an
 * ICustomTypeDescriptor. Otherwise, for a ReportComponent, it asks the designer host for that
 * component's ReportComponentDesigner and uses its StyleDesigner. The value returned always comes
 * from base.EditValue, whatever the dialog does.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using GrapeCity.QuaveRen.PageReportModel;

	internal sealed class SubItemFontUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || provider == null)
				return base.EditValue(context, provider, value);

			var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (edSvc == null)
				return base.EditValue(context, provider, value);

			var uiSvc = Utils.GetServiceFromTypeDescriptorContext(typeof(IUIService), context) as IUIService;
			if (uiSvc == null)
				return base.EditValue(context, provider, value);

			if (context.Instance == default(object))
				return base.EditValue(context, provider, value);

			var sd = (context.Instance as ICustomTypeDescriptor) ?? GetStyleDesigner(context);
			// When no descriptor can be found, the dialog is built from the context alone.
			var dialog = sd == null ? new FontEditorForm(context) : new FontEditorForm(context, sd);

			uiSvc.ShowDialog(dialog);

			return base.EditValue(context, provider, value);
		}

		private static StyleDesigner GetStyleDesigner(ITypeDescriptorContext context)
		{
			ReportComponent reportComponent = context.Instance as ReportComponent;
			if (reportComponent != null)
			{
				IDesignerHost host = Utils.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
				var designer = host != null ? host.GetDesigner(reportComponent) as ReportComponentDesigner : null;

				// Yields null when the host is missing or the designer is not a
				// ReportComponentDesigner.
				return designer?.StyleDesigner;
			}

			return null;
		}
	}
}
