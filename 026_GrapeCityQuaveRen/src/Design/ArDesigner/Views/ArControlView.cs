/*
 * Provides the designer view for one report control item on a section surface. It draws the
 * control and its border, and draws selection adornments: eight square resize handles plus a move
 * grip image. It hit-tests mouse points against those adornments and the control body to pick a
 * resize or move cursor. While dragging, it builds decoration items such as a bounds rectangle and
 * a dimension helper glyph, and it supplies snap points for alignment. Adornment geometry is in
 * local coordinates taken from Bounds and is divided by the surface zoom, and GetAdornments feeds
 * rendering, hit testing and AdornmentBoundsCollection alike. Snap points use the control item's
 * report-space bounds instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Drawing.Gdi;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
    /// <summary>
    /// Acts as a view over a control item. Drawing and hit testing work in local surface
    /// coordinates, while snap points and decorations start from report coordinates.
    /// </summary>
    internal class ArControlView : IControlItemView, ISnapPointProvider
    {
        /// <summary>
        /// The control item this view shows. It is read on every call, so the view always reflects
        /// the item's current bounds.
        /// </summary>
        private readonly IControlItem _controlItem;
        /// <summary>
        /// The surface that supplies zoom and coordinate conversions. It is null only for views
        /// built by CreateViewWithNullSurface.
        /// </summary>
        private readonly SectionSurface _sectionSurface;

        /// <summary>
        /// The underlying instance of <see cref="IControlItem"/> representing this view.
        /// </summary>
        public virtual IControlItem ControlItem
        {
            get { return _controlItem; }
        }

        public virtual SectionSurface Surface
        {
            get { return _sectionSurface; }
        }

        /// <summary>
        /// Both arguments are required, so a view made through this constructor always has a
        /// surface.
        /// </summary>
        public ArControlView(SectionSurface sectionSurface, IControlItem controlItem)
        {
            if (sectionSurface == null)
                throw new ArgumentNullException("sectionSurface");

            if (controlItem == null)
                throw new ArgumentNullException("controlItem");

            _sectionSurface = sectionSurface;
            _controlItem = controlItem;
        }

        /// <summary>
        /// Gives the handle size in local units, kept at the default pixel size on screen. At zoom
        /// 2.0 the 6x6 default becomes 3x3 local units, and at zoom 0.5 it becomes 12x12.
        /// </summary>
        protected SizeF AdornmentDimensions
        {
            get
            {
                float zoomFactor = 1.0f/_sectionSurface.Zoom;

                return new SizeF(zoomFactor*AdornmentDimensionsDefaults.Width,
                                 zoomFactor*AdornmentDimensionsDefaults.Height);
            }
        }

        /// <summary>
        /// Handle size in pixels at zoom 1.0.
        /// </summary>
        protected static readonly Size AdornmentDimensionsDefaults = new Size(6, 6);
        /// <summary>
        /// A static image built once and shared by every view for drawing the move grip.
        /// </summary>
        private static readonly Image GrabHandleImage = ((Image)CommonResources.BandedListSelection).MakeTransparent();

        /// <summary>
        /// Pairs a hit-test code with its local bounds and a draw delegate. The delegate gets the
        /// inner and outer brushes when the selection is rendered.
        /// </summary>
        protected struct Adornment
        {
            public readonly HitTestPoints HitTestPoints;
            public readonly RectangleF Bounds;
            private readonly Action<IRenderContext, Brush, Brush> _render;

            public Adornment(HitTestPoints hitTestPoints, RectangleF bounds, Action<IRenderContext, Brush, Brush> renderer)
            {
                // Render calls the delegate without checking it, so a renderer is required.
                if (renderer == null)
                    throw new ArgumentNullException("renderer");

                HitTestPoints = hitTestPoints;
                Bounds = bounds;
                _render = renderer;
           }

            public void Render(IRenderContext context, Brush innerBrush, Brush outerBrush)
            {
                _render(context, innerBrush, outerBrush);
            }
        }

        /// <summary>
        /// Yields nine adornments in this order: upper-left, top, upper-right, lower-left, bottom,
        /// lower-right, left, right, then the grab handle. AdornmentHitTest returns the first
        /// match, so on small controls with overlapping handles, corners win over edges and the
        /// grab handle is checked last. For example, at zoom 1 with bounds (100,50,40,20), the
        /// upper-left handle is (94,44,6,6) and the top handle sits at X = 100 + (40-6)/2 = 117.
        /// </summary>
        protected virtual IEnumerable<Adornment> GetAdornments()
        {
            Rectangle bounds = Bounds;
            // Corner handles sit fully outside the control, touching its corner.
            var adornmentRect = new RectangleF(bounds.X - AdornmentDimensions.Width, bounds.Y - AdornmentDimensions.Height, AdornmentDimensions.Width, AdornmentDimensions.Height);
            yield return CreateAdornment(HitTestPoints.HitUpperLeft, adornmentRect);

            // Centers the handle horizontally on the top edge.
            adornmentRect.X = bounds.Left + (bounds.Width - AdornmentDimensions.Width)/2;
             yield return CreateAdornment(HitTestPoints.HitTop, adornmentRect);

            adornmentRect.X = bounds.Right;
            yield return CreateAdornment(HitTestPoints.HitUpperRight, adornmentRect);

            // Moves to the row just below the bottom edge. The X value is reset because the top
            // row left it at the right corner.
            adornmentRect.X = bounds.X - AdornmentDimensions.Width;
            adornmentRect.Y = bounds.Bottom;
            yield return CreateAdornment(HitTestPoints.HitLowerLeft, adornmentRect);

            adornmentRect.X = bounds.Left + (bounds.Width - AdornmentDimensions.Width)/2;
            yield return CreateAdornment(HitTestPoints.HitBottom, adornmentRect);

            adornmentRect.X = bounds.Right;
            yield return CreateAdornment(HitTestPoints.HitLowerRight, adornmentRect);

            adornmentRect.X = bounds.X - AdornmentDimensions.Width;
            // Centers the handle vertically on the side. With the example bounds this is Y = 50 +
            // (20-6)/2 = 57.
            adornmentRect.Y = bounds.Y + (bounds.Height - AdornmentDimensions.Height)/2;
            yield return CreateAdornment(HitTestPoints.HitLeft, adornmentRect);

            adornmentRect.X = bounds.Right;
            yield return CreateAdornment(HitTestPoints.HitRight, adornmentRect);

            yield return CreateGrabAdorner();
        }

        /// <summary>
        /// Builds the move grip. Its hit rectangle starts 6/zoom local units right of the left edge
        /// and is centered vertically on the top handle row; the int casts truncate it to whole
        /// units.
        /// </summary>
        protected Adornment CreateGrabAdorner()
        {
            float zoom = _sectionSurface.Zoom;
            float zoomFactor = _sectionSurface.Zoom;
            Rectangle bounds = Bounds;
            RectangleF adornmentRect =
                new Rectangle((int)(bounds.X + 6/zoom),
                              (int)(bounds.Y - AdornmentDimensions.Height/2 - GrabHandleImage.Height/2f/zoom),
                              (int)(GrabHandleImage.Width/zoom), (int)(GrabHandleImage.Height/zoom));

            // The grip draws an image, so the handle brushes are ignored.
            return new Adornment(HitTestPoints.HitMove, adornmentRect, (context, _, __) =>
            {
                // Saves the state and removes the zoom scale so the image draws at its native
                // pixel size. Positions are multiplied back by zoom into pixels, and Restore keeps
                // the unscaled transform out of the other adornments.
                var gState = context.Graphics.Save();
                context.Graphics.ScaleTransform(1f/zoomFactor, 1f/zoomFactor);
                context.Graphics.DrawImageUnscaled(GrabHandleImage, (int) (Bounds.Left*zoomFactor + 10),
                                                   (int) (Bounds.Top*zoomFactor - AdornmentDimensions.Height*zoomFactor/2 -
                                                          GrabHandleImage.Height/2f));
                context.Graphics.Restore(gState);
            });
        }

        /// <summary>
        /// Builds a new list on each read by running GetAdornments again and keeping only each
        /// adornment's Bounds.
        /// </summary>
        public virtual List<RectangleF> AdornmentBoundsCollection
        {
            get
            {
                var adornmentCollection = new List<RectangleF>();
                GetAdornments().ForEach(r => adornmentCollection.Add(r.Bounds));
                return adornmentCollection;
            }
        }

        /// <summary>
        /// Draws a handle as an outer fill, then an inner fill inset by one on-screen pixel (1/zoom
        /// local units on each side). At zoom 1 this gives a 6x6 outer square around a 4x4 inner
        /// square, which shows as a one-pixel outline.
        /// </summary>
        protected Adornment CreateAdornment(HitTestPoints hitTestPoints, RectangleF bounds)
        {
            float zoomFactor = 1.0f/_sectionSurface.Zoom;
            return new Adornment(hitTestPoints, bounds, (context, innerBrush, outerBrush) =>
                                                        {
                                                            RectangleF restricted = bounds;
                                                            context.Graphics.FillRectangle(outerBrush, restricted);
                                                            restricted.Inflate(-zoomFactor, -zoomFactor);
                                                            context.Graphics.FillRectangle(innerBrush, restricted);
                                                        });
        }

        /// <summary>
        /// Skips all drawing when the local bounds lie outside the visible clip. Otherwise it draws
        /// a light-gray frame, the control's own content, and then the border so the border ends up
        /// on top.
        /// </summary>
        public virtual void Render(IRenderContext context)
        {
            Graphics graphics = context.Graphics;
            Rectangle rect = Bounds;
            if (graphics.IsVisible(rect))
            {
                graphics.DrawRectangle(Pens.LightGray, rect);
                ARControl control = ControlItem.ReportItem;
                control.Draw(Surface, new GraphicsCache(context.Graphics), PointF.Empty);
                control.Border.Render(graphics, ControlItem.Bounds);
            }
        }

        /// <summary>
        /// Draws the dashed selection frame first, then the handles over it. The pen width is one
        /// on-screen pixel at any zoom.
        /// </summary>
        public void RenderAdornments(IRenderContext context, bool isPrimary)
        {
            float zoomFactor = 1.0f / _sectionSurface.Zoom;
            RectangleF rect = SelectionFrameBounds;
            if (!rect.IsEmpty)
            {
                using (var framePen = new Pen(Color.Black) {Width = zoomFactor, DashPattern = new[] {zoomFactor, zoomFactor}})
                {
                    context.Graphics.DrawRectangle(framePen, rect.X, rect.Y, rect.Width, rect.Height);
                }
            }

            // The primary selection gets white handles outlined in black, and the other selected
            // controls get the inverse, so the primary one stands out.
            Brush outerBrush = isPrimary ? Brushes.Black : Brushes.White;
            Brush innerBrush = isPrimary ? Brushes.White : Brushes.Black;

            GetAdornments().ForEach(adornment => adornment.Render(context, innerBrush, outerBrush));
        }

        /// <summary>
        /// Inflating by half a handle makes the dashed frame pass through the handle centers,
        /// because each handle spans one full handle width outside the edge.
        /// </summary>
        protected virtual RectangleF SelectionFrameBounds
        {
            get { return RectangleF.Inflate(Bounds, AdornmentDimensions.Width/2, AdornmentDimensions.Height/2); }
        }

        /// <summary>
        /// Rejects points outside the area the handles can occupy, then checks the handles. A point
        /// in the remaining interior one handle width inside the control edge is HitMove, and
        /// anything else is HitBorder. At zoom 1 with bounds (100,50,40,20), the inner test
        /// rectangle is X 106..134 and Y 56..64, so (120,60) moves and (102,60) hits the border. A
        /// control no wider or taller than two handles has an empty inner rectangle, so such a
        /// point is always HitBorder.
        /// </summary>
        public virtual HitTestPoints HitTest(Point p)
        {
            RectangleF bounds = Bounds;
            int x = p.X;
            int y = p.Y;
            bounds.Inflate(AdornmentDimensions);
            if (!bounds.Contains(x, y))
                return HitTestPoints.HitNull;
            HitTestPoints hitTestPoint = AdornmentHitTest(p);
            if (hitTestPoint != HitTestPoints.HitNull)
                return hitTestPoint;
            RectangleF rect = bounds;
            rect.Inflate(-AdornmentDimensions.Width * 2, -AdornmentDimensions.Height * 2);
            return rect.Contains(x, y)
                       ? HitTestPoints.HitMove
                       : HitTestPoints.HitBorder;
        }

        /// <summary>
        /// Returns the code of the first adornment in GetAdornments order whose bounds contain the
        /// point, or HitNull if none does.
        /// </summary>
        public virtual HitTestPoints AdornmentHitTest(Point p)
        {
            foreach (Adornment adornment in GetAdornments())
            {
                if (adornment.Bounds.Contains(p.X, p.Y))
                    return adornment.HitTestPoints;
            }
            return HitTestPoints.HitNull;
        }

        /// <summary>
        /// Corners on each diagonal share a diagonal resize cursor, and edges get vertical or
        /// horizontal ones. HitBorder, HitNull and any other code get the default arrow.
        /// </summary>
        public virtual Cursor GetCursor(HitTestPoints hitTestPoint)
        {
            Cursor cursor = Cursors.Default;
            switch (hitTestPoint)
            {
                case HitTestPoints.HitUpperRight:
                    cursor = Cursors.SizeNESW;
                    break;

                case HitTestPoints.HitUpperLeft:
                    cursor = Cursors.SizeNWSE;
                    break;

                case HitTestPoints.HitTop:
                    cursor = Cursors.SizeNS;
                    break;

                case HitTestPoints.HitLowerLeft:
                    cursor = Cursors.SizeNESW;
                    break;

                case HitTestPoints.HitLowerRight:
                    cursor = Cursors.SizeNWSE;
                    break;

                case HitTestPoints.HitBottom:
                    cursor = Cursors.SizeNS;
                    break;

                case HitTestPoints.HitLeft:
                    cursor = Cursors.SizeWE;
                    break;

                case HitTestPoints.HitRight:
                    cursor = Cursors.SizeWE;
                    break;

                case HitTestPoints.HitMove:
                    cursor = Cursors.SizeAll;
                    break;
            }
            return cursor;
        }

        /// <summary>
        /// Used while a new control is dragged out from start to end. The spanned rectangle is
        /// shown in designer coordinates, and dimension lines are treated as if the lower-right
        /// handle were being dragged.
        /// </summary>
        public virtual IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
        {
            RectangleF newBounds = BehaviorsImpl.GetBoundingRectangle(start, end);
            yield return new BoundsRectangle(_sectionSurface.ToDesigner(newBounds));
            if (Globals.ShowDimensionLines)
            {
                foreach (DecorationItem helperLineItem in GetDimensionHelperDecorations(HitTestPoints.HitLowerRight, newBounds))
                    yield return helperLineItem;
            }
        }

        /// <summary>
        /// Gives the section's area in report units, using the report's print width and the section
        /// height, plus the same area in designer coordinates. It is virtual so subclasses can use
        /// a different reference area.
        /// </summary>
        protected virtual void GetSectionRect(out RectangleF sectionRect, out Rectangle sectionViewRect)
        {
            sectionRect = new RectangleF(0, 0, _sectionSurface.Report.PrintWidth, _sectionSurface.Section.Height);
            sectionViewRect = _sectionSurface.ToDesigner(sectionRect);
        }

        /// <summary>
        /// Asks the control item what its bounds would be after applying delta through the given
        /// handle. The option flags separately turn on the bounds rectangle and the dimension
        /// lines.
        /// </summary>
        public virtual IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF delta, DecorationViewOptions options)
        {
            RectangleF newBounds = ControlItem.AdjustNewBounds(hitTestPoints, delta);

            if ((options & DecorationViewOptions.Boundaries) != 0)
            {
                Rectangle viewRect = _sectionSurface.ToDesigner(newBounds);
                yield return new BoundsRectangle(viewRect);
            }

            if ((options & DecorationViewOptions.DimensionLines) != 0)
            {
                foreach (DecorationItem helperLineItem in GetDimensionHelperDecorations(hitTestPoints, newBounds))
                    yield return helperLineItem;
            }
        }

        /// <summary>
        /// Yields at most one glyph. It yields nothing unless the layout mode has DimHelperLines
        /// and the new bounds intersect the section, and also nothing if no helper-line flags
        /// remain after filtering.
        /// </summary>
        protected IEnumerable<DecorationItem> GetDimensionHelperDecorations(HitTestPoints hitTestPoints, RectangleF newBounds)
        {
            RectangleF sectionRect;
            Rectangle sectionViewRect;
            GetSectionRect(out sectionRect, out sectionViewRect);

            Rectangle rect = _sectionSurface.ToDesigner(newBounds);
            if ((Globals.LayoutMode & LayoutMode.DimHelperLines) != 0 && sectionRect.IntersectsWith(newBounds))
            {
                LocationHelperType helperLineType = DecorationHelper.GetHelperLinesToShow(hitTestPoints, sectionRect, newBounds);
                // Cross-section controls never show the size helper, so that flag is removed
                // before the check for remaining flags.
                if (ControlItem is CrossSectionControlItem)
                    helperLineType &= ~LocationHelperType.Size;
                if (helperLineType != 0)
                {
                    yield return new ControlLocationGlyph(helperLineType)
                                     {
                                         CtlRect = newBounds,
                                         CtlViewRect = rect,
                                         SectionRect = sectionRect,
                                         SectionViewRect = sectionViewRect,
                                         BackColor = _sectionSurface.Section.BackColor
                                     };
                }
            }
        }

        /// <summary>
        /// Returns control's bounding rectangle in local coordinates
        /// </summary>
        public virtual Rectangle Bounds
        {
            // Converts again on every read. Callers such as GetAdornments read it repeatedly, so
            // they see the latest bounds and zoom.
            get { return Surface.ReportToLocal(ControlItem.Bounds); }
        }

        /// <summary>
        /// Provides the list of the "moving" <see cref="SnapPoint"/> items
        /// for specified <paramref name="hitTestPoints"/>
        /// </summary>
        /// <remarks>
        /// Moving snap points represent the bounds of the control item 
        /// when is being drawn or resized
        /// </remarks>
        /// <param name="hitTestPoints"></param>
        /// <returns></returns>
        public virtual IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
        {
            // Edge handles give two points along the edge being moved, typed by that edge. Corner
            // handles give the one corner point twice, once for each edge that meets there, built
            // through ConvertToSectionPoint from offsets relative to the control. With bounds
            // (10,20,30,40), HitLowerRight gives (40,60) as both BoundRight and BoundBottom.
            var points = new List<SnapPoint>();
            RectangleF controlBounds = _controlItem.Bounds;

            switch (hitTestPoints)
            {
                case HitTestPoints.HitTop:
                    points.Add(new SnapPoint(SnapLineType.BoundTop, controlBounds.Location));
                    points.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(controlBounds.Right, controlBounds.Top)));
                    break;
                case HitTestPoints.HitBottom:
                    points.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(controlBounds.Left, controlBounds.Bottom)));
                    points.Add(new SnapPoint(SnapLineType.BoundBottom,
                                            new PointF(controlBounds.Right, controlBounds.Bottom)));
                    break;
                case HitTestPoints.HitLeft:
                    points.Add(new SnapPoint(SnapLineType.BoundLeft, controlBounds.Location));
                    points.Add(new SnapPoint(SnapLineType.BoundLeft, new PointF(controlBounds.Left, controlBounds.Bottom)));
                    break;
                case HitTestPoints.HitRight:
                    points.Add(new SnapPoint(SnapLineType.BoundRight, new PointF(controlBounds.Right, controlBounds.Top)));
                    points.Add(new SnapPoint(SnapLineType.BoundRight, new PointF(controlBounds.Right, controlBounds.Bottom)));
                    break;
                case HitTestPoints.HitUpperLeft:
                    points.Add(new SnapPoint(SnapLineType.BoundLeft, ConvertToSectionPoint(new PointF(0, 0))));
                    points.Add(new SnapPoint(SnapLineType.BoundTop, ConvertToSectionPoint(new PointF(0, 0))));
                    break;
                case HitTestPoints.HitLowerLeft:
                    points.Add(new SnapPoint(SnapLineType.BoundBottom, ConvertToSectionPoint(new PointF(0, controlBounds.Height))));
                    points.Add(new SnapPoint(SnapLineType.BoundLeft, ConvertToSectionPoint(new PointF(0, controlBounds.Height))));
                    break;
                case HitTestPoints.HitUpperRight:
                    points.Add(new SnapPoint(SnapLineType.BoundTop, ConvertToSectionPoint(new PointF(controlBounds.Width, 0))));
                    points.Add(new SnapPoint(SnapLineType.BoundRight, ConvertToSectionPoint(new PointF(controlBounds.Width, 0))));
                    break;
                case HitTestPoints.HitLowerRight:
                    points.Add(new SnapPoint(SnapLineType.BoundRight, ConvertToSectionPoint(new PointF(controlBounds.Width, controlBounds.Height))));
                    points.Add(new SnapPoint(SnapLineType.BoundBottom, ConvertToSectionPoint(new PointF(controlBounds.Width, controlBounds.Height))));
                    break;
                case HitTestPoints.HitMove:
                    // Moving shifts every edge, so all eight fixed points are returned.
                    return GetFixedPoints();
                // Line endpoint handles contribute no moving points and fall through to an empty
                // list.
                case HitTestPoints.HitPointStart:
                case HitTestPoints.HitPointEnd:
                    break;
                default:
                    // Codes not listed here, such as HitNull or HitBorder, are rejected.
                    throw new InvalidEnumArgumentException("Value is not valid for calculating moving points");
            }
            return points.AsReadOnly();
        }

        /// <summary>
        /// Provides the list of "fixed" <see cref="SnapPoint"/> items
        /// for the entire control bounds
        /// </summary>
        /// <remarks>
        /// Fixed snap points represent the bounds of the control item 
        /// within entire section
        /// </remarks>
        /// <returns></returns>
        public virtual IEnumerable<SnapPoint> GetFixedPoints()
        {
            // Gives two points per edge, eight in all. Each corner appears under both edges that
            // meet there.
            RectangleF controlBounds = _controlItem.Bounds;
            return new SnapPoint[]
                       {
                           new SnapPoint(SnapLineType.BoundTop, controlBounds.Location),
                           new SnapPoint(SnapLineType.BoundTop, new PointF(controlBounds.Right, controlBounds.Top)),
                           new SnapPoint(SnapLineType.BoundBottom, new PointF(controlBounds.Left, controlBounds.Bottom)),
                           new SnapPoint(SnapLineType.BoundBottom,
                                         new PointF(controlBounds.Right, controlBounds.Bottom)),
                           new SnapPoint(SnapLineType.BoundLeft, controlBounds.Location),
                           new SnapPoint(SnapLineType.BoundLeft, new PointF(controlBounds.Left, controlBounds.Bottom)),
                           new SnapPoint(SnapLineType.BoundRight, new PointF(controlBounds.Right, controlBounds.Top)),
                           new SnapPoint(SnapLineType.BoundRight, new PointF(controlBounds.Right, controlBounds.Bottom))
                       };
        }

        /// <summary>
        /// Converts a point which is in the control coordinate system (has the control's coordinate origin) 
        /// to a point which is in the section's coordinate system (has (0,0) at the top-left corner of the section)
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        protected PointF ConvertToSectionPoint(PointF point)
        {
            // Adds the control's report location. A point (5,0) on a control at (10,20) becomes
            // (15,20).
            return point + new SizeF(_controlItem.Bounds.Location);
        }

        /// <summary>
        /// Constructs and initializes a new view, which acts as a proxy for the specified instance of <see cref="IControlItem"/>.
        /// </summary>
        /// <param name="controlItem">The <see cref="IControlItem"/> to get a view proxy for.</param>
        /// <remarks>
        /// Usage of this constructor is intended for testing purposes only.
        /// Use the constructor with a non-null surface param otherwise.
        /// </remarks>
        private ArControlView(IControlItem controlItem)
        {
            if (controlItem == null)
                throw new ArgumentNullException("controlItem");

            // GetMovingPoints, GetFixedPoints and ConvertToSectionPoint read only _controlItem, so
            // they still work on a view built this way.
            _sectionSurface = null;
            _controlItem = controlItem;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ArControlView"/> class using the provided <see cref="IControlItem"/>
        /// and with a null <see cref="SectionSurface"/> param.
        /// </summary>
        /// <remarks>
        /// Usage of this method in production code should be avoided due to the fact that
        /// the resulting instance of <see cref="ArControlView"/> might throw an exception upon accessing its <see cref="Surface"/> property.
        /// Use this method for testing purposes only.
        /// </remarks>
        internal static ArControlView CreateViewWithNullSurface(IControlItem controlItem)
        {
            return new ArControlView(controlItem);
        }
    }
}
