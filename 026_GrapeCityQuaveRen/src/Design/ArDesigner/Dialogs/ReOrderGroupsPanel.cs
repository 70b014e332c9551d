/*
 * Scrollable panel that lays the group names out as a staircase of boxes, each one indent further
 * right and one row lower than the last, joined by connector lines, and lets the user drag a box
 * to a new position. Mouse-down hit-tests a box, floats a MoveWin copy of it in screen coordinates
 * and captures the mouse. Mouse-move moves that copy, auto-scrolls near the edges and computes the
 * row under the dragged box as the drop index, which is marked with red arrows. Mouse-up moves the
 * item within the list and lays everything out again. Item rectangles are stored in unscrolled
 * content coordinates and are shifted by AutoScrollPosition for hit-testing and painting.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
    /// <summary>
    /// Summary description for ReOrderGroupsPanel.
    /// </summary>
    internal class ReOrderGroupsPanel : System.Windows.Forms.ScrollableControl
    {
        private System.ComponentModel.Container _components = null;

        /// <summary>
        /// List order is display order; HitTest results, _hit and _dropIndex are all positions in
        /// this list.
        /// </summary>
        private List<GroupItem> _groupItems = new List<GroupItem>();
        /// <summary>
        /// Row where the dragged item would land and where the red arrows are drawn; -1 when no
        /// drag is in progress.
        /// </summary>
        private int _dropIndex = -1;
        private int _maxHorizontalExtent = 0;
        private const int ItemsIndent = 12;
        private const int ItemsVerticalSpacing = 8;
        private const int ItemsHorizontalSpacing = 8;
        /// <summary>
        /// Names in the order passed to ReorderGroups, kept unchanged so GetGroupMapping can
        /// compare against them; null until ReorderGroups runs.
        /// </summary>
        private string[] _groupNames;

        public ReOrderGroupsPanel()
        {
            // Painting is done entirely in OnPaint into a double buffer, so the frequent
            // Invalidate calls during a drag redraw without flicker.
            this.SetStyle(System.Windows.Forms.ControlStyles.UserPaint |
                System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                System.Windows.Forms.ControlStyles.DoubleBuffer, true);

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Recomputes item rectangles whenever WinForms raises Layout, for example after a
            // resize.
            this.Layout += (_, __) => { RecalcLayout(); };
        }

        public void ReorderGroups(string[] groupNames)
        {
            // Each AddGroup call reruns RecalcLayout, so layout is computed once per name; an
            // empty array leaves the panel empty.
            _groupItems.Clear();
            _groupNames = groupNames;
            foreach (string s in groupNames)
                AddGroup(s);
        }

        public int[] GetGroupMapping()
        {
            // For each shown position i, finds the original index j whose name matches. Example:
            // with names A, B, C and C dragged to the top, the panel shows C, A, B and the result
            // is {2, 0, 1}. If names repeat, the inner loop keeps the last match, so equal names
            // map to the same index. ReorderGroups must have run first, because _groupNames is
            // null before it does.
            int[] res = new int[_groupNames.Length];
            for (int i = 0; i < _groupNames.Length; i++)
                for (int j = 0; j < _groupNames.Length; j++)
                    if (_groupItems[i].Name == _groupNames[j])
                        res[i] = j;
            return res;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(_components != null)
                    _components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Name = "ReOrderGroupsPanel2";
            this.Size = new System.Drawing.Size(400, 264);
            this.PerformLayout();
            this.PerformLayout();

        }
        #endregion
        #region Mouse events
        // Mouse event management
        private bool _isDragging = false;
        /// <summary>
        /// Index drawn with the lighter background during a drag; -1 otherwise.
        /// </summary>
        private int _moveItemIndex = -1;

        private MoveWin _ptrMoveWin = null;
        private GroupItem _ptr = null;
        /// <summary>
        /// Position of the pressed item at mouse-down; on release the item is removed from this
        /// position.
        /// </summary>
        private int _hit = 0;
        private Point _scrollOffset = Point.Empty;
        /// <summary>
        /// Height of the last item laid out, used as the row height for every item by HoverTest and
        /// the drop calculation; int.MinValue until RecalcLayout has handled at least one item.
        /// </summary>
        private int _itemHeight = int.MinValue;
        /// <summary>
        /// Screen coordinates of the press; compared with _curPoint, the last handled move, to get
        /// the drag distance.
        /// </summary>
        private Point _initPoint = Point.Empty;
        private Point _curPoint = Point.Empty;
        private Point _offsetPoint = Point.Empty;
        private Rectangle _dataRect = Rectangle.Empty;
        /// <summary>
        /// AutoScrollPosition at the press, which is zero or negative; used to turn the item's
        /// unscrolled rectangle into the place it appeared on screen.
        /// </summary>
        private Point _initScrollPosition = Point.Empty;

        protected override void OnMouseDown(MouseEventArgs args)
        {
            if (args.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            // locate mouse hit item
            _hit = HitTest(new Point(args.X, args.Y));

            // test for no hit and then exit
            if (-1 == _hit)
                return;

            // Starting the drop index at the item's own row means a release without movement
            // leaves the order unchanged.
            _dropIndex = _hit;

            this._isDragging = true;

            // Kept in screen coordinates because the popup is positioned on screen and the panel
            // may scroll during the drag.
            _initPoint = PointToScreen(new Point(args.X, args.Y));
            _curPoint = _initPoint;

            _ptr = _groupItems[_hit];
            _moveItemIndex = _hit;

            // The popup draws the same item over the box, while the original row stays painted
            // with the highlight colour.
            _ptrMoveWin = new MoveWin(_ptr);
            Rectangle rc = _ptr.Rect;
            rc = RectangleToScreen(rc);

            Rectangle offsetRect = rc;

            _ptrMoveWin.BackColor = Color.FromKnownColor(KnownColor.Control);
            _ptrMoveWin.Bounds = offsetRect;
            _ptrMoveWin.ShowPopup();

            _initScrollPosition = this.AutoScrollPosition;

            // With no movement yet, this places the popup exactly over the visible box.
            UpdateSelectedItemPosition(_initPoint);

            _dataRect = this.Bounds;

            this.Invalidate(true);

            // Capturing the mouse keeps move and up events coming to this panel even when the
            // cursor leaves it.
            this.Capture = true;
        }

        protected override void OnMouseMove(MouseEventArgs args)
        {
            if (!this._isDragging)
            {
                // Outside a drag, the cursor only shows whether it is over a box.
                int nHitTest = HitTest(new Point(args.X, args.Y));
                if (-1 == nHitTest)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                else
                {
                    this.Cursor = Cursors.Hand;
                    return;
                }
            }

            Point pt = new Point(args.X, args.Y);
            Point newPoint = PointToScreen(pt);

            // Ignores move events that report the same screen position as the last one handled.
            if (newPoint.X != _curPoint.X || newPoint.Y != _curPoint.Y)
            {
                // update scrolling automatically if the cursor reaches the edge
                UpdateScrolling(pt);

                UpdateSelectedItemPosition(newPoint);

                _curPoint = newPoint;

                // Vertical centre of the dragged box in client coordinates. Its laid-out top plus
                // the initial scroll offset gives where it was shown at the press, the mouse
                // travel moves it, and half a row reaches the centre. HoverTest removes the
                // current scroll offset, so scrolling during the drag is taken into account.
                int hoverInfo = _ptr.Rect.Top + _initScrollPosition.Y;
                hoverInfo += newPoint.Y - _initPoint.Y + (_itemHeight / 2);
                int hoverItemIndex = HoverTest(hoverInfo);
                // Clamps so that dragging above the first row or below the last still targets the
                // first or last position.
                if (hoverItemIndex < 0)
                    hoverItemIndex = 0;
                if (hoverItemIndex >= _groupItems.Count)
                    hoverItemIndex = _groupItems.Count - 1;

                if (_dropIndex != hoverItemIndex)
                    _dropIndex = hoverItemIndex;

                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs args)
        {
            if (!this._isDragging)
                return;

            _ptrMoveWin.Dispose();
            _ptrMoveWin.Visible = false;

            _isDragging = false;

            // Removing and then inserting puts the item at displayed row _dropIndex. With A, B, C,
            // D and A dropped on row 2, removing gives B, C, D and inserting gives B, C, A, D.
            if (_dropIndex != -1 && _dropIndex != _hit)
            {
                _groupItems.RemoveAt(_hit);
                // Only the moved item's index field changes; GetGroupMapping matches by name and
                // does not read it.
                _ptr.index = _dropIndex;
                _groupItems.Insert(_dropIndex, _ptr);
            }

            _moveItemIndex = -1;
            _dropIndex = -1;

            this.Capture = false;
            // Assigns new rectangles in the new order and repaints, which clears the arrows and
            // the highlight.
            RecalcLayout();
        }

        void UpdateSelectedItemPosition(Point newPosition)
        {
            // The stored rectangle is unscrolled, so after converting it to screen coordinates the
            // initial scroll offset is added along with the mouse travel. A box at content top 100
            // with AutoScrollPosition.Y of -40 appeared at client top 60. The popup follows the
            // mouse, not later scrolling.
            Point p = _ptr.Rect.Location;
            p = PointToScreen(p);
            p.Offset(newPosition.X - _initPoint.X, newPosition.Y - _initPoint.Y);
            p.Offset(_initScrollPosition);
            _ptrMoveWin.Location = p;
        }

        void UpdateScrolling(Point newPoint)
        {
            // Width in pixels of the band along each edge that triggers scrolling.
            int outside = 40;

            Point delta = Point.Empty;
            Point scrollPos = Point.Empty;

            // AutoScrollPosition reads back as negative offsets but is set with positive ones, so
            // the sign is flipped here.
            scrollPos.X = -this.AutoScrollPosition.X;
            scrollPos.Y = -this.AutoScrollPosition.Y;

            // Each qualifying move event scrolls at most one pixel per axis, and only while there
            // is room left in that direction.
            if (newPoint.X - outside < 0 && scrollPos.X > 0)
                delta.X--;

            if (newPoint.Y - outside < 0 && scrollPos.Y > 0)
                delta.Y--;

            if (this.ClientSize.Width - newPoint.X - outside < 0)
            {
                if (this.DisplayRectangle.Width - this.ClientSize.Width - scrollPos.X > 0)
                    delta.X++;
            }

            // DisplayRectangle minus ClientSize is the largest scroll offset. Example: with a
            // ClientSize height of 264, a pointer at Y 240 is 24 pixels from the bottom, inside
            // the 40-pixel band, so the panel scrolls down one pixel if the offset is still below
            // that limit.
            if (this.ClientSize.Height - newPoint.Y - outside < 0)
            {
                if (this.DisplayRectangle.Height - this.ClientSize.Height - scrollPos.Y > 0)
                    delta.Y++;
            }

            scrollPos.Offset(delta);

            this.AutoScrollPosition = scrollPos;
        }

        void AddGroup(string groupName)
        {
            GroupItem item = new GroupItem();
            // The index is the item's position when it is added, so the first name gets 0.
            item.index = _groupItems.Count;
            item.Name = groupName;
            _groupItems.Add(item);
            RecalcLayout();
        }

        public void RecalcLayout()
        {
            _maxHorizontalExtent = 0;

            // vertPos also starts at ItemsHorizontalSpacing, an 8-pixel top margin that HoverTest
            // subtracts back out. With items 20 pixels high, boxes land at (8,8), (20,36) and
            // (32,64).
            int horzPos = ItemsHorizontalSpacing;
            int vertPos = ItemsHorizontalSpacing;

            for (int index = 0; index < _groupItems.Count; index++)
            {
                GroupItem item = _groupItems[index];

                // A Graphics object is created for each item so that measurement uses this
                // control's DPI, and it is released before the next item.
                using (Graphics g = this.CreateGraphics())
                {
                    Point pos = new Point(horzPos, vertPos);
                    Size s = GroupItem.CalcSize(item.Name, this.Font, g);
                    item.Rect = new Rectangle(pos, s);
                    // Each item overwrites this value, so the last item's height becomes the row
                    // height used elsewhere.
                    _itemHeight = item.Rect.Height;
                }

                if (item.Rect.Right > _maxHorizontalExtent)
                    _maxHorizontalExtent = item.Rect.Right;

                horzPos += ItemsIndent;
                vertPos += _itemHeight + ItemsVerticalSpacing;
            }

            // vertPos already includes the spacing after the last row; three 20-pixel rows give a
            // height of 8 + 3 × 28 = 92.
            this.AutoScrollMinSize = new Size(_maxHorizontalExtent + ItemsHorizontalSpacing, vertPos);

            this.Invalidate(true);
        }

        private int HitTest(Point point)
        {
            for (int index = 0; index < _groupItems.Count; index++)
            {
                Rectangle rc = _groupItems[index].Rect;
                // Rectangles are stored unscrolled, so they are shifted into client coordinates
                // before testing. The first box that contains the point wins, and -1 means no box
                // was hit.
                rc.Offset(this.AutoScrollPosition);
                if (rc.Contains(point))
                    return index;
            }

            return -1;
        }

        private int HoverTest(int positionY)
        {
            // Subtracts the top margin and the scroll offset, which is zero or negative, then
            // divides by the row pitch. Example: with a height of 20 and no scroll, a box at top 8
            // dragged down 30 gives 8 + 30 + 10 = 48, and (48 - 8) / 28 = 1, which is row 1.
            // Integer division truncates toward zero, so values just above the first row still
            // give 0.
            return (positionY - ItemsHorizontalSpacing - AutoScrollPosition.Y) / (_itemHeight + ItemsVerticalSpacing);
        }
        #endregion

        protected override void OnPaint(PaintEventArgs args)
        {
            Graphics g = args.Graphics;

            using (SolidBrush bkgndBrush = new SolidBrush(this.BackColor))
            {
                // Only the invalidated area is filled; the items are then drawn at their scrolled
                // positions.
                Rectangle rcFill = args.ClipRectangle;
                g.FillRectangle(bkgndBrush, rcFill);
            }

            Point pos = this.AutoScrollPosition;

            for (int index = 0; index < _groupItems.Count; index++)
            {
                GroupItem item = _groupItems[index];

                Rectangle rc = item.Rect;
                rc.Offset(pos);
                Color bgColor;
                // The item being dragged keeps its row but is drawn lighter while the popup floats
                // above it.
                if (index == _moveItemIndex)
                    bgColor = Color.FromKnownColor(KnownColor.ControlLightLight);
                else
                    bgColor = Color.FromKnownColor(KnownColor.Control);

                this.PaintGroupItem(item.Name, g, rc, bgColor);

                if (index != 0)
                {
                    // draw the linking line from the previous item
                    using (Pen connectionPen = new Pen(Color.FromKnownColor(KnownColor.ControlText)))
                    {
                        // The connector runs left from the box's left edge by half an indent, then
                        // straight up to one pixel above the gap. That point lies 6 pixels inside
                        // the previous box and just inside its bottom edge, because each row is
                        // indented by 12 and placed one height plus 8 below the last.
                        int midY = (rc.Top + rc.Bottom) / 2;
                        Point p1 = new Point(rc.Left - 1, midY);
                        Point p2 = new Point(rc.Left - ItemsIndent / 2, midY);
                        Point p3 = new Point(p2.X, rc.Top - ItemsVerticalSpacing - 1);

                        g.DrawLines(connectionPen, new Point[] { p1, p2, p3 });
                    }
                }

                if (_dropIndex == index)
                {
                    Pen pen = new Pen(Color.Red, 10);

                    // Red arrows half the box's height, vertically centred, sit in the half-indent
                    // gaps on both sides and point inward at the drop row.
                    Rectangle rcLeft = new Rectangle(
                        rc.Left - ItemsIndent / 2, rc.Top + rc.Height / 4,
                        ItemsIndent / 2, rc.Height / 2);

                    Rectangle rcRight = new Rectangle(
                        rc.Right, rc.Top + rc.Height / 4, ItemsIndent / 2, rc.Height / 2);

                    DrawArrow(g, rcLeft, Color.Red, ArrowDirection.Right);
                    DrawArrow(g, rcRight, Color.Red, ArrowDirection.Left);

                    pen.Dispose();
                }
            }
        }

        private enum ArrowDirection
        {
            Left,
            Right,
        }

        private void DrawArrow(Graphics graphics, Rectangle bounds, Color color, ArrowDirection dir)
        {
            PointF p1 = PointF.Empty, p2 = PointF.Empty, p3 = PointF.Empty;
            // Each triangle has its tip at the vertical middle of one side and its base along the
            // opposite side.
            int midV = bounds.Top + bounds.Height / 2;
            int top = bounds.Top;
            int midH = bounds.Width / 2;

            using (SolidBrush bgBrush = new SolidBrush(color))
            {
                switch (dir)
                {
                    case ArrowDirection.Left:
                        p1 = new PointF(bounds.Left, midV);
                        p2 = new PointF(bounds.Right, bounds.Top);
                        p3 = new PointF(bounds.Right, bounds.Bottom);
                        break;

                    case ArrowDirection.Right:
                        p1 = new PointF(bounds.Right, midV);
                        p2 = new PointF(bounds.Left, bounds.Top);
                        p3 = new PointF(bounds.Left, bounds.Bottom);
                        break;
                }

                PointF[] points = new PointF[] { p1, p2, p3 };
                graphics.FillPolygon(bgBrush, points);
            }
        }

        private void PaintGroupItem(string text, Graphics graphics, Rectangle rect, Color bgColor)
        {
            // Every box in the panel is drawn with the raised border.
            GroupItem.Paint(text, graphics, rect, this.Font, bgColor, false);
        }
    }
}
