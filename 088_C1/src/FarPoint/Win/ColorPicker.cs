using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
    /// <summary>
    /// A colour box with a drop-down list of the named colours (PaletteStore's, in its order; the focus editors open one under
    /// their colour grid). Picking a colour sets Color, raises ColorChanged and closes the list.
    /// </summary>
    internal class ColorPicker : Control
    {
        private Color color;
        private readonly bool showCaption;
        private ToolStripDropDown dropDown;
        private ListBox list;

        /// <param name="color">The colour shown first.</param>
        /// <param name="showCaption">True to write the colour's name beside its swatch.</param>
        public ColorPicker(Color color, bool showCaption)
        {
            this.color = color;
            this.showCaption = showCaption;
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            this.Height = 21;
        }

        public event EventHandler ColorChanged;

        public Color Color
        {
            get { return this.color; }
            set
            {
                if (this.color == value)
                    return;
                this.color = value;
                this.Invalidate();
                this.ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Opens the list under the box, on the current colour when it is in the list.</summary>
        public void ShowDropDown()
        {
            if (this.dropDown == null)
            {
                this.list = new ListBox();
                this.list.DrawMode = DrawMode.OwnerDrawFixed;
                this.list.BorderStyle = BorderStyle.None;
                this.list.IntegralHeight = false;
                foreach (Color c in PaletteStore.Instance.NamedColors)
                    this.list.Items.Add(c);
                this.list.DrawItem += this.OnListDrawItem;
                this.list.MouseClick += (s, e) => this.PickListItem();
                this.list.KeyDown += (s, e) =>
                {
                    if (e.KeyCode == Keys.Enter)
                        this.PickListItem();
                };
                this.dropDown = new ToolStripDropDown();
                this.dropDown.Padding = Padding.Empty;
                this.dropDown.Items.Add(new ToolStripControlHost(this.list) { Margin = Padding.Empty, AutoSize = false });
            }
            this.list.Size = new Size(Math.Max(this.Width, 100), this.list.ItemHeight * 12);
            ((ToolStripControlHost)this.dropDown.Items[0]).Size = this.list.Size;
            this.list.SelectedIndex = this.IndexOfColor(this.color);
            this.dropDown.Show(this, new Point(0, this.Height));
            this.list.Focus();
        }

        private int IndexOfColor(Color c)
        {
            for (int i = 0; i < this.list.Items.Count; i++)
            {
                if (((Color)this.list.Items[i]).ToArgb() == c.ToArgb())
                    return i;
            }
            return -1;
        }

        private void PickListItem()
        {
            if (this.list.SelectedIndex < 0)
                return;
            this.dropDown.Close();
            this.Color = (Color)this.list.SelectedItem;
        }

        private void OnListDrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
                this.DrawColor(e.Graphics, e.Bounds, (Color)this.list.Items[e.Index], e.ForeColor, true);
            e.DrawFocusRectangle();
        }

        private void DrawColor(Graphics g, Rectangle bounds, Color c, Color textColor, bool caption)
        {
            Rectangle swatch = new Rectangle(bounds.X + 2, bounds.Y + 2, caption ? 20 : bounds.Width - 5, bounds.Height - 5);
            using (SolidBrush brush = new SolidBrush(c))
                g.FillRectangle(brush, swatch);
            g.DrawRectangle(Pens.Black, swatch);
            if (caption)
                TextRenderer.DrawText(g, c.IsNamedColor ? c.Name : ColorTranslator.ToHtml(c), this.Font, new Rectangle(swatch.Right + 4, bounds.Y, bounds.Right - swatch.Right - 4, bounds.Height), textColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Sunken);
            this.DrawColor(e.Graphics, Rectangle.Inflate(this.ClientRectangle, -1, -1), this.color, this.ForeColor, this.showCaption);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                this.ShowDropDown();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.dropDown != null)
            {
                this.dropDown.Dispose();
                this.dropDown = null;
            }
            base.Dispose(disposing);
        }
    }
}
