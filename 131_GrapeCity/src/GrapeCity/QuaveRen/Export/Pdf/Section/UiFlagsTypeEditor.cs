/*
 * Edits a flags enum in a property grid as a drop-down list of check boxes. EditValue lists each
 * nonzero member, ticking those whose bits are all set in the current value. It shows the list
 * through the editor service, then joins the ticked names with commas and parses them back into
 * the enum.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Export.Pdf.Section
{
    internal class UiFlagsTypeEditor : UITypeEditor
    {
        #region UITypeEditor Members

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(
            ITypeDescriptorContext context,
            IServiceProvider provider,
            object value)
        {
            if (value != null && value.GetType().IsEnum)
            {
                int intValue = (int)value;
                var service = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                var checkedList = new CheckedListBox();
                string[] names = Enum.GetNames(value.GetType());
                Array vals = Enum.GetValues(value.GetType());

                int nCount = names.Length;
                // An enum with no members goes to the base editor, which returns the value
                // unchanged.
                if (nCount == 0)
                    return base.EditValue(context, provider, value);
                for (int i = 0; i < nCount; i++)
                {
                    if (names[i] != null && names[i].Length > 0)
                    {
                        int valueOfEnum = (int)vals.GetValue(i);
                        // A zero member would always test as set, so it is not listed; it is picked
                        // only when nothing is ticked.
                        if (valueOfEnum != 0)
                            checkedList.Items.Add(names[i], ((intValue & valueOfEnum) == valueOfEnum));
                    }
                }
                checkedList.CheckOnClick = true;
                checkedList.Height = checkedList.GetItemHeight(0) + checkedList.PreferredHeight;
                // This call blocks until the drop-down closes, so the ticks read below are the
                // user's final choice.
                service.DropDownControl(checkedList);
                string sValue = string.Empty;
                for (int i = 0; i < nCount; i++)
                {
                    if (names[i] != null && names[i].Length > 0)
                    {
                        if ((int)vals.GetValue(i) != 0)
                        {
                            if (checkedList.CheckedItems.Contains(names[i]))
                            {
                                if (sValue.Length != 0)
                                    sValue += ", ";
                                sValue += names[i];
                            }
                        }
                        else if (checkedList.CheckedItems.Count == 0)
                        {
                            // Nothing is ticked, so the first zero-valued name becomes the result,
                            // and the loop stops.
                            sValue = names[i];
                            break;
                        }
                    }
                }
                // Enum.Parse ORs comma-separated names, so "A, B" gives 3. An empty string,
                // meaning no ticks and no zero member, is built as zero directly, because Parse
                // would reject it.
                value = sValue.Length == 0
                    ? Enum.ToObject(value.GetType(), 0)
                    : Enum.Parse(value.GetType(), sValue, false);
                return value;
            }
            // Null and non-enum values also pass through to the base editor.
            return base.EditValue(context, provider, value);
        }

        #endregion UITypeEditor Members
    }
}
