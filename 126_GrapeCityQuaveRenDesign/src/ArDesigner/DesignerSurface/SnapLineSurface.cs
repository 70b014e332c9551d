using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
	/// <summary>
	/// The Move Object Command uses this class to get the count of pixels the mouse
	/// was moved in both direction each time it receives a MouseMove event.
	/// </summary>
	/// <remarks>
	/// Some important facts:
	///   1. Surface and all of its layers deal with points in "surface view units".
	///   2. DesignSurfaceView deals in "designer units", so we have to do a
	///      conversion when painting.
	/// </remarks>
	internal sealed class SnapLineSurface : IDesignSurface, IDisposable
	{
		private const float SnapMatchDistance  = 0.001f;
		private IList<IControlItemView> _movingControlViews;
		private List<SurfaceSnapPoint> _movingSnapPoints;
		private List<SurfaceSnapPoint> _fixedSnapPoints;
		private IDecorationLayer _decorationLayer;
		private readonly DesignSurfaceView _designSurfaceView;
		private readonly float _sensitivity;
		private HitTestPoints _hitTestPoints;
		private MoveControlsOptions _moveOptions;

		/// <summary>
		/// Initializes a new instance of the <c>SnapLineSurface</c> class with
		/// the specified sensitivity,
		/// </summary>
		/// <param name="designSurfaceView">The DesignSurfaceView that contains the report items which could be selected for moving.</param>
		/// <param name="sensitivity">The sensitivity for snap lines. The value should be 
		/// greater than 0. 1 means default sensitivity. 2 is two times than default, and 0.5 is 
		/// two times lower than default.</param>
		internal SnapLineSurface(DesignSurfaceView designSurfaceView, float sensitivity)
		{
			// Zero or a negative value would collapse or invert the snap windows in Snap.
			if(sensitivity <= 0)
			{
				throw new ArgumentOutOfRangeException("sensitivity");
			}

			_designSurfaceView = designSurfaceView;
			_sensitivity = sensitivity;
		}

		private float Sensitivity
		{
			get { return _sensitivity; }
		}

		/// <summary>
		/// Begins a move sequence for the report items represented by the 
		/// specified <paramref name="controlViews"/>.
		/// </summary>
		/// <param name="controlViews">The collection of report item views.</param>
		/// <param name="hitTestPoints">The control points to move.</param>		
		public void BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
		{
			if(controlViews == null)
			{
				throw new ArgumentNullException("controlViews");
			}

			// An empty list keeps the views and hit points from before. If there were none, the
			// move calls throw.
			if (controlViews.Count > 0)
			{
				_movingControlViews = new List<IControlItemView>(controlViews);
				_hitTestPoints = hitTestPoints;
			}

			// With no fixed points cached, the next EnsureSnapPointsCalculated rebuilds them for
			// whatever options it gets.
			_moveOptions = MoveControlsOptions.None;
		}
				
		/// <summary>
		/// Ends a move sequence.
		/// </summary>
		public void EndMove()
		{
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
			if (_fixedSnapPoints != null)
			{
				_fixedSnapPoints.Clear();
				_fixedSnapPoints = null;
			}
			if (_decorationLayer != null)
			{
				// The layer belongs to the view, so it is removed there as well as dropped here.
				_designSurfaceView.RemoveDecorationLayer(_decorationLayer);
				_decorationLayer = null;
			}

			// HitNull turns both snap axes back on for the next sequence.
			_hitTestPoints = HitTestPoints.HitNull;
		}

		/// <summary>
		/// Moves the report items represented by the selected control views on the 
		/// surface by a distance of <paramref name="delta"/>. In design mode, the 
		/// designer calls this method when the user moves his mouse over the selected 
		/// report items.
		/// </summary>
		/// <param name="delta">The distance to move in surface view units.</param>
		///  <param name="options">The options for moving.</param>
		/// <returns>The actual count of pixels the selected report items are moved with adjustment to snap points.</returns>
		public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
		{
			if(_movingControlViews == null)
			{
				throw new InvalidOperationException("No beginMove call was made");
			}

			if ((options & MoveControlsOptions.NoSnap) == 0)
			{
				EnsureSnapPointsCalculated(options);

				// The cached points hold the positions they had when gathered; shifting them by
				// delta gives where they would land.
				var movingSnapPointsCalculated = _movingSnapPoints.ConvertAll(surfaceSnapPoint => SurfaceSnapPoint.Move(delta, surfaceSnapPoint));
				var snapResult = Snap(movingSnapPointsCalculated, _fixedSnapPoints, DoHorizontalSnap, DoVerticalSnap, Sensitivity);
				// The snap correction is added to the requested delta. Example: a width of 10 with
				// a correction of -3 moves 7.
				delta.Width += snapResult.HorizontalDelta;
				delta.Height += snapResult.VerticalDelta;
			}

			// Lines from the previous position are cleared; PaintDecoration draws the current
			// ones.
			if (_decorationLayer != null)
			{
				_decorationLayer.Clear();
			}

			return delta;
		}

		public SizeF MoveByStep(SizeF direction, MoveControlsOptions options)
		{
			if (_movingControlViews == null)
			{
				throw new InvalidOperationException("No beginMove call was made");
			}

			// We only want unit steps, so take the signs of the inputs
			float stepX = Math.Sign(direction.Width);
			float stepY = Math.Sign(direction.Height);

			SizeF step;
			direction = new SizeF(stepX, stepY);

			// Step along our main direction by our grid step and then see how
			// far away we are from the nearest object, in the direction of travel.
			// Report that distance as the step. This gives us a simple object snap.
			step = NullSurface.PixelStep;
			step.Width *= direction.Width;
			step.Height *= direction.Height;

			// NoSnap moves exactly one pixel step per axis in the sign of direction.
			if ((options & MoveControlsOptions.NoSnap) != 0)
			{
				return step;
			}
			EnsureSnapPointsCalculated(options);

			// The pixel step worked out above is replaced here. With snapping on, a step goes to
			// the next target, or is 0 if none lies ahead.
			step = CalculateNearestStep(direction, _movingSnapPoints, _fixedSnapPoints);

			if (!DoHorizontalSnap)
			{
				step.Width = 0;
			}
			if (!DoVerticalSnap)
			{
				step.Height = 0;
			}

			return step;
		}

		public void PaintDecoration(SizeF delta, MoveControlsOptions options)
		{
			if ((options & MoveControlsOptions.NoSnap) != 0)
			{
				return;
			}
			EnsureSnapPointsCalculated(options);

			var movingSnapPointsCalculated = _movingSnapPoints.ConvertAll(surfaceSnapPoint => SurfaceSnapPoint.Move(delta, surfaceSnapPoint));
			DrawSnapLines(movingSnapPointsCalculated, _fixedSnapPoints, DoHorizontalSnap, DoVerticalSnap);
		}

		/// <summary>
		/// Dragging a top or bottom handle changes only Y, so X is not snapped.
		/// </summary>
		private bool DoHorizontalSnap
		{
			get
			{
				switch (_hitTestPoints)
				{
					case HitTestPoints.HitBottom:
					case HitTestPoints.HitTop:
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Dragging a left or right handle changes only X, so Y is not snapped.
		/// </summary>
		private bool DoVerticalSnap
		{
			get
			{
				switch (_hitTestPoints)
				{
					case HitTestPoints.HitLeft:
					case HitTestPoints.HitRight:
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Moving points are gathered once per move sequence. Fixed points are rebuilt whenever the
		/// options change, because Copy turns the moved items themselves into targets.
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
				if (_fixedSnapPoints == null)
				{
					_fixedSnapPoints = new List<SurfaceSnapPoint>();
				}
				else
				{
					_fixedSnapPoints.Clear();
				}
				AddSectionsBoundaries();

				IEnumerable<SurfaceSnapPoint> fixedControlsSnapPoints = GetFixedControlViews(options)
					.Where(itemView => _designSurfaceView.IsSectionExpanded(itemView.Surface))
					.SelectMany(itemView => GetSnapPoints(itemView, HitTestPoints.HitNull),
						(itemView, snapPoint) => new SurfaceSnapPoint(snapPoint, itemView.Surface));
				_fixedSnapPoints.AddRange(fixedControlsSnapPoints.ToList());
			}
		}

		/// <summary>
		/// Gets surface control views of items that should snap surface to moving control.
		/// </summary>
		/// <param name="moveOptions">Current move options.</param>
		/// <returns>The enumeration of still fixed control views.</returns>
		private IEnumerable<IControlItemView> GetFixedControlViews(MoveControlsOptions moveOptions)
		{
			var movedItems = _movingControlViews.Select(itemView => itemView.ControlItem).Distinct().ToList();
			return GetAllReportControls(_designSurfaceView)
				.Where(control => control != null && (!movedItems.Contains(control) || moveOptions == MoveControlsOptions.Copy))
				.SelectMany(control => _designSurfaceView.GetControlViews(control), (control, view) => view);
		}

		private static IEnumerable<IControlItem> GetAllReportControls(DesignSurfaceView designSurfaceView)
		{
			return ((IActiveReportItem)designSurfaceView).Sections
				.SelectMany(section => section.Controls, (section, controlItem) => new { section, controlItem })
				.Where(a => !(a.controlItem is CrossSectionControlItem) || a.controlItem.ReportItem.Parent == a.section.ReportItem)
				.Select(a => a.controlItem);
		}

		/// <summary>
		/// Adds the section edges as fixed targets. The first section also gets the report's
		/// top-left and top-right corners, and the last section gets its bottom corners. Every
		/// section gets its top and bottom edge at X = 0 and at PrintWidth. With no report, only
		/// item points remain.
		/// </summary>
		private void AddSectionsBoundaries()
		{
			GrapeCity.QuaveRen.SectionReport report = _designSurfaceView.Report;
			if (report == null)
				return;

			for (var i = 0; i < report.Sections.Count; i++)
			{
				GrapeCity.QuaveRen.SectionReportModel.Section section = report.Sections[i];
				SectionSurface surface = _designSurfaceView.GetSectionSurface(section);

				if (i == 0)
				{
					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(SnapLineType.__Section, new PointF(0, 0)),
						surface));
					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(SnapLineType.SectionRight, new PointF(report.PrintWidth, 0)),
						surface));
				}

				if (i == report.Sections.Count - 1)
				{
					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(SnapLineType.__Section, new PointF(0, section.Height)),
						surface));
					_fixedSnapPoints.Add(new SurfaceSnapPoint(
						new SnapPoint(SnapLineType.SectionRight, new PointF(report.PrintWidth, section.Height)),
						surface));
				}
				
				// Create snaps for the edges of the top level sections
				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionTop, new PointF(0, 0)),
					surface));
				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionTop, new PointF(report.PrintWidth, 0)),
					surface));
				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionBottom, new PointF(0, section.Height)),
					surface));
				_fixedSnapPoints.Add(new SurfaceSnapPoint(
					new SnapPoint(SnapLineType.SectionBottom, new PointF(report.PrintWidth, section.Height)),
					surface));
			}
		}

		/// <summary>
		/// Finds the smallest correction, per axis, that puts one moving point onto a fixed point
		/// whose snap window contains it. A fixed point pulls only if its direction allows that
		/// axis. Example: fixed X = 100 with SnapDistance Left = Right = 5 and sensitivity 2
		/// accepts moving X from 90 to 110; a moving X of 93 gives +7. An axis with no match
		/// returns 0.
		/// </summary>
		internal static SnapResult Snap(IEnumerable<SurfaceSnapPoint> movingSnapPoints, IEnumerable<SurfaceSnapPoint> fixedSnapPoints, bool doHorizontalSnap, bool doVerticalSnap, float sensitivity)
		{
			float horizontalDelta = float.PositiveInfinity;
			SnapPoint horizontalSnapPoint = SnapPoint.Empty;
			float verticalDelta = float.PositiveInfinity;
			SnapPoint verticalSnapPoint = SnapPoint.Empty;

			if (doHorizontalSnap || doVerticalSnap)
			{
				foreach (SurfaceSnapPoint movingPoint in movingSnapPoints)
				{
					foreach (SurfaceSnapPoint fixedPoint in fixedSnapPoints)
					{
						if (AreSnappable(fixedPoint, movingPoint))
						{
							if (doHorizontalSnap && IsHorizontalSnapDirection(fixedPoint.SnapDirection))
							{
								float nearLimit = (fixedPoint.SnapDistance.Left * sensitivity);
								float farLimit = (fixedPoint.SnapDistance.Right * sensitivity);
								if (fixedPoint.X - nearLimit <= movingPoint.X && movingPoint.X <= fixedPoint.X + farLimit)
								{
									float delta = fixedPoint.X - movingPoint.X;
									// Strictly less than, so among equal distances the first pair
									// found wins.
									if (Math.Abs(delta) < Math.Abs(horizontalDelta))
									{
										horizontalDelta = delta;
										horizontalSnapPoint = movingPoint;
									}
								}
							}
							if (doVerticalSnap && IsVerticalSnapDirection(fixedPoint.SnapDirection))
							{
								float nearLimit = (fixedPoint.SnapDistance.Top * sensitivity);
								float farLimit = (fixedPoint.SnapDistance.Bottom * sensitivity);
								if (fixedPoint.Y - nearLimit <= movingPoint.Y && movingPoint.Y <= fixedPoint.Y + farLimit)
								{
									float delta = fixedPoint.Y - movingPoint.Y;
									if (Math.Abs(delta) < Math.Abs(verticalDelta))
									{
										verticalDelta = delta;
										verticalSnapPoint = movingPoint;
									}
								}
							}
						}
					}
				}
			}

			horizontalDelta = float.IsInfinity(horizontalDelta) ? 0 : horizontalDelta;
			verticalDelta = float.IsInfinity(verticalDelta) ? 0 : verticalDelta;

			return new SnapResult(horizontalSnapPoint, horizontalDelta, verticalSnapPoint, verticalDelta);
		}

		private static bool AreSnappable(SurfaceSnapPoint movingPoint, SurfaceSnapPoint fixedPoint)
		{
			// These cases are sufficient to handle snapping both regular and resizing objects
			SnapDirection movingDirection = movingPoint.SnapDirection;
			SnapDirection fixedDirection = fixedPoint.SnapDirection;
			// Points that snap vertically only pair within one section surface, since each section
			// has its own coordinates.
			if (movingDirection == fixedDirection && movingDirection == SnapDirection.Vertical
				&& (movingPoint.Surface != fixedPoint.Surface))
			{
				// we should do horizontal snapping only for the same report section 
				return false;
			}
			SnapLineType movingLineType = movingPoint.SnapLineType;
			SnapLineType fixedLineType = fixedPoint.SnapLineType;
			// The Auxiliary flag is ignored when comparing types. __Section and BoundRight also
			// pair with each other.
			if ((movingLineType & ~SnapLineType.Auxiliary) == (fixedLineType & ~SnapLineType.Auxiliary) ||
				(movingLineType == SnapLineType.__Section && fixedLineType == SnapLineType.BoundRight) ||
				(movingLineType == SnapLineType.BoundRight && fixedLineType == SnapLineType.__Section))
			{
				// same type
				return true;
			}
			if (movingLineType == SnapLineType.BoundTop && fixedLineType == SnapLineType.BoundBottom)
			{
				// from top to bottom
				return true;
			}
			if (movingLineType == SnapLineType.BoundBottom && fixedLineType == SnapLineType.BoundTop)
			{
				// from bottom to top
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the signed distance to the closest snap target ahead in the direction of travel.
		/// Example: moving edge at X = 40, targets at 45 and 52, direction +1, gives a width of +5.
		/// </summary>
		private static SizeF CalculateNearestStep(SizeF direction, IEnumerable<SurfaceSnapPoint> movingPoints, IEnumerable<SurfaceSnapPoint> fixedPoints)
		{
			SizeF step = new SizeF(float.MaxValue, float.MaxValue);
			float snapMatchDistance = Math.Max(SnapMatchDistance, SnapMatchDistance);

			foreach (SurfaceSnapPoint movingPoint in movingPoints)
			{
				foreach (SurfaceSnapPoint fixedPoint in fixedPoints)
				{
					if (AreSnappable(fixedPoint, movingPoint))
					{
						if ((fixedPoint.SnapDirection & SnapDirection.Horizontal) != 0)
						{
							float delta = fixedPoint.X - movingPoint.X;
							// Direction components are only -1, 0 or 1. On a zero axis no delta
							// can pass, because the sign must be 0 while the size must exceed the
							// match distance, so that axis reports 0. Points already aligned
							// within the match distance are skipped, so repeated steps move past
							// the current target.
							if (Math.Sign(delta) == direction.Width && Math.Abs(delta) > snapMatchDistance)
							{
								step.Width = Math.Min(step.Width, Math.Abs(delta));
							}
						}
						if ((fixedPoint.SnapDirection & SnapDirection.Vertical) != 0)
						{
							float delta = fixedPoint.Y - movingPoint.Y;
							if (Math.Sign(delta) == direction.Height && Math.Abs(delta) > snapMatchDistance)
							{
								step.Height = Math.Min(step.Height, Math.Abs(delta));
							}
						}
					}
				}
			}

			// No snap point found. Report no step.
			if (step.Width == float.MaxValue)
			{
				step.Width = 0;
			}
			if (step.Height == float.MaxValue)
			{
				step.Height = 0;
			}

			step.Width *= direction.Width;
			step.Height *= direction.Height;

			return step;
		}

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
				foreach (SurfaceSnapPoint movingPoint in movingSnapPoints)
				{
					foreach (SurfaceSnapPoint fixedPoint in fixedSnapPoints)
					{
						if (AreSnappable(fixedPoint, movingPoint))
						{
							// show the line only if there is an exact match
							float snapMatchDistanceX = SnapMatchDistance*Sensitivity;
							float snapMatchDistanceY = SnapMatchDistance*Sensitivity;

							// The horizontal test comes first and the vertical is an else, so a
							// pair matching on both axes draws only one line.
							if (doHorizontalSnap && IsHorizontalSnapDirection(movingPoint.SnapDirection)
								&& Math.Abs(fixedPoint.X - movingPoint.X) < snapMatchDistanceX)
							{
								Point fixedDesignerPoint = movingPoint.ToDesignerPoint();
								Point movingDesignerPoint = fixedPoint.ToDesignerPoint();

								// Both ends get the averaged X, so the guide is a straight
								// vertical segment even when rounding to designer units left the
								// two points a pixel apart.
								fixedDesignerPoint.X = movingDesignerPoint.X = (fixedDesignerPoint.X + movingDesignerPoint.X) / 2;

								var snapLine = new SnapLine(movingPoint.SnapLineType, fixedDesignerPoint, movingDesignerPoint, _designSurfaceView);
								_decorationLayer.Add(snapLine);
							}
							else if (doVerticalSnap && IsVerticalSnapDirection(movingPoint.SnapDirection)
								&& Math.Abs(fixedPoint.Y - movingPoint.Y) < snapMatchDistanceY)
							{
								Point fixedDesignerPoint = movingPoint.ToDesignerPoint();
								Point movingDesignerPoint = fixedPoint.ToDesignerPoint();
								fixedDesignerPoint.Y = movingDesignerPoint.Y = (fixedDesignerPoint.Y + movingDesignerPoint.Y) / 2;

								var snapLine = new SnapLine(movingPoint.SnapLineType, fixedDesignerPoint, movingDesignerPoint, _designSurfaceView);
								_decorationLayer.Add(snapLine);
							}
						}
					}
				}
			}
		}

		private static bool IsVerticalSnapDirection(SnapDirection direction)
		{
			return (direction & SnapDirection.Vertical) == SnapDirection.Vertical;
		}

		private static bool IsHorizontalSnapDirection(SnapDirection direction)
		{
			return (direction & SnapDirection.Horizontal) == SnapDirection.Horizontal;			
		}

		private static IEnumerable<SnapPoint> GetSnapPoints(ISnapPointProvider snapPointProvider, HitTestPoints hitTestPoints)
		{		
			// HitNull asks for an item's resting points. Any other value asks for the points that
			// move with that handle.
			return (hitTestPoints == HitTestPoints.HitNull) 
					? snapPointProvider.GetFixedPoints() 
					: snapPointProvider.GetMovingPoints(hitTestPoints);
		}

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			// Disposing ends any move in progress and removes its guide layer.
			EndMove();
		}

		#endregion
	}
}
