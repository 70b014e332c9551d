/*
 * Computes magnetic snapping for report controls that are being dragged, resized or nudged on a
 * design surface, and draws guide lines where edges line up. BeginMove records the moving views
 * and the grabbed handle, and EndMove drops every cached list. Between those two calls,
 * MoveControls, MoveByStep and PaintDecoration each go through EnsureSnapPointsCalculated. That
 * method builds moving-side points from the moving views and fixed-side points from the surface
 * and the other snap glyphs, and keeps both lists across calls. MoveControls passes the points,
 * shifted by the drag delta, to Snap, which keeps the closest pair within range on each axis and
 * publishes it to the move-result service. MoveByStep measures the distance to the next line for
 * keyboard steps, and MoveControls and MoveByStep throw InvalidOperationException before
 * BeginMove.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
using System.Drawing;
using System.Collections.Generic;
using System;
using System.Linq;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

internal sealed class SnapMoveBehavior : SnapBehaviorBase
{
	/// <summary>
	/// Tolerance below which two coordinates count as already coinciding: CalculateNearestStep
	/// takes no step toward such a pair, and DrawSnapLines draws a line only for such pairs.
	/// </summary>
	public const float SnapMatchDistance = 0.001F;
	/// <summary>
	/// Capture range in screen pixels; the constructor converts it once into _snapDistance.
	/// </summary>
	internal const int DefaultSnapPixels = 5;
	/// <summary>
	/// The component's site, set in the constructor; every service lookup in this class goes
	/// through it.
	/// </summary>
	private IServiceProvider ServiceProvider
	{
		get;
		set;
	}

	/// <summary>
	/// Hides the base member and returns _sensitivity, which is fixed at 1.0, so every distance
	/// multiplied by it is unchanged.
	/// </summary>
	private new float Sensitivity => this._sensitivity;
	/// <summary>
	/// SnapAssist's movement consists of one or more <see cref="Glyph">Glyphs</see>.
	/// \r\n The list of moved control views from which the movement-side points are generated.
	/// </summary>
	private IList<ControlView> _movingControlViews;
	/// <summary>
	/// The list of movement-side points
	/// </summary>
	private List<SnapPoint2> _movingSnapPoints;

	/// <summary>
	/// The list of fixed-side points
	/// </summary>
	private List<SnapPoint2> _fixedSnapPoints;
	/// <summary>
	/// To determine the vertical or horizontal SnapAssist.
	/// \r\n Vertical(only resizing) or Horizontal snap is not performed when certain directions are input.
	/// </summary>
	private HitTestPoints _hitTestPoints;

	/// <summary>
	/// Options used for the last build of _fixedSnapPoints; when a call passes different options,
	/// the fixed points are rebuilt.
	/// </summary>
	private MoveControlsOptions _moveOptions;
	/// <summary>
	/// Its own points become fixed points tagged Container, and it is removed from the list of
	/// other fixed glyphs.
	/// </summary>
	private readonly Glyph _designSurface;
	/// <summary>
	/// Gets the snap lines sensitivity in designer.
	/// </summary>
	private readonly float _sensitivity = 1.0F;
	/// <summary>
	/// When true, GetSnapPoints stamps section glyph points with their section index, so
	/// AreSnappable can refuse top and bottom pairs across sections.
	/// </summary>
	private readonly bool _isMultiSection;
	/// <summary>
	/// DefaultSnapPixels after conversion; Snap accepts a pair only when its coordinates differ by
	/// at most this value times Sensitivity.
	/// </summary>
	private readonly float _snapDistance;

	internal SnapMoveBehavior(Glyph designSurface)
	{
		_designSurface = designSurface;
		_isMultiSection = DesignerHelpers.IsMultiSectionReport(_designSurface.Component);
		var reportComponentDesigner = _designSurface.ComponentDesigner as ReportComponentDesigner;
		// Uses the report designer's conversion service when the surface has one, and the static
		// unscaled conversion otherwise.
		_snapDistance = reportComponentDesigner != null ? reportComponentDesigner.ConversionService.XToDesignTwips(DefaultSnapPixels) : ConversionService.XToDesignTwipsUnscaled(DefaultSnapPixels);
		// An unsited component is rejected, because the move-result, decoration, conversion and
		// selection services are all read from this site.
		ServiceProvider = designSurface.Component.Site ?? throw new ArgumentException("unsited component");
	}

	/// <summary>
	/// The handle passed to BeginMove; it is HitNull after EndMove.
	/// </summary>
	public HitTestPoints HitTestPoints => this._hitTestPoints;

	/// <summary>
	/// If you don't call BeginMove, EndMove and MoveControls in order, it does not work properly.\r\n
	/// </summary>
	/// <exception cref="System.ArgumentNullException">When <paramref name="controlViews"/> is null.</exception>
	public void BeginMove(IList<ControlView> controlViews, HitTestPoints hitTestPoints)
	{
		if (controlViews == null)
			throw new ArgumentNullException("controlViews");

		// Copied so that later changes to the caller's list do not alter this drag. Cached snap
		// points are not rebuilt here, so EndMove must run before the next BeginMove.
		this._movingControlViews = new List<ControlView>(controlViews);
		this._hitTestPoints = hitTestPoints;
		this._moveOptions = MoveControlsOptions.None;
	}

	/// <summary>
	/// If you don't call BeginMove, EndMove and MoveControls in order, it does not work properly.\r\n
	/// </summary>
	public void EndMove()
	{
		// Nulling both point lists makes the next EnsureSnapPointsCalculated rebuild them from the
		// next drag's views.
		if (this._movingSnapPoints != null)
		{
			this._movingSnapPoints.Clear();
			this._movingSnapPoints = null;
		}
		if (this._fixedSnapPoints != null)
			this._fixedSnapPoints.Clear();
		if (this._movingControlViews != null)
		{
			this._movingControlViews.Clear();
			this._movingControlViews = null;
		}
		this._fixedSnapPoints = null;
		// HitNull turns both DoHorizontalSnap and DoVerticalSnap back on.
		this._hitTestPoints = HitTestPoints.HitNull;
	}

	/// <summary>
	/// Performs snaps and stores the snap results. Returns the position after the snap.
	/// </summary>
	public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
	{
		if (this._movingControlViews == null)
			throw new InvalidOperationException("No beginMove call was made");

		// With NoSnap set, the delta is returned unchanged and the move-result service is left
		// alone.
		if ((options & MoveControlsOptions.NoSnap) == 0)
		{
			EnsureSnapPointsCalculated(options);
			// Moving points are shifted by delta, so snapping is tested at the proposed position.
			// Resize handling is used only when options equal Resize exactly; any other
			// combination of flags takes the moving path.
			SnapResult2 r = Snap(
				this._movingSnapPoints.Select(p => p.Move(delta)).ToArray(),
				this._fixedSnapPoints,
				this.DoHorizontalSnap, this.DoVerticalSnap,
				this.Sensitivity, this._snapDistance, delta, options == MoveControlsOptions.Resize);
			// If the registered service is not a MoveResultService, pipeline is null and no result
			// is published.
			var pipeline = DesignerHelpers.GetService<IMoveResultService>(ServiceProvider, "Service not found") as MoveResultService;

			if (pipeline != null)
			{
				// When neither axis snapped, a result with null points and zero deltas is
				// published, which replaces the previous snap result.
				if (!r.HorizontalSnapPoint.IsEmpty || !r.VerticalSnapPoint.IsEmpty)
					pipeline.MoveResult = r;
				else
					pipeline.MoveResult = new SnapResult2(null, 0, null, 0);
			}

			// The correction is added to the drag. For example, with width 100, a shifted moving X
			// of 497 and a fixed X of 500, HorizontalDelta is 3 and the returned width is 103.
			delta.Width += r.HorizontalDelta;
			delta.Height += r.VerticalDelta;
		}
		return delta;
	}

	public SizeF MoveByStep(SizeF direction, MoveControlsOptions options, SnapLineType restrictedTypes)
	{
		if (this._movingControlViews == null)
			throw new InvalidOperationException("No beginMove call was made");
		// The direction is reduced to signs, so (-7, 0) becomes (-1, 0). The unit step built from
		// it is returned only when NoSnap is set.
		float x = Math.Sign(direction.Width);
		float y = Math.Sign(direction.Height);
		direction = new SizeF(x, y);
		SizeF result = new SizeF(1F, 1F);
		result.Width *= direction.Width;
		result.Height *= direction.Height;
		if ((options & MoveControlsOptions.NoSnap) != 0)
			return result;
		EnsureSnapPointsCalculated(options);

		// The snap result replaces the unit step, so an axis with no snappable line ahead along
		// the step direction gets 0, not 1.
		result = CalculateNearestStep(direction, this._movingSnapPoints, this._fixedSnapPoints, restrictedTypes);
		// Axes that the grabbed handle disables are zeroed, as in Snap.
		if (!this.DoHorizontalSnap)
			result.Width = 0;
		if (!this.DoVerticalSnap)
			result.Height = 0;
		return result;
	}

	/// <summary>
	/// Lines are drawn only for pairs whose coordinates already match within SnapMatchDistance at
	/// this delta, such as the corrected delta returned by MoveControls.
	/// </summary>
	public void PaintDecoration(SizeF delta, MoveControlsOptions options)
	{
		if ((options & MoveControlsOptions.NoSnap) != 0)
			return;

		this.EnsureSnapPointsCalculated(options);

		// Lazy; the shifted points are produced again on each pass of the outer loop in
		// DrawSnapLines.
		IEnumerable<SnapPoint2> movingSnapPoints = this._movingSnapPoints.Select(p => p.Move(delta));

		DecorationLayer2 decorationLayer = DesignerHelpers.GetService<DecorationLayer2>(this.ServiceProvider, "DecorationLayer");
		this.DrawSnapLines(decorationLayer, movingSnapPoints, this._fixedSnapPoints,
			this.DoHorizontalSnap, this.DoVerticalSnap);
	}

	/// <summary>
	/// A top or bottom handle changes only the height, so X snapping is off; a left or right handle
	/// turns off Y snapping the same way. Corner handles and HitNull allow both axes.
	/// </summary>
	private bool DoHorizontalSnap => this._hitTestPoints != HitTestPoints.HitBottom && this._hitTestPoints != HitTestPoints.HitTop;
	private bool DoVerticalSnap => this._hitTestPoints != HitTestPoints.HitLeft && this._hitTestPoints != HitTestPoints.HitRight;

	private void EnsureSnapPointsCalculated(MoveControlsOptions options)
	{
		// Moving points are built once per drag, from the grabbed handle of each moving view.
		if (this._movingSnapPoints == null)
		{
			this._movingSnapPoints = new List<SnapPoint2>();
			foreach (ControlView ctrlGlyph in this._movingControlViews)
			{
				this._movingSnapPoints.AddRange(GetSnapPoints(ctrlGlyph, this._hitTestPoints));
			}
		}

		// Fixed points are reused only when the options match the last build; a VolatileContainer
		// flag always forces a rebuild.
		if (options == this._moveOptions && this._fixedSnapPoints != null &&
			(options & MoveControlsOptions.VolatileContainer) == 0)
			return;

		this._moveOptions = options;

		if (this._fixedSnapPoints != null)
			this._fixedSnapPoints.Clear();
		else
			this._fixedSnapPoints = new List<SnapPoint2>();
		IEnumerable<SnapPoint2> clipboardPoints = GetSnapPoints(this._designSurface, HitTestPoints.HitNull);
		// Tagging the surface's points as Container makes AreSnappable pair them only with the
		// same edge type, and lets CalculateNearestStep restrict them.
		this._fixedSnapPoints.AddRange(clipboardPoints.Select(p => p.AddSnapLineType(SnapLineType.Container)));

		var otherCtlViews = GetFixedControlViews(options);
		// Null only when options equal NoSnap exactly; the fixed list then holds just the
		// container points, and the unit conversion below is skipped.
		if (otherCtlViews == null)
			return;
		foreach (var glyph in otherCtlViews)
		{
			this._fixedSnapPoints.AddRange(GetSnapPoints(glyph, HitTestPoints.HitNull));
		}

		// The unit comes from the first fixed point with a defined left edge. The moving points
		// are rewritten in that unit so that the moving and fixed Length values share one unit.
		var unit = this._fixedSnapPoints.FirstOrDefault(p => !p.ComponentLeft.IsUndefined)?.ComponentLeft.OriginalUnit;
		if (unit != null)
		{
			this._movingSnapPoints = ConvertPoints(this._movingSnapPoints, unit.Value);
		}
	}

	/// <summary>
	/// Rewrites the four edges of each point in place as the same length in the target unit; for
	/// example, 1 inch in CM becomes Length(2.54, CM). Units outside the four cases are left
	/// unchanged, and the same list is returned.
	/// </summary>
	private List<SnapPoint2> ConvertPoints(List<SnapPoint2> points, GrapeCity.QuaveRen.PageReportModel.Length.Unit unit)
	{
		for (int i = 0; i < points.Count; i++)
		{
			switch (unit)
			{
				case GrapeCity.QuaveRen.PageReportModel.Length.Unit.CM:
					{
						points[i].ComponentLeft =
						new GrapeCity.QuaveRen.PageReportModel.Length(
							points[i].ComponentLeft.ToCentimeters(), unit);
						points[i].ComponentBottom =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentBottom.ToCentimeters(), unit);
						points[i].ComponentRight =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentRight.ToCentimeters(), unit);
						points[i].ComponentTop =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentTop.ToCentimeters(), unit);
						break;
					}
				case GrapeCity.QuaveRen.PageReportModel.Length.Unit.Inch:
					{
						points[i].ComponentLeft =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentLeft.ToInches(), unit);
						points[i].ComponentBottom =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentBottom.ToInches(), unit);
						points[i].ComponentRight =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentRight.ToInches(), unit);
						points[i].ComponentTop =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentTop.ToInches(), unit);
						break;
					}
				case GrapeCity.QuaveRen.PageReportModel.Length.Unit.Point:
					{
						points[i].ComponentLeft =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentLeft.ToPoints(), unit);
						points[i].ComponentBottom =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentBottom.ToPoints(), unit);
						points[i].ComponentRight =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentRight.ToPoints(), unit);
						points[i].ComponentTop =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentTop.ToPoints(), unit);
						break;
					}
				case GrapeCity.QuaveRen.PageReportModel.Length.Unit.Pica:
					{
						points[i].ComponentLeft =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentLeft.ToPica(), unit);
						points[i].ComponentBottom =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentBottom.ToPica(), unit);
						points[i].ComponentRight =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentRight.ToPica(), unit);
						points[i].ComponentTop =
							new GrapeCity.QuaveRen.PageReportModel.Length(
								points[i].ComponentTop.ToPica(), unit);
						break;
					}
			}
		}
		return points;
	}
	/// <summary>
	/// Gets glyphs other than the target glyph of currently displayed report.
	/// </summary>
	private IEnumerable<ControlView> GetFixedControlViews(MoveControlsOptions moveOptions)
	{
		if (moveOptions == MoveControlsOptions.NoSnap)
			return null;

		ReportDefinitionDesigner reportDefinitionDesigner = DesignerHelpers.GetReportDefinitionDesigner(this._designSurface.Component);
		IEnumerable<Glyph> allSnapGlyphs;
		if (reportDefinitionDesigner != null)
			allSnapGlyphs = reportDefinitionDesigner.GetAllSnapGlyphs();
		else
			allSnapGlyphs = this._designSurface.GetAllSnapGlyphs();
		IEnumerable<ControlView> enumerable = allSnapGlyphs.Except(new[] { this._designSurface })
			.Cast<ControlView>();

		// For a copy, the moving views stay in the list as fixed targets, so the copy can line up
		// with its source.
		if (moveOptions == MoveControlsOptions.Copy)
			return enumerable;

		// Otherwise the moving views and all their nested snap glyphs are removed, so a control
		// never snaps to itself or to its children.
		IEnumerable<ControlView> movingGlyphs = this._movingControlViews.OfType<Glyph>()
			.SelectMany(g => g.GetAllSnapGlyphs().Cast<ControlView>());
		return enumerable.Except(movingGlyphs)
			.Except(this._movingControlViews);
	}

	/// <summary>
	/// For each compatible pair on each enabled axis, a moving coordinate within fixed ±
	/// snapDistance*sensitivity is a candidate, and the smallest absolute correction wins. Ties
	/// keep the earlier pair because the test is a strict "&lt;". For example, with a range of 5,
	/// fixed X 100 and moving Xs 97 and 103 give corrections 3 and -3, and 3 is kept. An axis with
	/// no candidate stays infinite and is returned as 0.
	/// </summary>
	internal static SnapResult2 Snap(IEnumerable<SnapPoint2> movingSnapPoints, IEnumerable<SnapPoint2> fixedSnapPoints,
		 bool doHorizontalSnap, bool doVerticalSnap, float sensitivity, float snapDistance, SizeF delta = default, bool resize = false)
	{
		if (!doHorizontalSnap && !doVerticalSnap)
			return new SnapResult2(SnapPoint2.Empty, 0, SnapPoint2.Empty, 0);

		float horizontalDelta = float.PositiveInfinity;
		float verticalDelta = float.PositiveInfinity;
		var horizontalSnapPoint = SnapPoint2.Empty;
		var verticalSnapPoint = SnapPoint2.Empty;
		foreach (SnapPoint2 movingPoint in movingSnapPoints)
		{
			foreach (SnapPoint2 fixedPoint in fixedSnapPoints)
			{
				if (!AreSnappable(fixedPoint, movingPoint))
					continue;

				if (doHorizontalSnap && IsHorizontalSnapDirection(fixedPoint.SnapDirection))
				{
					float snapDistanceWithSensitivity = snapDistance * sensitivity;
					float mergedSensitivity = snapDistance * sensitivity;

					if (fixedPoint.X - snapDistanceWithSensitivity <= movingPoint.X &&
						movingPoint.X <= fixedPoint.X + mergedSensitivity)
					{
						float newDelta = fixedPoint.X - movingPoint.X;

						if (Math.Abs(newDelta) < Math.Abs(horizontalDelta))
						{
							horizontalDelta = newDelta;
							// In resize mode the recorded point has its edges moved; when moving,
							// it gets offsets instead.
							if (resize)
							{
								horizontalSnapPoint = UpdateResizingSnapPoint(movingPoint, fixedPoint, delta);
							}
							else
							{
								horizontalSnapPoint = UpdateMovingSnapPoint(movingPoint, fixedPoint);
							}
						}
					}
				}

				if (doVerticalSnap && IsVerticalSnapDirection(fixedPoint.SnapDirection))
				{
					float snapDistanceWithSensitivity = snapDistance * sensitivity;
					float mergedSensitivity = snapDistance * sensitivity;

					if (fixedPoint.Y - snapDistanceWithSensitivity <= movingPoint.Y &&
						movingPoint.Y <= fixedPoint.Y + mergedSensitivity)
					{
						float newDelta = fixedPoint.Y - movingPoint.Y;
						if (Math.Abs(newDelta) < Math.Abs(verticalDelta))
						{
							verticalDelta = newDelta;
							if (resize)
							{
								verticalSnapPoint = UpdateResizingSnapPoint(movingPoint, fixedPoint, delta);
							}
							else
							{
								verticalSnapPoint = UpdateMovingSnapPoint(movingPoint, fixedPoint);
							}
						}
					}
				}
			}
		}
		horizontalDelta = float.IsInfinity(horizontalDelta) ? 0 : horizontalDelta;
		verticalDelta = float.IsInfinity(verticalDelta) ? 0 : verticalDelta;
		return new SnapResult2(horizontalSnapPoint, horizontalDelta, verticalSnapPoint, verticalDelta);
	}

	/// <summary>
	/// To align with fixed-point snap coordinates, update offsets of the moving target.
	/// </summary>
	internal static SnapPoint2 UpdateMovingSnapPoint(SnapPoint2 movingSnapPoint, SnapPoint2 fixedSnapPoint)
	{
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundRight))
		{
			switch (movingSnapPoint.SnapLineType)
			{
				case SnapLineType.BoundLeft:
					{
						movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentRight - movingSnapPoint.ComponentLeft;
						break;
					}
				case SnapLineType.BoundRight:
					{
						movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentRight - movingSnapPoint.ComponentRight;
						break;
					}
			}
		}
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundLeft))
		{
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundLeft)
				movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentLeft - movingSnapPoint.ComponentLeft;
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundRight)
				movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentLeft - movingSnapPoint.ComponentRight;

		}
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundTop))
		{
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundTop)
				movingSnapPoint.OffsetTop = fixedSnapPoint.ComponentTop - movingSnapPoint.ComponentTop;
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundBottom)
				movingSnapPoint.OffsetTop = fixedSnapPoint.ComponentTop - movingSnapPoint.ComponentBottom;
		}
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundBottom))
		{
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundTop)
			{
				movingSnapPoint.OffsetTop = fixedSnapPoint.ComponentBottom - movingSnapPoint.ComponentTop;
			}
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundBottom)
			{
				movingSnapPoint.OffsetTop = fixedSnapPoint.ComponentBottom - movingSnapPoint.ComponentBottom;
			}
		}
		return movingSnapPoint;
	}

	/// <summary>
	/// To align with fixed-point snap coordinates, update offsets of the moving target.(for resize)
	/// </summary>
	internal static SnapPoint2 UpdateResizingSnapPoint(SnapPoint2 movingSnapPoint, SnapPoint2 fixedSnapPoint, SizeF delta)
	{
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundRight))
		{
			switch (movingSnapPoint.SnapLineType)
			{
				case SnapLineType.BoundLeft:
					{
						movingSnapPoint.ComponentLeft = fixedSnapPoint.ComponentRight;
						UpdateTopOrBottomComponentSize(movingSnapPoint, delta);
						break;
					}
				case SnapLineType.BoundRight:
					{
						movingSnapPoint.ComponentRight = fixedSnapPoint.ComponentRight;
						UpdateTopOrBottomComponentSize(movingSnapPoint, delta);
						break;
					}
			}
		}
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundLeft))
		{
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundLeft)
			{
				movingSnapPoint.ComponentLeft = fixedSnapPoint.ComponentLeft;
				UpdateTopOrBottomComponentSize(movingSnapPoint, delta);
			}

			if (movingSnapPoint.SnapLineType == SnapLineType.BoundRight)
			{
				movingSnapPoint.ComponentRight = fixedSnapPoint.ComponentLeft;
				UpdateTopOrBottomComponentSize(movingSnapPoint, delta);
			}
		}
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundTop))
		{
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundTop)
			{
				movingSnapPoint.ComponentTop = fixedSnapPoint.ComponentTop;
				UpdateLeftOrRigthComponentSize(movingSnapPoint, delta);
			}
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundBottom)
			{
				movingSnapPoint.ComponentBottom = fixedSnapPoint.ComponentTop;
				UpdateLeftOrRigthComponentSize(movingSnapPoint, delta);
			}
		}
		if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundBottom))
		{
			if (movingSnapPoint.SnapLineType == SnapLineType.BoundTop)
			{
				movingSnapPoint.ComponentTop = fixedSnapPoint.ComponentBottom;
				UpdateLeftOrRigthComponentSize(movingSnapPoint, delta);
			}

			if (movingSnapPoint.SnapLineType == SnapLineType.BoundBottom)
			{
				movingSnapPoint.ComponentBottom = fixedSnapPoint.ComponentBottom;
				UpdateLeftOrRigthComponentSize(movingSnapPoint, delta);
			}
		}
		return movingSnapPoint;
	}

	/// <summary>
	/// Converts delta.Width from twips into the unit of the left edge, then adds it to the left
	/// edge for left-side handles or to the right edge for right-side handles. Top, bottom and
	/// other handles leave the point unchanged, and the same point is returned.
	/// </summary>
	private static SnapPoint2 UpdateLeftOrRigthComponentSize(SnapPoint2 snapPoint, SizeF delta)
	{
		var width = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(delta.Width, snapPoint.ComponentLeft.OriginalUnit);
		switch (snapPoint.HitPoint)
		{
			case HitTestPoints.HitLeft:
			case HitTestPoints.HitUpperLeft:
			case HitTestPoints.HitLowerLeft:
				{
					snapPoint.ComponentLeft += width;
					break;
				}
			case HitTestPoints.HitRight:
			case HitTestPoints.HitUpperRight:
			case HitTestPoints.HitLowerRight:
				{
					snapPoint.ComponentRight += width;
					break;
				}
		}
		return snapPoint;
	}
	/// <summary>
	/// Same as the width helper, but on the vertical axis: delta.Height goes to the top edge for
	/// upper handles and to the bottom edge for lower handles.
	/// </summary>
	private static SnapPoint2 UpdateTopOrBottomComponentSize(SnapPoint2 snapPoint, SizeF delta)
	{
		var height = GrapeCity.QuaveRen.PageReportModel.Length.FromTwips(delta.Height, snapPoint.ComponentTop.OriginalUnit);
		switch (snapPoint.HitPoint)
		{
			case HitTestPoints.HitTop:
			case HitTestPoints.HitUpperLeft:
			case HitTestPoints.HitUpperRight:
				{
					snapPoint.ComponentTop += height;
					break;
				}
			case HitTestPoints.HitBottom:
			case HitTestPoints.HitLowerRight:
			case HitTestPoints.HitLowerLeft:
				{
					snapPoint.ComponentBottom += height;
					break;
				}
		}
		return snapPoint;
	}
	private static bool AreSnappable(SnapPoint2 fixedPoint, SnapPoint2 movingPoint)
	{
		SnapLineType movinglineType = movingPoint.SnapLineType & ~SnapLineType.NoSectionCrossing;
		SnapLineType fixedLineType = fixedPoint.SnapLineType & ~(SnapLineType.NoSectionCrossing | SnapLineType.Container);
		int fixedSectionIndex = fixedPoint.SectionIndex,
			movingSectionIndex = movingPoint.SectionIndex;

		// Across sections, top and bottom lines never pair, while left and right lines still can.
		if (fixedSectionIndex != movingSectionIndex) // it's enough to check horizontal lines only
		{
			if (movinglineType == SnapLineType.BoundTop || movinglineType == SnapLineType.BoundBottom)
				return false;
		}

		if (movinglineType == fixedLineType)
			return true;
		// A container point pairs only with the same edge type, so a control's left edge snaps to
		// the surface's left edge but not to its right edge.
		if ((fixedPoint.SnapLineType & SnapLineType.Container) == SnapLineType.Container)
			return false;

		// Among other points, opposite edges also pair: left with right, and top with bottom. Any
		// other type pairs only with itself.
		if (movinglineType == SnapLineType.BoundLeft && fixedLineType == SnapLineType.BoundRight ||
			movinglineType == SnapLineType.BoundRight && fixedLineType == SnapLineType.BoundLeft)
			return true;
		if (movinglineType == SnapLineType.BoundTop && fixedLineType == SnapLineType.BoundBottom ||
			movinglineType == SnapLineType.BoundBottom && fixedLineType == SnapLineType.BoundTop)
			return true;
		return false;
	}
	/// <summary>
	/// Finds, per axis, the distance to the nearest compatible fixed line that lies in the step
	/// direction. For example, with direction.Width 1, a moving X of 100 and fixed Xs of 98, 104
	/// and 110, 98 is behind, so the result is min(4, 10) = 4. A direction of 0 matches no sign and
	/// yields 0.
	/// </summary>
	private static SizeF CalculateNearestStep(SizeF direction, IEnumerable<SnapPoint2> movingPoints, IEnumerable<SnapPoint2> fixedPoints, SnapLineType restrictedTypes)
	{
		SizeF result = new SizeF(float.PositiveInfinity, float.PositiveInfinity);
		foreach (SnapPoint2 movingPoint in movingPoints)
		{
			foreach (SnapPoint2 fixedPoint in fixedPoints)
			{
				if (!AreSnappable(fixedPoint, movingPoint))
					continue;

				// A restricted line is a container line that carries one of the restrictedTypes
				// flags.
				bool shouldBeRestricted = (fixedPoint.SnapLineType & SnapLineType.Container) == SnapLineType.Container &&
					(fixedPoint.SnapLineType & restrictedTypes) > 0;

				if ((fixedPoint.SnapDirection & SnapDirection.Horizontal) != 0)
				{
					float delta = fixedPoint.X - movingPoint.X;
					// A coinciding pair gives no step. If it is restricted, the axis becomes
					// negative infinity, which Math.Min keeps and which is later turned into 0, so
					// the step on that axis is blocked.
					if (Math.Abs(delta) < SnapMatchDistance)
					{
						if (shouldBeRestricted)
							result.Width = float.NegativeInfinity;
					}
					else if (Math.Sign(delta) == direction.Width)
						result.Width = Math.Min(result.Width, Math.Abs(delta));
				}
				if ((fixedPoint.SnapDirection & SnapDirection.Vertical) != 0)
				{
					float delta = fixedPoint.Y - movingPoint.Y;
					if (Math.Abs(delta) < SnapMatchDistance)
					{
						if (shouldBeRestricted)
							result.Height = float.NegativeInfinity;
					}
					else if (Math.Sign(delta) == direction.Height)
						result.Height = Math.Min(result.Height, Math.Abs(delta));
				}
			}
		}
		// No line ahead along an axis, or a blocked axis, gives 0; the sign of the direction is
		// then applied again.
		if (float.IsInfinity(result.Width))
			result.Width = 0;
		if (float.IsInfinity(result.Height))
			result.Height = 0;
		result.Width *= direction.Width;
		result.Height *= direction.Height;
		return result;
	}

	/// <summary>
	/// Turns a point in twips into display pixels. When the first control of the sections panel is
	/// a ReportComponentDesigner, the report offset is removed first and that designer's glyph
	/// location is added.
	/// </summary>
	internal Point ConvertSnapCoordinates(PointF p, Glyph glyphContainer)
	{
		var conversionService = DesignerHelpers.GetService<ConversionService>(this.ServiceProvider, "ConversionService");

		var reportDefinitionDesigner = DesignerHelpers.GetReportDefinitionDesigner(glyphContainer.Component);
		var location = Point.Empty;
		if (reportDefinitionDesigner != null)
		{
			if (reportDefinitionDesigner.SectionsPanel.Controls[0] is ReportComponentDesigner reportComponentDesigner)
			{

				var offset = reportComponentDesigner.GetReportOffset();
				p -= offset;
				var bounds = reportComponentDesigner.ControlGlyph.Bounds;
				location = bounds.Location;
			}
		}
		return new Point(conversionService.HorizontalTwipsToDisplayUnits(p.X) + location.X,
			conversionService.VerticalTwipsToDisplayUnits(p.Y) + location.Y);
	}

	/// <summary>
	/// Adds a SnapLineDecoration for every compatible pair whose coordinates match within
	/// SnapMatchDistance*Sensitivity, in the designer's back color. Here the axis filter reads the
	/// moving point's direction, whereas Snap reads the fixed point's direction.
	/// </summary>
	private void DrawSnapLines(DecorationLayer2 decorationLayer, IEnumerable<SnapPoint2> movingSnapPoints,
		IEnumerable<SnapPoint2> fixedSnapPoints, bool doHorizontalSnap, bool doVerticalSnap)
	{
		if (decorationLayer == null)
			return;

		if (doHorizontalSnap || doVerticalSnap)
		{
			float horizontalSensitivity = SnapMatchDistance * this.Sensitivity;
			float verticalSensitivity = SnapMatchDistance * this.Sensitivity;

			var reportComponentDesigner = _designSurface.ComponentDesigner as ReportComponentDesigner;
			var lineColor = reportComponentDesigner != null ? reportComponentDesigner.GetDesignerBackColor() : _designSurface.ComponentDesigner.BackColor;
			SizeF offset = reportComponentDesigner != null ? reportComponentDesigner.GetReportOffset() : SizeF.Empty;

			var conversionService = DesignerHelpers.GetService<ConversionService>(this.ServiceProvider, "ConversionService");
			var selectionService = DesignerHelpers.GetService<ISelectionService>(this.ServiceProvider, "SelectionService");

			foreach (SnapPoint2 m in movingSnapPoints)
			{
				foreach (SnapPoint2 fixedPoint in fixedSnapPoints)
				{
					if (!AreSnappable(fixedPoint, m))
						continue;

					if (doHorizontalSnap && IsHorizontalSnapDirection(m.SnapDirection))
					{
						if (Math.Abs(fixedPoint.X - m.X) < horizontalSensitivity)
						{
							PointF m2 = (PointF)m;
							PointF fp = (PointF)fixedPoint;
							// Both ends take the average X so the drawn line is straight; for
							// example, 100.0004 and 100.0000 both become 100.0002.
							m2.X = fp.X = (m2.X + fp.X) / 2;
							var line = new SnapLineDecoration(m.SnapLineType, ConvertSnapCoordinates(m2, this._designSurface), ConvertSnapCoordinates(fp, this._designSurface), lineColor);
							decorationLayer.Add(line);
						}
					}
					if (doVerticalSnap && IsVerticalSnapDirection(m.SnapDirection))
					{
						if (Math.Abs(fixedPoint.Y - m.Y) < verticalSensitivity)
						{
							PointF m2 = (PointF)m;
							PointF fp = (PointF)fixedPoint;
							m2.Y = fp.Y = (m2.Y + fp.Y) / 2;
							var line = new SnapLineDecoration(m.SnapLineType, ConvertSnapCoordinates(m2, this._designSurface), ConvertSnapCoordinates(fp, this._designSurface), lineColor);
							decorationLayer.Add(line);
						}
					}
				}
			}
		}
	}

	private static bool IsVerticalSnapDirection(SnapDirection direction)
	{
		// Requires every Vertical bit, whereas CalculateNearestStep accepts any overlapping bit.
		return (direction & SnapDirection.Vertical) == SnapDirection.Vertical;
	}

	private static bool IsHorizontalSnapDirection(SnapDirection direction)
	{
		return (direction & SnapDirection.Horizontal) == SnapDirection.Horizontal;
	}

	/// <summary>
	/// Get snap points.
	/// </summary>
	internal IEnumerable<SnapPoint2> GetSnapPoints(ControlView glyph, HitTestPoints hitTestPoints)
	{
		IEnumerable<SnapPoint2> result;

		if (hitTestPoints != HitTestPoints.HitNull)
			result = glyph.GetMovingPoints(hitTestPoints);
		else
			result = glyph.GetFixedPoints();

		if (!this._isMultiSection)
			return result;

		if (glyph is SectionGlyph snappable)
		{
			int sectionIndex = snappable.GetSectionIndex();
			result = result.Select(p => p.SetSectionIndex(sectionIndex));
		}

		return result;
	}
}
}
