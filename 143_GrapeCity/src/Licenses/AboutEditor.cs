/*
 * Works as a design-time property editor: it shows the splash about form as a modal dialog through
 * the designer's editor service and always returns null.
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
		private IWindowsFormsEditorService edSvc;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			SplashForm splashForm;
			// Nothing is shown unless there is a context with an instance, a provider, and an
			// IWindowsFormsEditorService obtained from that provider.
			if (context != null && context.Instance != null && provider != null)
			{
				this.edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (this.edSvc != null)
				{
					splashForm = new SplashForm();
					this.edSvc.ShowDialog(splashForm);
					splashForm.Dispose();
				}
			}
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal style makes the property grid offer an ellipsis button that calls EditValue.
			// Without an instance, the base style is used.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}
			return base.GetEditStyle(context);
		}

		/// <summary>
		/// This parameterless overload returns Modal without checking any context.
		/// </summary>
		public UITypeEditorEditStyle GetEditStyle()
		{
			return UITypeEditorEditStyle.Modal;
		}
	}
}
