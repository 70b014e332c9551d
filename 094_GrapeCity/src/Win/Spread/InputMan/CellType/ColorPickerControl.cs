using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.MultiTouch;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The colour palette of the rich text tool bar's colour drop-downs: a top item (TopText over TopColor, the
    /// "automatic" colour; index 0) above a grid of the palette colours (indexes 1 and up), 17 to a row as the
    /// spreadsheet's swatch panel lays PaletteStore's palette. A click or Enter picks the item under it and raises
    /// SelectedIndexChanged.
    /// </summary>
    internal class ColorPickerControl : PickerControl
    {
        /// <summary>The top item's colour when the caller names none: the window text colour.</summary>
        public static readonly Color DefaultTopColor = SystemColors.WindowText;

        private const int Columns = 17;
        private const int SwatchSize = 15;
        private const int TopItemHeight = 22;
        private const int Gap = 2;

        private readonly List<Color> _colors = global::PaletteStore.Instance.PaletteColors;
        private readonly string _topItemToolTip;
        private ToolTip _toolTip;
        private string _topText = string.Empty;
        private Color _topColor = DefaultTopColor;
        private float _touchScale = 2.5f;
        private float _scale = 1f;
        private int _hotIndex = -1;

        public ColorPickerControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            UpdateSize();
        }

        /// <summary>A picker whose top item shows <paramref name="topItemToolTip"/> as its tool tip.</summary>
        public ColorPickerControl(string topItemToolTip)
            : this()
        {
            _topItemToolTip = topItemToolTip;
        }

        public string TopText
        {
            get { return _topText; }
            set { _topText = value ?? string.Empty; Invalidate(); }
        }

        public Color TopColor
        {
            get { return _topColor; }
            set { _topColor = value; Invalidate(); }
        }

        /// <summary>The drop-down the picker is hosted in.</summary>
        public ToolStripDropDown DropDown { get; set; }

        /// <summary>How much larger the items are when the drop-down is opened by touch.</summary>
        public float TouchScale
        {
            get { return _touchScale; }
            set { _touchScale = value; }
        }

        /// <summary>The colour of the selected item; Color.Empty when none is selected. Setting a colour selects the
        /// top item when it is the top colour, else its palette item, else nothing (-1).</summary>
        public Color SelectedColor
        {
            get { return GetColor(SelectedIndex); }
            set
            {
                if (value.ToArgb() == _topColor.ToArgb() && value.IsEmpty == _topColor.IsEmpty)
                {
                    SelectedIndex = 0;
                    return;
                }
                int index = -1;
                if (!value.IsEmpty)
                {
                    for (int i = 0; i < _colors.Count; i++)
                    {
                        if (_colors[i].ToArgb() == value.ToArgb())
                        {
                            index = i + 1;
                            break;
                        }
                    }
                }
                SelectedIndex = index;
            }
        }

        private int ItemCount
        {
            get { return _colors.Count + 1; }
        }

        private Color GetColor(int index)
        {
            if (index == 0)
            {
                return _topColor;
            }
            if (index > 0 && index <= _colors.Count)
            {
                return _colors[index - 1];
            }
            return Color.Empty;
        }

        private Rectangle GetItemBounds(int index)
        {
            int swatch = (int)(SwatchSize * _scale);
            if (index == 0)
            {
                return new Rectangle(Gap, Gap, Columns * swatch - 1, (int)(TopItemHeight * _scale) - 1);
            }
            int top = Gap + (int)(TopItemHeight * _scale) + Gap;
            int row = (index - 1) / Columns;
            int column = (index - 1) % Columns;
            return new Rectangle(Gap + column * swatch, top + row * swatch, swatch - 1, swatch - 1);
        }

        private int HitTest(Point point)
        {
            for (int i = 0; i < ItemCount; i++)
            {
                if (GetItemBounds(i).Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        private void UpdateSize()
        {
            Rectangle last = GetItemBounds(ItemCount - 1);
            Size = new Size(Gap + Columns * (int)(SwatchSize * _scale) + Gap, last.Bottom + 1 + Gap);
            if (DropDown != null)
            {
                foreach (ToolStripItem item in DropDown.Items)
                {
                    ToolStripControlHost host = item as ToolStripControlHost;
                    if (host != null && host.Control == this)
                    {
                        host.Size = Size;
                    }
                }
            }
        }

        /// <summary>The drop-down has closed: the hot item is cleared.</summary>
        internal void OnClosed(EventArgs e)
        {
            _hotIndex = -1;
            Invalidate();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // The drop-down gives the picker focus when it opens: it is laid out for the device that opened it.
            float scale = User32.GetMessageDevice() == User32.MessageDeviceType.Touch ? _touchScale : 1f;
            if (scale != _scale)
            {
                _scale = scale;
                UpdateSize();
            }
            base.OnGotFocus(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = HitTest(e.Location);
            if (index != _hotIndex)
            {
                _hotIndex = index;
                if (_topItemToolTip != null)
                {
                    if (_toolTip == null)
                    {
                        _toolTip = new ToolTip();
                    }
                    _toolTip.SetToolTip(this, index == 0 ? _topItemToolTip : null);
                }
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hotIndex = -1;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            int index = HitTest(e.Location);
            if (e.Button == MouseButtons.Left && index >= 0)
            {
                SelectedIndex = index;
                OnSelectedIndexChanged(new ClickedEventArgs());
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int index = SelectedIndex;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    index = Math.Max(index - 1, 0);
                    break;
                case Keys.Right:
                    index = Math.Min(index + 1, ItemCount - 1);
                    break;
                case Keys.Up:
                    index = index <= Columns ? 0 : index - Columns;
                    break;
                case Keys.Down:
                    index = index <= 0 ? 1 : Math.Min(index + Columns, ItemCount - 1);
                    break;
                case Keys.Enter:
                    if (index >= 0)
                    {
                        OnSelectedIndexChanged(new ClickedEventArgs());
                    }
                    return;
                default:
                    return;
            }
            SelectedIndex = index;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            for (int i = 0; i < ItemCount; i++)
            {
                Rectangle bounds = GetItemBounds(i);
                Color color = GetColor(i);
                if (i == 0)
                {
                    if (!color.IsEmpty)
                    {
                        Rectangle swatch = new Rectangle(bounds.X + 3, bounds.Y + 3, bounds.Height - 6, bounds.Height - 6);
                        using (SolidBrush brush = new SolidBrush(color))
                        {
                            g.FillRectangle(brush, swatch);
                        }
                        g.DrawRectangle(SystemPens.ControlDark, swatch);
                    }
                    TextRenderer.DrawText(g, _topText, Font, bounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(color))
                    {
                        g.FillRectangle(brush, bounds);
                    }
                }
                if (i == SelectedIndex || i == _hotIndex)
                {
                    g.DrawRectangle(i == SelectedIndex ? SystemPens.Highlight : SystemPens.HotTrack, bounds);
                }
                else if (i == 0)
                {
                    g.DrawRectangle(SystemPens.ControlDark, bounds);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _toolTip != null)
            {
                _toolTip.Dispose();
                _toolTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
