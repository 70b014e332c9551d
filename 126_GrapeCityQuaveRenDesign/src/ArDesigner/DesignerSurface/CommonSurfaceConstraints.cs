/*
 * Constrains the offset applied while dragging or resizing report controls on the design surface.
 * A move starts with BeginMove, which records the moving views and the hit point and passes both
 * to a wrapped main surface and to a grid surface. MoveControls may then be called any number of
 * times, and EndMove clears that state. Each MoveControls call sends the requested delta through
 * the main surface, then grid snapping with size and left/top limits, then cross-section rules,
 * and finally an overall vertical range, so each stage sees the delta left by the stage before it.
 * Every stage measures its result by asking each control where its bounds would land for the
 * candidate delta.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    /// <summary>
    /// Implements IDesignSurface itself, so it can be used wherever a single surface is expected
    /// while forwarding painting to the main surface.
    /// </summary>
    internal sealed class CommonSurfaceConstraints : IDesignSurface
    {
        /// <summary>
        /// Vertical limits that ApplySectionSizeContstraints applies to the union of all moving
        /// controls' resulting bounds.
        /// </summary>
        private const int BoundsTopConstraint = -800;
        private const int BoundsBottomConstraint = 10000;
        /// <summary>
        /// Used as both the horizontal and the vertical step of the grid surface built in the
        /// constructor.
        /// </summary>
        internal const int GridConstraintStep = 1000;

        /// <summary>
        /// Bit flags that choose which kinds of control FilterControls lets through; each control
        /// belongs to exactly one kind, and AllInSection leaves out cross-section controls.
        /// </summary>
        [Flags]
        private enum GetBoundariesFilters
        {
            Line = 1,
            PageBreak = 2,
            Rectangular = 4,
            CrossSection = 8,
            AllInSection = Line | PageBreak | Rectangular,
            All = AllInSection | CrossSection,
        }

        /// <summary>
        /// Zero floor for resulting width and height; GetResultingBoundaries starts its minimum
        /// search here, so a reported minimum drops below zero only when some control's resulting
        /// size is negative.
        /// </summary>
        private static readonly SizeF MinAllowedSize = new SizeF(0f, 0f);
        /// <summary>
        /// Copy of the views passed to BeginMove; it is null outside a move, and the Apply methods
        /// treat that as a call made out of order.
        /// </summary>
        private IList<IControlItemView> _movingControlViews;
        /// <summary>
        /// Which handle is being dragged; HitMove versus an endpoint or resize handle decides which
        /// constraints apply.
        /// </summary>
        private HitTestPoints _hitTestPoints;

        private readonly IDesignSurface _mainSurface;
        private readonly IDesignSurface _gridConstraints;

        public CommonSurfaceConstraints(IDesignSurface mainSurface, MeasurementUnits units)
        {
            // A null main surface is replaced by NullSurface.Instance, so later calls need no null
            // checks.
            _mainSurface = mainSurface ?? NullSurface.Instance;
            _gridConstraints = new GridSurface(units, GridConstraintStep, GridConstraintStep);
        }

        public void BeginMove(IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
        {
            if (controlViews == null)
            {
                throw new ArgumentNullException(nameof(controlViews));
            }
            // Copies the list so later changes to the caller's list do not alter the set being
            // constrained; the inner surfaces still receive the caller's list.
            _movingControlViews = new List<IControlItemView>(controlViews);
            _hitTestPoints = hitTestPoints;
            _gridConstraints.BeginMove(controlViews, hitTestPoints);
            _mainSurface.BeginMove(controlViews, hitTestPoints);
        }

        public void EndMove()
        {
            _movingControlViews = null;
            // Resets the hit point to HitNull so a later move cannot pick up a stale handle.
            _hitTestPoints = HitTestPoints.HitNull;
            _gridConstraints.EndMove();
            _mainSurface.EndMove();
        }

        public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
        {
            // The order matters: the main surface adjusts first, grid snapping happens inside
            // ApplySectionControlsConstraints, and the overall vertical range is checked last, so
            // it overrides earlier corrections.
            delta = _mainSurface.MoveControls(delta, options);
            delta = ApplySectionControlsConstraints(delta);
            // Passes false, so cross sections get vertical section limits only when a handle other
            // than HitMove is dragged.
            delta = ApplyCrossSectionConstraints(delta, false);
            delta = ApplySectionSizeContstraints(delta);

            return delta;
        }

        public void PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
            _mainSurface.PaintDecoration(delta, options);
        }

        /// <summary>
        /// Unions the bounds each filtered control would have after delta and reports, through
        /// minSize, the smallest width and height among controls other than lines and page breaks,
        /// floored at zero. Example: resulting widths 40 and -5 give a minSize.Width of -5. When no
        /// control passes the filter, it returns RectangleF.Empty and a minSize of (0, 0).
        /// </summary>
        private static RectangleF GetResultingBoundaries(
            IEnumerable<IControlItemView> controls,
            SizeF delta,
            HitTestPoints hitTestPoints,
            GetBoundariesFilters filter,
            out SizeF minSize)
        {
            float top = float.MaxValue;
            float left = float.MaxValue;
            float right = float.MinValue;
            float bottom = float.MinValue;
            bool isEmpty = true;
            float minWidth = MinAllowedSize.Width;
            float minHeight = MinAllowedSize.Height;

            foreach (IControlItem control in FilterControls(controls, filter))
            {
                isEmpty = false;
                RectangleF resultingBounds = GetResultingBoundaries(control, delta, hitTestPoints);
                top = Math.Min(top, resultingBounds.Top);
                left = Math.Min(left, resultingBounds.Left);
                right = Math.Max(right, resultingBounds.Right);
                bottom = Math.Max(bottom, resultingBounds.Bottom);

                if (!(control is ILineControlItem) && !(control is PageBreakControlItem))
                {
                    minWidth = Math.Min(minWidth, resultingBounds.Width);
                    minHeight = Math.Min(minHeight, resultingBounds.Height);
                }
            }
            minSize = new SizeF(minWidth, minHeight);

            return !isEmpty
                ? RectangleF.FromLTRB(left, top, right, bottom)
                : RectangleF.Empty;
        }

        private static RectangleF GetResultingBoundaries(IControlItem control, SizeF delta, HitTestPoints hitTestPoints)
        {
            return control.AdjustNewBounds(hitTestPoints, delta);
        }

        /// <summary>
        /// Yields controls lazily in the order given, classing each one by the first test it
        /// matches: line, then page break, then a report item of type CrossSectionControl,
        /// otherwise rectangular. Only classes whose flag is set pass through.
        /// </summary>
        private static IEnumerable<IControlItem> FilterControls(
            IEnumerable<IControlItemView> controlViews,
            GetBoundariesFilters filter)
        {
            bool allowLines = (filter & GetBoundariesFilters.Line) != 0;
            bool allowPageBreaks = (filter & GetBoundariesFilters.PageBreak) != 0;
            bool allowRectangular = (filter & GetBoundariesFilters.Rectangular) != 0;
            bool allowCrossSection = (filter & GetBoundariesFilters.CrossSection) != 0;

            foreach (IControlItemView itemView in controlViews)
            {
                IControlItem controlItem = itemView.ControlItem;
                bool exclude;

                if (controlItem is ILineControlItem)
                {
                    exclude = !allowLines;
                }
                else if (controlItem is IPageBreakControlItem)
                {
                    exclude = !allowPageBreaks;
                }
                else if (controlItem.ReportItem is CrossSectionControl)
                {
                    exclude = !allowCrossSection;
                }
                else
                {
                    exclude = !allowRectangular;
                }
                if (exclude)
                {
                    continue;
                }

                yield return controlItem;
            }
        }

        private SizeF ApplySectionControlsConstraints(SizeF delta)
        {
            // Throws if BeginMove was not called, because the moving set and the hit point would
            // not be set.
            if (_movingControlViews == null)
            {
                throw new InvalidOperationException("Call to MoveControls before BeginMove");
            }
            if (_movingControlViews.Count == 0)
            {
                return delta;
            }
            // Snaps the delta to the grid before any limit, so the later corrections apply to the
            // snapped value.
            delta = _gridConstraints.MoveControls(delta, MoveControlsOptions.None);
            {
                // When a start or end point is dragged, only lines are measured; lines are left
                // out of the minimum size, so minSize stays (0, 0) and only the left/top checks
                // can change the delta.
                bool restrictSize = _hitTestPoints == HitTestPoints.HitPointStart || _hitTestPoints == HitTestPoints.HitPointEnd;
                RectangleF result = GetResultingBoundaries(
                    _movingControlViews,
                    delta,
                    _hitTestPoints,
                    restrictSize ? GetBoundariesFilters.Line : GetBoundariesFilters.AllInSection,
                    out SizeF minSize);
                float minLinearSize = minSize.Width - MinAllowedSize.Width;
                float minHeightSize = minSize.Height;

                if (_movingControlViews.Any(itemView => !(itemView.ControlItem is IPageBreakControlItem)))
                {
                    minHeightSize -= MinAllowedSize.Height;
                }

                // A negative minimum means some control would end up with a negative size, and
                // that shortfall is taken back in the direction of the delta. Example: a
                // delta.Width of 5 with a resulting minimum width of -2 becomes 5 + (-2 × 1) = 3.
                if (minLinearSize < 0)
                {
                    delta.Width += minLinearSize * Math.Sign(delta.Width);
                }
                if (minHeightSize < 0)
                {
                    delta.Height += minHeightSize * Math.Sign(delta.Height);
                }

                // Keeps the union from crossing the left or top edge at zero: a resulting X of -30
                // adds 30 to delta.Width.
                if (result.X < 0)
                {
                    delta.Width += -result.X;
                }
                if (result.Y < 0)
                {
                    delta.Height += -result.Y;
                }
            }

            // Horzontal resizing of PageBreaks is disabled.
            if (FilterControls(_movingControlViews, GetBoundariesFilters.PageBreak).Any())
            {
                // Only the horizontal part is zeroed, so vertical movement of page breaks still
                // passes.
                delta.Width = 0;
            }

            return delta;
        }

        /// <summary>
        /// Adjusts the delta once for each moving cross-section control; each control is measured
        /// with the delta as already changed by the controls before it.
        /// </summary>
        private SizeF ApplyCrossSectionConstraints(SizeF delta, bool restrictMoving)
        {
            if (_movingControlViews == null)
            {
                throw new InvalidOperationException("Call to MoveControls before BeginMove");
            }

            foreach (IControlItem control in FilterControls(_movingControlViews, GetBoundariesFilters.CrossSection))
            {
                RectangleF bounds = GetResultingBoundaries(control, delta, _hitTestPoints);

                // Pushes the control back to a left edge of zero: a Left of -12 adds 12 to
                // delta.Width.
                if (bounds.Left < 0)
                {
                    delta.Width -= bounds.Left;
                }

                float minLinearSize = bounds.Width;
                // CrossSectionLines do not have entities on design surface.
                if (!(control is CrossSectionLineControlItem))
                {
                    minLinearSize -= MinAllowedSize.Width;
                }
                if (minLinearSize < 0)
                {
                    delta.Width += minLinearSize * Math.Sign(delta.Width);
                }

                // On resize, or when restrictMoving is set, the top must stay within the starting
                // section's vertical span and the bottom within the ending section's, both
                // converted to report coordinates. All four checks use the bounds computed before
                // any correction here, so several corrections can add up. Example: a starting
                // section spanning 100–200 and a resulting top of 230 subtract 30 from
                // delta.Height.
                if (restrictMoving || _hitTestPoints != HitTestPoints.HitMove)
                {
                    CrossSectionControlItem cs = (CrossSectionControlItem)control;
                    RectangleF starting = cs.CurrentSurface.ToReport(cs.StartingSurface.Bounds);
                    RectangleF ending = cs.CurrentSurface.ToReport(cs.EndingSurface.Bounds);
                    if (bounds.Top > starting.Bottom)
                    {
                        delta.Height -= bounds.Top - starting.Bottom;
                    }
                    if (bounds.Bottom > ending.Bottom)
                    {
                        delta.Height -= bounds.Bottom - ending.Bottom;
                    }
                    if (bounds.Top < starting.Top)
                    {
                        delta.Height += starting.Top - bounds.Top;
                    }
                    if (bounds.Bottom < ending.Top)
                    {
                        delta.Height += ending.Top - bounds.Bottom;
                    }
                }
            }
            return delta;
        }

        /// <summary>
        /// Keeps the union of all moving controls, cross sections included, between
        /// BoundsTopConstraint and BoundsBottomConstraint. Example: a resulting top of -900 adds
        /// 100 to delta.Height, and a bottom of 10050 subtracts 50.
        /// </summary>
        private SizeF ApplySectionSizeContstraints(SizeF delta)
        {
            if (_movingControlViews == null)
            {
                throw new InvalidOperationException("Call to MoveControls before BeginMove");
            }
            if (_movingControlViews.Count == 0)
            {
                return delta;
            }
            RectangleF result = GetResultingBoundaries(_movingControlViews, delta, _hitTestPoints, GetBoundariesFilters.All, out _);
            if (result.Top < BoundsTopConstraint)
            {
                delta.Height += BoundsTopConstraint - result.Top;
            }
            if (result.Bottom > BoundsBottomConstraint)
            {
                delta.Height -= result.Bottom - BoundsBottomConstraint;
            }
            return delta;
        }

        /// <summary>
        /// Disposes both the main surface and the grid surface this instance holds.
        /// </summary>
        public void Dispose()
        {
            _mainSurface?.Dispose();
            _gridConstraints?.Dispose();
        }
    }
}
