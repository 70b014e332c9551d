/*
 * Rubber-band selection on a DesignSurfaceView. A left press records the start point and a
 * drag-delay box. The first move with the left button held captures the behaviors group. Later
 * moves draw a dashed rectangle once the pointer leaves the delay box. Mouse up selects what the
 * band covers, and Escape cancels; both go through Cleanup, which resets the shared fields for the
 * next press.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Represents behavior. Behavior for rubber band selection of items.
	/// 
	/// Handles mouse messages of <see cref="DesignSurfaceView"/>. Draws the rectangle when user
	/// drags the mouse. On mouse up performs the selection.
	/// </summary>
	internal sealed class DragSelectBehavior : BehaviorBase
	{
		private readonly DesignSurfaceView _designSurfaceView;
		private Point _ptStart;
		private Point _ptEnd;
		/// <summary>
		/// Rectangle.Empty means no press is pending, so moves without a prior left press never
		/// capture.
		/// </summary>
		private Rectangle _dragDelayStartBox;
		private bool _captured;
		private bool _dragging;
		/// <summary>
		/// Created by the first DrawRubberBand and reused afterwards.
		/// </summary>
		private IDecorationLayer _layer;

		public DragSelectBehavior(DesignSurfaceView surfaceView, BehaviorsGroup group)
			: base(group)
		{
			_designSurfaceView = surfaceView;
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
				return;
			switch (e.Button)
			{
				case MouseButtons.Left:
					{
						_designSurfaceView.Capture = false;
						// Start and end are both the press point, so the band has no size until
						// the pointer moves.
						_ptStart = _ptEnd = _designSurfaceView.ScreenToDesigner(e.Location);
						_dragDelayStartBox = BehaviorsImpl.GetDragDelayRect(e.Location);
						_dragging = false;
						e.Handled = true;
						break;
					}
			}
		}
		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
				return;
			if (_captured)
			{
				// While the pointer stays inside the delay box, the method returns without drawing
				// or marking the event handled.
				if (!CheckStartDragging(e.Location))
					return;

				DrawRubberBand(_ptStart, _ptEnd);
				// The pointer is clamped to the client area first, so the band cannot reach past
				// the visible view.
				_ptEnd = _designSurfaceView.ScreenToDesigner(FitPointIntoBox(e.Location, _designSurfaceView.ClientRectangle));
				DrawRubberBand(_ptStart, _ptEnd);
			}
			else
			{
				if (((e.Button & MouseButtons.Left) == MouseButtons.Left) && (_dragDelayStartBox != Rectangle.Empty))
				{
					Group.Capture(this, true);
					_captured = true;
				}
				_designSurfaceView.Cursor = Cursors.Default;
			}
			e.Handled = true;
		}

		public override void OnMouseUp(Glyph glyph, BehaviorMouseEventArgs e)
		{
			// Without a capture, which needs a move after the press, mouse up does nothing here.
			if (_captured)
			{
				// Select items.
				PerformSelect();
				Cleanup();
				e.Handled = true;
			}
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			if (_captured)
			{
				if (e.KeyCode == Keys.Escape)
				{
					// Cancel rubber-band.
					Cleanup();
				}
				// While captured, every key is swallowed, not only Escape.
				e.Handled = true;
			}
		}

		private void Cleanup()
		{
			if (_dragging)
				HideRubberBand();
			if (Group.IsCaptured(this))
			{
				Group.Release(this);
			}
			_ptEnd = _ptStart = Point.Empty;
			_dragDelayStartBox = Rectangle.Empty;
			_dragging = _captured = false;
		}

		private static Point FitPointIntoBox(Point point, Rectangle box)
		{
			// Example: with Left 0 and Right 500, X 620 gives Min(Max(0, 620), 500) = 500.
			point.X = Math.Min(Math.Max(box.Left, point.X), box.Right);
			point.Y = Math.Min(Math.Max(box.Top, point.Y), box.Bottom);
			return point;
		}

		private bool CheckStartDragging(Point location)
		{
			// Once set, dragging stays true until Cleanup.
			if (!_dragging && _dragDelayStartBox != Rectangle.Empty)
				_dragging = !_dragDelayStartBox.Contains(location);
			if (_dragging)
				DrawRubberBand(_ptStart, _ptEnd = location);
			return _dragging;
		}

		private void PerformSelect()
		{
			var controlItems = new List<IControlItem>();
			ISectionItem sectionItemToSelect = null;
			Rectangle rect = BehaviorsImpl.GetBoundingRectangle(_ptStart, _ptEnd);

			foreach (IDesignSurfaceItem ctrl in _designSurfaceView.Items)
			{
				if (ctrl.Bounds.IntersectsWith(rect) && ctrl is SectionSurface sctrl)
				{
					// Keeps the first intersecting section in Items order.
					sectionItemToSelect = sectionItemToSelect ?? sctrl;
					if (_dragging)
					{
						// Rubber-band is drawing, find contained items.
						Rectangle childRect = sctrl.DesignerToLocal(Rectangle.Intersect(rect, ctrl.Bounds));
						// Control items are collected from every section the band crosses, using
						// the part of the band inside that section in its local coordinates.
						controlItems.AddRange(sctrl.GetControlItemsCrossing(childRect));
					}
				}
			}

			if (controlItems.Count > 0)
			{
				// Holding Ctrl or Shift selects with Primary; otherwise the selection is replaced.
				var selectType = (Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0 ? SelectionTypes.Primary : SelectionTypes.Replace;
				_designSurfaceView.SelectionService.SetSelected(controlItems, selectType);
			}
			else
			{
				// With no control items, the first intersected section is selected, or the surface
				// view itself if none was hit.
				_designSurfaceView.SelectionService.SetSelected(new IReportItem[] { sectionItemToSelect ?? _designSurfaceView }, SelectionTypes.Replace);
			}
		}

		private void DrawRubberBand(Point start, Point end)
		{
			var rect = BehaviorsImpl.GetBoundingRectangle(start, end);

			//get the decoration-layer
			IDecorationLayer layer = _layer ?? (_layer = _designSurfaceView.CreateDecorationLayer());

			//clean it
			HideRubberBand();

			// The layer was just cleared, so only the newest band is shown.
			layer.Add(new DashedRectangle(rect));
		}

		private void HideRubberBand()
		{
			_layer?.Clear();
		}
	}
}
