/*
 * Snaps controls being dragged or resized on a report design surface to the edges of other
 * controls and to section boundaries. It also draws guide lines where edges line up. A move is
 * bracketed by BeginMove and EndMove. Between them, MoveControls, MoveByStep and PaintDecoration
 * each lazily build two point lists: one for the moving controls, and one for fixed targets that
 * is rebuilt whenever the move options change. Snap finds the nearest target inside a sensitivity
 * window and returns the correction to add to the drag offset. CalculateNearestStep finds the
 * distance to the next target for keyboard steps. EndMove releases the lists and the decoration
 * layer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;
namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
	/// <summary>
	/// Represents an object containing all the information about the designer surface and the snap functionality on it.
	/// </summary>
	internal sealed class SnapLineSurface : IDesignSurface, IDisposable
	{
		/// <summary>
		/// Tolerance used twice: scaled by sensitivity, it decides whether two points already
		/// coincide and get a guide line; unscaled, it is the smallest offset a keyboard step will
		/// jump to. For example, with sensitivity 2 the drawing threshold is 0.002.
		/// </summary>
		private const float SnapMatchDistance = 0.001f;

		private IList<IControlItemView> _movingControlViews;
		/// <summary>
		/// Built on first use from the moving views and the current hit-test handle, and reused for
		/// the whole move. EndMove sets it back to null.
		/// </summary>
		private List<SurfaceSnapPoint> _movingSnapPoints;
		/// <summary>
		/// Section boundaries plus the points of every non-moving control in an expanded section.
		/// Rebuilt whenever the options passed in differ from _moveOptions.
		/// </summary>
		private List<SurfaceSnapPoint> _fixedSnapPoints;

		/// <summary>
		/// Created on the first PaintDecoration and cleared on each later paint. EndMove removes it
		/// from the view.
		/// </summary>
		private IDecorationLayer _decorationLayer;

		private HitTestPoints _hitTestPoints;
		private MoveControlsOptions _moveOptions;
		private readonly DesignSurfaceView _designSurfaceView;
		private readonly float _sensitivity;
		/// <summary>
		/// Multiplies each fixed point's snap window in Snap and the match threshold in
		/// DrawSnapLines. The constructor only accepts values above zero.
		/// </summary>
		private float Sensitivity
		{
			get { return _sensitivity; }
		}

		/// <summary>Initializes a new instance of the SnapLineSurface class</summary>
		/// <param name="designSurfaceView">Design surface view.</param>
		/// <param name="sensitivity">Snap lines sensitivity.</param>
		/// <exception cref="ArgumentOutOfRangeException">Sensitivity &lt;= 0</exception>
		internal SnapLineSurface(DesignSurfaceView designSurfaceView, float sensitivity)
		{
			if (sensitivity <= 0)
				throw new ArgumentOutOfRangeException("sensitivity");
			_designSurfaceView = designSurfaceView;
			_sensitivity = sensitivity;
		}


		/// <summary>
		/// Copies the list so that later changes to the caller's list do not affect the move. An
		/// empty list leaves _movingControlViews as it was, so the other members still throw unless
		/// an earlier move is active. Resetting _moveOptions to None makes the first call's options
		/// take part in the comparison in EnsureSnapPointsCalculated.
		/// </summary>
		public void BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
		{
			if (controlViews == null)
				throw new ArgumentNullException("controlViews");
			if (controlViews.Count > 0)
			{
				_movingControlViews = new List<IControlItemView>(controlViews);
				_hitTestPoints = hitTestPoints;
			}
			_moveOptions = MoveControlsOptions.None;
		}

		/// <summary>
		/// Clears every piece of per-move state so that the next BeginMove recomputes the snap
		/// points from scratch. Safe to call repeatedly, because each field is checked for null
		/// first.
		/// </summary>
		public void EndMove()
		{
			if (_fixedSnapPoints != null)
			{
				_fixedSnapPoints.Clear();
				_fixedSnapPoints = null;
			}
			if (_movingSnapPoints != null)
			{
				_movingSnapPoints.Clear();
				_movingSnapPoints = null;
			}
			if (_movingControlViews != null)
			{
				_movingControlViews.Clear();
				_movingControlViews = null;
			}
			if (_decorationLayer != null)
			{
				_designSurfaceView.RemoveDecorationLayer(_decorationLayer);
				_decorationLayer = null;
			}
			_hitTestPoints = HitTestPoints.HitNull;
		}

		/// <summary>
		/// Returns the drag offset corrected so that the nearest snappable moving point lands
		/// exactly on its target. With NoSnap, any guide lines already drawn are cleared and the
		/// offset comes back unchanged.
		/// </summary>
		public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
		{
			if (_movingControlViews == null)
				throw new InvalidOperationException("No beginMove call was made");

			if (((options & MoveControlsOptions.NoSnap) != 0))
			{
				if (_decorationLayer != null)
					_decorationLayer.Clear();

				return delta;
			}

			EnsureSnapPointsCalculated(options);

			// Snap top left point of moving rectangle and bottom right point.
			var snapResult = Snap(
				_movingSnapPoints.ConvertAll(surfaceSnapPoint => SurfaceSnapPoint.Move(delta, surfaceSnapPoint)),
				_fixedSnapPoints, DoHorizontalSnap, DoVerticalSnap, Sensitivity);

			// Snap returns fixed minus moving coordinate. For example, a target at X 2.0 and a
			// shifted moving point at 1.95 give +0.05, so the final offset places the point
			// exactly on 2.0. If no target was in range, zero is added.
			delta.Width += snapResult.HorizontalDelta;
			delta.Height += snapResult.VerticalDelta;

			return delta;
		}

		/// <summary>
		/// Handles a keyboard nudge. Only the sign of each axis is kept, so (3, -0.5) becomes (1,
		/// -1).
		/// </summary>
		public SizeF MoveByStep(SizeF direction, MoveControlsOptions options)
		{
			if (_movingControlViews == null)
				throw new InvalidOperationException("No beginMove call was made");

			direction = new SizeF(Math.Sign(direction.Width), Math.Sign(direction.Height));
			// Scaled pixel step; used as the result only when snapping is turned off.
			var result = NullSurface.PixelStep;
			result.Width *= direction.Width;
			result.Height *= direction.Height;

			if (((options & MoveControlsOptions.NoSnap) != 0))
			{
				return result;
			}

			EnsureSnapPointsCalculated(options);

			// With snapping on, the step becomes the distance to the nearest target in the pressed
			// direction. An axis with no target ahead gets 0 rather than the pixel step.
			result = CalculateNearestStep(direction, _movingSnapPoints, _fixedSnapPoints);

			// Resizing by the top or bottom handle disables horizontal snapping, so that axis does
			// not move at all.
			if (!DoHorizontalSnap)
			{
				result.Width = 0;
			}
			if (!DoVerticalSnap)
			{
				result.Height = 0;
			}
			return result;
		}

		/// <summary>
		/// Uses the same shifted points as MoveControls, but only draws lines for pairs that
		/// already coincide. It does not change the offset.
		/// </summary>
		public void PaintDecoration(SizeF delta, MoveControlsOptions options)
		{
			if (((options & MoveControlsOptions.NoSnap) != 0))
				return;

			EnsureSnapPointsCalculated(options);

			// Snap top left point of moving rectangle and bottom right point.
			DrawSnapLines(
				_movingSnapPoints.ConvertAll(surfaceSnapPoint => SurfaceSnapPoint.Move(delta, surfaceSnapPoint)),
				_fixedSnapPoints, DoHorizontalSnap, DoVerticalSnap);
		}

		/// <summary>
		/// Example: with HitBottom this is false while DoVerticalSnap stays true, so only Y
		/// coordinates are snapped.
		/// </summary>
		private bool DoHorizontalSnap
		{
			// We have a moving rectangle. Resizing by bottom or right sides. Left point is fixed.
			// We can snap only to certain points: fixed left point or right point, because width is changed.
			get { return _hitTestPoints != HitTestPoints.HitBottom && _hitTestPoints != HitTestPoints.HitTop; }
		}

		private bool DoVerticalSnap
		{
			// We have a moving rectangle. Resizing by bottom or right sides. Top point is fixed.
			// We can snap only to certain points: fixed top point or bottom point, because height is changed.
			get { return _hitTestPoints != HitTestPoints.HitLeft && _hitTestPoints != HitTestPoints.HitRight; }
		}

		/// <summary>
		/// Must run before the lists are read. Copy mode adds the moving controls' own views as
		/// targets, so a change of options forces the fixed list to be rebuilt.
		/// </summary>
		private void EnsureSnapPointsCalculated(MoveControlsOptions options)
		{
			if (_movingSnapPoints == null)
			{
				_movingSnapPoints = _movingControlViews.SelectMany(
							itemView => GetSnapPoints(itemView, _hitTestPoints),
							(itemView, snapPoint) => new SurfaceSnapPoint(snapPoint, itemView.Surface)).ToList();
			}
			if (options != _moveOptions || _fixedSnapPoints == null)
			{
				_moveOptions = options;

				// Reuses the existing list instance when possible; the section boundaries are
				// always added before the control points.
				if (_fixedSnapPoints != null)
				{
					_fixedSnapPoints.Clear();
				}
				else
				{
					_fixedSnapPoints = new List<SurfaceSnapPoint>();
				}

				AddSectionsBoundaries();

				// Controls in collapsed sections are skipped. Passing HitNull makes GetSnapPoints
				// return each control's fixed points.
				var fixedControlBouds = from itemView in GetFixedControlViews(options)
										where _designSurfaceView.IsSectionExpanded(itemView.Surface)
										from snapPoint in GetSnapPoints(itemView, HitTestPoints.HitNull)
										select new SurfaceSnapPoint(snapPoint, itemView.Surface);

				_fixedSnapPoints.AddRange(fixedControlBouds.ToList());
			}
		}

		/// <summary>
		/// Drops every control that is being moved, unless the option is exactly Copy. In that case
		/// the originals stay in place and remain valid targets.
		/// </summary>
		private IEnumerable<IControlItemView> GetFixedControlViews(MoveControlsOptions moveOptions)
		{
			var movedItems = _movingControlViews
				.Select(itemView => itemView.ControlItem).Distinct().ToList();

			var fixedControls = from control in GetAllReportControls(_designSurfaceView)
								where control != null && (!movedItems.Contains(control) || moveOptions == MoveControlsOptions.Copy)
								from view in _designSurfaceView.GetControlViews(control)
								select view;
			return fixedControls;
		}

		/// <summary>
		/// A cross-section control is listed only from the section whose report item is its parent.
		/// Other controls are kept from every section that lists them.
		/// </summary>
		private static IEnumerable<IControlItem> GetAllReportControls(DesignSurfaceView designSurfaceView)
		{
			var fixedControls = from section in ((IActiveReportItem)designSurfaceView).Sections
								from controlItem in section.Controls
								select new { section, controlItem }
								into b
								where
									!(b.controlItem is CrossSectionControlItem) ||
									b.controlItem.ReportItem.Parent == b.section.ReportItem
								select b.controlItem;
			return fixedControls;
		}

		/// <summary>
		/// Each section gets top and bottom edge points at X 0 and at PrintWidth, with Y local to
		/// the section's own surface. The first section also gets left/right points at its top, and
		/// the last section gets them at its bottom. A report with one section therefore gets eight
		/// points.
		/// </summary>
		private void AddSectionsBoundaries()
		{
			SectionReport report = _designSurfaceView.Report;
			if (report == null)
				return;

			SectionCollection sections = report.Sections;
			for (int i = 0; i < sections.Count; i++)
			{
				Section section = sections[i];
				var surface = _designSurfaceView.GetSectionSurface(section);

				// Left and right sides at the top of the first section.
				if (i == 0)
				{
					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(
							SnapLineType.SectionLeft,
							PointF.Empty),
						surface));

					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(
							SnapLineType.SectionRight,
							new PointF(report.PrintWidth, 0)),
						surface));
				}

				// Left and right sides at the bottom of the last section.
				if (i == sections.Count - 1)
				{
					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(
							SnapLineType.SectionLeft,
							new PointF(0, section.Height)),
						surface));

					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(
							SnapLineType.SectionRight,
							new PointF(report.PrintWidth, section.Height)),
						surface));
				}

				// Section top side.
				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionTop, PointF.Empty),
					surface));


				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionTop, new PointF(report.PrintWidth, 0)),
					surface));

				// Section bottom side.
				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionBottom, new PointF(0, section.Height)),
					surface));

				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionBottom, new PointF(report.PrintWidth, section.Height)),
					surface));
			}
		}

		/// <summary>
		/// Brute-force search over every moving/fixed pair. The horizontal axis compares X values
		/// and the vertical axis compares Y values. A pair qualifies when the moving coordinate
		/// lies inside the fixed point's asymmetric window. For example, with X 2.0,
		/// SnapDistance.Left 0.1, Right 0.2 and sensitivity 1, the window is 1.9 to 2.2.
		/// </summary>
		internal static SnapResult Snap(IEnumerable<SurfaceSnapPoint> movingSnapPoints, IEnumerable<SurfaceSnapPoint> fixedSnapPoints, bool doHorizontalSnap, bool doVerticalSnap, float sensitivity)
		{
			float minHorizontalDistance = float.PositiveInfinity;
			SnapPoint horizontalSnapPoint = SnapPoint.Empty;
			float minVerticalDistance = float.PositiveInfinity;
			SnapPoint verticalSnapPoint = SnapPoint.Empty;

			if (doHorizontalSnap || doVerticalSnap)
			{
				foreach (var movingPoint in movingSnapPoints)
				{
					foreach (var fixedPoint in fixedSnapPoints)
					{
						if (!AreSnappable(fixedPoint, movingPoint))
							continue;

						if (doHorizontalSnap && IsHorizontalSnapDirection(fixedPoint.SnapDirection))
						{
							float sensitivityDistLeft = fixedPoint.SnapDistance.Left * sensitivity;
							float sensitivityDistRight = fixedPoint.SnapDistance.Right * sensitivity;
							if ((fixedPoint.X - sensitivityDistLeft) <= movingPoint.X && movingPoint.X <= (fixedPoint.X + sensitivityDistRight))
							{
								float distance = fixedPoint.X - movingPoint.X;
								// Strict comparison keeps the first pair found when two candidates
								// are equally close. The signed distance is stored because it is
								// added to the drag offset.
								if (Math.Abs(distance) < Math.Abs(minHorizontalDistance))
								{
									minHorizontalDistance = distance;
									horizontalSnapPoint = movingPoint;
								}
							}
						}

						if (doVerticalSnap && IsVerticalSnapDirection(fixedPoint.SnapDirection))
						{
							float sensitivityDistTop = fixedPoint.SnapDistance.Top * sensitivity;
							float sensitivityDistBottom = fixedPoint.SnapDistance.Bottom * sensitivity;
							if ((fixedPoint.Y - sensitivityDistTop) <= movingPoint.Y && movingPoint.Y <= (fixedPoint.Y + sensitivityDistBottom))
							{
								float distance = fixedPoint.Y - movingPoint.Y;
								if (Math.Abs(distance) < Math.Abs(minVerticalDistance))
								{
									minVerticalDistance = distance;
									verticalSnapPoint = movingPoint;
								}
							}
						}
					}
				}
			}
			// An axis that never found a candidate still holds infinity; that becomes a zero
			// correction, and the snap point on that axis stays SnapPoint.Empty.
			minHorizontalDistance = float.IsInfinity(minHorizontalDistance) ? 0 : minHorizontalDistance;
			minVerticalDistance = float.IsInfinity(minVerticalDistance) ? 0 : minVerticalDistance;

			return new SnapResult(horizontalSnapPoint, minHorizontalDistance, verticalSnapPoint, minVerticalDistance);
		}

		/// <summary>
		/// Vertical-to-vertical pairs snap only within the same section surface, since Y values are
		/// local to each surface. Types must match, except that opposite
		/// bounds (left/right, top/bottom) may snap so controls can abut edge to edge.
		/// </summary>
		private static bool AreSnappable(SurfaceSnapPoint fixedPoint, SurfaceSnapPoint movingPoint)
		{
			var movingSnapLineDirection = movingPoint.SnapDirection;
			var fixedSnapLineDirection = fixedPoint.SnapDirection;

			// Horizontal-direction pairs may match across different section surfaces.
			if (movingSnapLineDirection == fixedSnapLineDirection &&
				movingSnapLineDirection == SnapDirection.Vertical &&
				movingPoint.Surface != fixedPoint.Surface)
				return false;

			var movingSnapLineType = movingPoint.SnapLineType;
			var fixedSnapLineType = fixedPoint.SnapLineType;
			if (movingSnapLineType != fixedSnapLineType)
			{
				if (!(movingSnapLineType == SnapLineType.BoundLeft && fixedSnapLineType == SnapLineType.BoundRight)
					&& !(movingSnapLineType == SnapLineType.BoundRight && fixedSnapLineType == SnapLineType.BoundLeft)
					&& !(movingSnapLineType == SnapLineType.BoundTop && fixedSnapLineType == SnapLineType.BoundBottom)
					&& !(movingSnapLineType == SnapLineType.BoundBottom && fixedSnapLineType == SnapLineType.BoundTop))
					return false;
			}
			return true;
		}

		/// <summary>
		/// For each axis, keeps the smallest absolute offset whose sign matches the direction and
		/// that exceeds the match tolerance. A point that already sits on a target is therefore
		/// skipped, and the step moves on to the next one. A zero direction component never
		/// matches, because an offset of zero is excluded.
		/// </summary>
		private static SizeF CalculateNearestStep(SizeF direction, IEnumerable<SurfaceSnapPoint> movingPoints, IEnumerable<SurfaceSnapPoint> fixedPoints)
		{

			var result = new SizeF(float.MaxValue, float.MaxValue);

			var minOffset = Math.Max(SnapMatchDistance, SnapMatchDistance);
			foreach (var movingPoint in movingPoints)
			{
				foreach (var fixedPoint in fixedPoints)
				{
					if (!AreSnappable(fixedPoint, movingPoint))
						continue;

					if ((fixedPoint.SnapDirection & SnapDirection.Horizontal) != 0)
					{
						var xOffset = fixedPoint.X - movingPoint.X;
						if (Math.Sign(xOffset) == direction.Width &&
							Math.Abs(xOffset) > minOffset)
						{
							result.Width = Math.Min(result.Width, Math.Abs(xOffset));
						}
					}

					if ((fixedPoint.SnapDirection & SnapDirection.Vertical) != 0)
					{
						var yOffset = fixedPoint.Y - movingPoint.Y;
						if (Math.Sign(yOffset) == direction.Height &&
							Math.Abs(yOffset) > minOffset)
						{
							result.Height = Math.Min(result.Height, Math.Abs(yOffset));
						}

					}
				}
			}
			// No target found on an axis; return 0 instead of the sentinel.
			if (result.Width == float.MaxValue)
				result.Width = 0;

			if (result.Height == float.MaxValue)
				result.Height = 0;

			// Restores the sign; for example, a nearest distance of 0.25 with direction -1 gives
			// -0.25.
			result.Width = result.Width * direction.Width;
			result.Height = result.Height * direction.Height;
			return result;
		}

		/// <summary>
		/// Draws lines only for pairs that already coincide within the scaled tolerance, which is
		/// normally after Snap has aligned them. Unlike Snap, this checks the moving point's
		/// direction flag rather than the fixed point's.
		/// </summary>
		private void DrawSnapLines(IEnumerable<SurfaceSnapPoint> movingSnapPoints, IEnumerable<SurfaceSnapPoint> fixedSnapPoints, bool doHorizontalSnap, bool doVerticalSnap)
		{
			if (_decorationLayer == null)
			{
				_decorationLayer = _designSurfaceView.CreateDecorationLayer();
			}
			else
			{
				_decorationLayer.Clear();
			}

			if (doHorizontalSnap || doVerticalSnap)
			{
				foreach (var movingPoint in movingSnapPoints)
				{
					foreach (var fixedPoint in fixedSnapPoints)
					{
						if (!AreSnappable(fixedPoint, movingPoint))
							continue;

						// We use a small "magic number" to determine whether we are already snapped.
						float minHorizontalSnapMatchDistance = SnapMatchDistance * Sensitivity;
						float minVerticalSnapMatchDistance = SnapMatchDistance * Sensitivity;

						// Check if we are already snapped horizontally. We use Abs to make sure the offset is
						// very small, as one is fixed and one is moving it will never be equal.
						if (doHorizontalSnap && IsHorizontalSnapDirection(movingPoint.SnapDirection) &&
							Math.Abs(fixedPoint.X - movingPoint.X) < minHorizontalSnapMatchDistance)
						{
							// Convert to a Point in design surface coordinate system.
							var movingDesignerPoint = movingPoint.ToDesignerPoint();
							var fixedDesignerPoint = fixedPoint.ToDesignerPoint();
							// Both endpoints are set to their average X, so the drawn line is
							// exactly straight even when the two coordinates differ by a tiny
							// amount.
							movingDesignerPoint.X = fixedDesignerPoint.X = (movingDesignerPoint.X + fixedDesignerPoint.X) / 2;

							var snapLine = new SnapLine(movingPoint.SnapLineType, movingDesignerPoint, fixedDesignerPoint, _designSurfaceView);
							_decorationLayer.Add(snapLine);
						}
						// Check if we are already snapped vertically
						else if (doVerticalSnap && IsVerticalSnapDirection(movingPoint.SnapDirection) &&
							Math.Abs(fixedPoint.Y - movingPoint.Y) < minVerticalSnapMatchDistance)
						{
							// Convert to a Point in design surface coordinate system.
							var movingDesignerPoint = movingPoint.ToDesignerPoint();
							var fixedDesignerPoint = fixedPoint.ToDesignerPoint();
							movingDesignerPoint.Y = fixedDesignerPoint.Y = (movingDesignerPoint.Y + fixedDesignerPoint.Y) / 2;

							var snapLine = new SnapLine(movingPoint.SnapLineType, movingDesignerPoint, fixedDesignerPoint, _designSurfaceView);
							_decorationLayer.Add(snapLine);
						}
					}
				}

			}
		}

		/// <summary>
		/// Mask test: this is true whenever the Vertical flag is set, including in a value that
		/// also has Horizontal set.
		/// </summary>
		private static bool IsVerticalSnapDirection(SnapDirection direction)
		{
			const SnapDirection verticalCheckMask = SnapDirection.Vertical;
			return ((direction & verticalCheckMask) == verticalCheckMask);
		}

		private static bool IsHorizontalSnapDirection(SnapDirection direction)
		{
			const SnapDirection horizontalCheckMask = SnapDirection.Horizontal;
			return ((direction & horizontalCheckMask) == horizontalCheckMask);
		}

		/// <summary>
		/// HitNull selects the fixed point set, and any handle value asks for the points that move
		/// with that handle. Because of this, fixed controls are always queried with HitNull.
		/// </summary>
		private static IEnumerable<SnapPoint> GetSnapPoints(ISnapPointProvider snapPointProvider, HitTestPoints hitTestPoints)
		{
			if (hitTestPoints != HitTestPoints.HitNull)
			{
				return snapPointProvider.GetMovingPoints(hitTestPoints);
			}
			return snapPointProvider.GetFixedPoints();
		}

		/// <summary>
		/// Disposing has the same effect as ending the move, so the decoration layer is removed
		/// from the view.
		/// </summary>
		public void Dispose()
		{
			EndMove();
		}
	}
}
