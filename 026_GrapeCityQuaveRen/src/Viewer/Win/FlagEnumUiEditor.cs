using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Viewer.Win
{

	/// <summary>
	/// Defines a method for editing flag enum values using a UI editor based on FlagCheckedListBox
	/// </summary>
	public class FlagEnumUiEditor: UITypeEditor
	{
		private readonly ResourceManager _resourceManager;
		/// <summary>
		/// A single list box is reused for every edit made through this editor instance.
		/// </summary>
		private readonly FlagCheckedListBox _listBox;

		/// <summary> Constructs FlagEnumUiEditor </summary>
		/// <param name="resourceManager">
		/// A resource manager that supplies friendly names for properties
		/// </param>
		public FlagEnumUiEditor(ResourceManager? resourceManager = null)
		{
			_listBox = new FlagCheckedListBox
			{
				BorderStyle = System.Windows.Forms.BorderStyle.None,
				ResourceManager = resourceManager
			};
		}

		/// <summary>
		/// Edits the specified value using the editor style
		/// provided by the GetEditStyle method
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information</param>
		/// <param name="provider">A service provider object through which editing services can be obtained</param>
		/// <param name="value">The value to edit</param>
		/// <returns>The new value of the object. If the value of the object has not changed, this should return the same object it was passed</returns>
		public override object EditValue(ITypeDescriptorContext context,
			IServiceProvider provider, object value)
		{
			// Without an instance or an editor service, null is returned instead of the passed
			// value.
			if (context.Instance != null)
			{
				IWindowsFormsEditorService? edSvc = (IWindowsFormsEditorService?)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					//create a list of all possible value flags and checkable state
					Enum? enumValue = (Enum?) Convert.ChangeType(value, context.PropertyDescriptor.PropertyType);
					_listBox.EnumValue = enumValue;
					// DropDownControl returns only when the drop-down closes, so EnumValue holds
					// the user's final choice.
					edSvc.DropDownControl(_listBox);
					return _listBox.EnumValue!; // Return the new value, as it should be passed back to set the object's value
				}
			}
			return null!;
		}
		/// <summary>Gets the editor style to be used by the EditValue method.</summary>
		/// <param name="context">An ITypeDescriptorContext that can be used to gain additional context information</param>
		/// <returns>DropDown</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// DropDown makes the property grid show an arrow button that calls EditValue.
			return UITypeEditorEditStyle.DropDown;
		}
	}

}
