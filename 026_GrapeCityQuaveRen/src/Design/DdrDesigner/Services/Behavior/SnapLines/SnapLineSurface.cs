using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SnapLines
{
    /// <summary>
    /// The snap line surface.
    /// </summary>
    internal sealed class SnapLineSurface : IDesignSurface
    {
        private IServiceProvider ServiceProvider { get; set; }

        private readonly float _sensitivity = 1.0F;
        /// <summary>
        /// The snap match distance
        /// </summary>
        public const float SnapMatchDistance = 0.001F;
        /// <summary>
        /// Defines the snap distance
        /// </summary>
        internal const int DefaultSnapPixels = 5;

        // cache
        private IList<ISnapPointProvider> _movingControlViews;
        private List<SnapPoint> _movingSnapPoints;
        private List<SnapPoint> _fixedSnapPoints;
        private HitTestPoints _hitTestPoints;
        private MoveControlsOptions _moveOptions;
        private readonly Glyph _designSurface;
        private readonly bool _isMultiSection;
        private readonly float _snapDistance;

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapLineSurface"/> class.
        /// </summary>
        /// <param name="designSurface">The design surface.</param>
        internal SnapLineSurface(Glyph designSurface)
        {
            _designSurface = designSurface;
            _isMultiSection = Utils.IsMultiSectionReport(_designSurface.Component);
            var designer = _designSurface.ComponentDesigner as ReportComponentDesigner;
            _snapDistance = designer != null ? designer.ConversionService.XToDesignTwips(DefaultSnapPixels) : ConversionService.XToDesignTwipsUnscaled(DefaultSnapPixels);
            ServiceProvider = designSurface.Component.Site;
            if (ServiceProvider == null)
            {
                throw new ArgumentException("unsited component");
            }
        }

        /// <summary>
        /// Gets the sensitivity.
        /// </summary>
        /// <value>The sensitivity.</value>
        private float Sensitivity => _sensitivity;

        /// <summary>
        /// Gets the hit test points.
        /// </summary>
        /// <value>The hit test points.</value>
        public HitTestPoints HitTestPoints => _hitTestPoints;

        /// <summary>
        /// This method is run to notify the snap line surface that a certain move action is
        /// going to take place for a list of controls.
        /// </summary>
        /// <param name="controlViews">A list of the control view objects that are being moved.</param>
        /// <param name="hitTestPoints">The hit test points.</param>
        public void BeginMove(IList<ISnapPointProvider> controlViews, HitTestPoints hitTestPoints)
        {
            if (controlViews == null)
            {
                throw new ArgumentNullException("controlViews");
            }

            // We want to cache this list so that we don't have a shifting list that
            // can be modified out from under us as we are trying to change its
            // contents.
            _movingControlViews = new List<ISnapPointProvider>(controlViews);

            // Cache hit test points and snap points.
            _hitTestPoints = hitTestPoints;
            _moveOptions = MoveControlsOptions.None;
        }

        /// <summary>
        /// This method is run to notify the snap line surface that the move action
        /// is completed.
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
            _hitTestPoints = HitTestPoints.HitNull;
        }


        /// <summary>
        /// This method is run to notify the snap line surface that a certain move action
        /// is going to take place for a list of controls.
        /// </summary>
        /// <param name="delta">The delta to apply to the controls</param>
        /// <param name="options">The MoveControlsOptions.</param>
        /// <returns>A pair of doubles of the adjusted x and y delta</returns>
        public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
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

            var result = Snap(_movingSnapPoints.Select(p => p.Move(delta)).ToArray(), _fixedSnapPoints, DoHorizontalSnap, DoVerticalSnap, Sensitivity, _snapDistance);
            delta.Width += result.HorizontalDelta;
            delta.Height += result.VerticalDelta;
            return delta;
        }

        public SizeF MoveByStep(SizeF direction, MoveControlsOptions options, GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines.SnapLineType restrictedTypes)
        {
            if (_movingControlViews == null)
            {
                throw new InvalidOperationException("No beginMove call was made");
            }

            direction = new SizeF(Math.Sign(direction.Width), Math.Sign(direction.Height));
            var res = new SizeF(1, 1);
            res.Width *= direction.Width;
            res.Height *= direction.Height;

            if ((options & MoveControlsOptions.NoSnap) != 0)
            {
                return res;
            }

            EnsureSnapPointsCalculated(options);
            res = CalculateNearestStep(direction, _movingSnapPoints, _fixedSnapPoints, restrictedTypes);
            if (!DoHorizontalSnap)
            {
                res.Width = 0;
            }
            if (!DoVerticalSnap)
            {
                res.Height = 0;
            }

            return res;
        }

        /// <summary>
        /// This method is run to notify the snap line surface that a certain move action
        /// is going to take place for a list of controls.  The snap line surface should
        /// add any decorations it would like to provide the user for feedback about help
        /// snapping controls.
        /// </summary>
        /// <param name="delta">The delta to apply to the controls</param>
        /// <param name="options">The MoveControlsOptions.</param>
        public void PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
            if ((options & MoveControlsOptions.NoSnap) != 0)
            {
                return;
            }

            EnsureSnapPointsCalculated(options);
            IEnumerable<SnapPoint> movingSnapPoints = _movingSnapPoints.Select(p => p.Move(delta));

            var decorationLayer = Utils.GetService<DecorationLayer>(ServiceProvider, "DecorationLayer");
            DrawSnapLines(decorationLayer, movingSnapPoints, _fixedSnapPoints, DoHorizontalSnap, DoVerticalSnap);
        }

        private bool DoHorizontalSnap => _hitTestPoints != HitTestPoints.HitBottom
            && _hitTestPoints != HitTestPoints.HitTop;

        private bool DoVerticalSnap => _hitTestPoints != HitTestPoints.HitLeft
            && _hitTestPoints != HitTestPoints.HitRight;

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

            // point for surface
            var surfaceSnapPoints = GetSnapPoints(_designSurface, HitTestPoints.HitNull);
            _fixedSnapPoints.AddRange(surfaceSnapPoints.Select(p => p.AddSnapLineType(SnapLineType.Container)));

            // points from fixed glyphs
            IEnumerable<ISnapPointProvider> viewsForFixedPoints = GetFixedControlViews(options);
            if (viewsForFixedPoints == null)
                return;
            foreach (var cview in viewsForFixedPoints)
            {
                _fixedSnapPoints.AddRange(GetSnapPoints(cview, HitTestPoints.HitNull));
            }
        }

        private IEnumerable<ISnapPointProvider> GetFixedControlViews(MoveControlsOptions moveOptions)
        {
            if (moveOptions == MoveControlsOptions.NoSnap)
                return null;

            var designer = Utils.GetReportDefinitionDesigner(_designSurface.Component);
            var views = (designer != null ? designer.GetAllSnapGlyphs() : _designSurface.GetAllSnapGlyphs()) // all snap glypfs
               .Except(new Glyph[] { _designSurface }) // except design surface
               .Cast<ISnapPointProvider>();
            if (moveOptions == MoveControlsOptions.Copy)
                return views;

            var allMovingGlyph = _movingControlViews.OfType<Glyph>()
                .SelectMany(g => g.GetAllSnapGlyphs().Cast<ISnapPointProvider>());

            return views.Except(allMovingGlyph)
                    .Except(_movingControlViews);
        }

        /// <summary>
        /// Snaps.
        /// </summary>
        /// <param name="movingSnapPoints">The moving snap points.</param>
        /// <param name="fixedSnapPoints">The fixed snap points.</param>
        /// <param name="doHorizontalSnap">if set to <c>true</c> [do horizontal snap].</param>
        /// <param name="doVerticalSnap">if set to <c>true</c> [do vertical snap].</param>
        /// <param name="sensitivity">The sensitivity.</param>
        /// <param name="snapDistance">The snap distance.</param>
        /// <returns>SnapResult.</returns>
        internal static SnapResult Snap(
            IEnumerable<SnapPoint> movingSnapPoints,
            IEnumerable<SnapPoint> fixedSnapPoints,
            bool doHorizontalSnap,
            bool doVerticalSnap,
            float sensitivity,
            float snapDistance)
        {
            if (!doHorizontalSnap && !doVerticalSnap)
            {
                return new SnapResult(SnapPoint.Empty, 0, SnapPoint.Empty, 0);
            }

            var hdelta = float.PositiveInfinity;
            var hsnapptM = SnapPoint.Empty;

            var vdelta = float.PositiveInfinity;
            var vsnapptM = SnapPoint.Empty;

            foreach (var movingPoint in movingSnapPoints)
            {
                foreach (var fixedPoint in fixedSnapPoints)
                {
                    if (AreSnappable(fixedPoint, movingPoint))
                    {
                        if (doHorizontalSnap && IsHorizontalSnapDirection(fixedPoint.SnapDirection))
                        {
                            float LowerRange = snapDistance * sensitivity;
                            float upperRange = snapDistance * sensitivity;
                            if (fixedPoint.X - LowerRange <= movingPoint.X && movingPoint.X <= fixedPoint.X + upperRange)
                            {
                                var temp = fixedPoint.X - movingPoint.X;
                                if (Math.Abs(temp) < Math.Abs(hdelta))
                                {
                                    hdelta = temp;
                                    hsnapptM = movingPoint;
                                }
                            }
                        }

                        if (doVerticalSnap && IsVerticalSnapDirection(fixedPoint.SnapDirection))
                        {
                            float LowerRange = snapDistance * sensitivity;
                            float upperRange = snapDistance * sensitivity;
                            if (fixedPoint.Y - LowerRange <= movingPoint.Y && movingPoint.Y <= fixedPoint.Y + upperRange)
                            {
                                var temp = fixedPoint.Y - movingPoint.Y;
                                if (Math.Abs(temp) < Math.Abs(vdelta))
                                {
                                    vdelta = temp;
                                    vsnapptM = movingPoint;
                                }
                            }
                        }
                    }
                }
            }

            hdelta = float.IsInfinity(hdelta) ? 0 : hdelta;
            vdelta = float.IsInfinity(vdelta) ? 0 : vdelta;
            return new SnapResult(hsnapptM, hdelta, vsnapptM, vdelta);
        }


        private static bool AreSnappable(SnapPoint fixedPoint, SnapPoint movingPoint)
        {
            SnapLineType mp = movingPoint.SnapLineType & ~SnapLineType.Container;
            SnapLineType fp = fixedPoint.SnapLineType & ~SnapLineType.Container;

            if (fixedPoint.SectionIndex != movingPoint.SectionIndex
                && (mp == SnapLineType.BoundTop || mp == SnapLineType.BoundBottom))
            {
                return false;
            }

            // Simple match one to one
            if (mp == fp) return true;

            // There is one very special combination that we allow here and it is that
            // we want to allow container snap lines to snap to non-containers.  Basically,
            // a vertical container snap line can only snap to a vertical non-container.
            if ((fixedPoint.SnapLineType & SnapLineType.Container) == SnapLineType.Container)
            {
                return false;
            }

            // Now the two special cases.  We want moving right snap lines to be able to
            // match fixed left snap lines, and visa versa.
            return mp == SnapLineType.BoundLeft && fp == SnapLineType.BoundRight ||
                mp == SnapLineType.BoundRight && fp == SnapLineType.BoundLeft ||
                mp == SnapLineType.BoundTop && fp == SnapLineType.BoundBottom ||
                mp == SnapLineType.BoundBottom && fp == SnapLineType.BoundTop;
        }

        private static SizeF CalculateNearestStep(SizeF direction, IEnumerable<SnapPoint> movingPoints,
            IEnumerable<SnapPoint> fixedPoints, SnapLineType restrictedTypes)
        {
            var result = new SizeF(float.PositiveInfinity, float.PositiveInfinity);

            foreach (var movingPoint in movingPoints)
            {
                foreach (var fixedPoint in fixedPoints)
                {
                    if (!AreSnappable(fixedPoint, movingPoint))
                        continue;

                    var isRestricted = (fixedPoint.SnapLineType & SnapLineType.Container) == SnapLineType.Container
                        && (fixedPoint.SnapLineType & restrictedTypes) > 0;

                    if ((fixedPoint.SnapDirection & SnapDirection.Horizontal) != 0)
                    {
                        var delta = fixedPoint.X - movingPoint.X;
                        if (Math.Abs(delta) < SnapMatchDistance)
                        {
                            if (isRestricted)
                                result.Width = float.NegativeInfinity;
                        }
                        else if (Math.Sign(delta) == direction.Width)
                        {
                            result.Width = Math.Min(result.Width, Math.Abs(delta));
                        }
                    }

                    if ((fixedPoint.SnapDirection & SnapDirection.Vertical) != 0)
                    {
                        var delta = fixedPoint.Y - movingPoint.Y;
                        if (Math.Abs(delta) < SnapMatchDistance)
                        {
                            if (isRestricted)
                                result.Height = float.NegativeInfinity;
                        }
                        else if (Math.Sign(delta) == direction.Height)
                        {
                            result.Height = Math.Min(result.Height, Math.Abs(delta));
                        }
                    }
                }
            }

            if (float.IsInfinity(result.Width))
                result.Width = 0;

            if (float.IsInfinity(result.Height))
                result.Height = 0;

            result.Width *= direction.Width;
            result.Height *= direction.Height;

            return result;
        }

        /// <summary>
        /// Converts the horizontal and vertical parameters to be relative to the snap line view client origin
        /// </summary>
        /// <param name="p">The root relative coordinates to be converted</param>
        /// <param name="glyphContainer">The context in which these coordinates were obtained</param>
        /// <returns>New coordinates in snap view client space</returns>
        internal Point ConvertSnapCoordinates(PointF p, Glyph glyphContainer)
        {
            var cs = Utils.GetService<ConversionService>(ServiceProvider, "ConversionService");
            var reportDesigner = Utils.GetReportDefinitionDesigner(glyphContainer.Component);
            Point sectionOrigin = Point.Empty;
            if (reportDesigner != null)
            {
                var rcd = reportDesigner.SectionsPanel.Controls[0] as ReportComponentDesigner;
                if (rcd != null)
                {
                    p -= rcd.GetReportOffset();
                    sectionOrigin = rcd.ControlGlyph.Bounds.Location;
                }
            }

            return new Point(cs.HorizontalTwipsToDisplayUnits(p.X) + sectionOrigin.X,
                cs.VerticalTwipsToDisplayUnits(p.Y) + sectionOrigin.Y);
        }

        /// <summary>
        /// Draw the snap lines associted with the closest SnapPoints.
        /// </summary>
        /// <param name="decorationLayer">The decoration layer we're drawing into.</param>
        /// <param name="movingSnapPoints">List of SnapPoints associated with the controls being moved. Absoulte coords</param>
        /// <param name="fixedSnapPoints">List of SnapPoints associated with fixed controls. Absoulte coords</param>
        /// <param name="doHorizontalSnap">Include horizontal snap lines</param>
        /// <param name="doVerticalSnap">Include vertical snap lines</param>
        private void DrawSnapLines(DecorationLayer decorationLayer,
             IEnumerable<SnapPoint> movingSnapPoints,
             IEnumerable<SnapPoint> fixedSnapPoints,
             bool doHorizontalSnap,
             bool doVerticalSnap)
        {
            if (decorationLayer == null)
            {
                return;
            }

            if (!doHorizontalSnap && !doVerticalSnap)
            {
                return;
            }

            var hDeltaLimit = SnapMatchDistance * Sensitivity;
            var vDeltaLimit = SnapMatchDistance * Sensitivity;

            var rcd = _designSurface.ComponentDesigner as ReportComponentDesigner;
            var color = rcd != null ? rcd.GetDesignerBackColor() : _designSurface.ComponentDesigner.BackColor;

            foreach (var movingPoint in movingSnapPoints)
            {
                foreach (var fixedPoint in fixedSnapPoints)
                {
                    if (!AreSnappable(fixedPoint, movingPoint))
                        continue;

                    if (doHorizontalSnap && IsHorizontalSnapDirection(movingPoint.SnapDirection)
                        && Math.Abs(fixedPoint.X - movingPoint.X) < hDeltaLimit)
                    {
                        var movingPointConv = (PointF)movingPoint;
                        var fixedPointConv = (PointF)fixedPoint;
                        movingPointConv.X = fixedPointConv.X = (movingPointConv.X + fixedPointConv.X) / 2.0F;
                        var line = new SnapLine(
                            movingPoint.SnapLineType,
                            ConvertSnapCoordinates(movingPointConv, _designSurface),
                            ConvertSnapCoordinates(fixedPointConv, _designSurface),
                            color);
                        decorationLayer.Add(line);
                    }

                    if (doVerticalSnap && IsVerticalSnapDirection(movingPoint.SnapDirection) && Math.Abs(fixedPoint.Y - movingPoint.Y) < vDeltaLimit)
                    {
                        var movingPointConv = (PointF)movingPoint;
                        var fixedPointConv = (PointF)fixedPoint;
                        movingPointConv.Y = fixedPointConv.Y = (movingPointConv.Y + fixedPointConv.Y) / 2.0F;
                        var line = new SnapLine(movingPoint.SnapLineType,
                            ConvertSnapCoordinates(movingPointConv, _designSurface),
                            ConvertSnapCoordinates(fixedPointConv, _designSurface),
                            color);
                        decorationLayer.Add(line);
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

        private IEnumerable<SnapPoint> GetSnapPoints(ISnapPointProvider glyph, HitTestPoints hitTestPoints)
        {
            var snapPoints = hitTestPoints == HitTestPoints.HitNull ? glyph.GetFixedPoints() : glyph.GetMovingPoints(hitTestPoints);

            if (_isMultiSection && glyph is ISnapPointProviderExtended providerExt)
            {
                var index = providerExt.GetSectionIndex();
                snapPoints = snapPoints.Select(p => p.SetSectionIndex(index));
            }

            return snapPoints;
        }
    }
}
