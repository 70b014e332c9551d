using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Spreadsheet;
using Color = GrapeCity.Spreadsheet.Color;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A box (the anchor) that opens a drop-down window docked at one of its sides: at its left, at its right, or below it.
    /// </summary>
    public class DropDownControl : Control
    {
        /// <summary>The side of the anchor the drop-down opens at.</summary>
        public enum eDockSide
        {
            Left,
            Right,
            Bottom,
        }

        private ToolStripDropDown dropDown;

        public DropDownControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        /// <summary>Gets or sets the size of the anchor, the box the control shows while closed (its own size).</summary>
        public Size AnchorSize
        {
            get { return Size; }
            set { Size = value; }
        }

        /// <summary>Gets or sets the side of the anchor the drop-down opens at (Left: its right edge at the anchor's left).</summary>
        public eDockSide DockSide { get; set; }

        /// <summary>Gets whether the drop-down is open.</summary>
        protected bool IsDroppedDown
        {
            get { return dropDown != null && dropDown.Visible; }
        }

        /// <summary>Opens the control in a drop-down at the anchor's <see cref="DockSide"/>, tops aligned beside it.</summary>
        protected void ShowDropDown(Control content)
        {
            DisposeDropDown();
            var host = new ToolStripControlHost(content) { AutoSize = false, Size = content.Size, Margin = Padding.Empty, Padding = Padding.Empty };
            dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(host);
            dropDown.Closed += (s, e) => Invalidate();
            switch (DockSide)
            {
                case eDockSide.Left:
                    dropDown.Show(this, Point.Empty, ToolStripDropDownDirection.Left);
                    break;
                case eDockSide.Right:
                    dropDown.Show(this, new Point(Width, 0), ToolStripDropDownDirection.Right);
                    break;
                default:
                    dropDown.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
                    break;
            }
            Invalidate();
        }

        /// <summary>Closes the drop-down (it is disposed on the next opening).</summary>
        protected void CloseDropDown()
        {
            dropDown?.Close();
        }

        private void DisposeDropDown()
        {
            if (dropDown == null)
                return;
            dropDown.Close();
            dropDown.Dispose();
            dropDown = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeDropDown();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A colour box whose drop-down offers the cell colours (<see cref="FarPoint.Win.Spread.Controls.ColorPicker.CreateCellColorSetSelector"/>: the theme
    /// colours with their tints, shown only with an attached workbook whose theme gives them, and the standard colours).
    /// Picking one sets <see cref="Color"/>, which raises <see cref="ColorChanged"/>.
    /// </summary>
    public class QuickColor : DropDownControl
    {
        private Color color = Color.Empty;
        private IWorkbook workbook;

        /// <summary>
        /// Makes the box. Every caller passes false for both flags and no file shows what they turn on: the box offers the
        /// same colours either way.
        /// </summary>
        public QuickColor(bool flag1, bool flag2)
        {
            BackColor = SystemColors.Window;
        }

        /// <summary>Occurs when <see cref="Color"/> changes (set or picked).</summary>
        public event EventHandler ColorChanged;

        /// <summary>Gets or sets the colour shown (Color.Empty: none).</summary>
        public Color Color
        {
            get { return color; }
            set
            {
                if (color.Equals(value))
                    return;
                color = value;
                Invalidate();
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Takes the workbook whose theme resolves the theme colours, and redraws.</summary>
        public void AttachWorkbook(IWorkbook workbook)
        {
            this.workbook = workbook;
            Invalidate();
        }

        private void OpenColors()
        {
            var selector = new ColorSetSelector { Font = Font };
            if (workbook != null)
            {
                FarPoint.Win.Spread.Controls.ColorPicker.CreateCellColorSetSelector(selector, "ColorPicker.ThemeColors", "ColorPicker.StandardColors");
            }
            else
            {
                var standard = new List<Color>();
                foreach (RibbonColorPaletteEntry entry in RibbonColorPalette.GetColorPalette(OfficeColorPalette.Standard))
                    standard.Add(Color.FromArgb(entry.Color.ToArgb()));
                selector.AddColorSet("ColorPicker.StandardColors", standard.Count, standard);
            }
            selector.Attach(workbook);
            selector.SelectedColor = color;
            selector.Size = selector.GetPreferredSize(Size.Empty);
            selector.ColorSelected += (s, e) =>
            {
                CloseDropDown();
                Color = (Color)e.Result;
            };
            ShowDropDown(selector);
        }

        private Rectangle ButtonBounds
        {
            get
            {
                int width = SystemInformation.VerticalScrollBarWidth;
                return new Rectangle(ClientSize.Width - width, 0, width, ClientSize.Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle button = ButtonBounds;
            var swatch = new Rectangle(3, 3, button.Left - 6, ClientSize.Height - 6);
            if (swatch.Width > 0 && swatch.Height > 0 && !color.IsEmpty() && (workbook != null || color.Type == ColorType.ARGB))
            {
                Color argb = workbook != null ? workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, color) : color;
                using (var brush = new SolidBrush(System.Drawing.Color.FromArgb(argb.ToArgb())))
                    g.FillRectangle(brush, swatch);
                g.DrawRectangle(SystemPens.ControlDark, swatch);
            }
            ControlPaint.DrawComboButton(g, button, Enabled ? ButtonState.Normal : ButtonState.Inactive);
            ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (Focused && ShowFocusCues && !IsDroppedDown)
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(swatch, 1, 1));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Focus();
            OpenColors();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
