/*
 * Draws a scrollable list of group names that the user reorders with the left mouse button.
 * ReorderGroups loads the names, RecalcLayout places each item one step lower and further right
 * than the last, and OnPaint draws the items with connector lines. Pressing on an item starts a
 * drag: a MoveWin popup follows the pointer, the panel scrolls near its edges, and the row under
 * the dragged item's centre becomes the drop index, marked with red arrows. Releasing moves the
 * item to that row, and GetGroupMapping reports the resulting order as indices into the original
 * names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class ReOrderGroupsPanel : ScrollableControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container _components;
		/// <summary>
		/// Each item starts this many pixels further right than the one above it, which produces
		/// the staircase layout.
		/// </summary>
		const int ItemsIndent  = 12;
		const int ItemsVerticalSpacing =8;
		const int ItemsHorizontalSpacing = 8;

		private int _maxHorizontalExtent;

		List<GroupItem> _groupItems = new List<GroupItem>();
		/// <summary>
		/// Names in their original order; GetGroupMapping matches items against this array.
		/// </summary>
		string[] _groupNames;
		/// <summary>
		/// Row the dragged item would land in, or -1 when no drag is active.
		/// </summary>
		int _dropIndex = -1;
		int _moveItemIndex = -1;

		bool _isDragging;
		MoveWin _ptrMoveWin;
		GroupItem _ptr;
		/// <summary>
		/// Row the current drag started from.
		/// </summary>
		int _hit;

		Point _scrollOffset = Point.Empty;
		/// <summary>
		/// Height of the last item measured; the hover and drop arithmetic assumes every row has
		/// this height.
		/// </summary>
		int _itemHeight = int.MinValue;

		Point _initPoint = Point.Empty;
		Point _curPoint = Point.Empty;
		Point _offsetPoint = Point.Empty;
		Rectangle _dataRect = Rectangle.Empty;
		/// <summary>
		/// Scroll position when the drag began (negative once scrolled). It converts the item's
		/// content position to where the item was actually shown.
		/// </summary>
		Point _initScrollPosition = Point.Empty;

		public ReOrderGroupsPanel()
		{
			// This call is required by the Windows.Forms Designer.
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);

			InitializeComponent();
			// Every layout pass measures the items again, so a change of font or size repositions
			// them.
			Layout += (_, __) => RecalcLayout();
		}
		public void ReorderGroups(string[] groupNames)
		{
			this._groupItems.Clear();
			this._groupNames = groupNames;
			foreach (string gn in groupNames)
				this.AddGroup(gn);
		}
		/// <summary>
		/// Example: with names {A,B,C}, dragging C to the top leaves items {C,A,B}, which gives
		/// {2,0,1}. A duplicate name matches its first occurrence.
		/// </summary>
		public int[] GetGroupMapping()
		{
			int[] ret = new int[_groupNames.Length];
			for (int i = 0; i < _groupNames.Length; i++)
			{
				for (int j = 0; j < _groupNames.Length; j++)
				{
					if (_groupItems[i].Name == _groupNames[j])
					{
						ret[i] = j;
						break;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(_components != null)
				{
					_components.Dispose();
				}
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

		/// <summary>
		/// A drag starts only when the left button is pressed on an item. Presses elsewhere are
		/// ignored.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs args)
		{
			if(args.Button != MouseButtons.Left)
				return;

			this._hit = HitTest(new Point(args.X, args.Y));

			if (_hit == -1)
				return;

			this._dropIndex = _hit;
			this._isDragging = true;
			this._initPoint = PointToScreen(new Point(args.X, args.Y));
			this._curPoint = this._initPoint;
			this._ptr = _groupItems[_hit];
			this._moveItemIndex = _hit;
			this._ptrMoveWin = new MoveWin(_ptr);
			Rectangle boundsForMoveWin = _ptr.Rect;
			boundsForMoveWin = RectangleToScreen(boundsForMoveWin);
			_ptrMoveWin.BackColor = Color.FromKnownColor(KnownColor.Control);
			_ptrMoveWin.Bounds = boundsForMoveWin;
			_ptrMoveWin.ShowPopup();
			_initScrollPosition = AutoScrollPosition;
			UpdateSelectedItemPosition(_initPoint);

			this._dataRect = Bounds;
			Invalidate(true);
			// Capturing the mouse keeps move and up events arriving while the pointer is outside
			// the panel.
			this.Capture= true;
		}
		protected override void OnMouseMove(MouseEventArgs args)
		{
			int oldHit = -1;
			int newHit;
			if (_isDragging)
			{
				Point newPoint = new Point(args.X, args.Y);
				Point nPoint = PointToScreen(newPoint);

				if (nPoint.X == _curPoint.X && nPoint.Y == _curPoint.Y)
					return;

				// The scroll happens before the hover test, so the test reads the updated
				// AutoScrollPosition.
				UpdateScrolling(newPoint);
				UpdateSelectedItemPosition(nPoint);
				_curPoint = nPoint;
				// The item's shown top plus the vertical drag distance plus half its height gives
				// the client Y of the dragged item's centre.
				var localPosY = _ptr.Rect.Top + _initScrollPosition.Y + nPoint.Y - _initPoint.Y + _itemHeight / 2;
				newHit = HoverTest(localPosY);
				// The result is clamped so that dragging above the first row or below the last
				// still targets a valid row.
				if(newHit < 0)
					newHit = 0;
				if(newHit >= _groupItems.Count)
					newHit = _groupItems.Count-1;
				if (this._dropIndex != newHit)
				{
					this._dropIndex = newHit;
				}
				Invalidate();
			}
			else
			{
				// oldHit is always -1 here, so the cursor is a hand over any item and the default
				// cursor elsewhere.
				newHit = HitTest(new Point(args.X, args.Y));
				if (oldHit != newHit)
					this.Cursor = Cursors.Hand;
				else
					this.Cursor = Cursors.Default;
			}
		}
		protected override void OnMouseUp(MouseEventArgs args)
		{
			if (!_isDragging)
				return;

			_ptrMoveWin?.Dispose();
			_ptrMoveWin.Visible = false;
			this._isDragging = false;

			// The item is removed first and then inserted at the drop index. Example: dragging row
			// 0 of [A,B,C,D] to row 2 gives [B,C,A,D].
			if (_dropIndex != -1 && _dropIndex != _hit)
			{
				// swap the items
				this._groupItems.RemoveAt(this._hit);
				this._ptr.index = _dropIndex;
				this._groupItems.Insert(this._dropIndex, this._ptr);
			}
			this._moveItemIndex = -1;
			this._dropIndex = -1;
			this.Capture = false;
			RecalcLayout();
		}
		/// <summary>
		/// Moves the popup by the mouse's screen offset since the drag began, starting from the
		/// item's on-screen position at that moment.
		/// </summary>
		void UpdateSelectedItemPosition(Point newPosition)
		{
			Point newLocation = _ptr.Rect.Location;
			newLocation = PointToScreen(newLocation);
			newLocation.Offset(newPosition.X - _initPoint.X, newPosition.Y - _initPoint.Y);
			newLocation.Offset(_initScrollPosition);
			_ptrMoveWin.Location = newLocation;
		}
		/// <summary>
		/// Within 40 pixels of an edge, and only while there is room left to scroll, each mouse
		/// move scrolls one pixel toward that edge. The getter returns negative values and the
		/// setter takes positive ones, so the position is negated here.
		/// </summary>
		void UpdateScrolling(Point newPoint)
		{
			int scrollDelta = 40;
			Point step = Point.Empty;
			Point scroll = new Point(-this.AutoScrollPosition.X, -this.AutoScrollPosition.Y);

			if((newPoint.X - scrollDelta) < 0 && scroll.X > 0)
			{
				step.X--;
			}
			if((newPoint.Y - scrollDelta) < 0 && scroll.Y > 0)
			{
				step.Y--;
			}
			if(((this.ClientSize.Width - newPoint.X - scrollDelta) < 0))
				if((this.DisplayRectangle.Width - this.ClientSize.Width - scroll.X) > 0)
				{
					step.X++;
				}
			if(((this.ClientSize.Height - newPoint.Y - scrollDelta) < 0))
				if((this.DisplayRectangle.Height - this.ClientSize.Height - scroll.Y) > 0)
				{
					step.Y++;
				}

			scroll.Offset(step);
			this.AutoScrollPosition = scroll;
		}

		private void AddGroup(string groupName)
		{
			GroupItem g = new GroupItem();
			g.Name = groupName;
			g.index = _groupItems.Count;
			_groupItems.Add(g);
			this.RecalcLayout();
		}

		/// <summary>
		/// Starting at (8,8), each row moves down by its height plus 8 and right by 12. Example:
		/// with a height of 20, rows start at y = 8, 36 and 64.
		/// </summary>
		public void RecalcLayout()
		{
			int y = ItemsVerticalSpacing;
			int x = ItemsHorizontalSpacing;

			this._maxHorizontalExtent = 0;

			for (int i = 0; i < _groupItems.Count; i++)
			{
				GroupItem item = _groupItems[i];

				using (Graphics g = this.CreateGraphics())
				{
					Point loc = new Point(x, y);
					Size size = GroupItem.CalcSize(item.Name, this.Font, g);
					item.Rect = new Rectangle(loc, size);
					_itemHeight = item.Rect.Height;
				}

				// expand maxHorizontalExtent
				if (item.Rect.Right > this._maxHorizontalExtent)
					this._maxHorizontalExtent = item.Rect.Right;

				x += ItemsIndent;
				y += this._itemHeight + ItemsVerticalSpacing;
			}

			// The scroll area covers the widest item plus a right margin, and reaches the y just
			// past the last row's spacing.
			this.AutoScrollMinSize = new Size(this._maxHorizontalExtent + ItemsHorizontalSpacing,y);

			this.Invalidate( true );
		}

		/// <summary>
		/// Item rectangles are in content coordinates, so each one is shifted by the scroll offset
		/// before the client point is tested. The first item that contains the point wins.
		/// </summary>
		int HitTest(Point point)
		{
			for (int i = 0; i < _groupItems.Count; i++)
			{
				Rectangle rect = _groupItems[i].Rect;
				Point scroll = this.AutoScrollPosition;
				rect.Offset(scroll);
				if( rect.Contains(point))
					return i;
			}
			return -1;
		}
		private int HoverTest(int positionY)
		{
			// Subtracting the negative scroll position converts the client Y to content. Example:
			// at Y 50 with no scroll and row height 20, (50-8)/28 = 1.
			var relativeTop = positionY - ItemsVerticalSpacing - AutoScrollPosition.Y;
			return relativeTop / (_itemHeight + ItemsVerticalSpacing);
		}
		protected override void OnPaint(PaintEventArgs args)
		{
			Graphics g = args.Graphics;

			using (SolidBrush caption = new SolidBrush(this.BackColor))
			{
				Rectangle clip = args.ClipRectangle;
				g.FillRectangle(caption, clip);
			}
			
			Point scroll = this.AutoScrollPosition;

			for (int i = 0; i < _groupItems.Count; i++)
			{
				GroupItem item = _groupItems[i];
				Rectangle rect = item.Rect;
				rect.Offset(scroll);
				// The row being dragged keeps its place but is drawn lighter.
				var bgColor = i == _moveItemIndex ? SystemColors.ControlLightLight : SystemColors.Control;
				PaintGroupItem(item.Name, g , rect, bgColor);
				// Each item after the first gets a line from its left middle, out 6 pixels and up
				// into the gap above it, which links it to the previous row.
				if (i != 0)
				{
					using (Pen linepInvalidateen = new Pen(SystemColors.ControlText))
					{
						Point[] ptLeftTop = { new Point(rect.Left - 1, (rect.Top + rect.Bottom) / 2),
											new Point(rect.Left - 6, (rect.Top + rect.Bottom) / 2),
											new Point(rect.Left - 6 ,rect.Top - ItemsVerticalSpacing - 1),};
						g.DrawLines(linepInvalidateen, ptLeftTop);
					}
				}
				// Red arrows on both sides mark the row where the item would be dropped.
				if (this._dropIndex == i)
				{
					Pen p = new Pen(Color.Red, 10);
					Rectangle leftRect = new Rectangle(rect.Left - 6, rect.Top + rect.Height / 4, 6, rect.Height / 2);
					Rectangle rightRect = new Rectangle(rect.Right, rect.Top + rect.Height / 4, 6, rect.Height / 2);
					DrawArrow(g, leftRect, Color.Red, ArrowDirection.Right);
					DrawArrow(g, rightRect, Color.Red, ArrowDirection.Left);
					p.Dispose();
				}
			}
		}
		private enum ArrowDirection { Left, Right };
		/// <summary>
		/// Fills a triangle inside bounds whose tip sits at the vertical middle of the side named
		/// by dir.
		/// </summary>
		private void DrawArrow(Graphics graphics, Rectangle bounds, Color color, ArrowDirection dir)
		{
			PointF leftPoint = PointF.Empty;
			PointF rightPoint = PointF.Empty;
			PointF topPoint = PointF.Empty;

			int y = bounds.Top + bounds.Height / 2;
			using (SolidBrush b = new SolidBrush(color))
			{
				if (dir == ArrowDirection.Left)
				{
					leftPoint = new PointF(bounds.Left, y);
					rightPoint = new PointF(bounds.Right, bounds.Top);
					topPoint = new PointF(bounds.Right, bounds.Bottom);
				}
				else if (ArrowDirection.Right == dir)
				{
					leftPoint = new PointF(bounds.Right, y);
					rightPoint = new PointF(bounds.Left, bounds.Top);
					topPoint = new PointF(bounds.Left, bounds.Bottom);
				}
				PointF[] pnts = { leftPoint, rightPoint, topPoint };
				graphics.FillPolygon(b, pnts);

			}
		}

		private void PaintGroupItem(string text, Graphics graphics, Rectangle rect, Color bgColor)
		{
			GroupItem.Paint(text, graphics, rect, this.Font, bgColor, false);
		}
	}
}
