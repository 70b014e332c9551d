/*
 * The same framed text button as the font button, backed by a StyleNameEditor instead. Its service
 * lookup also falls back to the designer host's services, so the editor can reach designer
 * services through this button as well as the editor service from the base class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal sealed class ToolStripStyleNameButton : ToolStripDropDownButtonEx, IServiceProvider
    {
        /// <summary>
        /// Receives the button's width and produces the new value in SelectValue.
        /// </summary>
        private readonly StyleNameEditor _editor;
        /// <summary>
        /// Only its DesignerHost is used, as the last fallback for service lookups.
        /// </summary>
        private readonly Designer _designer;
        private object _value;
        private readonly Font _defaultFont = new Font("Tahoma", 8.25f);

        public ToolStripStyleNameButton(StyleNameEditor editor, Designer designer)
        {
            _editor = editor;
            _designer = designer;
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
            _editor.Width = Width;
            return Value = _editor.EditValue(this, Value);
        }

        /// <summary>
        /// Because the class lists IServiceProvider again, interface calls come here: the base
        /// answers first (the editor service, then ordinary item services), and only a null result
        /// goes to the designer host.
        /// </summary>
        public new object GetService(Type serviceType) => base.GetService(serviceType) ?? _designer.DesignerHost.GetService(serviceType);
    }
}
