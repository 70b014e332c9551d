/*
 * Keeps one Color on a toolbar drop-down button and edits it through a ColorEditor. The
 * constructor reuses the editor from a ColorEditorService if the host provides one, otherwise it
 * creates its own. SelectValue passes the current color to that editor and stores what comes back,
 * and Value reads or replaces the same field.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal class ToolStripDropDownColorButton : ToolStripDropDownButtonEx
    {
        private readonly ColorEditor _colorEditor;
        private Color _value;

        public ToolStripDropDownColorButton(IServiceProvider host)
        {
            // The button has a color before any edit or assignment.
            _value = Color.FromKnownColor(KnownColor.ControlDark);
            if (host.GetService(typeof(ColorEditorService)) is ColorEditorService colorEditorService)
            {
                _colorEditor = colorEditorService.Editor;
            }
            else
                _colorEditor = new ColorEditor();
            ShowDropDownArrow = false;
        }

        protected override Size DefaultSize
        {
            get
            {
                // The 20 by 22 base size grows with the display scale.
                return DpiHelper.ScaleToCurrentDpi(new Size(20, 22));
            }
        }

        protected override object SelectValue()
        {
            // Whatever the editor returns replaces the stored color, even if it is unchanged.
            _value = (Color)_colorEditor.EditValue(this, _value);
            return _value;
        }

        internal override object Value
        {
            set
            {
                // A null assignment is ignored and the previous color stays.
                if (value == null)
                    return;
                _value = (Color)value;
            }
            get
            {
                return _value;
            }
        }
    }
}
