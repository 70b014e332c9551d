// Moved out of TypeEditors.cs: the output format editor of the section report's InputFieldText control, which no part
// holds (left out, see the csproj).
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using ViewSettings = DataDynamics.Globalization.Globals;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class InputFieldTextOutputFormatTypeEditor : UITypeEditor
	{
		private IWindowsFormsEditorService edSvc;

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object val)
		{
			if (context == null || provider == null || context.Instance == null)
				return val;

			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (edSvc == null)
				return val;

			CultureInfo ci = null;
			var control = context.Instance as InputFieldText;
			List<InputFieldText> modifiedControls = new List<InputFieldText>();
			if (control != null)
			{
				ci = control.CurrencyCulture;
				modifiedControls.Add(control);
			}
			else
			{
				// A multi-selection must contain only InputFieldText items, or the value is
				// returned unchanged.
				object[] instances = context.Instance as System.Object[];
				if (instances == null || instances.Length == 0)
					return val;
				for (int i = 0; i < instances.Length; i++)
				{
					var t = instances[i] as InputFieldText;
					if (t == null)
						return val;
					modifiedControls.Add(t);
				}

				// check if all controls has the same culture value
				ci = modifiedControls[0].CurrencyCulture;
				for (int i = 1; i < modifiedControls.Count; i++)
				{
					if (!object.Equals(modifiedControls[i].CurrencyCulture, ci))
					{
						ci = null;
						break;
					}
				}
			}

			var dlg = new OutputFormatDialog();

			var value = val as string;
			// The culture is dropped when its currency symbol is not in the format string.
			if (value == null)
				ci = null;
			else if (ci != null && !value.Contains(ci.NumberFormat.CurrencySymbol))
				ci = null;
			dlg.CurrencySymbolCultureString = ci == null ? "" : ci.Name;

			dlg.FormatString = value;

			// Unlike the TextBox editor, no Calendar or Culture is passed to the dialog.
			if (edSvc.ShowDialog(dlg) == DialogResult.OK)
			{
				val = dlg.FormatString;
				ci = string.IsNullOrEmpty(dlg.CurrencySymbolCultureString) ? null : CultureInfo.GetCultureInfo(dlg.CurrencySymbolCultureString);
				foreach (var tb in modifiedControls)
				{
					IDesignerHost host = context.Container as IDesignerHost;
					if (host != null)
					{
						using (DesignerTransaction trans = host.CreateTransaction())
						{
							TypeDescriptor.GetProperties(tb)["OutputFormat"].SetValue(tb, val);
							TypeDescriptor.GetProperties(tb)["CurrencyCulture"].SetValue(tb, ci);
							trans.Commit();
						}
					}
					else
					{
						tb.CurrencyCulture = ci;
					}
				}
			}

			return val;
		}
	}
}
