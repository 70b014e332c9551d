using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Provides a UI for setting property value which has type derived from Enum and marked with FlagsAttribute attribute
    /// </summary>
    public sealed class FlagEnumUiEditor : UITypeEditor
    {
        /// <summary>
        /// One list box is created per editor and reused on every edit, so its state carries over
        /// between edits.
        /// </summary>
        readonly FlagEnumListBox _listBox;
        /// <summary>
        /// Initializes a new instance of the <see cref="FlagEnumUiEditor"/> class.
        /// </summary>
        public FlagEnumUiEditor()
        {
            _listBox = new FlagEnumListBox() { BorderStyle = System.Windows.Forms.BorderStyle.None };
        }

        /// <summary>
        /// Edits the specified value from the list box
        /// </summary>
        /// <param name="context">The context that is related to the data type</param>
        /// <param name="provider">A service provider object through which editing services may be obtained</param>
        /// <param name="value">The value to be edited</param>
        /// <returns>The new value, or null if there is no instance or no editor service.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Context must be non-null, and its PropertyDescriptor is dereferenced below.
            if (context.Instance != null)
            {
                var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (editorService != null)
                {
                    // The property's declared type must be an Enum type; otherwise the cast
                    // throws.
                    _listBox.EnumValue = (Enum)Convert.ChangeType(value, context.PropertyDescriptor.PropertyType);
                    // This blocks until the drop-down closes, so the value read next holds the
                    // user's selection.
                    editorService.DropDownControl(_listBox);
                    return _listBox.EnumValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the <see cref="UITypeEditorEditStyle"/> enumeration of the specified value.
        /// </summary>
        /// <param name="context">The context that is related to the data type</param>
        /// <returns><see cref="UITypeEditorEditStyle.DropDown"/></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
