/*
 * Supplies a drop-down design-time editor for a property value. EditValue gets the
 * IWindowsFormsEditorService from the provider, passes the current value to a CharBoxBorderUI
 * control and shows that control as a drop-down. It then reads the edited value back from the
 * control. If there is no provider or no editor service, the incoming value is returned unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win;
using GrapeCity.Win.Spread;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal sealed class CharBoxBorderTypeEditor : UITypeEditor
    {
        /// <summary>
        /// The UI control is created on the first edit and then reused for later edits through this
        /// editor instance, so Start and End bracket each use.
        /// </summary>
        private CharBoxBorderUI _charBoxBorderUI;

        public CharBoxBorderTypeEditor()
        {
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider != null)
            {
                IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (windowsFormsEditorService == null)
                {
                    return value;
                }
                else
                {
                    if (_charBoxBorderUI == null)
                    {
                        _charBoxBorderUI = new CharBoxBorderUI(this);
                        _charBoxBorderUI.SuspendLayout();
                        // The DPI scaling settings sit between SuspendLayout and ResumeLayout so
                        // that layout runs once after both are applied.
                        _charBoxBorderUI.AutoScaleDimensions = new SizeF(96f, 96f);
                        _charBoxBorderUI.AutoScaleMode = AutoScaleMode.Dpi;
                        _charBoxBorderUI.ResumeLayout();
                    }
                    _charBoxBorderUI.Start(windowsFormsEditorService, value);
                    // DropDownControl blocks until the drop-down closes, so Value is read only
                    // after the user finishes editing, and End runs after that read.
                    windowsFormsEditorService.DropDownControl(_charBoxBorderUI);
                    value = _charBoxBorderUI.Value;
                    _charBoxBorderUI.End();
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }
    }
}
