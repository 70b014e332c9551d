/*
 * Shows one line of text centred in its own bounds, and shortens it with a trailing ellipsis when
 * it is wider than the control. The full text is kept in _text, and UpdateLabel lays out the inner
 * auto-sized label again whenever the text or the size changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
    public class TitleBarLabel : UserControl
    {
        private string _text;
        private System.ComponentModel.IContainer components = null;
        private TransparentLabel _label;

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Bindable(true)]
        public override string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                UpdateLabel();
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Bindable(true)]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                // Setting both fonts keeps the label's measured width, which UpdateLabel uses, in
                // step with the control's font.
                base.Font = _label.Font = value;
            }
        }

        public TitleBarLabel()
        {
            InitializeComponent();
            UpdateLabel();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            _label.Text = _text;
            // The text is centred with integer division; for example, a 524-wide control and an
            // 80-wide label give a left of 222, and a negative result means the full text
            // overflows.
            var left = (Width - _label.Width) / 2;
            int x = left;
            if (x < 0)
            {
                _label.Left = 0;
                string newText = _text;
                // Each pass trims one character, and AutoSize makes _label.Width follow each new
                // text; if nothing fits, the loop ends showing only the ellipsis, still placed at
                // 0.
                while (!string.IsNullOrEmpty(newText))
                {
                    newText = newText.Substring(0, newText.Length - 1);
                    _label.Text = newText + "...";
                    if (_label.Width <= Width)
                        break;
                }
            }
            else
            {
                _label.Left = x;
            }
            var top = (Height - _label.Height) / 2;
            _label.Top = top;
        }

        protected override void WndProc(ref Message m)
        {
            //invalidate move window messages
            if (m.Msg == 0x84)
                m.Result = (IntPtr)(-1);
            else base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._label = new TransparentLabel();
            this.SuspendLayout();
            // 
            // _label
            // 
            this._label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this._label.AutoSize = true;
            this._label.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this._label.Location = new Point(243, 5);
            this._label.Name = "_label";
            this._label.Size = new Size(80, 15);
            this._label.TabIndex = 0;
            this._label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // TitleBarLabel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this._label);
            this.Name = "TitleBarLabel";
            this.Size = new Size(524, 23);
            this.Text = "QuaveRen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
