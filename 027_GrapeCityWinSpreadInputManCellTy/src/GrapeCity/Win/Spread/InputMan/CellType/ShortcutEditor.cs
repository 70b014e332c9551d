/*
 * Opens the shortcut dialog as a modal property editor. The dialog is built for the EditType of
 * the cell type being edited, and it is given a clone of the current shortcut dictionary. The
 * caller gets the dialog's Value back only when the editor service reports DialogResult.OK. In
 * every other case, including when no editor service is available, the incoming value is returned
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using System.ComponentModel.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public class ShortcutEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IDesignerHost designerHost = (context as ITypeDescriptorContext).GetService(typeof(IDesignerHost)) as IDesignerHost;
            IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            // The cast assumes the edited instance is an InputManCellTypeBase. Its EditType
            // decides which methods the dialog offers as actions.
            using (ShortcutKeysForm form = new ShortcutKeysForm((context.Instance as InputManCellTypeBase).EditType))
            {
                // The form gets the result of Clone instead of the caller's dictionary.
                ShortcutDictionary input = (value as ShortcutDictionary).Clone() as ShortcutDictionary;
                form.Value = input;

                if (editorService != null)
                {
                    if (editorService.ShowDialog(form) == DialogResult.OK)
                    {
                        return form.Value;
                    }
                    else
                    {
                        return value;
                    }
                }
                else
                {
                    return value;
                }
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
    }
}
