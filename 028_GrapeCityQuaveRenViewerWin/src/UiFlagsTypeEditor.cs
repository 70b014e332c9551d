/*
 * Edits a flags enum value in a drop-down list of checkboxes. Each named member with a nonzero
 * value becomes a checkbox, checked to start with when all of its bits are already set. After the
 * editor service closes the list, the checked names are joined with ", " and parsed back into the
 * enum. When nothing is checked, the result is the first named zero member, or plain zero if the
 * enum has none.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Provides a multiple choice flag enumeration editor.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class UiFlagsTypeEditor : UITypeEditor
    {
        /// <inheritdoc />
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <inheritdoc />
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value != null && value.GetType().IsEnum)
            {
                // Get the editor service.
                var edSvc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

                // Create a CheckedListBox and populate it with enum values.
                var flagList = new CheckedListBox();
                var names = Enum.GetNames(value.GetType());
                var values = Enum.GetValues(value.GetType());
                var valueCount = names.Length;
                // Unboxing straight to int requires the enum's underlying type to be int.
                var selected = (int)value;

                // An enum with no members is handed to the base editor unchanged.
                if (valueCount == 0)
                {
                    return base.EditValue(context, provider, value);
                }

                for (int i = 0; i < valueCount; ++i)
                {
                    if (names[i] != null && names[i].Length > 0)
                    {
                        var val = (int)values.GetValue(i);
                        if (val != 0)
                        {
                            // A box starts checked only if every bit of the member is set: with a
                            // current value of 5, members 1, 4 and 5 all start checked, but with 1
                            // the member 5 does not.
                            flagList.Items.Add(names[i], (selected & val) == val);
                        }
                    }
                }

                // Show the CheckedListBox in a drop-down.
                flagList.CheckOnClick = true;
                // One extra item height is added to the list's preferred height.
                flagList.Height = flagList.GetItemHeight(0) + flagList.PreferredHeight;
                edSvc.DropDownControl(flagList);

                var resultValue = String.Empty;
                for (int i = 0; i < valueCount; ++i)
                {
                    if (names[i] != null && names[i].Length > 0)
                    {
                        if ((int)values.GetValue(i) != 0)
                        {
                            if (flagList.CheckedItems.Contains(names[i]))
                            {
                                if (resultValue.Length != 0)
                                {
                                    resultValue += ", ";
                                }
                                resultValue += names[i];
                            }
                        }
                        else if (flagList.CheckedItems.Count == 0)
                        {
                            // A zero member is used only when no box is checked; its name becomes
                            // the whole result and the loop stops.
                            resultValue = names[i];
                            break;
                        }
                    }
                }
        
                // Return the value as an Enum.
                value = resultValue.Length == 0 ? Enum.ToObject(value.GetType(), 0) : Enum.Parse(value.GetType(), resultValue);
            }
        
            // Null and non-enum values come back as they were passed in.
            return value;
        }
    }
}
