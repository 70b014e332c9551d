/*
 * Previews a theme's colors as a small swatch panel: a text label and eight accent labels on a
 * background the control paints itself. Each property maps one theme color onto one control color:
 * text is the text label's foreground, background is the control's own back color, accents 1 to 6
 * are label back colors, and accents 7 and 8 are label foregrounds. The Paint handler adds a
 * one-pixel border around the whole panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
    internal sealed partial class ColorsPreview : UserControl
    {
        public ColorsPreview()
        {
            InitializeComponent();
        }

        public Color TextColor
        {
            get => this.lblText.ForeColor;
            set => this.lblText.ForeColor = value;
        }

        public Color BackgroundControl
        {
            get => this.BackColor;
            set => this.BackColor = value;
        }

        public Color Accent1
        {
            get => this.lblAccent1.BackColor;
            set => this.lblAccent1.BackColor = value;
        }

        public Color Accent2
        {
            get => this.lblAccent2.BackColor;
            set => this.lblAccent2.BackColor = value;
        }

        public Color Accent3
        {
            get => this.lblAccent3.BackColor;
            set => this.lblAccent3.BackColor = value;
        }

        public Color Accent4
        {
            get => this.lblAccent4.BackColor;
            set => this.lblAccent4.BackColor = value;
        }

        public Color Accent5
        {
            get => this.lblAccent5.BackColor;
            set => this.lblAccent5.BackColor = value;
        }

        public Color Accent6
        {
            get => this.lblAccent6.BackColor;
            set => this.lblAccent6.BackColor = value;
        }

        /// <summary>
        /// Accents 7 and 8 use ForeColor because their labels have a transparent background and
        /// show the color as text.
        /// </summary>
        public Color Accent7
        {
            get => this.lblAccent7.ForeColor;
            set => this.lblAccent7.ForeColor = value;
        }

        public Color Accent8
        {
            get => this.lblAccent8.ForeColor;
            set => this.lblAccent8.ForeColor = value;
        }

        private void ColorsPreview_Paint(object? sender, PaintEventArgs e)
        {
            // Width - 1 and Height - 1 keep the right and bottom edges inside the control; at a
            // width of 100 the border spans x = 0 to 99.
            e.Graphics.DrawRectangle(new Pen(NativeMethods.ActiveBorderColor), 0, 0, this.Width - 1, this.Height - 1);
        }
    }
}
