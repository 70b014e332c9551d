/*
 * Provides an owner-drawn details-view list with no header, single selection and full-row select,
 * styled from a ControlRendering built for its own type. It records the row under the mouse in
 * _lastHoverItemIndex and invalidates only the rows whose hover state changes. OnDrawItem then
 * paints the hovered row with the selected look. Disabling the control grays the rows, draws plain
 * subitem text as disabled, and turns off both scroll bars through the Win32 EnableScrollBar call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    [ToolboxItem(false)]
    public sealed class ListViewEx : ListView, ILayoutControl, ILayoutIndentable
    {
        private readonly ControlInfo _controlInfo;
        private int _indentions;
        private readonly ControlRendering _controlRendering;
        /// <summary>
        /// -1 means no row is hovered; any other value is an index into Items.
        /// PerformOptimalInvalidation sets it, and OnMouseLeave and moving off every row reset it.
        /// </summary>
        private int _lastHoverItemIndex = -1;
        /// <summary>
        /// Per Win32, bar 3 addresses both scroll bars; flag 0 enables them and flag 3 disables
        /// them.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnableScrollBar", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool EnableScrollBar(HandleRef hWnd, int nBar, int value);

        public ListViewEx(IServiceProvider serviceProvider)
        {
            View = View.Details;
            HeaderStyle = ColumnHeaderStyle.None;

            _controlRendering = new ControlRendering(serviceProvider, null);
            _controlInfo = _controlRendering.ControlInfo(typeof(ListViewEx));

            Height = _controlInfo.Height;
            Font = _controlInfo.Font;
            ForeColor = _controlRendering.Colors.WindowText;
            // Owner drawing in Details view routes each row through OnDrawItem and each cell
            // through OnDrawSubItem.
            OwnerDraw = true;
            MultiSelect = false;
            BorderStyle = BorderStyle.None;
            FullRowSelect = true;
            HideSelection = false;
            // The scroll bar state follows every change of Enabled. Reading Handle creates the
            // window handle if it does not exist yet.
            EnabledChanged += (sender, args) => EnableScrollBars(Enabled);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            PerformOptimalInvalidation(new Point(e.X, e.Y));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // The index is cleared before the repaint runs, so DrawItemRectangle no longer treats
            // that row as hovered.
            if (_lastHoverItemIndex >= 0)
            {
                var bounds = GetItemRectangle(_lastHoverItemIndex);
                _lastHoverItemIndex = -1;
                Invalidate(bounds);
            }
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            // One pixel narrower so the outline's right edge stays inside the row.
            var bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height);
            var state = e.State;
            // When e.State reports Selected for an item whose Selected property is false, the flag
            // is dropped, so only the truly selected item is drawn as selected.
            if ((e.State & ListViewItemStates.Selected) == ListViewItemStates.Selected && !e.Item.Selected)
            {
                state = state & ~ListViewItemStates.Selected;
            }

            // Grayed is checked after Hot but before Selected and hover in DrawItemRectangle, so a
            // disabled list shows no selection or hover unless the row is hot.
            if (!Enabled)
            {
                state |= ListViewItemStates.Grayed;
            }

            DrawItemRectangle(state, e.ItemIndex, e.Graphics, bounds);

            if (e.Item.ImageList != null && e.Item.ImageIndex >= 0 && e.Item.ImageList.Images != null && e.Item.ImageIndex < e.Item.ImageList.Images.Count)
            {
                // The image is drawn unscaled at the row's top-left corner; OnDrawSubItem moves
                // the first column's text right by the image width.
                e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex], e.Bounds.X, e.Bounds.Y);
            }
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            // These are the same image checks as in OnDrawItem, applied only to the first column.
            if (e.Item.ImageList != null && e.Item.ImageIndex >= 0 && e.Item.ImageList.Images != null && e.Item.ImageIndex < e.Item.ImageList.Images.Count && e.ColumnIndex == 0)
            {
                int imageSize = e.Item.ImageList.Images[e.Item.ImageIndex].Size.Width;
                // Example: a 16-pixel image in a 200-pixel cell puts the text at X + 16 with width
                // 184.
                var imageRect = new Rectangle(e.Bounds.X + imageSize, e.Bounds.Y, e.Bounds.Width - imageSize, e.Bounds.Height);
                e.Graphics.DrawString(e.SubItem.Text, Font, _controlRendering.Brushes.WindowText, imageRect);
            }
            else
            {
                if (Enabled)
                {
                    e.Graphics.DrawString(e.SubItem.Text, Font, _controlRendering.Brushes.WindowText, e.Bounds);
                }
                else
                {
                    // Plain cells in a disabled list are drawn with the disabled text style
                    // against the control background color.
                    ControlPaint.DrawStringDisabled(e.Graphics, e.SubItem.Text, Font, _controlRendering.Colors.ControlBackground, e.Bounds, TextFormatFlags.Default);
                }
            }
        }

        /// <summary>
        /// Precedence is Hot, then Grayed, then Selected or hovered, then the plain background.
        /// Outlines are one pixel shorter so the bottom line stays inside the bounds.
        /// </summary>
        private void DrawItemRectangle(ListViewItemStates state, int itemIndex, Graphics graphics, Rectangle bounds)
        {
            if ((state & ListViewItemStates.Hot) == ListViewItemStates.Hot)
            {
                graphics.FillRectangle(_controlRendering.Brushes.Focused, bounds);
                graphics.DrawRectangle(_controlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else if ((state & ListViewItemStates.Grayed) == ListViewItemStates.Grayed)
            {
                graphics.FillRectangle(_controlRendering.Brushes.ControlBackground, bounds);
            }
            else if ((state & ListViewItemStates.Selected) == ListViewItemStates.Selected
                || itemIndex == _lastHoverItemIndex)
            {
                graphics.FillRectangle(_controlRendering.Brushes.Selected, bounds);
                graphics.DrawRectangle(_controlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
            }
            else
            {
                using (var brush = new SolidBrush(BackColor))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }
        }

        private Rectangle GetItemRectangle(int index)
        {
            // An index past the end returns an empty rectangle instead of throwing, for example a
            // stale hover index after items are removed.
            return index < Items.Count ? Items[index].Bounds : Rectangle.Empty;
        }

        /// <summary>
        /// Scans the rows in order, and the first row containing the point counts. Moving within
        /// the same row returns at once with no repaint. Entering a new row invalidates the old and
        /// new rows, and leaving every row clears the hover.
        /// </summary>
        private void PerformOptimalInvalidation(Point mouseLocation)
        {
            for (var i = 0; i < Items.Count; i++)
            {
                var itemRect = GetItemRectangle(i);
                if (itemRect.Contains(mouseLocation))
                {
                    if (i == _lastHoverItemIndex)
                        return;
                    if (_lastHoverItemIndex >= 0)
                    {
                        var lastHoverItemRect = GetItemRectangle(_lastHoverItemIndex);
                        _lastHoverItemIndex = -1;
                        Invalidate(lastHoverItemRect);
                    }
                    _lastHoverItemIndex = i;
                    Invalidate(itemRect);
                    return;
                }
            }
            if (_lastHoverItemIndex >= 0)
            {
                var lastHoverItemRect = GetItemRectangle(_lastHoverItemIndex);
                _lastHoverItemIndex = -1;
                Invalidate(lastHoverItemRect);
            }
        }

        private void EnableScrollBars(bool enable)
        {
            EnableScrollBar(new HandleRef(this, Handle), 3, enable ? 0 : 3);
        }

        // indention: 0 1 2...
        public int Indentions
        {
            get => _indentions;
            set => _indentions = value;
        }

        public ControlInfo ControlInfo => _controlInfo;
    }
}
