/*
 * Handles rubber-band selection on the design surface view. Mouse down stores the start in
 * designer coordinates and a drag-delay box, and the first move with the left button held captures
 * the group. Once the pointer leaves the delay box a dashed rectangle is drawn. Mouse up selects
 * the controls crossing the rectangle in every section it touches, or falls back to the first
 * section hit or the view itself; Escape cancels.
 */
namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
	using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

	/// <summary>
	/// Capture the mouse and create a dragging rectangle.
	/// </summary>
	internal sealed class DragSelectBehavior : BehaviorBase
	{
		private readonly DesignSurfaceView _designSurfaceView;
		private Point _ptStart;
		private Point _ptEnd;
		/// <summary>
		/// Built from the press location; Rectangle.Empty means no press is pending. Movement
		/// inside the box does not start a drag.
		/// </summary>
		private Rectangle _dragDelayStartBox;
		private bool _captured;
		private bool _dragging;
		private IDecorationLayer _layer;

		public DragSelectBehavior(DesignSurfaceView surfaceView, BehaviorsGroup @group)
			: base(@group)
		{
			_designSurfaceView = surfaceView;
		}

		public override void OnMouseDown(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
			{
				return;
			}

			if (e.Button == MouseButtons.Left)
			{
				// Releases the view's mouse capture so section surfaces do not take the following
				// events.
				_designSurfaceView.Capture = false; // do not capture mouse events into secion surfaces

				// store starting position
				_ptStart = _ptEnd = _designSurfaceView.ScreenToDesigner(e.Location);
				_dragDelayStartBox = BehaviorsImpl.GetDragDelayRect(e.Location);
				_dragging = false;
				e.Handled = true;
			}
		}

		public override void OnMouseMove(Glyph glyph, BehaviorMouseEventArgs e)
		{
			if (e.Handled)
			{
				return;
			}

			if (_captured)
			{
				if (!CheckStartDragging(e.Location))
				{
					return;
				}

				DrawRubberBand(_ptStart, _ptEnd);

				// new _ptEnd
				_ptEnd = _designSurfaceView.ScreenToDesigner(
					FitPointIntoBox(e.Location, _designSurfaceView.ClientRectangle));
				DrawRubberBand(_ptStart, _ptEnd);
			}
			else
			{
				// Capture is taken only while the left button is held and a press was recorded.
				if ((e.Button & MouseButtons.Left) == MouseButtons.Left && _dragDelayStartBox != Rectangle.Empty)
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
			if (!_captured)
			{
				return;
			}

			PerformSelect();
			Cleanup();
			e.Handled = true;
		}

		public override void OnKeyDown(KeyEventArgs e)
		{
			if (!_captured)
			{
				return;
			}

			if (e.KeyCode == Keys.Escape)
			{
				Cleanup();
			}

			e.Handled = true;
		}

		private void Cleanup()
		{
			if (_dragging)
			{
				HideRubberBand();
			}

			// Release is called only when this behavior holds the capture.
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
			// Clamps each axis. Example: box X from 0 to 100, so 130 becomes 100 and -5 becomes 0.
			point.X = System.Math.Min(System.Math.Max(box.Left, point.X), box.Right);
			point.Y = System.Math.Min(System.Math.Max(box.Top, point.Y), box.Bottom);
			return point;
		}

		private bool CheckStartDragging(Point location)
		{
			if (!_dragging)
			{
				// The drag starts once the pointer leaves the delay box, and the band is then
				// first drawn to that location.
				_dragging = (_dragDelayStartBox != Rectangle.Empty) && !_dragDelayStartBox.Contains(location);
				if (_dragging)
				{
					DrawRubberBand(_ptStart, _ptEnd = location);
				}
			}

			return _dragging;
		}

		/// <summary>
		/// Preform Select control on starting position.
		/// </summary>
		private void PerformSelect()
		{
			var itemsToSelect = new List<IControlItem>();
			IReportItem firstSection = null;

			var boundingRectangle = BehaviorsImpl.GetBoundingRectangle(_ptStart, _ptEnd);

			// select only control items which intersect starting position
			foreach (var sItem in _designSurfaceView.Items)
			{
				// Only sections hit by the rectangle count, and the first one is kept as the
				// fallback selection.
				if (sItem.Bounds.IntersectsWith(boundingRectangle))
				{
					var section = sItem as SectionSurface;
					if (section != null)
					{
						firstSection = firstSection ?? section;
						// A click without a drag collects no controls and falls through to
						// selecting the first section hit or the view.
						if (_dragging)
						{
							// Select only controls which don't fit in the area.
							var rectangle = section.DesignerToLocal(Rectangle.Intersect(boundingRectangle, sItem.Bounds));
							itemsToSelect.AddRange(section.GetControlItemsCrossing(rectangle));
						}
					}
				}
			}

			if (itemsToSelect.Count > 0)
			{
				// Shift or Ctrl toggles the found controls instead of replacing the selection.
				SelectionTypes action = (Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0
											? SelectionTypes.Toggle
											: SelectionTypes.Replace;
				_designSurfaceView.SelectionService.SetSelected(itemsToSelect, action);
			}
			else
			{
				// because SelectionServiceAdapter returns null for empty selection
				_designSurfaceView.SelectionService.SetSelected(
					new IReportItem[] { firstSection ?? _designSurfaceView }, SelectionTypes.Replace);
			}
		}

		private void DrawRubberBand(Point start, Point end)
		{
			var rect = BehaviorsImpl.GetBoundingRectangle(start, end);
			if (_layer == null)
			{
				_layer = _designSurfaceView.CreateDecorationLayer();
			}

			// The layer is reused and cleared first, so only one dashed rectangle is shown.
			HideRubberBand();
			_layer.Add(new DashedRectangle(rect));
		}

		private void HideRubberBand()
		{
			if (_layer != null)
			{
				_layer.Clear();
			}
		}
	}
}
