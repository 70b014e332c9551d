using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using Color = GrapeCity.Spreadsheet.Color;
using Font = System.Drawing.Font;

namespace FarPoint.Win.Spread.Controls
{
    /// <summary>
    /// A colour box with a drop-down button: it shows its colour, and its drop-down is a <see cref="ColorSetSelector"/> with the
    /// recently picked colours and the standard items. Picking a colour there sets <see cref="Color"/>, closes the drop-down
    /// and raises <see cref="ColorSelected"/>. Theme colours are drawn through the attached workbook's theme. The titles of
    /// the colour sets are resource names (the strings are not in the sources).
    /// </summary>
    public partial class ColorPicker : Control
    {
        /// <summary>The standard items the drop-down offers.</summary>
        public enum StandardColorSet
        {
            StandardColors1,
            ColorPal311,
        }

        private const int RecentColorCount = 10;
        private Color color = Color.Empty;
        private IWorkbook workbook;
        private StandardColorSet? standardItems;
        private readonly List<Color> recentColors = new List<Color>();
        private ToolStripDropDown dropDown;

        public ColorPicker()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
        }

        /// <summary>Occurs when a colour is picked in the drop-down; the event's Result is the colour.</summary>
        public event QueryValueHandler ColorSelected;

        /// <summary>Gets or sets the colour shown (Color.Empty: none).</summary>
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                Invalidate();
            }
        }

        /// <summary>Gets or sets the colour as an object: null when there is none.</summary>
        public object Value
        {
            get { return color.IsEmpty() ? null : (object)color; }
            set { Color = value is Color c ? c : Color.Empty; }
        }

        /// <summary>Gets or sets the recently picked colours the drop-down shows first, newest first.</summary>
        public Color[] RecentColors
        {
            get { return recentColors.ToArray(); }
            set
            {
                recentColors.Clear();
                if (value != null)
                    recentColors.AddRange(value);
            }
        }

        /// <summary>Gets or sets the font of the drop-down's set titles (null: the control's font).</summary>
        public Font CaptionFont { get; set; }

        /// <summary>Gets or sets whether only a click on the button part opens the drop-down (false: a click anywhere).</summary>
        public bool DropDownOnButton { get; set; }

        /// <summary>Gets or sets whether the focus rectangle is drawn while the drop-down is open.</summary>
        public bool ShowFocusCuesOnDropDown { get; set; }

        private bool IsDroppedDown
        {
            get { return dropDown != null && dropDown.Visible; }
        }

        /// <summary>Takes the workbook whose theme resolves the theme colours, and redraws.</summary>
        public void Attach(IWorkbook workbook)
        {
            this.workbook = workbook;
            Invalidate();
        }

        /// <summary>Sets the standard items of the drop-down: both sets are the cell colour sets (theme colours with tints, standard colours).</summary>
        public void GenerateStandardItems(StandardColorSet set)
        {
            standardItems = set;
        }

        /// <summary>Puts the colour first among the recent colours (once), keeping the last ten.</summary>
        public void AddRecentSelectedColor(Color color)
        {
            recentColors.Remove(color);
            recentColors.Insert(0, color);
            if (recentColors.Count > RecentColorCount)
                recentColors.RemoveRange(RecentColorCount, recentColors.Count - RecentColorCount);
        }

        /// <summary>Opens the drop-down below the control.</summary>
        public void ShowDropDown()
        {
            DisposeDropDown();
            var selector = new ColorSetSelector { Font = CaptionFont ?? Font };
            if (recentColors.Count > 0)
                selector.AddColorSet("ColorPicker.RecentColors", RecentColorCount, recentColors);
            if (standardItems.HasValue)
                CreateCellColorSetSelector(selector, "ColorPicker.ThemeColors", "ColorPicker.StandardColors");
            selector.Attach(workbook);
            selector.SelectedColor = color;
            selector.Size = selector.GetPreferredSize(Size.Empty);
            selector.ColorSelected += OnSelectorColorSelected;
            var host = new ToolStripControlHost(selector) { AutoSize = false, Size = selector.Size, Margin = Padding.Empty, Padding = Padding.Empty };
            dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            dropDown.Items.Add(host);
            dropDown.Closed += (s, e) => Invalidate();
            dropDown.Show(this, new Point(0, Height));
            Invalidate();
        }

        private void OnSelectorColorSelected(object sender, QueryValueEventArgs e)
        {
            // closed only: the selector raising this is inside the drop-down (disposed on the next opening)
            dropDown.Close();
            Color = (Color)e.Result;
            ColorSelected?.Invoke(this, e);
        }

        private void DisposeDropDown()
        {
            if (dropDown == null)
                return;
            dropDown.Close();
            dropDown.Dispose();
            dropDown = null;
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
            if (Focused && (IsDroppedDown ? ShowFocusCuesOnDropDown : ShowFocusCues))
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(swatch, 1, 1));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Focus();
            if (!DropDownOnButton || ButtonBounds.Contains(e.Location))
                ShowDropDown();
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeDropDown();
            base.Dispose(disposing);
        }
    }
}
