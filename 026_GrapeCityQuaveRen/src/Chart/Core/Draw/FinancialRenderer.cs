/*
 * Renders line-style series for chart layers. It covers three kinds: category plots that stack
 * their series along the depth axis, XY lines drawn from paired X and Y value series, and 3D Kagi
 * bands. PlotBase.DrawLayer walks the visible series views and builds a fill path and a line path
 * for each run of non-null values. It hands each run to the FillArea and DrawLine hooks that
 * Line3D and PlotLine override. PrepareLayer must run before BeforeDrawSeries, because it sets the
 * shrink ratio, gap and starting plane that BeforeDrawSeries then advances for each series.
 * LineXY.Draw instead splits each series at null points and draws every run through the
 * overridable GetLineGraphicsShape and DrawLineSegment pair; LineXY3D swaps in 3D shapes and
 * PlotXY empties the drawing so only marker positions are recorded.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Api;
using GrapeCity.QuaveRen.Chart.Markers;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Styles;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{

    /// <summary>
    /// Builds the same Kagi path as its base but turns each piece into a 3D band, and passes true
    /// as the base's sortShapes argument, which is why each shape exposes a center.
    /// </summary>
    internal sealed class Kagi3D : Kagi
    {
        /// <summary>
        /// Wraps a 3D line shape together with the center of its points' bounding box, so shapes
        /// can be ordered by position before drawing.
        /// </summary>
        private class KagiLine3D : GrapeCity.QuaveRen.Chart.Graphics.Shape, PriceChangeFinacialBase.ICenter
        {
            private GrapeCity.QuaveRen.Chart.Graphics.Shape _shape;
            private PointF _center;

            /// <summary>		
            /// Gets a point in the middle of kagi-line.
            /// Used to sort the shapes from back to front.
            /// </summary>
            public PointF Center
            {
                get
                {
                    return _center;
                }
            }

            public KagiLine3D(
                GrapeCity.QuaveRen.Chart.Graphics.Line lineStyle,
                GrapeCity.QuaveRen.Chart.Graphics.Backdrop fillStyle,
                float width, PointF[] points)
            {
                RectangleF bounds = GrapeCity.QuaveRen.Chart.Graphics.GraphicsUtils.GetPolygonBounds(points);
                _shape = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D(lineStyle, fillStyle, width, 0, points);
                // The center is the middle of the axis-aligned bounds: points spanning X 10..30
                // and Y 5..25 give (20, 15).
                _center = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
            }

            protected override void DrawInternal(Device device)
            {
                device.Draw(_shape);
            }
        }

        public Kagi3D(ChartLayer layer) : base(layer, true)
        {
        }

        protected override GrapeCity.QuaveRen.Chart.Graphics.Shape CreateKagiShape(PointF[] points, PriceChangeFinacialBase.Direction direction, SeriesView sv)
        {
            // Each direction takes its own line and backdrop from the SeriesStyleKagi3D style.
            SeriesStyleKagi3D style = sv.Style as SeriesStyleKagi3D;

            GrapeCity.QuaveRen.Chart.Graphics.Line lineStyle =
                (direction == PriceChangeFinacialBase.Direction.Downswing) ?
                style.DownswingLine : style.UpswingLine;

            GrapeCity.QuaveRen.Chart.Graphics.Backdrop fillStyle =
                (direction == PriceChangeFinacialBase.Direction.Downswing) ?
                style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;

            // A missing line or backdrop falls back to the same colors as Kagi.GetDefaultStyle:
            // blue for downswing, coral for upswing.
            if (lineStyle == null)
            {
                lineStyle = (direction == PriceChangeFinacialBase.Direction.Downswing) ?
                    new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Blue) :
                    new GrapeCity.QuaveRen.Chart.Graphics.Line(Color.Coral);
            }


            if (fillStyle == null)
            {
                fillStyle = (direction == PriceChangeFinacialBase.Direction.Downswing) ?
                    new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Blue)
                    : new GrapeCity.QuaveRen.Chart.Graphics.Backdrop(Color.Coral); ;

            }


            // Band width is capped by the layer's scaled depth: with zDepth 20, zScaleFactor 1 and
            // a style width of 30, the band is 20 wide.
            return new KagiLine3D(lineStyle, fillStyle, Math.Min(Layer._zDepth * Layer._zScaleFactor, style.Width), points);
        }
    }

    /// <summary>
    /// Draws each series of a category plot as a 3D ribbon whose width comes from the area-3D style
    /// and is scaled by PlotBase's shrink ratio.
    /// </summary>
    internal sealed class Line3D : PlotBase
    {
        public Line3D(ChartLayer layer)
            : base(layer)
        {
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Area);
        }

        /// <summary>
        /// Builds a legend entry carrying the marker. Area-3D styles also supply backdrop, border
        /// and line; other styles leave those unset.
        /// </summary>
        public override AbstractLegendItem CreateLegendItem(StdLegendMarkers markerStyle, SeriesStyleBase seriesStyle, string text, Marker marker)
        {
            CustomLegendItem customLegendItem = new CustomLegendItem();
            customLegendItem.Style = markerStyle;
            customLegendItem.Text = text;
            customLegendItem.Marker = marker;

            if (seriesStyle is SeriesStyleArea3D)
            {
                SeriesStyleArea3D defaultStyle = (SeriesStyleArea3D)seriesStyle;
                customLegendItem.Backdrop = defaultStyle.LineBackdrop;
                customLegendItem.Border = new Objects.Border(defaultStyle.BorderLine, 0);
                customLegendItem.Line = defaultStyle.Line;
            }


            return new StdLegendItem(customLegendItem);
        }

        /// <summary>
        /// PlotBase.DrawLayer passes its line path here, once for each run of non-null values.
        /// </summary>
        protected override void DrawLine(Device device, ArrayList fillPath, SeriesView sv)
        {
            SeriesStyleArea3D s = sv.Style as SeriesStyleArea3D;
            if (s == null) return;

            if (fillPath.Count < 2) return;

            int	pathLength = fillPath.Count;
            int	start = 0;

            // If the last two points share an X, the last one is dropped. If the first two share
            // an X, the first is dropped by shifting start. For example, 5 points whose first two
            // share X give start 1 and length 4.
            if (((PointF)fillPath[pathLength - 1]).X == ((PointF)fillPath[pathLength - 2]).X)
                --pathLength;
            if (((PointF)fillPath[0]).X == ((PointF)fillPath[1]).X)
            {
                --pathLength;
                start = 1;
            }

            // Trimming can leave fewer than two points (two points sharing X become zero), and
            // that is too few for a ribbon.
            if (pathLength < 2) return;

            PointF[] path = new PointF[pathLength];
            for (int i = 0; i < pathLength; ++i)
                path[i] = (PointF)fillPath[i + start];
            // The ribbon face prefers LineBackdrop and falls back to Backdrop; with neither set it
            // stays null.
            GrapeCity.QuaveRen.Chart.Graphics.Backdrop areaFill = null;
            if (s.LineBackdrop != null)
                areaFill = s.LineBackdrop.GraphicsBackdrop;
            else if (s.Backdrop != null)
                areaFill = s.Backdrop.GraphicsBackdrop;
            // Width is scaled by ShrinkRatio so that all series fit inside the layer depth divided
            // up in PrepareLayer.
            GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D linePath = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D(s.Line, areaFill, ShrinkRatio * s.Width, s.Thickness, path);
            // A zero-weight line style is removed so only the fill is drawn; with neither line nor
            // fill, nothing is drawn.
            if (linePath.LineStyle != null && linePath.LineStyle.Weight == 0)
            {
                linePath.LineStyle = null;
            }
            if (linePath.LineStyle != null || linePath.FillStyle != null)
            {
                device.Draw(linePath);
            }
        }

        /// <summary>
        /// PrepareLayer and BeforeDrawSeries use this width to space the series along the depth
        /// axis.
        /// </summary>
        protected override float getWidth(SeriesView sv)
        {
            SeriesStyleArea3D s = sv.Style as SeriesStyleArea3D;
            if (s != null) return s.Width;
            return base.getWidth(sv);
        }
    }

    /// <summary>
    /// Draws each series view as a polyline through (X, Y) pairs taken from the first two series in
    /// its set, breaking the line wherever either value is null.
    /// </summary>
    internal class LineXY : Renderer
    {
        public LineXY(ChartLayer layer)
            : base(layer)
        {
        }

        public override void Draw(Device device, ref LayerDrawContext layerDrawContext)
        {
            // A first pass counts the views and finds the longest series, so the marker layer is
            // sized before any positions are stored.
            int seriesCount = 0;
            int itemCount = 0;
            foreach (SeriesView seriesView in GetFilteredSeriesColl())
            {
                itemCount = Math.Max(itemCount, seriesView.Series.Count);
                ++seriesCount;
            }

            MarkerLayer markerLayer = new MarkerLayer(Layer, layerDrawContext.zPos, layerDrawContext.zScale, false);
            markerLayer.InitMarkerPositions(seriesCount, itemCount);

            int i = 0;
            foreach (SeriesView seriesView in GetFilteredSeriesColl())
            {
                DrawSeriesView(device, seriesView, i++, markerLayer);
            }
            markerLayer.FillSeriesColl(GetFilteredSeriesColl());
            layerDrawContext.MarkerLayers.Add(markerLayer);
        }

        protected void DrawSeriesView(Device device, SeriesView seriesView, int seriesNo, MarkerLayer markerLayer)
        {
            int itemCount = seriesView.Series.Count;

            // An empty series draws nothing and skips the two-series check below.
            if (itemCount <= 0) return;

            if (seriesView.SeriesSet.Count < 2)
                throw new InvalidOperationException("You should specify at least two series in the series view for this chart type");

            // Index 0 holds X values and index 1 holds Y values, matching SeriesIndex.
            SeriesDataProxy seriesX = seriesView.SeriesSet[0];
            SeriesDataProxy seriesY = seriesView.SeriesSet[1];
            ArrayList path = new ArrayList();

            // One shape instance serves every segment of this view; DrawLineSegment replaces its
            // points each time.
            GrapeCity.QuaveRen.Chart.Graphics.Shape lineShape = GetLineGraphicsShape(seriesView.Style);
            GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin lineJoin = GetLineJoin(seriesView.Style);

            for (int i = 0; i < itemCount; ++i)
            {
                // A null in either value ends the current run: the run is drawn, the buffer is
                // cleared and the item is skipped. For example, Y = 1, null, 3, 4 yields a lone
                // point, too short to draw, and then a segment through the last two points.
                if (seriesX.IsNull(i) || seriesY.IsNull(i))
                {
                    if (path.Count > 0)
                    {
                        using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device))
                        {
                            DrawLineSegment(device, lineShape, (PointF[])path.ToArray(typeof(PointF)), lineJoin);
                        }
                    }
                    path.Clear();
                    continue;
                }

                // Each value is mapped by its own axis, and the marker position is stored at the
                // item index even when the line breaks.
                PointF p = new PointF(Layer.AxisX.ToWorldFromValue(seriesX[i]), Layer.AxisY.ToWorldFromValue(seriesY[i]));
                markerLayer.PutMarkerPosition(seriesNo, i, p);
                path.Add(p);
            }

            // Draws the run still open after the last item.
            if (path.Count > 0)
            {
                using (new CoreUtil.RegisteredDrawHelper(seriesView.ControlMouseHandler, device))
                {
                    DrawLineSegment(device, lineShape, (PointF[])path.ToArray(typeof(PointF)), lineJoin);
                }
            }
        }

        /// <summary>
        /// Gets LineJoin property from the given style.<br/>
        /// If the style is not a SeriesStyle the LineJoin.Miter value returned.
        /// </summary>
        private static LineJoin GetLineJoin(SeriesStyleBase style)
        {
            SeriesStyle seriesStyle = style as SeriesStyle;
            LineJoin lineJoin = LineJoin.Miter;
            if (seriesStyle != null)
            {
                lineJoin = seriesStyle.LineJoin;
            }
            return lineJoin;
        }


        /// <summary>
        /// Returns the instance of graphics shape that is used to draw the line<br/>
        /// of series based on the given style<br/>
        /// </summary>
        protected virtual GrapeCity.QuaveRen.Chart.Graphics.Shape GetLineGraphicsShape(SeriesStyleBase style)
        {
            // If the style is not a SeriesStyle, the polyline gets no line style and
            // DrawLineSegment then draws nothing.
            SeriesStyle seriesStyle = style as SeriesStyle;
            GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline shape =
                new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline();
            if (seriesStyle != null)
            {
                shape.LineStyle = seriesStyle.Line;
            }
            return shape;
        }

        /// <summary>
        /// Draws the segment of line using the given shape.
        /// </summary>
        protected virtual void DrawLineSegment(Device device, GrapeCity.QuaveRen.Chart.Graphics.Shape lineShape, PointF[] points)
        {
            DrawLineSegment(device, lineShape, points, GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin.Miter);
        }

        /// <summary>
        /// Draws the segment of line using the given shape.<br/>
        /// Draws the line tick segment with the given Line Join.
        /// </summary>
        protected virtual void DrawLineSegment(
            Device device, GrapeCity.QuaveRen.Chart.Graphics.Shape lineShape,
            PointF[] points, GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
        {
            // The shape must be a Polyline, as GetLineGraphicsShape returns. The join is set even
            // for runs too short to draw.
            GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline poly = lineShape as GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline;
            poly.LineJoin = lineJoin;
            // Drawing needs at least two points and a line style.
            if (points.Length > 1 && poly.LineStyle != null)
            {
                poly.Points = points;
                device.Draw(poly);
            }
        }

        /// <summary>
        /// X values live at index 0 and Y (also the generic value) at index 1, two series in all;
        /// any other request gets -1.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            int retval = -1;
            switch (idx)
            {
                case SeriesIndexes.Count: retval = 2; break;
                case SeriesIndexes.Value: retval = 1; break;
                case SeriesIndexes.XValue: retval = 0; break;
                case SeriesIndexes.YValue: retval = 1; break;
            }
            return retval;
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
        }
    }

    /// <summary>
    /// Draws XY series as 3D ribbons built from an area-3D style instead of flat polylines.
    /// </summary>
    internal sealed class LineXY3D : LineXY
    {
        public LineXY3D(ChartLayer layer) : base(layer)
        {
        }

        protected override GrapeCity.QuaveRen.Chart.Graphics.Shape GetLineGraphicsShape(SeriesStyleBase style)
        {
            // A style that is not area-3D yields a null shape.
            SeriesStyleArea3D areaStyle = style as SeriesStyleArea3D;
            GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D shape = null;
            if (areaStyle != null)
            {
                // Points start null and are filled for each segment in DrawLineSegment.
                shape =
                    new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D(areaStyle.Line, areaStyle.Backdrop.GraphicsBackdrop, areaStyle.Width, areaStyle.Thickness, null);
            }
            return shape;
        }

        protected override void DrawLineSegment(
            Device device, GrapeCity.QuaveRen.Chart.Graphics.Shape lineShape,
            PointF[] points, GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
        {
            GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D line = lineShape as GrapeCity.QuaveRen.Chart.Graphics.Shapes.Line3D;
            // The line join is ignored here, and a run of one point is skipped.
            if (points.Length > 1)
            {
                line.PointData = points;
                device.Draw(line);
            }
        }
    }

    /// <summary>
    /// Base for category plots that give each series view its own depth slot and feed the subclass
    /// hooks a fill path and a line path for each run of values.
    /// </summary>
    internal abstract class PlotBase : CategoryBasedRenderer
    {
        /// <summary>
        /// Plane origin in effect when PrepareLayer ran; AfterDrawLayer restores it.
        /// </summary>
        private GrapeCity.QuaveRen.Chart.Graphics.Vector3d _layerOrigin;
        /// <summary>
        /// Plane origin of the current series, moved forward in Z by BeforeDrawSeries.
        /// </summary>
        private GrapeCity.QuaveRen.Chart.Graphics.Vector3d _seriesOrigin;
        /// <summary>
        /// Below 1 when the summed series widths exceed the layer depth, otherwise 1.
        /// </summary>
        private float _shrinkRatio;
        /// <summary>
        /// Equal depth gap between and around the series when they fit; 0 when they are shrunk.
        /// </summary>
        private float _gapSpace;
        private readonly bool _drawBackToFront;
        /// <summary>
        /// NaN until set; DrawLayer resolves it through BarBase.getHoleValue before use.
        /// </summary>
        private double _holeValue = double.NaN;

        protected PlotBase(ChartLayer layer)
            : base(layer)
        {
        }

        protected PlotBase(ChartLayer layer, bool renderBackToFront)
            : this(layer)
        {
            _drawBackToFront = renderBackToFront;
        }

        protected float ShrinkRatio
        {
            get
            {
                return _shrinkRatio;
            }
        }

        public double HoleValue
        {
            get
            {
                return _holeValue;
            }
            set
            {
                _holeValue = value;
            }
        }

        protected bool DrawBackToFront
        {
            get
            {
                return _drawBackToFront;
            }
        }

        protected sealed override void DrawLayer(Device device, ref LayerDrawContext layerDrawContext)
        {
            PrepareLayer(device);
            MarkerLayer markerLayer = new MarkerLayer(Layer, layerDrawContext.zPos, layerDrawContext.zScale, _drawBackToFront);
            markerLayer.InitMarkerPositions(_seriesCount, _itemCount);

            // When drawing back to front, seriesNo counts down from _seriesCount - 1; otherwise it
            // counts up from 0. Hidden views do not consume a number.
            int seriesNo = _drawBackToFront ? _seriesCount - 1 : 0;
            int viewCount = Layer.SeriesViews.Count;
            double holeValue = BarBase.getHoleValue(HoleValue, Layer.AxisX, Layer.AxisY);
            for (int i = 0; i < viewCount; ++i)
            {
                SeriesView seriesView = Layer.SeriesViews[_drawBackToFront ? viewCount - i - 1 : i];
                if (!seriesView.Visible)
                    continue;

                BeforeDrawSeries(device, seriesView, seriesNo);
                // A series with a mouse handler is bracketed by RegisteredDrawStart and
                // RegisteredDrawEnd.
                if (seriesView.ControlMouseHandler != null)
                    device.RegisteredDrawStart();

                SeriesDataProxy seriesData = seriesView.Series;
                ArrayList linePath = new ArrayList(seriesData.Count);
                ArrayList fillPath = new ArrayList(seriesData.Count + 2);
                PointF point = PointF.Empty;
                bool newSegment = true;
                // The loop runs one step past the last item, so the j == _itemCount pass closes
                // any open run.
                for (int j = 0; j <= _itemCount; ++j)
                {
                    int index = _firstDataItem + j;
                    // A run closes at the end or at a null. index - 1 is then the run's last
                    // value, and if it differs from the hole value, a point at the hole level
                    // under the last X closes the area.
                    if (!newSegment && (j == _itemCount || seriesData.IsNull(index)))
                    {
                        if (holeValue != seriesData[index - 1])
                            fillPath.Add(new PointF(point.X, Layer.AxisY.ToWorldFromValue(holeValue)));
                        // An exception from one run's fill or line is caught and discarded, and
                        // the loop goes on to the next run.
                        try
                        {
                            FillArea(device, fillPath, seriesView);
                            DrawLine(device, linePath, seriesView);
                        }
                        catch (Exception)
                        {
                        }
                        // Both paths are cleared so the next segment starts fresh after a gap.
                        newSegment = true;
                        fillPath.Clear();
                        linePath.Clear();
                    }

                    if (j == _itemCount)
                        break;

                    if (!seriesData.IsNull(index))
                    {
                        double value = seriesData[index];
                        float pointX, nextPointX;
                        Layer.AxisX.GetPointBounds(index, out pointX, out nextPointX);
                        // X is the middle of the item's category bounds.
                        point = new PointF((pointX + nextPointX) / 2f, Layer.AxisY.ToWorldFromValue(value));
                        // A new run starts from the hole level. Values 3 and 5 over hole 0 give
                        // the fill path (x0,0),(x0,3),(x1,5),(x1,0), in value terms, and the line
                        // path (x0,3),(x1,5).
                        if (newSegment)
                        {
                            if (value != holeValue)
                                fillPath.Add(new PointF(point.X, Layer.AxisY.ToWorldFromValue(holeValue)));
                            newSegment = false;
                        }
                        // Markers are stored at j, the position relative to _firstDataItem.
                        markerLayer.PutMarkerPosition(seriesNo, j, point);
                        fillPath.Add(point);
                        linePath.Add(point);
                    }
                }

                if (seriesView.ControlMouseHandler != null)
                    device.RegisteredDrawEnd(seriesView.ControlMouseHandler, new GrapeCity.QuaveRen.Chart.Graphics.DrawParams(-1, Layer.AxisX));

                AfterDrawSeries(device, seriesView, seriesNo);
                markerLayer.AddSeriesView(seriesView);
                seriesNo += _drawBackToFront ? -1 : 1;
            }
            layerDrawContext.MarkerLayers.Add(markerLayer);
            AfterDrawLayer(device);
        }

        /// <summary>
        /// Splits the layer depth (zScaleFactor * zDepth) among all series views, visible or not.
        /// </summary>
        protected void PrepareLayer(Device device)
        {
            _layerOrigin = device.LastPlaneOrigin;
            float totalWidth = 0f;
            foreach (SeriesView seriesView in Layer.SeriesViews)
            {
                totalWidth += getWidth(seriesView);
            }
            float freeSpace = Layer._zScaleFactor * Layer._zDepth - totalWidth;
            // If the series are too wide, every width shrinks by depth / total: depth 100 and
            // widths 80 + 70 give a ratio of 0.667 and no gaps. If they fit, widths 30 + 30 leave
            // 40, split into 3 gaps of 13.33.
            if (freeSpace < 0f)
            {
                _shrinkRatio = Layer._zScaleFactor * Layer._zDepth / totalWidth;
                _gapSpace = 0f;
            }
            else
            {
                _shrinkRatio = 1f;
                _gapSpace = freeSpace / (Layer.SeriesViews.Count + 1);
            }
            // The series origin starts half the depth behind the layer plane.
            _seriesOrigin = _layerOrigin;
            _seriesOrigin.Z -= Layer._zScaleFactor * Layer._zDepth / 2f;
            device.SetPlane(_seriesOrigin, Layer.AxisX.AxisWorldVector, Layer.AxisY.AxisWorldVector);
        }

        protected void AfterDrawLayer(Device device)
        {
            device.SetPlane(_layerOrigin, Layer.AxisX.AxisWorldVector, Layer.AxisY.AxisWorldVector);
        }

        protected void BeforeDrawSeries(Device device, SeriesView sv, int seriesNo)
        {
            // Each series moves forward by one gap plus its scaled width. With the 30 + 30 example
            // the planes land at -6.67 and 36.67 relative to the layer plane.
            _seriesOrigin.Z += _gapSpace + _shrinkRatio * getWidth(sv);
            device.SetPlane(_seriesOrigin, Layer.AxisX.AxisWorldVector, Layer.AxisY.AxisWorldVector);
        }

        protected void AfterDrawSeries(Device device, SeriesView sv, int seriesNo)
        {
        }

        /// <summary>
        /// The default width of 0 means series take no depth, so the whole depth becomes gaps.
        /// </summary>
        protected virtual float getWidth(SeriesView sv)
        {
            return 0f;
        }

        protected virtual void DrawLine(Device device, ArrayList linePath, SeriesView sv)
        {
        }

        protected virtual void FillArea(Device device, ArrayList fillPath, SeriesView sv)
        {
        }
    }

    /// <summary>
    /// Category plot that draws each run as a flat polyline and fills nothing.
    /// </summary>
    internal sealed class PlotLine : PlotBase
    {
        public PlotLine(ChartLayer layer)
            : base(layer)
        {
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
        }

        protected override void DrawLine(Device device, ArrayList linePath, SeriesView sv)
        {
            SeriesStyle s = sv.Style as SeriesStyle;
            // Skips non-SeriesStyle views, a missing line, runs of fewer than two points, and a
            // zero-weight BorderLine.
            if (s == null || s.Line == null || linePath.Count < 2 || s.BorderLine.Weight == 0)
                return;

            device.Draw(new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Polyline(s.Line, (PointF[])linePath.ToArray(typeof(PointF)), s.LineJoin));
        }
    }

    /// <summary>
    /// Draw nothing
    /// </summary>
    internal sealed class PlotXY : LineXY
    {
        public PlotXY(ChartLayer layer)
            : base(layer)
        {
        }

        /// <summary>
        /// Both overloads are empty, so LineXY.Draw still computes and stores marker positions but
        /// draws no line.
        /// </summary>
        protected override void DrawLineSegment(Device device, GrapeCity.QuaveRen.Chart.Graphics.Shape lineShape, PointF[] points)
        {
            // nothing to draw
        }

        protected override void DrawLineSegment(
            Device device, GrapeCity.QuaveRen.Chart.Graphics.Shape lineShape,
            PointF[] points, GrapeCity.QuaveRen.Chart.Core.Objects.LineJoin lineJoin)
        {
            // nothing to draw
        }

        public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
        {
            return stdCreateLegendItems(seriesView, StdLegendMarkers.None);
        }

    }
}
