/*
 * Edits an enum property in a property grid through a drop-down checked list. The value is
 * converted to the property's enum type and loaded into one reused FlagsCheckedListBox. The editor
 * service then shows the list, and the list's current value is returned when the drop-down closes.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;

namespace GrapeCity.QuaveRen.Web.Internal
{
	internal class EnumEditor : UITypeEditor
	{
		private readonly FlagsCheckedListBox _editor;

		public EnumEditor()
		{
			this._editor = new FlagsCheckedListBox
			{
				BorderStyle = BorderStyle.None
			};
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context.Instance != null)
			{
				var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					this._editor.EnumValue = (Enum)Convert.ChangeType(value, context.PropertyDescriptor.PropertyType);
					edSvc.DropDownControl(this._editor);
					return this._editor.EnumValue;
				}
			}
			// Without a target instance or a drop-down service, null is returned instead of the
			// original value.
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) => UITypeEditorEditStyle.DropDown;
	}
}
