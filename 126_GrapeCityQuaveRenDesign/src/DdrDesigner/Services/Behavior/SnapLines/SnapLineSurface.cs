/*
 * Computes snapping for controls being dragged or resized on a report design surface, and paints
 * the snap lines that show an alignment. A session starts with BeginMove, which stores the moving
 * views and the grabbed handle. Each later MoveControls, MoveByStep or PaintDecoration call lazily
 * builds two lists of SnapPoints: one for the moving views, and one for the container plus the
 * other fixed views. The calls then compare the two lists pair by pair through AreSnappable.
 * MoveControls adds the distance to the nearest compatible edge within the snap window to the
 * requested delta, MoveByStep jumps to the next edge in a given direction, and PaintDecoration
 * draws lines for edges already aligned. EndMove drops the cached lists and must run before the
 * next BeginMove, because BeginMove does not clear them.
 */
using GrapeCity.QuaveRen.Core.Utility;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.Border;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines
{
  internal sealed class SnapLineSurface : IDesignSurface
  {
    #region Fields

    /// <summary>
    /// Tolerance below which a moving and a fixed coordinate count as already aligned.
    /// CalculateNearestStep uses it to skip edges it already sits on, and DrawSnapLines draws only
    /// for pairs closer than this, so lines appear once MoveControls has pulled the edges together.
    /// </summary>
    public const float SnapMatchDistance = 0.001f;    
    /// <summary>
    /// Fixed at 1.0. It scales both the snap window in Snap and the alignment tolerance in
    /// DrawSnapLines, so changing it widens or narrows both.
    /// </summary>
    private readonly float _sensitivity = 1.0f;
    /// <summary>
    /// Capture window in design twips, set once in the constructor from DefaultSnapPixels. A moving
    /// edge snaps only when it lies within this distance on either side of a fixed edge.
    /// </summary>
    private readonly float _snapDistance;

    /// <summary>
    /// 5 pixels by default.
    /// </summary>
    internal const int DefaultSnapPixels = 5;

    /// <summary>
    /// Private copy of the views being moved, made in BeginMove. It is null outside a session, and
    /// MoveControls and MoveByStep throw in that state.
    /// </summary>
    private IList<ISnapPointProvider> _movingControlViews;

    /// <summary>
    /// Built once per session from the moving views for the grabbed handle, then possibly converted
    /// to the fixed points' unit. Only EndMove resets it.
    /// </summary>
    private List<SnapPoint> _movingSnapPoints;
    /// <summary>
    /// Snap points of the container and of every other view. They are rebuilt when the options
    /// change or when VolatileContainer is set.
    /// </summary>
    private List<SnapPoint> _fixedSnapPoints;

    private HitTestPoints _hitTestPoints;
    /// <summary>
    /// Options used for the last build of _fixedSnapPoints. EnsureSnapPointsCalculated compares
    /// against them to decide whether a rebuild is needed.
    /// </summary>
    private MoveControlsOptions _moveOptions;

    private readonly Glyph _designSurface;
    /// <summary>
    /// True for multi-section reports. In that case each snap point gets its view's section index,
    /// so AreSnappable can keep top and bottom lines from snapping across sections.
    /// </summary>
    private readonly bool _isMultiSection;

    /// <summary>
    /// Gets the service provider.
    /// </summary>
    /// <value>The service provider.</value>
    private IServiceProvider ServiceProvider { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Converts the 5-pixel default into design twips. It uses the designer's own conversion
    /// service when the component designer is a ReportComponentDesigner, and the unscaled static
    /// conversion otherwise. The component must be sited, because every later service lookup goes
    /// through its Site; an unsited component raises ArgumentException.
    /// </summary>
    internal SnapLineSurface(Glyph designSurface)
    {
      _designSurface = designSurface;
      _isMultiSection = Utils.IsMultiSectionReport(_designSurface.Component);
      _snapDistance = (_designSurface.ComponentDesigner as ReportComponentDesigner)?.ConversionService.XToDesignTwips(DefaultSnapPixels) ?? ConversionService.XToDesignTwipsUnscaled(DefaultSnapPixels);
      ServiceProvider = designSurface.Component.Site;
      if (ServiceProvider == null)
        throw new ArgumentException("unsited component");
    }

    #endregion

    #region Properties

    private float Sensitivity
    {
      get
      {
        return _sensitivity;
      }
    }
		/// <summary>
		/// Gets the value of hit test point.
		/// </summary>
		public HitTestPoints HitTestPoints
    {
      // Handle passed to BeginMove, or HitNull after EndMove. DoHorizontalSnap and DoVerticalSnap
      // read it to decide which axes may snap.
      get
      {
        return _hitTestPoints;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Initializes the class: prepares for move operation.
    /// </summary>
    public void BeginMove(IList<ISnapPointProvider> controlViews, HitTestPoints hitTestPoints)
    {
      if (controlViews == null)
      {
        throw new ArgumentNullException(nameof(controlViews));
      }

      // Copied so that EndMove clears only this session's list, and later changes to the caller's
      // list do not reach the session.
      _movingControlViews = new List<ISnapPointProvider>(controlViews);

      _hitTestPoints = hitTestPoints;
      // None, together with the fixed list that EndMove set to null, forces the first
      // EnsureSnapPointsCalculated call of the session to build the fixed points.
      _moveOptions = MoveControlsOptions.None;
    }

    /// <summary>
    /// Stops move operation. Clears lists of snaplines.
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

      // HitNull is neither a top, bottom, left nor right handle, so both DoHorizontalSnap and
      // DoVerticalSnap report true again.
      _hitTestPoints = HitTestPoints.HitNull;
    }

    /// <summary>
    /// Returns the delta adjusted so the nearest snappable edges line up. Example: with a snap
    /// distance of 75, a moving left edge that lands at X 960 and a fixed left edge at 1000 lie
    /// within 925..1075. Snap then reports +40, and a requested delta of (100, 0) becomes (140, 0).
    /// With NoSnap in the options, the delta comes back unchanged.
    /// </summary>
    public SizeF MoveControls(
        SizeF delta,
        MoveControlsOptions options)
    {
      if (_movingControlViews == null)
      {
        throw new InvalidOperationException("No beginMove call was made");
      }

      if ((options & MoveControlsOptions.NoSnap) != 0)
      {
        return delta;
      }

      EnsureSnapPointsCalculated(options);

      // The moving points are first shifted by the delta, so distances are measured from where the
      // controls would land. Resize mode applies only when the options equal Resize exactly, not
      // when Resize is combined with other flags.
      var snapResult = Snap(
          movingSnapPoints: _movingSnapPoints.Select(p => p.Move(delta)).ToArray(),
          fixedSnapPoints: _fixedSnapPoints,
          doHorizontalSnap: DoHorizontalSnap,
          doVerticalSnap: DoVerticalSnap,
          sensitivity: Sensitivity,
          snapDistance: _snapDistance,
          delta: delta,
          resize: options == MoveControlsOptions.Resize);

      // The result is published only when the registered constraints service is the concrete
      // DesignSurfaceConstraintsService. When neither axis snapped, an empty result replaces the
      // previous one, so the service does not keep the last snap.
      if (Utils.GetService<IDesignSurfaceConstraintsService>(ServiceProvider, errorMessage: "Service not found") is DesignSurfaceConstraintsService designSurfaceConstraintsSevice)
      {
        if (snapResult.HorizontalSnapPoint.IsEmpty == false || snapResult.VerticalSnapPoint.IsEmpty == false)
          designSurfaceConstraintsSevice.MoveResult = snapResult;
        else
          designSurfaceConstraintsSevice.MoveResult = new SnapResult(null, 0f, null, 0f);
      }

      delta.Width += snapResult.HorizontalDelta;
      delta.Height += snapResult.VerticalDelta;

      return delta;
    }

    /// <summary>
    /// Without snapping, the step is one unit along each nonzero axis in the sign of direction; for
    /// example, (-3, 0) gives (-1, 0). With snapping, it is the distance to the closest snappable
    /// fixed edge ahead in that direction. An axis gets 0 where nothing lies ahead, or where the
    /// edge already sits on a restricted container line.
    /// </summary>
    public SizeF MoveByStep(SizeF direction, MoveControlsOptions options, SnapLineType restrictedTypes)
    {
      if (_movingControlViews == null)
      {
        throw new InvalidOperationException("No beginMove call was made");
      }

      // Reduced to -1, 0 or 1 so CalculateNearestStep can compare it directly with Math.Sign of
      // each distance.
      direction = new SizeF(Math.Sign(direction.Width), Math.Sign(direction.Height));
      SizeF step = new SizeF(1.0f, 1.0f);
      step.Width *= direction.Width;
      step.Height *= direction.Height;

      if ((options & MoveControlsOptions.NoSnap) != 0)
      {
        return step;
      }

      EnsureSnapPointsCalculated(options);

      step = CalculateNearestStep(direction, _movingSnapPoints, _fixedSnapPoints, restrictedTypes);

      // An axis the grabbed handle cannot change is zeroed. For example, HitTop or HitBottom never
      // steps horizontally.
      if (!DoHorizontalSnap)
      {
        step.Width = 0.0F;
      }

      if (!DoVerticalSnap)
      {
        step.Height = 0.0F;
      }

      return step;
    }

    /// <summary>
    /// Paints snaplines.
    /// </summary>
    public void PaintDecoration(SizeF delta, MoveControlsOptions options)
    {
      if ((options & MoveControlsOptions.NoSnap) != 0)
      {
        return;
      }

      // Builds the same lists MoveControls uses, so painting works even before any move call of
      // the session.
      EnsureSnapPointsCalculated(options);

      // The lines are computed for where the controls would land after this delta, the same shift
      // MoveControls applies before snapping.
      var newmovingsnappoints = _movingSnapPoints.Select(p => p.Move(delta));
      var decorationLayer = Utils.GetService<DecorationLayer>(ServiceProvider, errorMessage: "DecorationLayer");

      DrawSnapLines(
          decorationLayer,
          movingSnapPoints: newmovingsnappoints,
          fixedSnapPoints: _fixedSnapPoints,
          doHorizontalSnap: DoHorizontalSnap,
          doVerticalSnap: DoVerticalSnap);
    }

    /// <summary>
    /// Horizontal snapping compares X coordinates. It is off while a top or bottom handle is
    /// dragged, because those handles change only Y; every other handle, including HitNull for a
    /// whole-control move, leaves it on.
    /// </summary>
    private bool DoHorizontalSnap
    {
      get
      {
        return _hitTestPoints != HitTestPoints.HitBottom && _hitTestPoints != HitTestPoints.HitTop;
      }
    }

    /// <summary>
    /// Vertical snapping compares Y coordinates. It is off while a left or right handle is dragged,
    /// because those handles change only X.
    /// </summary>
    private bool DoVerticalSnap
    {
      get
      {
        return _hitTestPoints != HitTestPoints.HitLeft && _hitTestPoints != HitTestPoints.HitRight;
      }
    }

    /// <summary>
    /// Moving points are built once per session. Fixed points are reused only when the options are
    /// unchanged, a fixed list exists and VolatileContainer is not set; otherwise the existing list
    /// is cleared and refilled.
    /// </summary>
    private void EnsureSnapPointsCalculated(MoveControlsOptions options)
    {
      if (_movingSnapPoints == null)
      {
        _movingSnapPoints = new List<SnapPoint>();
        foreach (var controlView in _movingControlViews)
        {
          _movingSnapPoints.AddRange(GetSnapPoints(controlView, _hitTestPoints));
        }
      }

      if (options == _moveOptions && _fixedSnapPoints != null && (options & MoveControlsOptions.VolatileContainer) == 0)
      {
        return;
      }

      _moveOptions = options;

      if (_fixedSnapPoints != null)
      {
        _fixedSnapPoints.Clear();
      }
      else
      {
        _fixedSnapPoints = new List<SnapPoint>();
      }

      // The container's own outline is added first and tagged Container. AreSnappable then lets
      // moving edges snap to it only with the same kind of edge.
      var selfPoints = GetSnapPoints(this._designSurface, HitTestPoints.HitNull);
      _fixedSnapPoints.AddRange(selfPoints.Select(p => p.AddSnapLineType(SnapLineType.Container)));

      var fixedControlViews = GetFixedControlViews(options);

      // A null result comes only from options equal to NoSnap. The three public callers already
      // return on the NoSnap flag, so in their use the fixed views are added.
      if (fixedControlViews == null)
      {
        return;
      }

      foreach (var controlView in fixedControlViews)
      {
        _fixedSnapPoints.AddRange(GetSnapPoints(controlView, HitTestPoints.HitNull));
      }
      // The first fixed point with a defined left Length supplies the unit. Moving points are
      // converted into it so the Length subtractions and copies in UpdateMovingSnapPoint and
      // UpdateResizingSnapPoint work in one unit. With no such point, the moving points keep their
      // units.
      var comanchorpoint = _fixedSnapPoints.FirstOrDefault(p => !p.ComponentLeft.IsUndefined);
      var unitsystem = comanchorpoint?.ComponentLeft.OriginalUnit;

      if (unitsystem != null)
      {
        _movingSnapPoints = ConvertPoints(_movingSnapPoints, unitsystem.Value);
      }
    }

    /// <summary>
    /// Rewrites the four component edges of each point in place into centimeters, inches, points or
    /// picas, and returns the same list. Any other unit leaves the points as they are. For example,
    /// with Cm a left edge of 1 inch becomes 2.54 cm.
    /// </summary>
    private List<SnapPoint> ConvertPoints(List<SnapPoint> points, Length.Unit unit)
    {
      for (int i = 0; i < points.Count; ++i)
      {
        if (unit == Length.Unit.Cm)
        {
          points[i].ComponentLeft = new Length(points[i].ComponentLeft.ToCentimeters(), unit);
          points[i].ComponentBottom = new Length(points[i].ComponentBottom.ToCentimeters(), unit);
          points[i].ComponentRight = new Length(points[i].ComponentRight.ToCentimeters(), unit);
          points[i].ComponentTop = new Length(points[i].ComponentTop.ToCentimeters(), unit);
        }
        else if (unit == Length.Unit.In)
        {
          points[i].ComponentLeft = new Length(points[i].ComponentLeft.ToInches(), unit);
          points[i].ComponentBottom = new Length(points[i].ComponentBottom.ToInches(), unit);
          points[i].ComponentRight = new Length(points[i].ComponentRight.ToInches(), unit);
          points[i].ComponentTop = new Length(points[i].ComponentTop.ToInches(), unit);
        }
        else if (unit == Length.Unit.Pt)
        {
          points[i].ComponentLeft = new Length(points[i].ComponentLeft.ToPoints(), unit);
          points[i].ComponentBottom = new Length(points[i].ComponentBottom.ToPoints(), unit);
          points[i].ComponentRight = new Length(points[i].ComponentRight.ToPoints(), unit);
          points[i].ComponentTop = new Length(points[i].ComponentTop.ToPoints(), unit);
        }
        else if (unit == Length.Unit.Pc)
        {
          points[i].ComponentLeft = new Length(points[i].ComponentLeft.ToPica(), unit);
          points[i].ComponentBottom = new Length(points[i].ComponentBottom.ToPica(), unit);
          points[i].ComponentRight = new Length(points[i].ComponentRight.ToPica(), unit);
          points[i].ComponentTop = new Length(points[i].ComponentTop.ToPica(), unit);
        }
      }
      return points;
    }
      

    /// <summary>
    /// Collects the snap glyphs of the whole report definition when a ReportDefinitionDesigner is
    /// found, or else those under the surface. The surface itself is removed, since its points are
    /// added separately as Container points. For Copy, the moving views stay among the fixed
    /// targets. For other options, the moving views and every snap glyph beneath a moving glyph are
    /// removed, so a control does not snap to itself or its own children.
    /// </summary>
    private IEnumerable<ISnapPointProvider> GetFixedControlViews(MoveControlsOptions moveOptions)
    {
      if (moveOptions == MoveControlsOptions.NoSnap)
      {
        return null;
      }

      ReportDefinitionDesigner reportDefinitionDesigner = Utils.GetReportDefinitionDesigner(_designSurface.Component);

      IEnumerable<ISnapPointProvider> allothercontrolviews =
          (reportDefinitionDesigner?.GetAllSnapGlyphs() ?? _designSurface.GetAllSnapGlyphs())
          .Except(new Glyph[] { _designSurface })
            .Cast<ISnapPointProvider>();

      if (moveOptions == MoveControlsOptions.Copy)
        return allothercontrolviews;

      IEnumerable<ISnapPointProvider> hidechildfromgroup =
        _movingControlViews
          .OfType<Glyph>()
          .SelectMany(g => g.GetAllSnapGlyphs().Cast<ISnapPointProvider>());

      return allothercontrolviews.Except(hidechildfromgroup).Except(_movingControlViews);
    }

    /// <summary>
    /// For every snappable pair, it keeps per axis the signed distance, fixed minus moving, with
    /// the smallest magnitude. Only pairs whose moving coordinate lies within snapDistance times
    /// sensitivity of the fixed one count. The comparison is strict, so on a tie the first pair
    /// found wins, and the axis tested is chosen by the fixed point's SnapDirection. An axis with
    /// no candidate yields distance 0 and an empty point; with both axes off, the whole result is
    /// empty.
    /// </summary>
    internal static SnapResult Snap(
        IEnumerable<SnapPoint> movingSnapPoints,
        IEnumerable<SnapPoint> fixedSnapPoints,
        bool doHorizontalSnap,
        bool doVerticalSnap,
        float sensitivity,
        float snapDistance,
        SizeF delta = default(SizeF),
        bool resize = false)
    {
      if (!doHorizontalSnap && !doVerticalSnap)
      {
        return new SnapResult(SnapPoint.Empty, 0f, SnapPoint.Empty, 0f);
      }

      float minHorizontalDistance = float.PositiveInfinity;
      SnapPoint NearestHorizontalSnapPoint = SnapPoint.Empty;

      float minVerticalDistance = float.PositiveInfinity;
      SnapPoint NearestVerticalSnapPoint = SnapPoint.Empty;

      foreach (SnapPoint movingSnapPoint in movingSnapPoints)
      {
        foreach (SnapPoint fixedSnapPoint in fixedSnapPoints)
        {
          if (!AreSnappable(fixedSnapPoint, movingSnapPoint))
          {
            continue;
          }
          if (doHorizontalSnap && IsHorizontalSnapDirection(fixedSnapPoint.SnapDirection))
          {
            float pixelsBefore = snapDistance * sensitivity;
            float pixelsAfter = snapDistance * sensitivity;
            if (fixedSnapPoint.X - pixelsBefore <= movingSnapPoint.X && movingSnapPoint.X <= fixedSnapPoint.X + pixelsAfter)
            {
              float currentHorizontalDistance = fixedSnapPoint.X - movingSnapPoint.X;
              if (Math.Abs(currentHorizontalDistance) < Math.Abs(minHorizontalDistance))
              {
                minHorizontalDistance = currentHorizontalDistance;
                // In resize mode the recorded point carries the adjusted edge positions for the
                // new size. Otherwise it carries offsets from the moving edge to the fixed edge.
                if (resize)
                {
                  NearestHorizontalSnapPoint = UpdateResizingSnapPoint(movingSnapPoint, fixedSnapPoint, delta);
                }
                else
                {
                  NearestHorizontalSnapPoint = UpdateMovingSnapPoint(movingSnapPoint, fixedSnapPoint);
                }
              }
            }
          }
          if (doVerticalSnap && IsVerticalSnapDirection(fixedSnapPoint.SnapDirection))
          {
            float pixelsBefore = snapDistance * sensitivity;
            float pixelsAfter = snapDistance * sensitivity;
            if (fixedSnapPoint.Y - pixelsBefore <= movingSnapPoint.Y && movingSnapPoint.Y <= fixedSnapPoint.Y + pixelsAfter)
            {
              float currentVerticalDistance = fixedSnapPoint.Y - movingSnapPoint.Y;
              if (Math.Abs(currentVerticalDistance) < Math.Abs(minVerticalDistance))
              {
                minVerticalDistance = currentVerticalDistance;
                if (resize)
                {
                  NearestVerticalSnapPoint = UpdateResizingSnapPoint(movingSnapPoint, fixedSnapPoint, delta);
                }
                else
                {
                  NearestVerticalSnapPoint = UpdateMovingSnapPoint(movingSnapPoint, fixedSnapPoint);
                }
              }
            }
          }
        }
      }
      // PositiveInfinity means nothing was in range. Turning it into 0 leaves the delta unchanged
      // on that axis.
      minHorizontalDistance = float.IsInfinity(minHorizontalDistance) ? 0.0f : minHorizontalDistance;
      minVerticalDistance = float.IsInfinity(minVerticalDistance) ? 0.0f : minVerticalDistance;
      return new SnapResult(NearestHorizontalSnapPoint, minHorizontalDistance, NearestVerticalSnapPoint, minVerticalDistance);
    }


    /// <summary>
    /// Sets OffsetLeft or OffsetTop to the Length from the moving edge to the matched fixed edge.
    /// For example, a moving left edge at 2 in and a fixed right edge at 3 in give an OffsetLeft of
    /// 1 in. Moving types are compared with ==, so a moving point carrying extra flags gets no
    /// offset. When the fixed point has several flags, the later checks win: BoundLeft over
    /// BoundRight, and BoundBottom over BoundTop.
    /// </summary>
    internal static SnapPoint UpdateMovingSnapPoint(SnapPoint movingSnapPoint, SnapPoint fixedSnapPoint)
    {
      if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundRight))
      {
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundLeft)
        {
          movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentRight - movingSnapPoint.ComponentLeft;
        }
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundRight)
        {
          movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentRight - movingSnapPoint.ComponentRight;
        }
      }
      if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundLeft))
      {
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundLeft)
        {
          movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentLeft - movingSnapPoint.ComponentLeft;
        }
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundRight)
        {
          movingSnapPoint.OffsetLeft = fixedSnapPoint.ComponentLeft - movingSnapPoint.ComponentRight;
        }
      }
      if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundTop))
      {
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundTop)
        {
          movingSnapPoint.OffsetTop = fixedSnapPoint.ComponentTop - movingSnapPoint.ComponentTop;
        }
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundBottom)
        {
          movingSnapPoint.OffsetTop = fixedSnapPoint.ComponentTop - movingSnapPoint.ComponentBottom;
        }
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
    /// Copies the fixed edge onto the matching moving edge, then hands the other axis of delta to
    /// the corner's perpendicular edge. A left or right match passes delta.Height to
    /// UpdateTopOrBottomComponentSize, and a top or bottom match passes delta.Width to
    /// UpdateLeftOrRigthComponentSize. As in UpdateMovingSnapPoint, later flag checks overwrite
    /// earlier ones.
    /// </summary>
    internal static SnapPoint UpdateResizingSnapPoint(SnapPoint movingSnapPoint, SnapPoint fixedSnapPoint, SizeF delta)
    {
      if (fixedSnapPoint.SnapLineType.HasFlag(SnapLineType.BoundRight))
      {
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundLeft)
        {
          movingSnapPoint.ComponentLeft = fixedSnapPoint.ComponentRight;
          UpdateTopOrBottomComponentSize(movingSnapPoint, delta);
        }
        if (movingSnapPoint.SnapLineType == SnapLineType.BoundRight)
        {
          movingSnapPoint.ComponentRight = fixedSnapPoint.ComponentRight;
          UpdateTopOrBottomComponentSize(movingSnapPoint, delta);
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
    /// Converts delta.Width from twips into the unit of ComponentLeft. It adds that amount to the
    /// left edge for the three left-side handles, or to the right edge for the three right-side
    /// handles. Any other hit point leaves the point unchanged.
    /// </summary>
    private static SnapPoint UpdateLeftOrRigthComponentSize(SnapPoint snapPoint, SizeF delta)
    {
      var increase = Length.FromTwips(delta.Width, snapPoint.ComponentLeft.OriginalUnit);
      if (snapPoint.HitPoint == HitTestPoints.HitLeft || snapPoint.HitPoint == HitTestPoints.HitUpperLeft || snapPoint.HitPoint == HitTestPoints.HitLowerLeft)
      {
        snapPoint.ComponentLeft = snapPoint.ComponentLeft + increase;
      }
      else if (snapPoint.HitPoint == HitTestPoints.HitRight || snapPoint.HitPoint == HitTestPoints.HitUpperRight || snapPoint.HitPoint == HitTestPoints.HitLowerRight)
      {
        snapPoint.ComponentRight = snapPoint.ComponentRight + increase;
      }

      return snapPoint;
    }

    /// <summary>
    /// Converts delta.Height from twips into the unit of ComponentTop and adds it to the top edge
    /// for upper handles or to the bottom edge for lower handles. For example, 1440 twips adds one
    /// inch expressed in that unit.
    /// </summary>
    private static SnapPoint UpdateTopOrBottomComponentSize(SnapPoint snapPoint, SizeF delta)
    {
      var increase = Length.FromTwips(delta.Height, snapPoint.ComponentTop.OriginalUnit);
      if (snapPoint.HitPoint == HitTestPoints.HitTop || snapPoint.HitPoint == HitTestPoints.HitUpperLeft || snapPoint.HitPoint == HitTestPoints.HitUpperRight)
      {
        snapPoint.ComponentTop = snapPoint.ComponentTop + increase;
      }
      else if (snapPoint.HitPoint == HitTestPoints.HitBottom || snapPoint.HitPoint == HitTestPoints.HitLowerRight || snapPoint.HitPoint == HitTestPoints.HitLowerLeft)
      {
        snapPoint.ComponentBottom = snapPoint.ComponentBottom + increase;
      }

      return snapPoint;
    }

    // checks whether a snap point can be connected to another one
    private static bool AreSnappable(SnapPoint fixedPoint, SnapPoint movingPoint)
    {
      // Container is stripped from both types before comparing. Equal types always snap, container
      // points accept only equal types, and otherwise only opposite edges snap (left to right, top
      // to bottom), which lets two controls sit edge to edge.
      var movingsnaptype = movingPoint.SnapLineType & ~(SnapLineType.Container);
      var fixedsnaptype = fixedPoint.SnapLineType & ~(SnapLineType.Container);
      if (fixedPoint.SectionIndex != movingPoint.SectionIndex)
      {
        // Across sections, moving top and bottom lines never snap, while left and right lines
        // still may.
        if (movingsnaptype == SnapLineType.BoundTop || movingsnaptype == SnapLineType.BoundBottom)
        {
          return false;
        }
      }
      if (movingsnaptype == fixedsnaptype)
      {
        return true;
      }
      if ((fixedPoint.SnapLineType & SnapLineType.Container) == SnapLineType.Container)
      {
        // all other combinations can snap only to anchor type lines (except equal types)
        return false;
      }
      if (movingsnaptype == SnapLineType.BoundLeft && fixedsnaptype == SnapLineType.BoundRight
          || movingsnaptype == SnapLineType.BoundRight && fixedsnaptype == SnapLineType.BoundLeft)
      {
        return true;
      }
      if (movingsnaptype == SnapLineType.BoundTop && fixedsnaptype == SnapLineType.BoundBottom
          || movingsnaptype == SnapLineType.BoundBottom && fixedsnaptype == SnapLineType.BoundTop)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Per axis, it keeps the smallest distance to a snappable fixed coordinate that lies ahead in
    /// the direction's sign. Distances under SnapMatchDistance mean the edge is already on that
    /// line and are not taken as steps. Example: moving right from X 500 with fixed edges at 450,
    /// 500 and 800 gives a step of 300, because 450 is behind and 500 is already matched.
    /// </summary>
    private static SizeF CalculateNearestStep(SizeF direction, IEnumerable<SnapPoint> movingPoints, IEnumerable<SnapPoint> fixedPoints, SnapLineType restrictedTypes)
    {
      SizeF step = new SizeF(float.PositiveInfinity, float.PositiveInfinity);
      foreach (SnapPoint movingPoint in movingPoints)
      {
        foreach (SnapPoint fixedPoint in fixedPoints)
        {
          if (!AreSnappable(fixedPoint, movingPoint))
          {
            continue;
          }
          // True when the fixed point is a container line sharing a flag with restrictedTypes. If
          // the moving edge already sits on such a line, the axis is set to NegativeInfinity. No
          // later Math.Min can lift that value, and it ends as a step of 0, so the edge stays on
          // that line.
          bool equalToRestrictedType = (fixedPoint.SnapLineType & SnapLineType.Container) == SnapLineType.Container
                                       && ((int)fixedPoint.SnapLineType & (int)restrictedTypes) > 0;
          if ((fixedPoint.SnapDirection & SnapDirection.Horizontal) != 0)
          {
            float currentStep = fixedPoint.X - movingPoint.X;
            if (Math.Abs(currentStep) < SnapMatchDistance)
            {
              if (equalToRestrictedType)
              {
                step.Width = float.NegativeInfinity;
              }
            }
            else
            {
              // Math.Sign yields -1, 0 or 1, matching the normalized direction. A zero direction
              // matches nothing, because currentStep is nonzero in this branch.
              if (Math.Sign(currentStep) == direction.Width)
              {
                step.Width = Math.Min(step.Width, Math.Abs(currentStep));
              }
            }
          }

          if ((fixedPoint.SnapDirection & SnapDirection.Vertical) != 0)
          {
            float currentStep = fixedPoint.Y - movingPoint.Y;
            if (Math.Abs(currentStep) < SnapMatchDistance)
            {
              if (equalToRestrictedType)
              {
                step.Height = float.NegativeInfinity;
              }
            }
            else
            {
              if (Math.Sign(currentStep) == direction.Height)
              {
                step.Height = Math.Min(step.Height, Math.Abs(currentStep));
              }
            }
          }
        }
      }

      // Both PositiveInfinity (nothing ahead) and NegativeInfinity (held by a restricted line)
      // become 0 before the sign is reapplied.
      if (float.IsInfinity(step.Width))
      {
        step.Width = 0.0F;
      }
      if (float.IsInfinity(step.Height))
      {
        step.Height = 0.0F;
      }

      step.Width *= direction.Width;
      step.Height *= direction.Height;

      return step;
    }

    /// <summary>
    /// Maps a twip point to display units. When the report definition's first section panel control
    /// is a ReportComponentDesigner, the point is first shifted back by that designer's report
    /// offset. The converted result is then moved by the location of that designer's glyph;
    /// otherwise no offset is applied.
    /// </summary>
    internal Point ConvertSnapCoordinates(PointF p, Glyph glyphContainer)
    {
      ConversionService conversionService = Utils.GetService<ConversionService>(ServiceProvider, errorMessage: "ConversionService");
      var reportdesigner = Utils.GetReportDefinitionDesigner(glyphContainer.Component);
      var draftoffset = Point.Empty;
      if (reportdesigner != null)
      {
        if (reportdesigner.SectionsPanel.Controls[0] is ReportComponentDesigner redraft)
        {
          p -= redraft.GetReportOffset();
          draftoffset = redraft.ControlGlyph.Bounds.Location;
        }
      }
      return new Point(conversionService.HorizontalTwipsToDisplayUnits(p.X) + draftoffset.X, conversionService.VerticalTwipsToDisplayUnits(p.Y) + draftoffset.Y);
    }

    /// <summary>
    /// Adds a line for each snappable pair already aligned within SnapMatchDistance on an enabled
    /// axis; here the axis is chosen by the moving point's SnapDirection. The line color is the
    /// section designer's designer back color when the component designer is a
    /// ReportComponentDesigner, or the component designer's BackColor otherwise.
    /// </summary>
    private void DrawSnapLines(DecorationLayer decorationLayer,
        IEnumerable<SnapPoint> movingSnapPoints, IEnumerable<SnapPoint> fixedSnapPoints,
        bool doHorizontalSnap, bool doVerticalSnap)
    {
      if (decorationLayer == null)
      {
        return;
      }
      if (!doHorizontalSnap && !doVerticalSnap)
      {
        return;
      }

      float pixelsBefore = SnapMatchDistance * Sensitivity;
      float pixelsAfter = SnapMatchDistance * Sensitivity;

      Color linecolor = (_designSurface.ComponentDesigner as ReportComponentDesigner) is ReportComponentDesigner sectiondesigner
          ? sectiondesigner.GetDesignerBackColor()
          : _designSurface.ComponentDesigner.BackColor;

      ConversionService conversionService = Utils.GetService<ConversionService>(ServiceProvider, errorMessage: "ConversionService");
      ISelectionService selectionService = Utils.GetService<ISelectionService>(ServiceProvider, errorMessage: "SelectionService");

      foreach (SnapPoint movingSnapPoint in movingSnapPoints)
      {
        foreach (SnapPoint fixedSnapPoint in fixedSnapPoints)
        {
          if (!AreSnappable(fixedSnapPoint, movingSnapPoint))
          {
            continue;
          }
          if (doHorizontalSnap && IsHorizontalSnapDirection(movingSnapPoint.SnapDirection))
          {
            if (Math.Abs(fixedSnapPoint.X - movingSnapPoint.X) < pixelsBefore)
            {
              PointF start = movingSnapPoint;
              PointF end = fixedSnapPoint;
              // Both ends take the midpoint of the two X values, so the line is exactly vertical.
              // For example, X values of 1000.0004 and 1000 both become 1000.0002, leaving a line
              // that spans the two Y values.
              start.X = end.X = (start.X + end.X) / 2;
              SnapLine snapLine = new SnapLine(movingSnapPoint.SnapLineType, ConvertSnapCoordinates(start, _designSurface), ConvertSnapCoordinates(end, _designSurface), linecolor);
              decorationLayer.Add(snapLine);
            }
          }
          if (doVerticalSnap && IsVerticalSnapDirection(movingSnapPoint.SnapDirection))
          {
            if (Math.Abs(fixedSnapPoint.Y - movingSnapPoint.Y) < pixelsAfter)
            {
              PointF start = movingSnapPoint;
              PointF end = fixedSnapPoint;
              // Both ends take the midpoint of the two Y values, so the line is exactly horizontal
              // between the two X values.
              start.Y = end.Y = (start.Y + end.Y) / 2;
              SnapLine snapLine = new SnapLine(movingSnapPoint.SnapLineType, ConvertSnapCoordinates(start, _designSurface), ConvertSnapCoordinates(end, _designSurface), linecolor);
              decorationLayer.Add(snapLine);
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

    /// <summary>
    /// HitNull asks a view for its fixed outline points; any other handle asks for the moving
    /// points of that handle. In multi-section reports, providers implementing
    /// ISnapPointProviderExtended get their section index stamped onto each point. That Select is
    /// deferred, so the stamping runs when the points are enumerated.
    /// </summary>
    internal IEnumerable<SnapPoint> GetSnapPoints(ISnapPointProvider glyph, HitTestPoints hitTestPoints)
    {
      var points = hitTestPoints == HitTestPoints.HitNull
          ? glyph.GetFixedPoints()
          : glyph.GetMovingPoints(hitTestPoints);

      if (_isMultiSection)
      {
        if (glyph is ISnapPointProviderExtended extendedGlyph)
        {
          var sectionIndex = extendedGlyph.GetSectionIndex();

          points = points.Select(p => p.SetSectionIndex(sectionIndex));
        }
      }

      return points;
    }
    #endregion
  }
}
