/*
 * Draws and edits one vertical segment of a cross-section line control on a section design
 * surface. Each view is tied to one part of the control, given by the caller or resolved through
 * CrossSectionBoxView.ResolvePart, and that part decides which end handle it shows and which snap
 * points it reports. Hit testing widens the bounds by the adornment size and checks handles first;
 * any other hit inside the widened bounds counts as the border. The decoration methods convert
 * between report, local and designer coordinates through Surface and emit a vertical snap line
 * plus optional dimension helpers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.Decorators;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
    internal sealed class CrossSectionLineView : ArControlView
    {
        /// <summary>
        /// Compared against Top and Bottom to choose which handle and snap points this view
        /// exposes; any other value yields neither.
        /// </summary>
        readonly CrossControlViewPart _controlPart;

        public CrossSectionLineView(SectionSurface surface, IControlItem controlItem, CrossControlViewPart part)
            : base(surface, controlItem)
        {
            _controlPart = part;
        }

        public CrossSectionLineView(SectionSurface surface, IControlItem controlItem) : this(surface, controlItem, CrossSectionBoxView.ResolvePart(controlItem, surface))
        {
        }
        public override HitTestPoints HitTest(Point p)
        {
            RectangleF r = Bounds;
            // Handles are centred on the line's ends and hang half outside Bounds, so the test
            // area is widened by the adornment size to let clicks on them register.
            r.Inflate(AdornmentDimensions);
            if (!r.Contains(p.X, p.Y))
                return HitTestPoints.HitNull;
            var hp = AdornmentHitTest(p);
            if (hp != HitTestPoints.HitNull)
                return hp;
            return HitTestPoints.HitBorder;
        }

        public override Cursor GetCursor(HitTestPoints hitTestPoint)
        {
            if (hitTestPoint == HitTestPoints.HitMove)
                return Cursors.SizeAll;
            if (hitTestPoint == HitTestPoints.HitPointStart)
                return Cursors.Cross;
            if (hitTestPoint != HitTestPoints.HitPointEnd)
                return Cursors.Default;
            return Cursors.Cross;
        }

        public override void Render(IRenderContext context)
        {
            CrossSectionLine line = (CrossSectionLine)ControlItem.ReportItem;
            Rectangle bounds = this.Bounds;
            // The pen width scales the line weight by DpiY / 144; for example, weight 3 at 96 DPI
            // gives a 2-pixel pen.
            using (Pen pen = new Pen(line.LineColor, line.LineWeight * context.Graphics.DpiY / 144))
            {
                // Nothing is drawn for a transparent line; returning inside the using block still
                // disposes the pen.
                if (line.LineStyle == LineStyle.Transparent)
                    return;
                if (line.LineStyle == LineStyle.Double)
                {
                    pen.DashStyle = DashStyle.Solid;
                    // Only the left edge is drawn, from top to bottom, so the segment renders as a
                    // vertical line whatever the view's width.
                    LineDrawer.DrawDoubleLine(context.Graphics, pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
                    return;
                }
                // The remaining styles map to DashStyle by subtracting one from the LineStyle
                // value, so each LineStyle must sit exactly one above its DashStyle counterpart.
                pen.DashStyle = (DashStyle)(line.LineStyle - 1);
                context.Graphics.DrawLine(pen, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom));
            }
        }

        protected override System.Drawing.RectangleF SelectionFrameBounds
        {
            // An empty frame means no selection rectangle is drawn around the line.
            get { return RectangleF.Empty ; }
        }

        protected override IEnumerable<Adornment> GetAdornments()
        {
            Rectangle bounds = Bounds;
            var adornmentRect = new RectangleF(bounds.Location, AdornmentDimensions);
            // Centres the handle on the top-left corner; for example, an 8x8 handle at (100,50)
            // spans (96,46) to (104,54).
            adornmentRect.Location -= new SizeF(AdornmentDimensions.Width / 2.0f, AdornmentDimensions.Height / 2.0f);
            if (_controlPart == CrossControlViewPart.Top)
                yield return CreateAdornment(HitTestPoints.HitPointStart, adornmentRect);
            if (_controlPart == CrossControlViewPart.Bottom)
            {
                // The bottom handle is shifted down by the height so it is centred on the
                // bottom-left corner.
                adornmentRect.Y += bounds.Height;
                yield return CreateAdornment(HitTestPoints.HitPointEnd, adornmentRect);
            }
        }

        public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
        {
            RectangleF boundingRect = BehaviorsImpl.GetBoundingRectangle(start, end);
            SectionSurface targetSurface;
            RectangleF reportRect;
            // The dragged rectangle is normalized into report coordinates and converted back to
            // designer space, so the snap line runs down its left edge over the full height.
            CrossSectionBoxView.ToReportNormalize(Surface, boundingRect, out targetSurface, out reportRect);
            Rectangle designRect = Surface.ToDesigner(reportRect);
            SnapLine snapLine = new SnapLine(SnapLineType.Control, designRect.Location, designRect.Location + new Size(0, designRect.Height), Surface.DesignSurfaceView);
            yield return snapLine;
            if (ViewSettings.ShowDimensionLines)
            {
                foreach (var decoration in GetDimensionHelperDecorations(HitTestPoints.HitMove, reportRect))
                    yield return decoration;
            }
        }

        public override IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF deltaf, DecorationViewOptions options)
        {
            // The delta arrives in report units and is converted to local pixels before it offsets
            // the end points.
            Size delta = Surface.ReportToLocal(deltaf);
            Rectangle boundsOffset = Bounds;
            Point ptStart = boundsOffset.Location;
            Point ptEnd = new Point(boundsOffset.Right, boundsOffset.Bottom);
            switch (hitTestPoints)
            {
                case HitTestPoints.HitMove:
                    ptStart += delta;
                    ptEnd += delta;
                    break;
                // Dragging the start handle moves the start by the delta and pins the end's X to
                // it, keeping the line vertical; start (10,0), end (10,50) and delta (4,6) give
                // start (14,6) and end (14,50).
                case HitTestPoints.HitPointStart:
                    ptStart += delta;
                    ptEnd.X = ptStart.X;
                    break;
                case HitTestPoints.HitPointEnd:
                    ptEnd += delta;
                    ptStart.X = ptEnd.X;
                    break;
                // Any other hit point produces no decorations.
                default:
                    yield break;
            }
            if ((options & DecorationViewOptions.Boundaries) != 0)
            {
                {
                    SnapLine snapLine = new SnapLine(SnapLineType.Control, Surface.LocalToDesigner(ptStart), Surface.LocalToDesigner(ptEnd), Surface.DesignSurfaceView);
                    yield return snapLine;
                }
            }
            if ((options & DecorationViewOptions.DimensionLines) != 0)
            {
                {
                    // Min and Max normalize the rectangle, so a start dragged below the end still
                    // gives a non-negative width and height.
                    Rectangle f = Rectangle.FromLTRB(Math.Min(ptStart.X, ptEnd.X), Math.Min(ptStart.Y, ptEnd.Y), Math.Max(ptStart.X, ptEnd.X), Math.Max(ptStart.Y, ptEnd.Y));
                    foreach (var decoration in GetDimensionHelperDecorations(hitTestPoints, Surface.LocalToReport(f)))
                        yield return decoration;
                }
            }
        }

        protected override void GetSectionRect(out RectangleF sectionRectOut, out Rectangle sectionViewRectOut)
        {
            CrossSectionBoxView.GetSectionRectImpl(Surface, ControlItem, out sectionRectOut, out sectionViewRectOut);
        }

        public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
        {
            // HitMove counts as moving both ends.
            bool movesStart = hitTestPoints == HitTestPoints.HitPointStart || hitTestPoints == HitTestPoints.HitMove;
            bool movesEnd = hitTestPoints == HitTestPoints.HitPointEnd || hitTestPoints == HitTestPoints.HitMove;
            CrossSectionControlItem csControlItem = (CrossSectionControlItem)ControlItem;
            // Each view reports only the end its part owns: the top view yields Start and the
            // bottom view yields End, each with a left bound for horizontal snapping.
            if ((movesStart) && (_controlPart == CrossControlViewPart.Top))
            {
                PointF ptStart = csControlItem.Start;
                yield return new SnapPoint(SnapLineType.BoundTop, ptStart);
                yield return new SnapPoint(SnapLineType.BoundLeft, ptStart);
            }
            if ((movesEnd) && (_controlPart == CrossControlViewPart.Bottom))
            {
                PointF ptEnd = csControlItem.End;
                yield return new SnapPoint(SnapLineType.BoundBottom, ptEnd);
                yield return new SnapPoint(SnapLineType.BoundLeft, ptEnd);
            }
        }

        public override IEnumerable<SnapPoint> GetFixedPoints()
        {
            // The fixed points are the same as those moved in a whole-control move, which is this
            // part's own end.
            return GetMovingPoints(HitTestPoints.HitMove);
        }
    }
}
