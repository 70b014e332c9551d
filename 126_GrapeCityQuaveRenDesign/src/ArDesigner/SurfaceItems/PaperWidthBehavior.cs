using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	/// <summary>
	/// This class powers a <see cref="P:DesignSurface.PaperWidth" /> mouse drag behavior.
	/// </summary>
	internal class PaperWidthBehavior : BehaviorBase
	{
		/// <summary>
		/// The hot area is the strip ResizeAreaWidth designer units wide just right of the print
		/// width edge, above LastVerticalPos.
		/// </summary>
		protected const int StartResizeSensitivity = 2;
		private const int ResizeAreaWidth = 6;

		private bool _captured;
		private bool _active;
		private Rectangle _dragBox;
		protected Point _mouseDownPoint;
		protected IDecorationLayer _decorationLayer;
		private readonly DesignSurfaceView _designSurfaceView;

		/// <summary>
		/// This is the only constructor for this class.
		/// </summary>
		/// <param name="surfaceView"></param>
		/// <param name="group"></param>
		public PaperWidthBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group) : base(group)
		{
			if (surfaceView == null)
			{
				throw new ArgumentNullException("surfaceView");
			}
			_designSurfaceView = surfaceView;
		}

		/// <summary>
		/// Represents the associated report for easy reference by subclasses.
		/// </summary>
		private IActiveReportItem Report
		{
			get
			{
				return _designSurfaceView;
			}
		}

		/// <summary>
		/// This overridden method updates the cursor type depending on whether we are over a hot area or not.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseMove(glyph, e);
			if (e.Handled)
			{
				return;
			}
			if (_captured)
			{
				if (!_dragBox.IsEmpty)
				{
					// A press only becomes a resize once the pointer leaves the drag box, which is
					// 2 px left or right and 100 px up or down of the press. Small jitter
					// therefore changes nothing.
					if (!_active && !_dragBox.Contains(e.Location) && _captured)
					{
						_active = true;
						_dragBox = Rectangle.Empty;
					}
				}
			}
			else
			{
				// Capture is taken only for a button held over the hot area while no other
				// behavior is pinned.
				if (e.Button != MouseButtons.None && IsOverHotArea(e.Location) && Group.PinnedBehavior == null)
				{
					Group.Capture(this, captureMouse: true);
					_captured = true;
				}
			}
			if (_active)
			{
				UpdateDecoration(e.Location);
			}
			else if (!IsOverHotArea(e.Location))
			{
				return;
			}
			UpdateCursor();
			e.Handled = true;
		}

		/// <summary>
		/// This overridden method computes if we're starting a resize operation or not.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseDown(glyph, e);
			if (!e.Handled && IsOverHotArea(e.Location))
			{
				// Drops the view's own mouse capture. Group capture is taken later in OnMouseMove
				// once a button moves over the hot area.
				_designSurfaceView.Capture = false;
				_dragBox = GetDragBox(e.Location);
				_mouseDownPoint = e.Location;
				e.Handled = true;
			}
		}

		/// <summary>
		/// This overridden method autosizes the <see cref="P:PaperWidthBehavior.Report.PaperWidth" /> if the mouse is over the hot area.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnDoubleClick(Glyph glyph, BehaviorEventArgs e)
		{
			base.OnDoubleClick(glyph, e);
			// A Point.Empty press point means there was no press on the hot area since the last
			// cleanup.
			if (e.Handled || _mouseDownPoint.IsEmpty || !IsOverHotArea(_mouseDownPoint))
			{
				return;
			}
			// Finds the right edge of the furthest-right control across all sections. For example,
			// controls ending at 3.5 and 5.25 give 5.25.
			var num = 0f;
			foreach (ISectionItem section in Report.Sections)
			{
				foreach (IControlItem control in section.Controls)
				{
					var right = control.EffectiveBoundsWithinSection.Right;
					if (right > num)
					{
						num = right;
					}
				}
			}
			// With no controls, or none extending past zero, the width is left unchanged, but the
			// double-click is still marked handled.
			if (!(num <= 0f))
			{
				Report.UpdateWidth(num);
			}
			e.Handled = true;
		}

		/// <summary>
		/// This overridden method completes the resize operation if this is the end of it.
		/// </summary>
		/// <param name="glyph"></param>
		/// <param name="e"></param>
		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			base.OnMouseUp(glyph, e);
			if (_active)
			{
				// Only the horizontal part of the screen offset matters. For example, a press at
				// x=100 and a release at x=130 give a +30 px delta before conversion to report
				// units.
				PerformResize(new Size(e.X, e.Y) - (Size)_mouseDownPoint);
				e.Handled = true;
			}
			// Runs on every mouse-up so capture, the drag box and the decoration never outlive the
			// gesture.
			Cleanup();
		}

		/// <summary>
		/// This overridden method attempts to cancel the current mouse resize operation.
		/// </summary>
		/// <param name="e"></param>
		public override void OnKeyDown(KeyEventArgs e)
		{
			// Keys pass through unless a resize is in progress. During one every key is swallowed,
			// and Escape also abandons the resize without applying it.
			if (!_active)
			{
				return;
			}
			switch (e.KeyCode)
			{
				case Keys.Escape:
					Cleanup();
					break;
			}
			e.Handled = true;
		}

		/// <summary>
		/// This virtual method calculates the allowable drag area for a sensitive mouse down operation.
		/// </summary>
		/// <param name="location"></param>
		/// <returns></returns>
		protected virtual Rectangle GetDragBox(Point location)
		{
			// Width 4 and height 200 around the press point, so mostly horizontal motion starts
			// the drag.
			return Rectangle.Inflate(new Rectangle(location, Size.Empty), 2, 100);
		}

		/// <summary>
		/// This private method cleans up after the resizing operation.
		/// </summary>
		private void Cleanup()
		{
			_active = false;
			_dragBox = Rectangle.Empty;
			_mouseDownPoint = Point.Empty;
			_captured = false;
			// Releases only when this behavior holds capture, since Group.Release throws for a
			// different owner.
			if (Group.IsCaptured(this))
			{
				Group.Release(this);
			}
			RemoveDecoration();
		}

		/// <summary>
		/// This virtual method updates <see cref="P:PaperWidthBehavior.Report.PaperWidth" /> one <paramref name="delta" /> at a time.
		/// </summary>
		/// <param name="delta"></param>
		protected virtual void PerformResize(Size delta)
		{
			var sizeF = _designSurfaceView.DesignerToReport(_designSurfaceView.ScreenToDesigner(delta));
			// A zero-width change would still call UpdateWidth, so it is skipped.
			if (sizeF.Width != 0f)
			{
				Report.UpdateWidth(Report.PrintWidth + sizeF.Width);
			}
		}

		/// <summary>
		/// This method checks if the mouse location is in the hot area.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		protected virtual bool IsOverHotArea(Point point)
		{
			var num = _designSurfaceView.ReportToDesignerX(Report.PrintWidth);
			var point2 = _designSurfaceView.ScreenToDesigner(point);
			// The left bound is exclusive and the right bound inclusive. With the edge at 500, x
			// from 501 through 506 counts as hot.
			if (point2.X > num && point2.X <= num + 6 && point2.Y < _designSurfaceView.LastVerticalPos)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// This method sets the <see cref="P:DesignSurfaceView.Cursor" /> type to width-resizing type.
		/// </summary>
		protected virtual void UpdateCursor()
		{
			_designSurfaceView.Cursor = Cursors.SizeWE;
		}

		/// <summary>
		/// This protected method updates the decoration caret to the appropriate location.
		/// </summary>
		/// <param name="cornerPoint"></param>
		protected void UpdateDecorationItems(Point cornerPoint)
		{
			var bottomStart = new Point(0, cornerPoint.Y);
			var bottomEnd = new Point(cornerPoint.X, cornerPoint.Y);
			var rightStart = new Point(cornerPoint.X, 0);
			var rightEnd = new Point(cornerPoint.X, cornerPoint.Y);
			// Old lines are cleared so only the current caret position is drawn.
			_decorationLayer.Clear();
			var bottomLine = new SnapLine(SnapLineType.SizeBorder, bottomStart, bottomEnd, _designSurfaceView);
			_decorationLayer.Add(bottomLine);
			var rightLine = new SnapLine(SnapLineType.SizeBorder, rightStart, rightEnd, _designSurfaceView);
			_decorationLayer.Add(rightLine);
		}

		/// <summary>
		/// This virtual method install the appropriate decoration.
		/// </summary>
		/// <param name="p"></param>
		protected virtual void UpdateDecoration(Point p)
		{
			// The layer is created lazily on the first active move and removed by RemoveDecoration
			// during cleanup.
			if (_decorationLayer == null)
			{
				_decorationLayer = _designSurfaceView.CreateDecorationLayer();
			}
			var num = _designSurfaceView.ScreenToDesigner(p).X;
			UpdateDecorationItems(new Point(num, _designSurfaceView.LastVerticalPos));
		}

		/// <summary>
		/// This virtual method removes any currently installed mouse resize decoration.
		/// </summary>
		protected virtual void RemoveDecoration()
		{
			if (_designSurfaceView != null && _decorationLayer != null)
			{
				_designSurfaceView.RemoveDecorationLayer(_decorationLayer);
				_decorationLayer = null;
			}
		}
	}
}
