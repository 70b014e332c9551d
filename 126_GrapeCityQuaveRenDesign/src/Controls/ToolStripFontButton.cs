/*
 * A drop-down button that draws its current value as text inside a framed box and, when opened,
 * asks a BaseFontEditor for a new value. It passes itself as the service provider, so the editor's
 * drop-down runs through the base class's DropDownControl.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal sealed class ToolStripFontButton : ToolStripDropDownButtonEx
    {
        private readonly BaseFontEditor _editor;
        private object _value;
        /// <summary>
        /// This fixed font draws the value's text whatever font the value holds.
        /// </summary>
        private readonly Font _defaultFont = new Font("Tahoma", 8.25f);

        public ToolStripFontButton(BaseFontEditor editor)
        {
            _editor = editor;
        }

        internal override object Value
        {
            get => _value;
            set
            {
                _value = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var value = _value?.ToString() ?? string.Empty;
            var r = ContentRectangle;
            var borderPen = Enabled ? SystemPens.ActiveBorder : SystemPens.InactiveBorder;
            e.Graphics.DrawRectangle(borderPen, r);
            // The border takes one pixel on each side, so the fill and text stay inside it.
            r.Inflate(-1, -1);
            if (Enabled)
                e.Graphics.FillRectangle(Brushes.White, r);
            else
                ControlPaint.DrawStringDisabled(e.Graphics, string.Empty, _defaultFont, Color.FromKnownColor(KnownColor.ControlLight),
                    r, null);
            e.Graphics.DrawString(value, _defaultFont, Brushes.Black, r);
        }

        protected override object SelectValue()
        {
            // Matching the editor's width to the button's width lines the drop-down up with the
            // button.
            _editor.Width = Width;
            // Assigning Value triggers a repaint; the result is returned so the base can raise
            // SelectedValueChanged.
            return Value = _editor.EditValue(this, Value);
        }
    }
}
