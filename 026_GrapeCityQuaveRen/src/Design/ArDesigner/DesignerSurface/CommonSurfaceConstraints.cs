using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface
{
    /// <summary>
    /// Puts commonly accepted restrictions on movement and/or resizing:
    /// <list type="bullet">
    /// <item>Controls cannot move beyond left/top of a section</item>
    /// <item>For controls that do not allow negative sizes/pages, moving left/top is restricted to keep size non-negative</item>
    /// </list>
    /// </summary>
    /// <remarks>Actual purpose of this class is to prioritize more "natural" restrictions above GridSurface constrains</remarks>
    internal sealed class CommonSurfaceConstraints : IDesignSurface
    {
        /// <summary>
        /// Grid step count handed to GridSurface; the step becomes 1/1000 of an inch, or 1/1000 of
        /// the metric unit when units are metric, so this grid only rounds away tiny fractions.
        /// </summary>
        internal const int GridConstraintStep = 1000;

        /// <summary>
        /// Minimal size allowed for controls
        /// </summary>
        private static readonly SizeF MinAllowedSize = new SizeF(0, 0);
        /// <summary>
        /// Items we're currently moving/resizing
        /// </summary>
        private System.Collections.Generic.IList<IControlItemView> _movingControlViews;
        /// <summary>
        /// Indicates what (node/border/etc) of the <see cref="_movingControlViews"/> we're currently moving/resizing
        /// </summary>
        private HitTestPoints _hitTestPoints;
        /// <summary>
        /// Main surface
        /// </summary>
        private readonly IDesignSurface _mainSurface;
        /// <summary>
        /// Grid constraints surface
        /// </summary>
        private readonly IDesignSurface _gridConstraints;

        public CommonSurfaceConstraints(IDesignSurface mainSurface, MeasurementUnits units)
        {
            // A null main surface falls back to the no-op surface, so the calls later in this
            // class never need a null check.
            this._mainSurface = mainSurface ?? NullSurface.Instance;
            this._gridConstraints = new GridSurface(units, CommonSurfaceConstraints.GridConstraintStep, CommonSurfaceConstraints.GridConstraintStep);
        }

        public void BeginMove(System.Collections.Generic.IList<IControlItemView> controlViews, HitTestPoints hitTestPoints)
        {
            if (controlViews == null) throw new ArgumentNullException("controlViews");
            // The list is copied, so later changes to the caller's list do not affect the
            // constraints applied during this move.
            this._movingControlViews = new List<IControlItemView>(controlViews);
            this._hitTestPoints = hitTestPoints;
            // GridSurface throws on an empty list or HitNull, so those rules also hold for calls
            // to this method.
            this._gridConstraints.BeginMove(controlViews, hitTestPoints);
            this._mainSurface.BeginMove(controlViews, hitTestPoints);
        }

        public void EndMove()
        {
            this._movingControlViews = null;
            this._hitTestPoints = HitTestPoints.HitNull;
            this._gridConstraints.EndMove();
            this._mainSurface.EndMove();
        }

        public SizeF MoveControls(SizeF delta, MoveControlsOptions options)
        {
            // Order matters: the main surface snaps first, then section rules run, then
            // cross-section rules, and the visible-area clamp runs last so it can override the
            // earlier ones.
            delta = this._mainSurface.MoveControls(delta, options);
            delta = this.ApplySectionControlsConstraints(delta);
            delta = this.ApplyCrossSectionConstraints(delta, false);
            delta = this.ApplySectionSizeContstraints(delta);
            return delta;
        }

        public SizeF MoveByStep(SizeF direction, MoveControlsOptions options)
        {
            // The step delta goes through the same chain as a mouse move; passing true below also
            // limits how far cross-section markers can move when stepped by keyboard.
            var delta = this._mainSurface.MoveByStep(direction, options);
            var result = this.ApplySectionControlsConstraints(delta);
            result = this.ApplyCrossSectionConstraints(result, true);
            result = this.ApplySectionSizeContstraints(result);
            return result;
        }

        public void PaintDecoration(SizeF delta, MoveControlsOptions options)
        {
            this._mainSurface.PaintDecoration(delta, options);
        }

        /// <summary>
        /// Flags that pick which kinds of control are counted when the combined bounds are
        /// computed.
        /// </summary>
        [Flags]
        private enum GetBoundariesFilters
        {
            Line = 1,
            PageBreak = 2,
            Rectangular = 4,
            CrossSection = 8,

            AllInSection = Line | PageBreak | Rectangular,
            All = AllInSection | CrossSection
        }

        /// <summary>
        /// Calculates size of resulting rectangle (in design coords) after changes in <paramref name="controls"/> with 
        /// <paramref name="hitTestPoints"/>/<paramref name="delta"/>. Applies <paramref name="filter"/> first.
        /// </summary>
        private static RectangleF GetResultingBoundaries(
            System.Collections.Generic.IEnumerable<IControlItemView> controls,
            SizeF delta,
            HitTestPoints hitTestPoints,
            GetBoundariesFilters filter,
            out SizeF minSize)
        {
            // Starting values chosen so the first control sets every extreme; an empty filtered
            // set returns RectangleF.Empty.
            var MinTop = Single.MaxValue;
            var MinLeft = Single.MaxValue;
            var MaxRight = Single.MinValue;
            var MaxBottom = Single.MinValue;

            var isEmpty = true;

            var MinWidth = MinAllowedSize.Width;
            var MinHeight = MinAllowedSize.Height;
            foreach (var v in FilterControls(controls, filter))
            {
                isEmpty = false;
                var bounds = GetResultingBoundaries(v, delta, hitTestPoints);

                MinTop = Math.Min(MinTop, bounds.Top);
                MinLeft = Math.Min(MinLeft, bounds.Left);
                MaxRight = Math.Max(MaxRight, bounds.Right);
                MaxBottom = Math.Max(MaxBottom, bounds.Bottom);
                // Lines and page breaks are left out of the minimum size, because a line can have
                // zero or negative width or height.
                if (!(v is ILineControlItem || v is PageBreakControlItem))
                {
                    MinWidth = Math.Min(MinWidth, bounds.Width);
                    MinHeight = Math.Min(MinHeight, bounds.Height);
                }
            }

            minSize = new SizeF(MinWidth, MinHeight);

            return isEmpty
                ? RectangleF.Empty
                : RectangleF.FromLTRB(MinLeft, MinTop, MaxRight, MaxBottom);
        }

        /// <summary>
        /// Calculates resulting bounadries of <paramref name="control"/> with <paramref name="hitTestPoints"/>/<paramref name="delta"/>
        /// </summary>
        private static RectangleF GetResultingBoundaries(IControlItem control, SizeF delta, HitTestPoints hitTestPoints)
        {
            return control.AdjustNewBounds(hitTestPoints, delta);
        }

        /// <summary>
        /// Filters <paramref name="controlViews"/> depending on <paramref name="filter"/>
        /// </summary>
        private static System.Collections.Generic.IEnumerable<IControlItem> FilterControls(System.Collections.Generic.IEnumerable<IControlItemView> controlViews, GetBoundariesFilters filter)
        {
            // A control matches only one category, tested in this order: line, page break,
            // cross-section, rectangular.
            var skipLines = (filter & GetBoundariesFilters.Line) == 0;
            var skipPageBreak = (filter & GetBoundariesFilters.PageBreak) == 0;
            var skipRectangulars = (filter & GetBoundariesFilters.Rectangular) == 0;
            var skipCrossSectionStuff = (filter & GetBoundariesFilters.CrossSection) == 0;

            foreach (var v in controlViews)
            {
                var controlItem = v.ControlItem;
                bool skip;
                if (controlItem is ILineControlItem) skip = skipLines;
                else if (controlItem is IPageBreakControlItem) skip = skipPageBreak;
                else if (controlItem.ReportItem is CrossSectionControl) skip = skipCrossSectionStuff;
                else skip = skipRectangulars;

                if (skip) continue;
                yield return controlItem;
            }
        }

        /// <summary>
        /// Part of <see cref="MoveControls"/>.
        /// Applies grid, minimal size and "control inside section bounds" restrictions to the moving controls
        /// </summary>
        private SizeF ApplySectionControlsConstraints(SizeF delta)
        {
            if (this._movingControlViews == null)
                throw new InvalidOperationException("Call to MoveControls before BeginMove");

            if (this._movingControlViews.Count == 0)
                return delta;

            delta = this._gridConstraints.MoveControls(delta, MoveControlsOptions.None);

            // Calculating minimal width and height of the whole control set.
            // Widths of line controls and height of the page breaks are excluded from the calculation.

            var moveNode = _hitTestPoints == HitTestPoints.HitPointStart ||
                           _hitTestPoints == HitTestPoints.HitPointEnd;
            // When a line end point is dragged, only lines count; every other control keeps its
            // bounds.
            var filter = moveNode
                ? GetBoundariesFilters.Line
                : GetBoundariesFilters.AllInSection;

            SizeF minSize;
            var bounds = GetResultingBoundaries(_movingControlViews, delta, _hitTestPoints, filter, out minSize);

            // Just fix minimal width and height.

            // Adjust size to minimal possible
            var minWidthAdjust = minSize.Width - MinAllowedSize.Width;
            // The height adjustment is only counted when at least one control is not a page break.
            var minHeightAdjust = minSize.Height;
            if (_movingControlViews.Any(itemView => !(itemView.ControlItem is IPageBreakControlItem)))
            {
                // PageBreaks should not be adjusted in Height, so don't touch MinHeight if there are any page breaks,
                // if there are ONLY page breaks we don't process them at all, so cannot care less what we do with them
                minHeightAdjust -= MinAllowedSize.Height;
            }

            // may be negative!
            // while they must be zero or positive
            if (minWidthAdjust < 0)
                delta.Width += minWidthAdjust*Math.Sign(delta.Width);

            // A negative minimum size is moved back toward zero in the direction of the drag.
            // Example: min height -0.2 with delta.Height -0.5 gives -0.3.
            if (minHeightAdjust < 0)
                delta.Height += minHeightAdjust*Math.Sign(delta.Height);

            // And keep them inside the section.
            if (bounds.X < 0)
                delta.Width += -bounds.X;

            // Pushes the group back so its top-left stays at or below the section origin, where
            // zero marks the top/left edge.
            if (bounds.Y < 0)
                delta.Height += -bounds.Y;

            // If any page break is selected, the whole group loses horizontal movement.
            if (FilterControls(this._movingControlViews, GetBoundariesFilters.PageBreak).Any())
            {
                // PageBreaks can move only on y, so forget about width
                delta.Width = 0;
            }

            return delta;
        }

        /// <summary>
        /// Keeps cross-section controls from moving left of the section and keeps their top and bottom
        /// within their starting and ending sections.
        /// </summary>
        /// <param name="restrictMoving">Whether backward movement of cross section marker should be restricted too.
        /// It should be set to true if this change was requested by keyboard instead of mouse.</param>
        private SizeF ApplyCrossSectionConstraints(SizeF delta, bool restrictMoving)
        {
            if (this._movingControlViews == null)
                throw new InvalidOperationException("Call to MoveControls before BeginMove");

            foreach (var v in FilterControls(this._movingControlViews, GetBoundariesFilters.CrossSection))
            {
                // Each cross-section control is clamped on its own, but they all share one delta,
                // so a later clamp can undo an earlier one.
                var bounds = GetResultingBoundaries(v, delta, this._hitTestPoints);

                if (bounds.Left < 0)
                    delta.Width -= bounds.Left;

                var cx = bounds.Width;
                if (!(v is CrossSectionLineControlItem))
                    cx -= MinAllowedSize.Width;
                if (cx < 0)
                    delta.Width += cx*Math.Sign(delta.Width);

                // A plain mouse move is not limited vertically; resizing, or any keyboard step,
                // keeps the top within the starting section and the bottom within the ending
                // section.
                if (restrictMoving || this._hitTestPoints != HitTestPoints.HitMove)
                {
                    var itemView = (CrossSectionControlItem)v;
                    // The section bounds are mapped into report coordinates so they can be
                    // compared with the control bounds.
                    var startingTop = itemView.CurrentSurface.ToReport(itemView.StartingSurface.Bounds);
                    var endingTop = itemView.CurrentSurface.ToReport(itemView.EndingSurface.Bounds);
                    if (bounds.Top > startingTop.Bottom)
                        delta.Height -= bounds.Top - startingTop.Bottom;
                    if (bounds.Bottom > endingTop.Bottom)
                        delta.Height -= bounds.Bottom - endingTop.Bottom;
                    // These checks come after the upper-limit checks, so when both apply the lower
                    // limit wins.
                    if (bounds.Top < startingTop.Top)
                        delta.Height += startingTop.Top - bounds.Top;
                    if (bounds.Bottom < endingTop.Top)
                        delta.Height += endingTop.Top - bounds.Bottom;
                }
            }

            return delta;
        }

        /// <summary>
        /// Keeps controls inside the visible constraints
        /// </summary>
        private SizeF ApplySectionSizeContstraints(SizeF delta)
        {
            // hardcoded visible constraints
            var VisibleRectangle = RectangleF.FromLTRB(-800, -800, 800, 10000);

            // Unlike the per-section constraints, this covers every moving control, cross-section
            // ones included.
            if (this._movingControlViews == null)
                throw new InvalidOperationException("Call to MoveControls before BeginMove");

            if (this._movingControlViews.Count == 0)
                return delta;

            SizeF minSize;
            var controlBounds = GetResultingBoundaries(_movingControlViews, delta, _hitTestPoints,
                GetBoundariesFilters.All, out minSize);
            // Inside the rectangle: no change. If the group is wider than the rectangle, the
            // right-edge correction runs last and wins.
            if (VisibleRectangle.Contains(controlBounds))
                return delta;

            // We've some controls left of visible rectangle
            if (controlBounds.Left < VisibleRectangle.Left)
            {
                delta.Width -= VisibleRectangle.Left - controlBounds.Left;
            }

            // We've some controls right to visible rectangle:
            // So need to keep their right border (maxRight) to be <= visibleRight
            if (controlBounds.Right > VisibleRectangle.Right)
            {
                delta.Width -= controlBounds.Right - VisibleRectangle.Right;
            }

            if (controlBounds.Top < VisibleRectangle.Top)
            {
                delta.Height += VisibleRectangle.Top - controlBounds.Top;
            }

            if (controlBounds.Bottom > VisibleRectangle.Bottom)
            {
                delta.Height -= controlBounds.Bottom - VisibleRectangle.Bottom;
                // The bottom correction runs after the top one, so a group taller than the
                // rectangle ends up with its bottom aligned.
                return delta;
            }

            return delta;
        }

        public void Dispose()
        {
            if (this._mainSurface != null)
                this._mainSurface.Dispose();

            if (this._gridConstraints != null)
                this._gridConstraints.Dispose();
        }
    }
}
