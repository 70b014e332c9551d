/*
 * Turns a shape's path data into three kinds of output: growth of a render context's bounds, input
 * to a bounding-box calculator, and painted fill, stroke and markers on a graphics surface. Each
 * route starts from GetPathData, which subclasses supply, and turns the result into a GraphicsPath
 * or an IPath. Fill and stroke paints come from the element's cascaded properties, and
 * context-fill and context-stroke are resolved by walking up graphics-element ancestors. Markers
 * sit at path vertices (start, mid and end), each oriented by a fixed angle or by the directions
 * of the adjacent segments, and scaled by stroke width when their units ask for it. The Draw* and
 * Map* helper sets compute the same marker transforms, one for painting and one for bounds. Each
 * marker helper builds its matrix from a transform saved by its caller, so one marker's placement
 * does not carry over to the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Base for elements whose geometry comes from path data. Subclasses supply GetPathData, and
    /// the bounds, bounding-box, painting and marker logic below all work from that one result.
    /// </summary>
    internal abstract class SvgGeometryElement : SvgGraphicsElement
    {
        /// <summary>
        /// Produces the element's geometry resolved against the given viewport, or null. Callers
        /// treat null and zero figures alike and skip their work. RenderClip passes true for
        /// errorOnDAttribute, while ExtendBounds and Render pass false.
        /// </summary>
        internal abstract SvgPathData GetPathData(ISvgElement viewport, bool errorOnDAttribute);

        protected SvgGeometryElement(SvgElementType elementType) : base(elementType)
        {
        }

        #region Attributes

        /// <summary>
        /// Hides the inherited static factory and returns the graphics-element attribute table with
        /// pathLength added, so a geometry element accepts that one attribute on top of the base
        /// set.
        /// </summary>
        internal new static Dictionary<string, Func<SvgAttribute>> CreateAttributes()
        {
            var attributeCreators = SvgGraphicsElement.CreateAttributes();
            // The table maps attribute names to creators; this registers the creator for the
            // pathLength number attribute.
            AddAttributeCreator(attributeCreators, SvgAttributeType.PathLength);
            return attributeCreators;
        }

        /// <summary>
        /// Represents the author's computation of the total length of the element path, in user units.
        /// </summary>
        public float? PathLength
        {
            // A missing attribute yields null through the null-conditional operator. The cast
            // expects whatever is stored under PathLength to be a number attribute.
            get { return ((SvgNumberAttribute)GetAttribute(SvgAttributeType.PathLength))?.Number; }
            set
            {
                // Assigning null removes the attribute instead of storing a value, so the getter
                // returns null again afterwards.
                if (value == null)
                    RemoveAttribute(SvgAttributeType.PathLength);
                else
                {
                    // GetOrCreateAttribute reuses an existing pathLength attribute or adds one,
                    // and the number is then overwritten in place.
                    var attr = GetOrCreateAttribute(SvgAttributeType.PathLength);
                    ((SvgNumberAttribute)attr).Number = (float)value;
                }
                // Runs after either branch, so a removal also marks the element for remapping.
                SetNeedsMapping();
            }
        }

        /// <summary>
        /// Returns the author's computation of the total length of the element path, in user units.
        /// </summary>
        internal float GetPathLength()
        {
            // Unlike the PathLength property, this returns 0 when the attribute is missing or not
            // a number. CreateDashedPen treats any value below 0.0001 as unset and then skips
            // pathLength rescaling of dashes.
            var attr = GetAttribute(SvgAttributeType.PathLength);
            if (attr is SvgNumberAttribute svgPathLength)
            {
                return svgPathLength.Number;
            }
            return 0;
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Grows the context's bounds by this shape's fill geometry, measured under the current
        /// transform. Stroke width and markers are not counted here. Invisible elements and paths
        /// without figures add nothing and push no state.
        /// </summary>
        internal override void ExtendBounds(SvgRenderContext context)
        {
            if (!this.IsVisible())
                return;

            // errorOnDAttribute is false here, the same as in Render; only RenderClip asks for
            // true.
            var pathData = GetPathData(context, false);
            if (pathData == null || pathData.FigureCount <= 0)
                return;

            // State is pushed before SetClip and ApplyMask, so the matching PopState undoes both
            // and sibling elements are unaffected.
            context.PushState();

            this.SetClip(context);
            this.ApplyMask(context);

            // GetBoundsFillMode chooses the fill rule. The bounds come from the path transformed
            // by the context's current matrix, converted to a Matrix3x2.
            var gp = pathData.ToGraphicsPath(GetBoundsFillMode());
            context.ExpandBounds(gp.GetBounds(context.Transform.ToMatrix3x2()));
            // When the context collects paths, the path itself is kept as well; a null
            // GraphicsPaths list skips this step.
            context.GraphicsPaths?.Add(gp);
            context.PopState();
        }

        /// <summary>
        /// Adds this shape to a bounding-box calculation. If context.Geometry is null, the shape
        /// builds its own path from GetPathData. If it is set, only the element equal to it takes
        /// part, and it uses the already built context.Path. BoundingBoxType decides whether the
        /// stroke outline and the markers are added to the fill.
        /// </summary>
        internal override void RenderClip(SvgBoundingBoxCalculator context, bool allowSkipFill)
        {
            GraphicsPath gpFill;
            SvgGeometryElement useParent = context.Geometry;
            if (useParent == null)
            {
                // This is the one caller that passes true for errorOnDAttribute.
                var pathData = GetPathData(context, true);
                if (pathData == null || pathData.FigureCount == 0)
                {
                    return;
                }
                // Alternate (even-odd) is used whatever the element's fill rule, since only the
                // outline matters for extents.
                gpFill = pathData.ToGraphicsPath(GrapeCity.Documents.Drawing.FillMode.Alternate);
            }
            else
            {
                // Another geometry is being measured, so this element contributes nothing. No
                // state has been pushed yet, so returning here needs no PopState.
                if (!ReferenceEquals(useParent, this)) 
                {
                    return;
                }
                // The shared path is used as it is; its placement comes from PathTransform, which
                // is applied below.
                gpFill = context.Path;
            }

            // Everything from here on runs inside a pushed state, so the transform changes below
            // are discarded by the PopState at the end.
            context.PushState();

            this.SetClip(context);
            this.ApplyMask(context);
            if (useParent != null)
            {
                // The current transform is multiplied by context.PathTransform, so context.Path is
                // measured at the position that transform gives it.
                context.ApplyTransform(context.Transform.Multiply(context.PathTransform));
            }
            else if(allowSkipFill)
            {
                // In the standalone case with allowSkipFill, the transform is reset to identity
                // before the path is added.
                context.ResetTransform();
            }

            // Both calls run inside the pushed state and before the fill path is added.
            if (context.IncludeStroke)
            {
                //computes bounding box to consider miter
                MapPenMiter(context);
                this.MapMarkerTransform(context);
            }

            // The fill outline is added in every mode; the stroke and markers below only add to
            // it.
            context.AddPath(gpFill);

            // A BoundingBoxType above zero asks for more than the fill: the widened stroke outline
            // is added, and for Decorated the markers as well.
            if (context.BoundingBoxType > 0)
            {
                //computes bounding box to consider markers
                SvgLength stWidth = GetStrokeWidth();
                // The stroke width is resolved to user units. Below 0.0001 it counts as no stroke
                // and no stroke outline is added.
                float penWidth = stWidth.ToUserUnits(context, SvgPaintType2.Other);
                if (penWidth >= 0.0001f)
                {
                    // Returns null when the stroke paint resolves to none or a context paint
                    // cannot be resolved, and then only the fill counts.
                    var gp = ConvertToStrokeGeometry(gpFill, penWidth);

                    if (gp!=null)
                        context.AddPath(gp);
                }
                if (context.BoundingBoxType == SvgBoundingBoxType.Decorated)
                {
                    GcSvgDocument doc = Document;
                    // Each marker property is followed only when it is an ID reference, and the
                    // target must actually be a marker element.
                    SvgMarkerElement markerStart = null, markerMid = null, markerEnd = null;

                    var markerStartRef = GetMarkerStart();
                    if (markerStartRef.ReferenceType == SvgReferenceType.ID) markerStart = doc.GetElementByID(markerStartRef.ID) as SvgMarkerElement;
                    // A marker in strokeWidth units would be scaled by a width near zero, so with
                    // no stroke it is dropped. Markers in other units are kept.
                    if (markerStart != null && penWidth < 0.0001f)
                    {
                        if (markerStart.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
                            markerStart = null;
                    }

                    var markerMidRef = GetMarkerMid();
                    if (markerMidRef.ReferenceType == SvgReferenceType.ID) markerMid = doc.GetElementByID(markerMidRef.ID) as SvgMarkerElement;
                    if (markerMid != null && penWidth < 0.0001f)
                    {
                        if (markerMid.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
                            markerMid = null;
                    }

                    var markerEndRef = GetMarkerEnd();
                    if (markerEndRef.ReferenceType == SvgReferenceType.ID) markerEnd = doc.GetElementByID(markerEndRef.ID) as SvgMarkerElement;
                    if (markerEnd != null && penWidth < 0.0001f)
                    {
                        if (markerEnd.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
                            markerEnd = null;
                    }

                    // Marker mapping is skipped when none of the three markers survived the
                    // lookups above.
                    if (markerMid != null || markerStart != null || markerEnd != null)
                    {
                        // Figures is read after GetBounds2. With zero figures no marker is mapped,
                        // because the start and end helpers index the first and last figure.
                        gpFill.GetBounds2();
                        if (gpFill.Figures.Length != 0)
                            OverrideMarkerBBox(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                    }
                }
            }

            context.PopState();
        }

        /// <summary>
        /// Builds the area covered by this shape's stroke, for bounding boxes. The pen color does
        /// not matter; only width, caps, joins and miter limit shape the widened outline. No dash
        /// pattern is set, so the outline covers the stroke as if it were solid.
        /// </summary>
        GraphicsPath ConvertToStrokeGeometry(GraphicsPath gpFill, float penWidth)
        {
            SvgPaint stroke = GetStroke();
            SvgPaintType paintType = stroke.PaintType;

            // Context paints are resolved by walking graphics-element ancestors. Each step reads
            // the ancestor's fill or stroke, depending on which kind is still sought, until a
            // concrete paint appears. For example, context-stroke whose parent's stroke is a color
            // ends after one step. If that stroke were context-fill instead, the next step would
            // read the grandparent's fill.
            if (paintType == SvgPaintType.ContextFill || paintType == SvgPaintType.ContextStroke)
            {
                SvgGraphicsElement parentGraphicsElement = ParentGraphicsElement;
                while (parentGraphicsElement != null)
                {
                    if (paintType == SvgPaintType.ContextFill)
                        stroke = parentGraphicsElement.GetFill(out var fillParent);
                    else
                        stroke = parentGraphicsElement.GetStroke();

                    // paintType is updated at each step, so the next iteration looks for the kind
                    // the ancestor itself asked for.
                    paintType = stroke.PaintType;

                    if (paintType != SvgPaintType.ContextFill && paintType != SvgPaintType.ContextStroke)
                    {
                        break;
                    }
                    parentGraphicsElement = parentGraphicsElement.Parent as SvgGraphicsElement;
                }
                // Running out of graphics ancestors leaves the context paint unresolved, which
                // counts as no stroke.
                if (parentGraphicsElement == null)
                {
                    return null;
                }
            }

            // Colors, gradients and patterns all give geometry here, because the paint itself is
            // never used; only none is excluded.
            if (paintType == SvgPaintType.None)
            {
                return null;
            }
            Drawing.Pen penStroke = new Drawing.Pen(Color.Black, penWidth);
            SvgStrokeLineCap lineCap = GetStrokeLineCap();
            // Round and square map directly; any other cap value becomes Flat.
            switch (lineCap)
            {
                case SvgStrokeLineCap.Round:
                    penStroke.LineCap = PenLineCap.Round;
                    break;
                case SvgStrokeLineCap.Square:
                    penStroke.LineCap = PenLineCap.Square;
                    break;
                default:
                    penStroke.LineCap = PenLineCap.Flat;
                    break;
            }

            SvgStrokeLineJoin lineJoin = GetStrokeLineJoin();
            // Round and bevel map directly; any other join value becomes Miter, the one case where
            // MiterLimit affects the outline.
            switch (lineJoin)
            {
                case SvgStrokeLineJoin.Round:
                    penStroke.LineJoin = PenLineJoin.Round;
                    break;
                case SvgStrokeLineJoin.Bevel:
                    penStroke.LineJoin = PenLineJoin.Bevel;
                    break;
                default:
                    penStroke.LineJoin = PenLineJoin.Miter;
                    break;
            }

            // The miter limit controls how far sharp corners stick out, so it changes the widened
            // outline's extent.
            penStroke.MiterLimit = GetStrokeMiterLimit();

            // Widen turns the centre-line path into the outline of the stroked area, and the
            // caller adds it to the box next to the fill.
            GraphicsPath gpStroke = gpFill.Widen(penStroke);

            return gpStroke;
        }

        /// <summary>
        /// Maps each marker that is present into the bounding-box calculator. All three start from
        /// the same saved matrix, because each Map helper builds its own translate, rotate and
        /// scale from it and applies that to the context. The final ApplyTransform puts the
        /// context's transform back.
        /// </summary>
        void OverrideMarkerBBox(SvgBoundingBoxCalculator context, GraphicsPath gpFill, 
            SvgMarkerElement markerStart, 
            SvgMarkerElement markerMid, 
            SvgMarkerElement markerEnd, 
            float strokeWidth)
        {
            Matrix saveMatrix = context.Transform;

            if (markerStart != null)
            {
                // Any number of shapes can refer to the same marker by ID, so its GraphicsContent
                // is pointed at this shape just before each use.
                markerStart.GraphicsContent = this;
                MapMarkerStart(saveMatrix, context, gpFill, markerStart, strokeWidth);
            }
            if (markerMid != null)
            {
                markerMid.GraphicsContent = this;
                MapMarkerMid(saveMatrix, context, gpFill, markerMid, strokeWidth);
            }
            if (markerEnd != null)
            {
                markerEnd.GraphicsContent = this;
                MapMarkerEnd(saveMatrix, context, gpFill, markerEnd, strokeWidth);
            }

            //restore matrix
            context.ApplyTransform(saveMatrix);
        }

        /// <summary>
        /// Paints the shape. It resolves the pen, fill paint and markers, builds the paths it
        /// needs, adjusts bitmap antialiasing for shape-rendering, and emits fill, stroke and
        /// markers in paint order. When GetTransparencyLayer returns false nothing is drawn, but
        /// the state pushed here is still popped.
        /// </summary>
        internal override void Render(SvgRenderContext2 context)
        {
            if (!this.IsVisible())
                return;

            // Invisible elements and empty geometry return before any state is pushed.
            var pathData = GetPathData(context, false);
            if (pathData == null || pathData.FigureCount <= 0)
                return;

            // PushState(this) brackets the clip and mask setup, and the PopState at the end runs
            // whether or not anything was drawn.
            context.PushState(this);

            this.SetClip(context);
            this.ApplyMask(context);

            bool clipToParent;
            SvgBoundingBoxCalculator bbox;
            float opacityFill;
            // clipToParent decides whether a transparency layer is pushed, bounded by bbox.Bounds
            // with opacityFill. That layer is popped last, after the clip and filter are disposed,
            // so the nesting unwinds in reverse order.
            if (this.GetTransparencyLayer(context, out clipToParent, out bbox, out opacityFill))
            {
                GcGraphics graphics = context.Graphics;
                if (clipToParent) graphics.PushTransparencyLayer(bbox.Bounds, opacityFill);
                // The filter and the clip are applied in this order and disposed in the opposite
                // order at the end; either may be null.
                var disposableFilter = this.ApplyFilter(context);
                var disposableClip = this.ApplyClip(context);

                // gpFill starts null. CreateDashedPen may build it when pathLength rescaling needs
                // the measured length, and the marker step builds it if it is still missing.
                GraphicsPath gpFill = null;

                // The element's own fill rule is used for every path built below, unlike the
                // even-odd rule used for bounds.
                FillMode fillMode = GetFillMode();

                SvgLength stWidth = GetStrokeWidth();
                float penWidth = stWidth.ToUserUnits(context, SvgPaintType2.Other);
                Drawing.Pen penStroke = null;
                // A width below 0.0001 means no pen, no stroke path and, further on, no
                // strokeWidth-unit markers.
                if (penWidth >= 0.0001f)
                {
                    // Returns null when the stroke resolves to none, to a non-color paint or to a
                    // fully transparent color; in each case no stroke is drawn.
                    penStroke = CreateDashedPen(context, pathData, fillMode, ref gpFill, penWidth);
                }

                SvgMarkerElement markerStart = null, markerMid = null, markerEnd = null;

                GcSvgDocument doc = Document;
                var markerStartRef = GetMarkerStart();
                if (markerStartRef.ReferenceType == SvgReferenceType.ID) markerStart = doc.GetElementByID(markerStartRef.ID) as SvgMarkerElement;
                // Same rule as in RenderClip: without a usable stroke width, markers in
                // strokeWidth units are dropped.
                if (markerStart != null && penWidth < 0.0001f)
                {
                    if (markerStart.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
                        markerStart = null;
                }

                var markerMidRef = GetMarkerMid();
                if (markerMidRef.ReferenceType == SvgReferenceType.ID) markerMid = doc.GetElementByID(markerMidRef.ID) as SvgMarkerElement;
                if (markerMid != null && penWidth < 0.0001f)
                {
                    if (markerMid.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
                        markerMid = null;
                }

                var markerEndRef = GetMarkerEnd();
                if (markerEndRef.ReferenceType == SvgReferenceType.ID) markerEnd = doc.GetElementByID(markerEndRef.ID) as SvgMarkerElement;
                if (markerEnd != null && penWidth < 0.0001f)
                {
                    if (markerEnd.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
                        markerEnd = null;
                }

                // hasFigures gates every DrawMarkers call below, so markers are drawn only when at
                // least one marker resolved and the path has figures.
                bool hasFigures = false;
                if (markerMid != null || markerStart != null || markerEnd != null)
                {
                    if (gpFill == null)
                    {
                        // Markers need the GraphicsPath for vertex positions, so it is built here
                        // if the pen step did not already build it.
                        gpFill = pathData.ToGraphicsPath(fillMode);
                    }
                    //can be empty, "M2 2 2 2", would result in markers being drawn..., which doesn't make sense
                    hasFigures = gpFill.Figures.Length != 0;
                }


                // fill stays null when there is no filling area, when the paint resolves to none,
                // or when the resulting color is fully transparent. A null fill means no fill path
                // is built.
                SvgPaint2 fill = null;
                if (pathData.HasFillingArea)
                {
                    //we use hasFill also for the fill type and not just for creating the filling path.
                    //because we could have a fill type None, when the path is from a clip-path, but then we would still
                    //need that path data for clipping...
                    //Same if the bounding box is singular.
                    fill = CreatePaint(context, pathData, gpFill);
                }

                IPath gpStroke = null;
                IPath gpFillAligned = null;
                bool gpFillAlignedNeedsDispose = false;
                // With a pen, the path is built with open figure ends, so open subpaths get no
                // closing edge in the stroke. If there is a fill and no figure is open, that same
                // path also serves for filling, which saves a second build.
                if (penStroke != null)
                {
                    gpStroke = pathData.BuildPath(graphics, fillMode, FigureEnd.Open);
                    if (fill != null && !pathData.ContainsOpenFigures) gpFillAligned = gpStroke;
                }
                // Otherwise a separate closed path is built for the fill. Only this one is flagged
                // for its own disposal, because when gpFillAligned is the same object as gpStroke,
                // disposing gpStroke covers both.
                if (gpFillAligned == null && fill != null)
                {
                    gpFillAligned = pathData.BuildPath(graphics, fillMode, FigureEnd.Closed);
                    gpFillAlignedNeedsDispose = true;
                }

                try
                {
                    BitmapRenderer renderer = null;
                    bool saveMultithreaded = false;
                    bool saveAliased = false;
                    bool saveSlowAliasing = false;
                    // Only bitmap graphics with a renderer have antialiasing switches to adjust;
                    // on other graphics shape-rendering has no effect. The three flags are saved
                    // before they are changed.
                    if (graphics is GcBitmapGraphics bmpGraphics)
                    {
                        renderer = bmpGraphics.Renderer;
                        if(renderer!=null)
                        {
                            saveMultithreaded = renderer.Multithreaded;
                            saveAliased = renderer.Aliased;
                            saveSlowAliasing = renderer.SlowAntialiasing;

                            var rendering = GetShapeRendering();
                            // crispEdges turns antialiasing off; optimizeSpeed turns on
                            // multithreading with ordinary antialiasing; geometricPrecision
                            // selects the slower antialiasing. Any other value leaves the renderer
                            // as it was.
                            switch (rendering)
                            {
                                case SvgShapeRendering.CrispEdges:
                                    renderer.Aliased = true;
                                    renderer.SlowAntialiasing = false;
                                    break;
                                case SvgShapeRendering.OptimizeSpeed:
                                    renderer.Multithreaded = true;
                                    renderer.Aliased=false;
                                    renderer.SlowAntialiasing=false;
                                    break;
                                case SvgShapeRendering.GeometricPrecision:
                                    renderer.Aliased=false;
                                    renderer.SlowAntialiasing=true;
                                    break;
                            }
                        }                   
                    }

                    // The six orders are permutations of fill, stroke and markers. Each step is
                    // skipped when its part is absent: no fill path, no stroke path, or no figures
                    // for markers.
                    var paintOrder = GetPaintOrder();
                    switch (paintOrder)
                    {
                        case SvgPaintOrder.Normal:
                            //see https://drafts.fxtf.org/fill-stroke-3/#fill-and-stroke: Fill then stroke. "Typical" - all other graphics elements.
                            if (gpFillAligned != null)
                            {
                                FillGeometry(context, gpFillAligned, fill);
                            }
                            if (gpStroke != null)
                            {
                                DrawGeometry(context, gpStroke, penStroke);
                            }
                            if (hasFigures)
                            {
                                DrawMarkers(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                            }
                            break;
                        // Stroke first, then fill, then markers.
                        case SvgPaintOrder.Stroke:
                            if (gpStroke != null)
                            {
                                DrawGeometry(context, gpStroke, penStroke);
                            }
                            if (gpFillAligned != null)
                            {
                                FillGeometry(context, gpFillAligned, fill);
                            }
                            if (hasFigures)
                            {
                                DrawMarkers(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                            }
                            break;
                        // Markers first, then fill, then stroke.
                        case SvgPaintOrder.Markers:
                            if (hasFigures)
                            {
                                DrawMarkers(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                            }
                            if (gpFillAligned != null)
                            {
                                FillGeometry(context, gpFillAligned, fill);
                            }
                            if (gpStroke != null)
                            {
                                DrawGeometry(context, gpStroke, penStroke);
                            }
                            break;
                        // Fill, then markers, then stroke.
                        case SvgPaintOrder.FillMarkers:
                            if (gpFillAligned != null)
                            {
                                FillGeometry(context, gpFillAligned, fill);
                            }
                            if (hasFigures)
                            {
                                DrawMarkers(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                            }
                            if (gpStroke != null)
                            {
                                DrawGeometry(context, gpStroke, penStroke);
                            }
                            break;
                        // Stroke, then markers, then fill.
                        case SvgPaintOrder.StrokeMarkers:
                            if (gpStroke != null)
                            {
                                DrawGeometry(context, gpStroke, penStroke);
                            }
                            if (hasFigures)
                            {
                                DrawMarkers(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                            }
                            if (gpFillAligned != null)
                            {
                                FillGeometry(context, gpFillAligned, fill);
                            }
                            break;
                        // Markers, then stroke, then fill.
                        case SvgPaintOrder.MarkersStroke:
                            if (hasFigures)
                            {
                                DrawMarkers(context, gpFill, markerStart, markerMid, markerEnd, penWidth);
                            }
                            if (gpStroke != null)
                            {
                                DrawGeometry(context, gpStroke, penStroke);
                            }
                            if (gpFillAligned != null)
                            {
                                FillGeometry(context, gpFillAligned, fill);
                            }
                            break;
                    }

                    // The saved renderer flags are written back after painting, so later elements
                    // start from the original settings.
                    if (renderer != null)
                    {
                        renderer.Multithreaded = saveMultithreaded;
                        renderer.Aliased = saveAliased;
                        renderer.SlowAntialiasing = saveSlowAliasing;
                    }
                }
                finally
                {
                    // gpStroke is disposed, and gpFillAligned only when it was built separately,
                    // so a shared path is not disposed twice.
                    if (gpStroke != null) gpStroke.Dispose();
                    if (gpFillAlignedNeedsDispose) gpFillAligned.Dispose();
                }
                if (disposableClip != null) disposableClip.Dispose();
                if (disposableFilter != null) disposableFilter.Dispose();
                if (clipToParent) graphics.PopTransparencyLayer();
            }
            context.PopState();
        }

        /// <summary>
        /// This is reached only with a non-null fill, because gpFillAligned is set only when fill
        /// is non-null.
        /// </summary>
        void FillGeometry(SvgRenderContext2 context, IPath path, SvgPaint2 fill)
        {
            fill.Fill(context.Graphics, path);
        }

        /// <summary>
        /// Strokes the open-ended path with the pen from CreateDashedPen, whose dash pattern is
        /// already scaled to the pen width.
        /// </summary>
        void DrawGeometry(SvgRenderContext2 context, IPath path, Drawing.Pen penStroke)
        {
            context.Graphics.DrawPath(path, penStroke);
        }

        /// <summary>
        /// Drawing counterpart of OverrideMarkerBBox. Each marker is placed from the same saved
        /// transform and drawn with its opacity, and the transform is restored afterwards.
        /// </summary>
        void DrawMarkers(SvgRenderContext2 context, 
            GraphicsPath pathData, 
            SvgMarkerElement markerStart,
            SvgMarkerElement markerMid,
            SvgMarkerElement markerEnd, float strokeWidth
            )
        {
            // GetBounds2 is run before the helpers read TransformedPoints, as ComputePathLength
            // and RenderClip also do before reading figures.
            pathData.GetBounds2();

            Matrix saveMatrix = context.Transform;

            if (markerStart != null)
            {
                markerStart.GraphicsContent = this;
                DrawMarkerStart(saveMatrix, context, pathData, markerStart,strokeWidth);
            }
            if (markerMid != null)
            {
                markerMid.GraphicsContent = this;
                DrawMarkerMid(saveMatrix, context, pathData, markerMid, strokeWidth);
            }
            if (markerEnd != null)
            {
                markerEnd.GraphicsContent = this;
                DrawMarkerEnd(saveMatrix, context, pathData, markerEnd, strokeWidth);
            }

            //restore matrix
            context.ApplyTransform(saveMatrix);
        }

        /// <summary>
        /// Resolves this element's fill to a paint object, or returns null when nothing should be
        /// filled. Context paints walk ancestors as in ConvertToStrokeGeometry. An href to a linear
        /// or radial gradient or to a pattern gives the matching paint. A plain color, or the
        /// fallback color of an href that does not resolve, gives a solid paint. An href that
        /// resolves to any other kind of element gives null, even when a fallback color is present.
        /// </summary>
        internal SvgPaint2 CreatePaint(SvgRenderContext2 context,
      SvgPathData pathData, GrapeCity.Documents.Imaging.GraphicsPath gp)
        {
            // fillElement is the element the fill was taken from, and it later supplies
            // currentColor to gradients and patterns. A context-fill step replaces it with the
            // ancestor whose fill is read; a context-stroke step leaves it unchanged.
            SvgPaint fill = GetFill(out var fillElement);

            SvgPaintType paintType = fill.PaintType;

            if (paintType == SvgPaintType.ContextFill || paintType == SvgPaintType.ContextStroke)
            {
                SvgGraphicsElement parentGraphicsElement = ParentGraphicsElement;
                while (parentGraphicsElement != null)
                {
                    if (paintType == SvgPaintType.ContextFill)
                        fill = parentGraphicsElement.GetFill(out fillElement);
                    else
                        fill = parentGraphicsElement.GetStroke();

                    paintType = fill.PaintType;

                    if (paintType != SvgPaintType.ContextFill && paintType != SvgPaintType.ContextStroke)
                    {
                        break;
                    }
                    parentGraphicsElement = parentGraphicsElement.Parent as SvgGraphicsElement;
                }
                // The ancestors ran out with the paint still a context paint, so nothing is
                // filled.
                if (parentGraphicsElement == null)
                {
                    return null;
                }
            }

            if (paintType == SvgPaintType.None)
            {
                return null;
            }

            // gradientElement stays null for plain colors, for references that are not ID
            // references and for IDs with no element.
            SvgElement gradientElement = null;

            // With HrefWithFallback and an unresolved reference, gradientElement stays null and
            // the color branch below supplies the fallback.
            if (paintType == SvgPaintType.Href || paintType == SvgPaintType.HrefWithFallback)
            {
                SvgReference reference = fill.Href;
                if (reference.ReferenceType == SvgReferenceType.ID)
                {
                    gradientElement = Document.GetElementByID(reference.ID);
                }
            }

            // The three type tests run in order, and the first match returns its paint.
            if (gradientElement != null)
            {
                SvgLinearGradientElement lg = gradientElement as SvgLinearGradientElement;
                if (lg != null)
                {
                    // A gradient's own href names another gradient to inherit from. A reference to
                    // itself is ignored, so the template is never the gradient itself, and a
                    // missing or non-gradient target leaves it null.
                    SvgGradientElement lg2 = null;
                    SvgReference reference = lg.Href;
                    if (reference != null)
                    {
                        if (reference.ReferenceType == SvgReferenceType.ID)
                            if (reference.ID != gradientElement.ID)
                                lg2 = Document.GetElementByID(reference.ID) as SvgGradientElement;
                    }

                    // currentColor comes from the element that supplied the fill and defaults to
                    // black; the opacity is the cascaded fill opacity.
                    return LinearGradientPaint.Create(context, fillElement, lg, lg2, fillElement.GetCurrentColor(SvgColor.Black), GetFillOpacityTotalCascaded());
                }

                // Radial gradients follow the same template lookup as linear ones.
                SvgRadialGradientElement rg = gradientElement as SvgRadialGradientElement;
                if (rg != null)
                {
                    SvgGradientElement rg2 = null;
                    SvgReference reference = rg.Href;
                    if (reference != null)
                    {
                        if (reference.ReferenceType == SvgReferenceType.ID)
                            if (reference.ID != gradientElement.ID)
                                rg2 = Document.GetElementByID(reference.ID) as SvgGradientElement;
                    }

                    return RadialGradientPaint.Create(context, fillElement, rg, rg2, fillElement.GetCurrentColor(SvgColor.Black), GetFillOpacityTotalCascaded());
                }

                SvgPatternElement pattern = gradientElement as SvgPatternElement;
                if (pattern != null)
                {
                    // The pattern paint needs a GraphicsPath. If the caller did not pass one, a
                    // local path is built with the even-odd rule; it is not handed back.
                    if (gp == null)
                    {
                        gp = pathData.ToGraphicsPath(GrapeCity.Documents.Drawing.FillMode.Alternate);
                    }

                    // The pattern's href is looked up only among pattern elements, unlike the
                    // gradient template lookups.
                    SvgPatternElement pattern2 = null;
                    SvgReference reference = pattern.Href;
                    if (reference != null)
                    {
                        if (reference.ReferenceType == SvgReferenceType.ID)
                            if (reference.ID != gradientElement.ID)
                                pattern2 = Document.GetElementByID(reference.ID) as SvgPatternElement;
                    }

                    return SvgPatternPaint.Create(context, this, gp, fillElement, pattern, pattern2, GetFillOpacityTotalCascaded());
                }
            }
            else if (paintType == SvgPaintType.Color || paintType == SvgPaintType.HrefWithFallback)
            {
                // currentColor resolves against this element and defaults to black.
                SvgColor color = fill.Color;
                if (color.IsCurrentColor)
                {
                    color = GetCurrentColor(SvgColor.Black);
                }

                Color rgb = color.Rgb;
                float opacity = GetFillOpacityTotalCascaded();
                // Fill opacity is folded into the color's alpha. For example, opacity 0.5 with
                // alpha 255 gives 0.5 × 255 / 255 = 0.5, then (int)(0.5 × 255 + 0.5) = 128. At
                // opacity 1 the color is used unchanged.
                if (opacity < 1)
                {
                    float alpha = opacity * rgb.A / 255f;
                    rgb = Color.FromArgb((int)(alpha * 255 + 0.5f), rgb);
                }
                // A fully transparent result gives no paint, so no fill path is built or painted.
                if (rgb.A > 0)
                    return new SolidColorPaint(rgb);
            }

            return null;
        }

        /// <summary>
        /// Measures the path by summing the straight distances between consecutive
        /// TransformedPoints of each figure, plus the closing edge of closed figures. A closed
        /// square with corners (0,0), (10,0), (10,10) and (0,10) gives 30 for three edges and 10
        /// for the closing edge, 40 in total. Curves count only as closely as their points follow
        /// them. Each figure must have at least one point.
        /// </summary>
        internal float ComputePathLength(GraphicsPath gp)
        {
            gp.GetBounds2();
            IFigure[] figures = gp.Figures;

            int count = figures.Length;

            float pathTotalLength = 0;
            for (int i = 0; i < count; i++)
            {
                IFigure figure = figures[i];
                PointF[] points = figure.TransformedPoints;
                // A single-point figure adds nothing, since the inner loop does not run and a
                // closing edge back to the same point has length 0.
                PointF prevPoint = points[0];
                for (int j = 1; j < points.Length; j++)
                {
                    PointF point = points[j];
                    float dx = point.X-prevPoint.X;
                    float dy = point.Y-prevPoint.Y;
                    pathTotalLength += (float)Math.Sqrt(dx * dx + dy * dy);
                    prevPoint = point;
                }
                // The closing edge runs from the last point back to the first.
                if (figure.Closed)
                {
                    PointF lastPoint = points[0];
                    float dx = lastPoint.X - prevPoint.X;
                    float dy = lastPoint.Y - prevPoint.Y;
                    pathTotalLength += (float)Math.Sqrt(dx * dx + dy * dy);
                }
            }

            return pathTotalLength;
        }

        /// <summary>
        /// Builds the stroke pen. It resolves context paints, requires a color or a fallback color,
        /// folds stroke opacity into alpha, and maps caps, joins and the miter limit. It then
        /// converts stroke-dasharray and stroke-dashoffset into pen-relative, pathLength-corrected
        /// values. It returns null when there is nothing to stroke. gpFill is passed by ref, so a
        /// path built here for measuring is reused by Render.
        /// </summary>
        internal Drawing.Pen CreateDashedPen(SvgRenderContext2 context, SvgPathData pathData, GrapeCity.Documents.Drawing.FillMode fillMode, ref GraphicsPath gpFill, float penWidth)
        {
            SvgPaint stroke = GetStroke();
            SvgPaintType paintType = stroke.PaintType;
            // Context paints are resolved exactly as in ConvertToStrokeGeometry.
            if (paintType == SvgPaintType.ContextFill || paintType == SvgPaintType.ContextStroke)
            {
                SvgGraphicsElement parentGraphicsElement = ParentGraphicsElement;
                while (parentGraphicsElement != null)
                {
                    if (paintType == SvgPaintType.ContextFill)
                        stroke = parentGraphicsElement.GetFill(out var fillParent);
                    else
                        stroke = parentGraphicsElement.GetStroke();

                    paintType = stroke.PaintType;

                    if (paintType != SvgPaintType.ContextFill && paintType != SvgPaintType.ContextStroke)
                    {
                        break;
                    }
                    parentGraphicsElement = parentGraphicsElement.Parent as SvgGraphicsElement;
                }
                if (parentGraphicsElement == null)
                {
                    return null;
                }
            }

            if (paintType != SvgPaintType.Color && paintType != SvgPaintType.HrefWithFallback)
            {
                //Reference doesn't apply, because we ignore markers, this could be empty rectangle, the fill being the reference
                //enough of edge cases like that

                return null;
            }

            SvgColor colorStroke = stroke.Color;
            if (colorStroke.IsCurrentColor)
            {
                // Unlike the fill, currentColor falls back to transparent here, and a transparent
                // result makes the method return null below.
                colorStroke = GetCurrentColor(SvgColor.Transparent);
            }

            Color rgbStroke = colorStroke.Rgb;
            float opacityStroke = GetStrokeOpacityTotalCascaded();
            // Same alpha folding as for the fill: opacity 0.25 on alpha 200 gives 0.25 × 200 / 255
            // ≈ 0.196, then (int)(0.196 × 255 + 0.5) = 50.
            if (opacityStroke < 1)
            {
                float alphaStroke = opacityStroke * rgbStroke.A / 255f;
                rgbStroke = Color.FromArgb((int)(alphaStroke * 255 + 0.5f), rgbStroke);
            }

            if (rgbStroke.A == 0)
            {
                return null;
            }

            // The pen starts solid; a dash pattern is added only when a dash array is present.
            Drawing.Pen penStroke = new Drawing.Pen(rgbStroke, penWidth);
            SvgStrokeLineCap lineCap = GetStrokeLineCap();
            switch (lineCap)
            {
                case SvgStrokeLineCap.Round:
                    penStroke.LineCap = PenLineCap.Round;
                    break;
                case SvgStrokeLineCap.Square:
                    penStroke.LineCap = PenLineCap.Square;
                    break;
                default:
                    penStroke.LineCap = PenLineCap.Flat;
                    break;
            }

            SvgStrokeLineJoin lineJoin = GetStrokeLineJoin();
            switch (lineJoin)
            {
                case SvgStrokeLineJoin.Round:
                    penStroke.LineJoin = PenLineJoin.Round;
                    break;
                case SvgStrokeLineJoin.Bevel:
                    penStroke.LineJoin = PenLineJoin.Bevel;
                    break;
                default:
                    penStroke.LineJoin = PenLineJoin.Miter;
                    break;
            }

            penStroke.MiterLimit = GetStrokeMiterLimit();

            // A null list means no dashing, and the pen draws a solid line.
            List<SvgLength> arrayDashed = GetStrokeDashArray();
            if (arrayDashed != null)
            {
                int count = arrayDashed.Count;
                float[] dashArray;
                // An odd-length dash list is repeated to make it even, as SVG requires: [5,3,2]
                // becomes [5,3,2,5,3,2]. The array is sized for the doubled list now, and its
                // second half is copied after scaling.
                if ((count & 1) == 0) dashArray = new float[count];
                else dashArray = new float[count << 1];
                for (int i = 0; i < count; i++)
                {
                    // Each dash length is converted to user units first; the pen-relative scaling
                    // follows once the scale is known.
                    dashArray[i] = arrayDashed[i].ToUserUnits(context, SvgPaintType2.Other);
                }
                float dashOffset = GetStrokeDashOffset().ToUserUnits(context, SvgPaintType2.Other);

                // Pen dash values are multiples of the pen width, so user-unit lengths are divided
                // by penWidth. A width of 2 with dashes [4,2] gives [2,1]. penWidth is at least
                // 0.0001 here, because Render calls this only with such widths.
                float dashScale = 1f / penWidth;
                // When pathLength is set, dashes are rescaled by the measured length divided by
                // the authored length. pathLength 100 on a path measuring 200 doubles every dash
                // and the offset. A measured length below 0.0001 leaves the scale as it is.
                float pathTotalLength = this.GetPathLength();
                if (pathTotalLength >= 0.0001f)
                {
                    if (gpFill == null)
                    {
                        gpFill = pathData.ToGraphicsPath(fillMode);
                    }
                    float totalLength = ComputePathLength(gpFill);
                    if (totalLength >= 0.0001f)
                    {
                        dashScale *= totalLength / pathTotalLength;
                    }
                }

                // The offset gets the same scale as the dashes, so it stays in step with the
                // pattern.
                dashOffset *= dashScale;
                for (int i = 0; i < count; i++)
                {
                    dashArray[i] *= dashScale;
                }

                // Because the copy happens after scaling, the repeated half already carries the
                // scale.
                if ((count & 1) != 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        dashArray[i + count] = dashArray[i];
                    }
                }

                penStroke.DashPattern = dashArray;
                penStroke.DashOffset = dashOffset;
            }

            return penStroke;
        }

        #region DrawMarkers

        /// <summary>
        /// Places the start marker at the first point of the first figure. A fixed orient value
        /// rotates by that angle. With auto orientation the marker follows the outgoing direction,
        /// and for a closed figure of more than two points it bisects that direction with the
        /// incoming edge from the last point. auto-start-reverse adds π. The transform is
        /// translate, then rotate, then an optional strokeWidth scale, and it is applied to the
        /// context before drawing.
        /// </summary>
        static void DrawMarkerStart(Matrix matrix, SvgRenderContext2 context, GraphicsPath gp, SvgMarkerElement markerStart, float strokeWidth)
        {
            IFigure firstFigure = gp.Figures[0];
            PointF[] points = firstFigure.TransformedPoints;

            int lastIndex = points.Length - 1;

            PointF startPoint = points[0];
            matrix = matrix.Translate(startPoint.X, startPoint.Y);

            SvgAngle orientAngle = markerStart.ResolveOrientAngle();
            SvgAngleUnits orientAngleUnits = orientAngle.Units;

            float angle = 0;
            if (orientAngleUnits != SvgAngleUnits.AutoStartReverse && orientAngleUnits != SvgAngleUnits.Auto)
            {
                angle = orientAngle.ToRadians();
            }
            else
            {
                float angleBack = 0;
                bool validFront = false, validBack = false;

                // A direction needs a second point, and coincident points within 0.0001 give none.
                if (lastIndex > 0)
                {
                    PointF nextPoint = points[1];
                    float dx = nextPoint.X - startPoint.X;
                    float dy = nextPoint.Y - startPoint.Y;
                    if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                    {
                        angle = (float)Math.Atan2(dy, dx);
                        validFront = true;
                    }
                }

                // A closed figure of at least three points has an incoming edge from its last
                // point back to the start.
                if (firstFigure.Closed && lastIndex > 1)
                {
                    PointF nextPoint = points[lastIndex];
                    float dx = startPoint.X - nextPoint.X;
                    float dy = startPoint.Y - nextPoint.Y;
                    if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                    {
                        angleBack = (float)Math.Atan2(dy, dx);
                        validBack = true;
                    }
                }

                // If only one direction exists it is used alone; if neither exists the angle stays
                // 0, apart from the π reversal.
                if (validFront)
                {
                    if (validBack)
                    {
                        // The bisector follows the shorter turn, e.g. directions 0 and π/2 give
                        // π/4, and 3 and -3 give about π.
                        float diff = angle - angleBack;
                        if (diff > Math.PI) diff -= (float)(2 * Math.PI);
                        else if (diff < -Math.PI) diff += (float)(2 * Math.PI);
                        angle = angleBack + diff * 0.5f;
                    }
                }
                else if (validBack)
                {
                    angle = angleBack;
                }

                // For auto-start-reverse with a start direction of 0, the result is π, so the
                // marker points backwards along the path.
                if (orientAngleUnits == SvgAngleUnits.AutoStartReverse)
                {
                    angle += (float)Math.PI;
                }
            }

            // A rotation by zero is skipped and the matrix is left as it is.
            if (angle != 0)
            {
                matrix = matrix.Rotate(angle);
            }
            // A strokeWidth-unit marker is scaled uniformly by the stroke width; a width of 3
            // triples the marker's coordinates.
            if (markerStart.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerStart.DrawWithOpacity(context);
        }
        /// <summary>
        /// Places the end marker on the last figure. A closed figure of three or more points ends
        /// back at its start, so the vertex is points[0], with the last point before it and
        /// points[1] after it, oriented like an interior vertex. An open figure uses the direction
        /// of its final segment, and a single-point figure gets only a fixed angle.
        /// </summary>
        static void DrawMarkerEnd(Matrix matrix, SvgRenderContext2 context, GraphicsPath gp, SvgMarkerElement markerEnd, float strokeWidth)
        {
            IFigure lastFigure = gp.Figures[gp.Figures.Length - 1];
            PointF[] points = lastFigure.TransformedPoints;

            int lastIndex = points.Length - 1;

            // Marker units are resolved once and passed to whichever vertex helper is chosen.
            SvgMarkerUnits markerUnits = markerEnd.ResolveMarkerUnits();

            if (lastFigure.Closed && lastIndex > 1)
            {
                DrawMarkerMidInteriorVertex(matrix, context, markerEnd, markerUnits, points[lastIndex], points[0], points[1], strokeWidth);
            }
            else if (lastIndex > 0)
            {
                DrawMarkerMidEndVertex(matrix, context, markerEnd, markerUnits, points[lastIndex - 1], points[lastIndex], strokeWidth);
            }
            else
            {
                DrawMarkerMidSingleVertex(matrix, context, markerEnd, markerUnits, points[0], strokeWidth);
            }
        }

        /// <summary>
        /// Places mid markers on path vertices other than the path's very first and very last. Only
        /// PathFigure figures are considered. Inside a figure, a vertex between two segments is
        /// marked only when both segments are PointSegment. The start of later figures and the end
        /// of earlier ones also count as mid vertices, and for closed figures they too need a
        /// straight first segment.
        /// </summary>
        static void DrawMarkerMid(Matrix matrix, SvgRenderContext2 context, GraphicsPath gp, SvgMarkerElement markerMid, float strokeWidth)
        {
            IFigure[] figures = gp.Figures;
            int count = figures.Length;

            int lastFigureIndex = count - 1;

            SvgMarkerUnits markerUnits = markerMid.ResolveMarkerUnits();

            for (int i = 0; i < count; i++)
            {
                IFigure figure = figures[i];
                PointF[] points = figure.TransformedPoints;

                int lastIndex = points.Length - 1;

                if (figure is PathFigure polysahpeFigure)
                {
                    PointF previousPoint = points[0];

                    List<IPathSegment> pshPoints = polysahpeFigure.Segments;
                    if (pshPoints == null || pshPoints.Count==0)
                    {
                        // A figure with no segments is a lone point. It gets a mid marker unless
                        // it is the path's first or last figure, where start and end markers
                        // belong.
                        if (i != 0 && i != lastFigureIndex)
                        {
                            DrawMarkerMidSingleVertex(matrix, context, markerMid, markerUnits, previousPoint, strokeWidth);
                        }
                        continue;
                    }

                    IPathSegment pshPoint = pshPoints[0];
                    int pshPointsCount = pshPoints.Count;
                    // pshSolid tracks whether the segment that ends at the current vertex is a
                    // PointSegment; curve segments block mid markers on both of their ends.
                    bool pshSolid = pshPoint is PointSegment;
                    // Figures after the first begin at a mid vertex. A closed one is oriented
                    // between its closing edge and its first edge, and only when its first segment
                    // is straight.
                    if (i != 0)
                    {
                        if (polysahpeFigure.Closed && lastIndex > 1)
                        {
                            if (pshSolid)
                                DrawMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, points[lastIndex], previousPoint, points[1], strokeWidth);
                        }
                        else if (lastIndex > 0)
                        {
                            // An open later figure is oriented along its first segment, from
                            // points[0] towards points[1].
                            DrawMarkerMidStartVertex(matrix, context, markerMid, markerUnits, previousPoint, points[1], strokeWidth);
                        }
                        else
                        {
                            if (i != lastFigureIndex)
                            {
                                //when drawing a polybezier figure only based on a single point... end vertex...
                                DrawMarkerMidSingleVertex(matrix, context, markerMid, markerUnits, previousPoint, strokeWidth);
                            }
                            continue;
                        }
                    }

                    //points[0] might not be start, but the end of a shape... then this fails without the condition
                    if (pshPointsCount > 1)
                    {
                        // The walk keeps three consecutive vertices: previousPoint, secondPoint
                        // (the end of the earlier segment) and currentPoint (the end of the next).
                        // With a start A and segments ending at B, C and D, the vertices B (from
                        // A, B, C) and C (from B, C, D) are tested.
                        PointF secondPoint = pshPoint.EndPoint;
                        for (int j = 1; j < pshPointsCount; j++)
                        {
                            IPathSegment nextPshPoint = pshPoints[j];
                            PointF currentPoint = nextPshPoint.EndPoint;
                            bool nextPshIsSolid = nextPshPoint is PointSegment;

                            //for mid vertex, both prev and next are solid
                            if (pshSolid && nextPshIsSolid)
                                DrawMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, previousPoint, secondPoint, currentPoint, strokeWidth);

                            // The window slides by one vertex, and the solidity flag moves with
                            // it.
                            previousPoint = secondPoint;
                            secondPoint = currentPoint;
                            pshSolid = nextPshIsSolid;
                        }

                        // In a closed figure the last vertex also joins the closing edge back to
                        // points[0], so it is treated as interior when its segment is straight.
                        if (polysahpeFigure.Closed && pshSolid)
                        {
                            DrawMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, previousPoint, secondPoint, points[0], strokeWidth);
                        }
                    }

                    // The end of a figure that is not the last is a mid vertex of the whole path;
                    // the last figure's end is left to DrawMarkerEnd.
                    if (i != lastFigureIndex)
                    {
                        if (polysahpeFigure.Closed && lastIndex > 1)
                        {
                            // This tests the figure's first segment, because the closing vertex
                            // sits at points[0], between the closing edge and that first segment.
                            if (pshPoint is PointSegment)
                                DrawMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, points[lastIndex], points[0], points[1], strokeWidth);
                        }
                        else if (lastIndex > 0)
                        {
                            DrawMarkerMidEndVertex(matrix, context, markerMid, markerUnits, points[lastIndex - 1], points[lastIndex], strokeWidth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A lone point has no direction, so auto orientation gives angle 0; only a fixed orient
        /// angle rotates the marker.
        /// </summary>
        static void DrawMarkerMidSingleVertex(Matrix matrix, SvgRenderContext2 context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF point,  float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.DrawWithOpacity(context);
        }
        /// <summary>
        /// Orients along the incoming segment from previous to point. Previous (0,0) and point
        /// (0,5) give atan2(5, 0) = π/2.
        /// </summary>
        static void DrawMarkerMidEndVertex(Matrix matrix, SvgRenderContext2 context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF previous, PointF point, float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            else
            {
                float dx = point.X - previous.X;
                float dy = point.Y - previous.Y;
                // A segment shorter than 0.0001 on both axes gives no direction, and the marker is
                // left unrotated.
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad = (float)Math.Atan2(dy, dx);
                }
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.DrawWithOpacity(context);
        }
        /// <summary>
        /// Orients along the outgoing segment from point to next; a zero-length segment leaves the
        /// angle at 0.
        /// </summary>
        static void DrawMarkerMidStartVertex(Matrix matrix, SvgRenderContext2 context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF point, PointF next, float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            else
            {
                float dx = next.X - point.X;
                float dy = next.Y - point.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad = (float)Math.Atan2(dy, dx);
                }
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.DrawWithOpacity(context);
        }

        /// <summary>
        /// Averages the incoming and outgoing directions. Incoming 0 and outgoing π/2 give a
        /// difference of π/2 and an angle of π/4. If only one of the two segments has length, its
        /// direction is used alone.
        /// </summary>
        static void DrawMarkerMidInteriorVertex(Matrix matrix, SvgRenderContext2 context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF previous, PointF point, PointF next, float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            else
            {
                bool angleRadValid = false;
                float angleRad2 = 0;
                bool angleRadValid2 = false;

                float dx = point.X - previous.X;
                float dy = point.Y - previous.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad = (float)Math.Atan2(dy, dx);
                    angleRadValid = true;
                }

                dx = next.X - point.X;
                dy = next.Y - point.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad2 = (float)Math.Atan2(dy, dx);
                    angleRadValid2 = true;
                }

                if (angleRadValid)
                {
                    if (angleRadValid2)
                    {
                        // The bisector follows the shorter turn, so directions across ±π still
                        // average correctly; e.g. 3 and -3 give about π.
                        float diff = angleRad2 - angleRad;
                        if (diff > Math.PI) diff -= (float)(2 * Math.PI);
                        else if (diff < -Math.PI) diff += (float)(2 * Math.PI);
                        angleRad = angleRad + diff * 0.5f;
                    }

                }
                else if (angleRadValid2)
                {
                    angleRad = angleRad2;
                }
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            // As in every placement helper, scaling comes after rotation, so the marker is rotated
            // about the vertex and then sized.
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.DrawWithOpacity(context);
        }
        #endregion

        #region BBOX
        /// <summary>
        /// Bounding-box twin of DrawMarkerStart. Placement is the same, but the marker is passed to
        /// the calculator through Draw(context, false) instead of DrawWithOpacity. Changes to
        /// marker placement have to be made in both sets.
        /// </summary>
        static void MapMarkerStart(Matrix matrix, SvgBoundingBoxCalculator context, GraphicsPath gp, SvgMarkerElement markerStart, float strokeWidth)
        {
            IFigure firstFigure = gp.Figures[0];
            PointF[] points = firstFigure.TransformedPoints;

            int lastIndex = points.Length - 1;

            PointF startPoint = points[0];
            matrix = matrix.Translate(startPoint.X, startPoint.Y);

            SvgAngle orientAngle = markerStart.ResolveOrientAngle();
            SvgAngleUnits orientAngleUnits = orientAngle.Units;

            float angle = 0;
            if (orientAngleUnits != SvgAngleUnits.AutoStartReverse && orientAngleUnits != SvgAngleUnits.Auto)
            {
                angle = orientAngle.ToRadians();
            }
            else
            {
                float angleBack = 0;
                bool validFront = false, validBack = false;

                if (lastIndex > 0)
                {
                    PointF nextPoint = points[1];
                    float dx = nextPoint.X - startPoint.X;
                    float dy = nextPoint.Y - startPoint.Y;
                    if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                    {
                        angle = (float)Math.Atan2(dy, dx);
                        validFront = true;
                    }
                }

                if (firstFigure.Closed && lastIndex > 1)
                {
                    PointF nextPoint = points[lastIndex];
                    float dx = startPoint.X - nextPoint.X;
                    float dy = startPoint.Y - nextPoint.Y;
                    if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                    {
                        angleBack = (float)Math.Atan2(dy, dx);
                        validBack = true;
                    }
                }

                if (validFront)
                {
                    if (validBack)
                    {
                        // The same shorter-turn bisection as in DrawMarkerStart.
                        float diff = angle - angleBack;
                        if (diff > Math.PI) diff -= (float)(2 * Math.PI);
                        else if (diff < -Math.PI) diff += (float)(2 * Math.PI);
                        angle = angleBack + diff * 0.5f;
                    }
                }
                else if (validBack)
                {
                    angle = angleBack;
                }

                if (orientAngleUnits == SvgAngleUnits.AutoStartReverse)
                {
                    angle += (float)Math.PI;
                }
            }

            if (angle != 0)
            {
                matrix = matrix.Rotate(angle);
            }
            if (markerStart.ResolveMarkerUnits() == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            // The marker's extent is recorded under the transform just applied.
            markerStart.Draw(context, false);
        }
        /// <summary>
        /// Bounding-box twin of DrawMarkerEnd: the same choice between the closed, open and
        /// single-point cases, using the Map helpers.
        /// </summary>
        static void MapMarkerEnd(Matrix matrix, SvgBoundingBoxCalculator context, GraphicsPath gp, SvgMarkerElement markerEnd, float strokeWidth)
        {
            IFigure lastFigure = gp.Figures[gp.Figures.Length - 1];
            PointF[] points = lastFigure.TransformedPoints;

            int lastIndex = points.Length - 1;

            SvgMarkerUnits markerUnits = markerEnd.ResolveMarkerUnits();

            if (lastFigure.Closed && lastIndex > 1)
            {
                MapMarkerMidInteriorVertex(matrix, context, markerEnd, markerUnits, points[lastIndex], points[0], points[1], strokeWidth);
            }
            else if (lastIndex > 0)
            {
                MapMarkerMidEndVertex(matrix, context, markerEnd, markerUnits, points[lastIndex - 1], points[lastIndex], strokeWidth);
            }
            else
            {
                MapMarkerMidSingleVertex(matrix, context, markerEnd, markerUnits, points[0],  strokeWidth);
            }
        }

        /// <summary>
        /// Bounding-box twin of DrawMarkerMid, with the same vertex selection: straight-segment
        /// tests, skipped first and last vertices, and closing vertices of closed figures.
        /// </summary>
        static void MapMarkerMid(Matrix matrix, SvgBoundingBoxCalculator context, GraphicsPath gp, SvgMarkerElement markerMid, float strokeWidth)
        {
            IFigure[] figures = gp.Figures;
            int count = figures.Length;

            int lastFigureIndex = count - 1;

            SvgMarkerUnits markerUnits = markerMid.ResolveMarkerUnits();

            for (int i = 0; i < count; i++)
            {
                IFigure figure = figures[i];
                PointF[] points = figure.TransformedPoints;

                int lastIndex = points.Length - 1;

                if (figure is PathFigure polysahpeFigure)
                {
                    PointF previousPoint = points[0];

                    List<IPathSegment> pshPoints = polysahpeFigure.Segments;
                    if (pshPoints == null || pshPoints.Count==0)
                    {
                        if (i != 0 && i != lastFigureIndex)
                        {
                            MapMarkerMidSingleVertex(matrix, context, markerMid, markerUnits, previousPoint, strokeWidth);
                        }
                        continue;
                    }

                    IPathSegment pshPoint = pshPoints[0];
                    int pshPointsCount = pshPoints.Count;
                    bool pshSolid = pshPoint is PointSegment;
                    // Later figures begin at a mid vertex, handled as in DrawMarkerMid.
                    if (i != 0)
                    {
                        if (polysahpeFigure.Closed && lastIndex > 1)
                        {
                            if (pshSolid)
                                MapMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, points[lastIndex], previousPoint, points[1], strokeWidth);
                        }
                        else if (lastIndex > 0)
                        {
                            MapMarkerMidStartVertex(matrix, context, markerMid, markerUnits, previousPoint, points[1], strokeWidth);
                        }
                        else
                        {
                            if (i != lastFigureIndex)
                            {
                                //when drawing a polybezier figure only based on a single point... end vertex...
                                MapMarkerMidSingleVertex(matrix, context, markerMid, markerUnits, previousPoint, strokeWidth);
                            }
                            continue;
                        }
                    }

                    //points[0] might not be start, but the end of a shape... then this fails without the condition
                    if (pshPointsCount > 1)
                    {
                        PointF secondPoint = pshPoint.EndPoint;
                        for (int j = 1; j < pshPointsCount; j++)
                        {
                            IPathSegment nextPshPoint = pshPoints[j];
                            PointF currentPoint = nextPshPoint.EndPoint;
                            bool nextPshIsSolid = nextPshPoint is PointSegment;

                            //for mid vertex, both prev and next are solid
                            if (pshSolid && nextPshIsSolid)
                                MapMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, previousPoint, secondPoint, currentPoint, strokeWidth);

                            previousPoint = secondPoint;
                            secondPoint = currentPoint;
                            pshSolid = nextPshIsSolid;
                        }

                        if (polysahpeFigure.Closed && pshSolid)
                        {
                            MapMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, previousPoint, secondPoint, points[0], strokeWidth);
                        }
                    }

                    // The end of a figure that is not the last maps a mid marker; the last
                    // figure's end is left to MapMarkerEnd.
                    if (i != lastFigureIndex)
                    {
                        if (polysahpeFigure.Closed && lastIndex > 1)
                        {
                            if (pshPoint is PointSegment)
                                MapMarkerMidInteriorVertex(matrix, context, markerMid, markerUnits, points[lastIndex], points[0], points[1], strokeWidth);
                        }
                        else if (lastIndex > 0)
                        {
                            MapMarkerMidEndVertex(matrix, context, markerMid, markerUnits, points[lastIndex - 1], points[lastIndex], strokeWidth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bounding-box twin of DrawMarkerMidSingleVertex: auto orientation gives no rotation at a
        /// lone point.
        /// </summary>
        static void MapMarkerMidSingleVertex(Matrix matrix, SvgBoundingBoxCalculator context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF point,  float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.Draw(context, false);
        }
        /// <summary>
        /// Bounding-box twin of DrawMarkerMidEndVertex, oriented along the incoming segment.
        /// </summary>
        static void MapMarkerMidEndVertex(Matrix matrix, SvgBoundingBoxCalculator context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF previous, PointF point, float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            else
            {
                float dx = point.X - previous.X;
                float dy = point.Y - previous.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad = (float)Math.Atan2(dy, dx);
                }
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.Draw(context, false);
        }
        /// <summary>
        /// Bounding-box twin of DrawMarkerMidStartVertex, oriented along the outgoing segment.
        /// </summary>
        static void MapMarkerMidStartVertex(Matrix matrix, SvgBoundingBoxCalculator context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF point, PointF next, float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            else
            {
                float dx = next.X - point.X;
                float dy = next.Y - point.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad = (float)Math.Atan2(dy, dx);
                }
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.Draw(context, false);
        }

        /// <summary>
        /// Bounding-box twin of DrawMarkerMidInteriorVertex: it bisects the incoming and outgoing
        /// directions along the shorter turn, or uses whichever one exists.
        /// </summary>
        static void MapMarkerMidInteriorVertex(Matrix matrix, SvgBoundingBoxCalculator context, SvgMarkerElement markerMid, SvgMarkerUnits markerUnits, PointF previous, PointF point, PointF next, float strokeWidth)
        {
            matrix = matrix.Translate(point.X, point.Y);

            SvgAngle angle = markerMid.ResolveOrientAngle();
            SvgAngleUnits angleUnits = angle.Units;
            float angleRad = 0;
            if (angleUnits != SvgAngleUnits.Auto && angleUnits != SvgAngleUnits.AutoStartReverse)
            {
                angleRad = angle.ToRadians();
            }
            else
            {
                bool angleRadValid = false;
                float angleRad2 = 0;
                bool angleRadValid2 = false;

                float dx = point.X - previous.X;
                float dy = point.Y - previous.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad = (float)Math.Atan2(dy, dx);
                    angleRadValid = true;
                }

                dx = next.X - point.X;
                dy = next.Y - point.Y;
                if (Math.Abs(dx) >= 0.0001f || Math.Abs(dy) >= 0.0001f)
                {
                    angleRad2 = (float)Math.Atan2(dy, dx);
                    angleRadValid2 = true;
                }

                if (angleRadValid)
                {
                    if (angleRadValid2)
                    {
                        // Wrapping the difference into the range −π to π keeps the bisector on the
                        // inside of the turn, as in the drawing version.
                        float diff = angleRad2 - angleRad;
                        if (diff > Math.PI) diff -= (float)(2 * Math.PI);
                        else if (diff < -Math.PI) diff += (float)(2 * Math.PI);
                        angleRad = angleRad + diff * 0.5f;
                    }

                }
                else if (angleRadValid2)
                {
                    angleRad = angleRad2;
                }
            }
            if (angleRad != 0)
            {
                matrix = matrix.Rotate(angleRad);
            }
            if (markerUnits == SvgMarkerUnits.strokeWidth)
            {
                matrix = matrix.Scale(strokeWidth);
            }
            context.ApplyTransform(matrix);

            markerMid.Draw(context, false);
        }
        #endregion

        #endregion

    }
}
