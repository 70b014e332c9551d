/*
 * Changes the report's print width when the user drags a narrow strip just right of the current
 * width edge, and fits the width to the controls when the strip is double-clicked. A mouse-down in
 * the strip stores the point and a drag box; a move with a button held captures the mouse through
 * the group; once the pointer leaves the drag box the resize becomes active and guide lines follow
 * the pointer. Mouse-up applies the horizontal delta, and Cleanup then resets all state, releases
 * capture and removes the guides. Escape during an active drag cancels it.
 */
using System;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal class PaperWidthBehavior : BehaviorBase
	{
		#region Constants

		/// <summary>
		/// Half-width of the drag box; a pointer must move about this many pixels sideways before
		/// the resize becomes active.
		/// </summary>
		protected const int StartResizeSensitivity = 2; //px. Prohibited to change

		/// <summary>
		/// The hot strip spans designer X from just past the print width up to this many pixels
		/// beyond it.
		/// </summary>
		private const int ResizeAreaWidth = 6; //px

		#endregion

		#region Fields

		/// <summary>
		/// True once this behavior has captured the mouse through the group.
		/// </summary>
		private bool _captured;

		/// <summary>
		/// True once the pointer has left the drag box, so a mouse-up resizes.
		/// </summary>
		private bool _active;

		private Rectangle _dragBox;

		protected Point _mouseDownPoint;

		protected IDecorationLayer _decorationLayer;

		private readonly DesignSurfaceView _designSurfaceView;
		#endregion

		#region Constructor

		public PaperWidthBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group)
			: base(group)
		{
			if (surfaceView == null)
				throw new ArgumentNullException("surfaceView");

			_designSurfaceView = surfaceView;
		}

		#endregion

		#region Properties

		private IActiveReportItem Report
		{
			get { return _designSurfaceView; }
		}

		#endregion

		#region Event Methods

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseMove(glyph, e);
			if (e.Handled) return;

			if (_captured)
			{
				//Drag
				if (!_dragBox.IsEmpty && !_active && !_dragBox.Contains(e.Location) && _captured)
				{
					_active = true;
					_dragBox = Rectangle.Empty;
				}
			}
			else if (e.Button != MouseButtons.None && IsOverHotArea(e.Location) && Group.PinnedBehavior == null)
			{//Start Resize
				Group.Capture(this, true);
				_captured = true;
			}

			// While active the guides follow the pointer anywhere; otherwise moves outside the
			// strip stay unhandled for other behaviors.
			if (_active)
				UpdateDecoration(e.Location);
			else if (!IsOverHotArea(e.Location)) return;

			UpdateCursor();
			e.Handled = true;
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseDown(glyph, e);
			if (e.Handled) return;

			if (IsOverHotArea(e.Location))
			{
				// The view's own Capture is cleared here; capture is taken through the group in
				// OnMouseMove.
				_designSurfaceView.Capture = false;
				_dragBox = GetDragBox(e.Location);
				_mouseDownPoint = e.Location;
				e.Handled = true;
			}
		}


		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			base.OnDoubleClick(glyph, e);
			if (e.Handled) return;

			// Acts only if the last mouse-down was in the strip; Cleanup resets the point to
			// Empty, so a press at exactly (0,0) also counts as none.
			if (!_mouseDownPoint.IsEmpty && IsOverHotArea(_mouseDownPoint))
			{
				// Width becomes the largest right edge of any control in any section, e.g. edges
				// 3.5 and 5.25 give 5.25; with no control right of zero the width stays but the
				// event is still handled.
				float maxReportWidth = 0;
				foreach (ISectionItem sectionItem in Report.Sections)
				{
					foreach (IControlItem control in sectionItem.Controls)
					{
						float validWidth = control.EffectiveBoundsWithinSection.Right;
						if (validWidth > maxReportWidth)
						{
							maxReportWidth = validWidth;
						}
					}
				}

				if (maxReportWidth > 0)
				{
					Report.UpdateWidth(maxReportWidth);
				}
				e.Handled = true;
			}
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseUp(glyph, e);

			if (_active)
			{
				// Delta is mouse-up minus mouse-down in screen pixels, e.g. down at (100,40), up
				// at (130,90) gives (30,50); only its width is used.
				PerformResize(new Size(e.X, e.Y) - (Size)_mouseDownPoint);
				e.Handled = true;
			}
			// Runs on every mouse-up, so a press that never left the drag box leaves no state
			// behind.
			Cleanup();
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			// Keys are consumed only during an active drag; every key is marked handled and Escape
			// also cancels without resizing.
			if (!_active)
				return;

			if (e.KeyCode == Keys.Escape)
				Cleanup();
			e.Handled = true;
		}

		#endregion

		#region Other Methods

		protected virtual Rectangle GetDragBox(Point location)
		{
			// Inflating by 2 and 100 around (50,200) gives X 48, Y 100, width 4, height 200, so
			// vertical movement is largely tolerated.
			return Rectangle.Inflate(new Rectangle(location, Size.Empty), StartResizeSensitivity, StartResizeSensitivity * 50);
		}

		private void Cleanup()
		{
			_active = false;
			_dragBox = Rectangle.Empty;
			_mouseDownPoint = Point.Empty;

			_captured = false;
			if (Group.IsCaptured(this))
				Group.Release(this);

			RemoveDecoration();
		}

		protected virtual void PerformResize(Size delta)
		{
			// Converts the delta from screen to designer to report units; a zero width change
			// skips the update.
			SizeF deltaInReport = _designSurfaceView.DesignerToReport(_designSurfaceView.ScreenToDesigner(delta));
			if (deltaInReport.Width != 0)
			{
				Report.UpdateWidth(Report.PrintWidth + deltaInReport.Width);
			}
		}

		protected virtual bool IsOverHotArea(Point point)
		{
			// Both the edge and the point are compared in designer coordinates.
			int reportWidth = _designSurfaceView.ReportToDesignerX(Report.PrintWidth);
			Point pointInDesigner = _designSurfaceView.ScreenToDesigner(point);
			return pointInDesigner.X > reportWidth && pointInDesigner.X <= reportWidth + ResizeAreaWidth
					&& pointInDesigner.Y < _designSurfaceView.LastVerticalPos;
		}

		protected virtual void UpdateCursor()
		{
			_designSurfaceView.Cursor = Cursors.SizeWE;
		}

		protected void UpdateDecorationItems(Point cornerPoint)
		{
			// Two guide lines meet at the corner: one horizontal from x 0, one vertical from y 0;
			// the layer is cleared first so only the current pair shows.
			Point left = new Point(0, cornerPoint.Y);
			Point right = new Point(cornerPoint.X, cornerPoint.Y);
			Point top = new Point(cornerPoint.X, 0);
			Point bottom = new Point(cornerPoint.X, cornerPoint.Y);
			_decorationLayer.Clear();
			SnapLine line = new SnapLine(SnapLineType.SizeBorder, left, right, _designSurfaceView);
			_decorationLayer.Add(line);

			line = new SnapLine(SnapLineType.SizeBorder, top, bottom, _designSurfaceView);
			_decorationLayer.Add(line);
		}

		protected virtual void UpdateDecoration(Point p)
		{
			// The layer is created on the first active move and dropped again in RemoveDecoration.
			if (_decorationLayer == null)
			{
				_decorationLayer = _designSurfaceView.CreateDecorationLayer();
			}
			int reportWidth = _designSurfaceView.ScreenToDesigner(p).X;
			UpdateDecorationItems(new Point(reportWidth, _designSurfaceView.LastVerticalPos));
		}

		protected virtual void RemoveDecoration()
		{
			if (_designSurfaceView != null && _decorationLayer != null)
			{
				_designSurfaceView.RemoveDecorationLayer(_decorationLayer);
				_decorationLayer = null;
			}
		}

		#endregion
	}
}
