/*
 * A borderless, single-select, owner-drawn list view in details mode that paints every row itself.
 * Mouse moves record the row under the pointer in _lastHoverItemIndex and invalidate only the rows
 * whose hover state changed, and row painting reads that field to draw the hover highlight.
 * Height, font and colors come from a ControlRendering built from the service provider. Toggling
 * Enabled grays the rows at draw time and also enables or disables the scroll bars through user32.
 */
using System;
using System.ComponentModel;
using System.Drawing;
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
        /// Index of the row painted as hovered, or -1 when the pointer is over no row; the mouse
        /// handlers keep it current and DrawItemRectangle reads it.
        /// </summary>
        private int _lastHoverItemIndex = -1;

        [System.Runtime.InteropServices.DllImport("user32.dll",
            CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern bool EnableScrollBar(
            System.Runtime.InteropServices.HandleRef hWnd, int nBar, int value);

        public ListViewEx(IServiceProvider serviceProvider) : base()
        {
            View = View.Details;
            HeaderStyle = ColumnHeaderStyle.None;

            _controlRendering = new ControlRendering(serviceProvider, null);
            _controlInfo = _controlRendering.ControlInfo(typeof(ListViewEx));
            Height = _controlInfo.Height;
            Font = _controlInfo.Font;
            ForeColor = _controlRendering.Colors.WindowText;
            OwnerDraw = true;
            MultiSelect = false;
            BorderStyle = BorderStyle.None;
            FullRowSelect = true;
            HideSelection = false;

            // Each change of Enabled enables or disables both scroll bars to match.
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
            if (_lastHoverItemIndex >= 0)
            {
                Rectangle rectangle = GetItemRectangle(_lastHoverItemIndex);
                _lastHoverItemIndex = -1;
                Invalidate(rectangle);
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                base.Dispose(disposing);
            }
            catch { }
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            var _bounds_X = e.Bounds.X;
            var _bounds_Y = e.Bounds.Y;
            // One pixel narrower because DrawRectangle spans width plus one pixel, so the
            // outline's right edge stays inside the row.
            var _bounds_Width = e.Bounds.Width - 1;
            var _bounds_Height = e.Bounds.Height;
            var bounds = new Rectangle(_bounds_X, _bounds_Y, _bounds_Width, _bounds_Height);

            // Selected is kept only when the item itself is selected, so the highlight follows
            // e.Item.Selected rather than the flag in e.State.
            int listViewItemStates = (int) e.State & (int) ListViewItemStates.Selected;
            ListViewItemStates state = e.State;
            if (listViewItemStates != 0 && !e.Item.Selected)
                state &= ~ListViewItemStates.Selected;
            // Grayed is checked before Selected in DrawItemRectangle, so a disabled selected row
            // gets the background fill, though Hot still wins.
            if (!Enabled)
                state |= ListViewItemStates.Grayed;
            DrawItemRectangle(state, e.ItemIndex, e.Graphics, bounds);
            // The image is drawn only for an index inside the image count, at the row's top-left
            // corner; OnDrawSubItem shifts column 0 text right by the image width to clear it.
            if (e.Item.ImageList == null || e.Item.ImageIndex < 0 || e.Item.ImageList.Images == null || e.Item.ImageIndex >= e.Item.ImageList.Images.Count)
                return;
            e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex], e.Bounds.X, e.Bounds.Y);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            if (e.Item.ImageList != null && e.Item.ImageIndex >= 0 && e.Item.ImageList.Images != null && e.Item.ImageIndex < e.Item.ImageList.Images.Count && e.ColumnIndex == 0)
            {
                var imageWidth = e.Item.ImageList.Images[e.Item.ImageIndex].Size.Width;
                Rectangle rectangle = new Rectangle(e.Bounds.X + imageWidth, e.Bounds.Y, e.Bounds.Width - imageWidth, e.Bounds.Height);
                e.Graphics.DrawString(e.SubItem.Text, Font, _controlRendering.Brushes.WindowText, rectangle);
            }
            else if (Enabled)
            {
                e.Graphics.DrawString(e.SubItem.Text, Font, _controlRendering.Brushes.WindowText, e.Bounds);
            }
            else
            {
                ControlPaint.DrawStringDisabled(e.Graphics, e.SubItem.Text, Font, _controlRendering.Colors.ControlBackground, e.Bounds, TextFormatFlags.Default);
            }
        }

        /// <summary>
        /// Fill priority is Hot, then Grayed, then Selected or hovered (same brush), then plain
        /// BackColor; the first three also get an outline, while the plain fill returns before it.
        /// </summary>
        private void DrawItemRectangle(ListViewItemStates state, int itemIndex, Graphics graphics, Rectangle bounds)
        {
            if ((state & ListViewItemStates.Hot) != 0)
                graphics.FillRectangle(_controlRendering.Brushes.Focused, bounds);
            else if ((state & ListViewItemStates.Grayed) != 0)
                graphics.FillRectangle(_controlRendering.Brushes.ControlBackground, bounds);
            else if ((state & ListViewItemStates.Selected) != 0 || itemIndex == _lastHoverItemIndex)
                graphics.FillRectangle(_controlRendering.Brushes.Selected, bounds);
            else
            {
                using (var backgroundBrush = new SolidBrush(BackColor))
                    graphics.FillRectangle(backgroundBrush, bounds);
                return;
            }

            graphics.DrawRectangle(_controlRendering.Pens.SelectedText, bounds.X, bounds.Y, bounds.Width, bounds.Height - 1);
        }

        private Rectangle GetItemRectangle(int index)
        {
            return Items[index].Bounds;
        }
        /// <summary>
        /// Scans every item for the one containing the pointer, and a move within one row repaints
        /// nothing. Example: moving from row 2 to row 3 invalidates rows 2 and 3; moving off all
        /// rows invalidates only the last hovered row.
        /// </summary>
        private void PerformOptimalInvalidation(Point mouseLocation)
        {
            for (int index = 0; index < Items.Count; ++index)
            {
                Rectangle rect = GetItemRectangle(index);
                if (rect.Contains(mouseLocation))
                {
                    if (index == _lastHoverItemIndex)
                        return;
                    if (_lastHoverItemIndex >= 0)
                    {
                        Rectangle rectangle = GetItemRectangle(_lastHoverItemIndex);
                        _lastHoverItemIndex = -1;
                        Invalidate(rectangle);
                    }
                    _lastHoverItemIndex = index;
                    Invalidate(rect);
                    return;
                }
            }
            if (_lastHoverItemIndex < 0)
                return;
            Rectangle rectangle1 = GetItemRectangle(_lastHoverItemIndex);
            _lastHoverItemIndex = -1;
            Invalidate(rectangle1);
        }
        private void EnableScrollBars(bool enable)
        {
            // In the Win32 EnableScrollBar call, 3 as the bar selects both scroll bars, and the
            // value 0 enables both arrows while 3 disables them.
            EnableScrollBar(new System.Runtime.InteropServices.HandleRef(this, Handle), 3, enable ? 0 : 3);
        }

        public int Indentions
        {
            get { return _indentions; }
            set { _indentions = value; }
        }

        public ControlInfo ControlInfo {
            get { return _controlInfo; }
        }
    }
}
