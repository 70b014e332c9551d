using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Win.Styling;

namespace GrapeCity.QuaveRen.Chart.Win.Editors
{
	/// <summary>
	/// The property editor of a chart style (backdrop, border, line, marker, ...): a drop-down list
	/// of the saved styles of the property's type (<see cref="StyleEditorControl"/>); picking one
	/// gives a copy of that style.
	/// </summary>
	public sealed class StyleEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var service = provider?.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			Type type = context?.PropertyDescriptor?.PropertyType ?? value?.GetType();
			if (service == null || type == null)
				return value;
			var control = new StyleEditorControl { Type = type, ObjectValue = value };
			control.Value = StyleManager.GetName(value);
			string picked = null;
			control.ValueChanged += (sender, e) =>
			{
				picked = control.Value;
				service.CloseDropDown();
			};
			service.DropDownControl(control);
			if (string.IsNullOrEmpty(picked) || !StyleManager.ContainsValue(type, picked))
				return value;
			return StyleManager.GetValue(type, picked);
		}
	}
}
