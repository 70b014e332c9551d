/*
 * Designer editor for an AxesCollection value; it opens AxesSelectForm as a modal dialog and
 * returns whatever value that form produces.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
namespace GrapeCity.QuaveRen.Chart.Editors
{
    public sealed class AxesSelectEditor : UITypeEditor
	{
		public AxesSelectEditor()
		{
		}

		/// <summary>
		/// Modal only while an instance is being edited; otherwise the base edit style applies.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return context!=null&&context.Instance != null ?
				UITypeEditorEditStyle.Modal : base.GetEditStyle (context);
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if(context != null && context.Instance != null && provider != null)
			{
				IWindowsFormsEditorService wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if(wfes != null && value is AxesCollection)
				{
					AxesSelectForm af = new AxesSelectForm(context,(AxesCollection)value);
					wfes.ShowDialog(af);
					// Change notification is raised after the dialog closes, whether or not
					// anything changed; any other input returns the value unchanged.
					context.OnComponentChanged();
					return af.Value;
				}
			}
			return value;
		}
	}
}
