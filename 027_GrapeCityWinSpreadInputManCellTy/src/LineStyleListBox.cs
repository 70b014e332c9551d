/*
 * An owner-drawn list box of every LineStyle value, shown by LineStyleEditor as its drop-down. The
 * constructor fills the items once. OnDrawItem paints each row as a background, an optional
 * translucent selection tint, then either a centred localized "none" label or a sample line with
 * the style name in a fixed-width column on the right, and finally a border around the selected
 * row. LineColor colours both the text and the lines, and setting it repaints the list.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Framework = GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 線のスタイルリストボックス
    /// LineStyleEditorのドロップダウンに使用される
    /// </summary>
    [ToolboxItem(false)]
    internal class LineStyleListBox : ListBox
    {
        /// <summary>
        /// Used for both line and text drawing in OnDrawItem.
        /// </summary>
        private Color _lineColor = SystemColors.ControlText;

        /// <summary>
        /// LineStyleListBoxクラスの新しいインスタンスを初期化する
        /// </summary>
        public LineStyleListBox()
            : base()
        {
            // With OwnerDrawFixed every row has the same ItemHeight and is painted through
            // OnDrawItem. The editor relies on that to size the drop-down as ItemHeight times
            // Count.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);


            Items.Clear();
            // Enum.GetValues returns the members in order of their underlying values, so the rows
            // follow that order.
            LineStyle[] values = (LineStyle[])Enum.GetValues(typeof(LineStyle));
            for (int i = 0; i < values.Length; i++)
            {
                Items.Add(values[i]);
            }
        }

        /// <summary>
        /// アイテムコレクション
        /// </summary>
        public new ObjectCollection Items
        {
            // Items is redeclared only to pair with ShouldSerializeItems, which keeps the designer
            // from writing out the fixed list.
            get { return base.Items; }
        }
        /// <summary>
        /// 罫線の色
        /// </summary>
        public Color LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                _lineColor = value;
                // Refresh repaints right away so that existing rows pick up the new colour.
                this.Refresh();
            }
        }
        
        /// <summary>
        /// 描画処理。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, for example when the list is empty, and
            // then the base drawing is used.
            if (e.Index < 0 || Items.Count <= 0)
            {
                base.OnDrawItem(e);
                return;
            }
            // Uses the same LineStyle-to-renderer mapping as LineStyleEditor.PaintValue, with
            // Single and Custom as defaults.
            Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Single;
            LineDash dash = LineDash.Custom;
            LineStyle src = (LineStyle)this.Items[e.Index];
            switch (src)
            {
                case LineStyle.None:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None;
                    break;
                case LineStyle.Solid:
                    dash = LineDash.Solid;
                    break;
                case LineStyle.Dot:
                    dash = LineDash.Dotted;
                    break;
                case LineStyle.Dash:
                    dash = LineDash.Dashed;
                    break;
                case LineStyle.DashDot:
                    dash = LineDash.DashDot;
                    break;
                case LineStyle.DashDotDot:
                    dash = LineDash.DashDotDot;
                    break;
                case LineStyle.Double:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Double;
                    break;
                case LineStyle.Hatch:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Hatch;
                    break;
                case LineStyle.Wave:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.Wave;
                    break;
                case LineStyle.ZigZag:
                    ls = Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.ZigZag;
                    break;
            }
            GridRender render = new GridRender();
            // The row is cleared with the list's own BackColor, not e.BackColor, so an unselected
            // row never shows the system highlight colour.
            using (Brush b = new SolidBrush(this.BackColor))
            {
                e.Graphics.FillRectangle(b, e.Bounds);
            }

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                // The selection colour at alpha 50 blends over the cleared background as a light
                // tint rather than a solid highlight.
                Color sel = Color.FromArgb(50, e.BackColor);
                using (Brush selb = new SolidBrush(sel))
                {
                    e.Graphics.FillRectangle(selb, e.Bounds);
                }
            }

            TextFormat format = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat.Default;
            if (ls == GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.LineStyle.None)
            {
                // None has no line to show, so it gets a localized caption centred across the row
                // instead.
                string noneString = SR.GetString("LineStyleListBox.None");
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender.Draw(e.Graphics, noneString, this.Font, e.Bounds, ContentAlignment.MiddleCenter, format, this.LineColor);
            }
            else
            {
                // The label column always has the measured width of the string "DashDotDot", so
                // every row's label starts at the same x and all sample lines share one length.
                Size sampleSize = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender.Measure("DashDotDot", this.Font, format);
                // With bounds from 0 to 200 and a sample width of 70, the label column starts at
                // 129 and the line runs from 4 to 124, leaving a 5-pixel gap before the text.
                int left = e.Bounds.Right - 1 - sampleSize.Width;
                int top = e.Bounds.Y;
                int width = sampleSize.Width;
                int height = e.Bounds.Height;

                Rectangle bounds = new Rectangle(left, top, width, height);
                // 文字列描画エリアを指定します。
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender.Draw(e.Graphics, this.Items[e.Index].ToString(), this.Font, bounds, ContentAlignment.MiddleLeft, format, this.LineColor);
                render.BeginDraw(e.Graphics);
                {
                    int x1 = e.Bounds.Left + 4;
                    int x2 = bounds.Left - 5;
                    int y = e.Bounds.Top + e.Bounds.Height / 2;
                    render.DrawHorizontalLine(new Point(x1, y), new Point(x2, y), ls, dash, this.LineColor);
                }
                render.EndDraw();
            }

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                using (Pen p = new Pen(e.BackColor))
                {
                    // Width and Height minus 1 keep the outline inside the row, because
                    // DrawRectangle covers one pixel beyond the given size.
                    e.Graphics.DrawRectangle(p, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                }
            }
        }

        /// <summary>
        /// Items プロパティをシリアル化するかどうかを判別する
        /// </summary>
        /// <returns>常に false</returns>
        protected bool ShouldSerializeItems()
        {
            // Because the items are rebuilt in the constructor, storing them in designer code
            // would only duplicate them.
            return false;
        }
    }
}
