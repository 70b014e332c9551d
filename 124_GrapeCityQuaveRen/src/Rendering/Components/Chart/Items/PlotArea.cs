/*
 * Turns a chart's layers and axes into a projected plot region that can be measured and drawn.
 * Prepare clears the cached layer order, autoscales the axes from the layer data and places each
 * axis against its neighbour. It then prepares the axes, walls, layers and ranges. SetBoundRect
 * takes room for axis labels, fits a world box (width, height, depth) into the rectangle that is
 * left, and lays out the axes in world units. Draw reuses the stored _worldBoundaries,
 * _outputRectangle and ordered layers to paint the walls, then the layers, then the axes. The wall
 * setters and the axis setters keep each wall bound to the axes that span it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    /// <summary>
    /// Summary description for PlotArea.
    /// </summary>
    internal sealed class PlotArea : Region
    {
        private CoreChart _owner;
        private float _rotationAngleX = 0F; // in degrees
        private float _rotationAngleY = 0F; // in degrees
        /// <summary>
        /// Only used when the projection is not orthogonal; CalcBoundaries multiplies the world
        /// width by it, so a width of 1000 gives a depth of 400.
        /// </summary>
        private float _zDepthRatio = 0.4F; // relation depth to width
        private float _orthoDX = 0.1F; // object's X-axis to screen X-axis
        private float _orthoDY = 0.2F; // object's Y-axis to screen Y-axis
        /// <summary>
        /// Copied to the device by PrepareDevice, together with the angles, OrthoDX/OrthoDY and the
        /// perspective ratio, before any projection is done.
        /// </summary>
        private ProjectionType _projection;
        private float _perspectiveRatio;
        private Wall _wallXY; // plane (X-axis, first Y-axis) wall for 3D. also is used like top 2D wall.
        private Wall _wallYZ; //  plane (Y-axis, Z-axis) wall for 3D and also is used like left 2D wall.
        private Wall _wallZX; // plane (X-axis, Z-axis) wall for 3D and bottom 2D wall.
        private Axis _axisX = null; // X axis
        private Axis _axisZ = null; // Z axis
        private Axis _axisX2 = null; // second X axis;
        public readonly List<Axis> AxesY = new List<Axis>(); // Y axis list

        /// <summary>
        /// These lighting fields are only pushed to a DrawingDevice, in PrepareDrawingDevice;
        /// measuring uses the projection settings only.
        /// </summary>
        private float _directionalLightRatio = 0F;
        private bool _infiniteLightSource = true;

        /// <summary>
        /// Copied as a whole into the device on each Draw, so changes take effect on the next draw.
        /// </summary>
        private Vector3d _lightSource = new Vector3d(1.0f, -1.0f, 100f);

        private ChartLayerCollection _chartLayers;
        /// <summary>
        /// Shared with all three walls only for the time it takes to draw them in Draw.
        /// </summary>
        private WallRanges _wallRanges;

        private bool _hideWallsAndAxes = false;
        /// <summary>
        /// When true, GetBoundingBox returns the output region unchanged, so the world box fills
        /// the rectangle without wall extents being fitted into it.
        /// </summary>
        private bool _noFeetWorld = false;

        /// <summary>
        /// World box in world units, rebuilt by CalcBoundaries and then used as the device input
        /// region in GetBoundingBox and Draw; it is zero-sized until SetBoundRect runs.
        /// </summary>
        private Bar _worldBoundaries = new Bar(0, 0, 0);
        /// <summary>
        /// Screen rectangle that the world box projects into; CalcBoundaries sets it and Draw
        /// shifts it by the device origin.
        /// </summary>
        private RectangleF _outputRectangle = RectangleF.Empty;

        /// <summary>
        /// Gets an output rectangle that contains de Plot Area.
        /// </summary>
        internal RectangleF OutputRectangle
        {
            get { return _outputRectangle; }
        }

        internal CoreChart CoreChart
        {
            get { return _owner; }
        }

        /// <summary>
        /// Gathers, for one autoscaled axis, the distinct data proxies that feed it and the layer
        /// that each proxy index came from.
        /// </summary>
        class AxisData
        {
            public DataProxyCollection DataProxies = new DataProxyCollection();
            /// <summary>
            /// Keys are positions in DataProxies; when a proxy is shared, the layer recorded last
            /// wins.
            /// </summary>
            public Hashtable ProxyIndexToLayerMap = new Hashtable();
        }

        /// <summary>
        /// Builds the X, second X and Z axes and the ZX wall; the XY and YZ walls and the Y axes
        /// are not created here and must be supplied before Prepare, which reads AxesY.First().
        /// </summary>
        public PlotArea(CoreChart chart)
        {
            _owner = chart;
            _chartLayers = new ChartLayerCollection(this);
            _axisX = new CategoricalAxis(this, AxisDirection.X);
            _axisX2 = new CategoricalAxis(this, AxisDirection.X);
            _axisZ = new NumericalAxis(this, AxisDirection.Z);
            _wallZX = new Wall(AxisZ, AxisX);
            // The second X axis exists from the start so that the XY wall always has a secondary
            // axis to bind, but it stays hidden unless it is turned on.
            _axisX2.Visible = false;
            _wallRanges = new WallRanges();
            this.ReferenceLines = new List<ReferenceLine>();
        }

        #region IPlotAreaPropertiesAccessor
        public ChartLayerCollection Layers
        {
            get { return _chartLayers; }
        }

        public ProjectionType Projection
        {
            get { return _projection; }
            set { _projection = value; }
        }

        public float RotationAngleX
        {
            get { return _rotationAngleX; }
            set { _rotationAngleX = value; }
        }

        public float RotationAngleY
        {
            get { return _rotationAngleY; }
            set { _rotationAngleY = value; }
        }

        public float OrthoDX
        {
            get { return _orthoDX; }
            set { _orthoDX = value; }
        }

        public float OrthoDY
        {
            get { return _orthoDY; }
            set { _orthoDY = value; }
        }

        public float PerspectiveRatio
        {
            get { return _perspectiveRatio; }
            set { _perspectiveRatio = value; }
        }

        public float ZDepthRatio
        {
            get { return _zDepthRatio; }
            set { _zDepthRatio = value; }
        }

        public Axis AxisX
        {
            // Replacing the X axis rebinds the XY wall to the first Y axis (when one exists) and
            // the ZX wall, so no wall keeps pointing at the old axis.
            get { return _axisX; }
            set
            {
                _axisX = value;
                if (AxesY.Count > 0)
                    this.UpdateWallReferences(WallXY, _axisX, AxesY[0]);
                this.UpdateWallReferences(WallZX, _axisX, _axisZ);
            }
        }

        public Axis AxisX2
        {
            get { return _axisX2; }
            set
            {
                // WallXY must already be assigned, because its SecAxis1 is read here with no null
                // check.
                _axisX2 = value;
                if (this.WallXY.SecAxis1 != _axisX2)
                {
                    this.WallXY.SecAxis1 = _axisX2;
                }
            }
        }

        public Axis AxisZ
        {
            get { return _axisZ; }
            set
            {
                // The ZX wall is always rebound; the YZ wall is rebound only when a first Y axis
                // exists.
                _axisZ = value;
                this.UpdateWallReferences(WallZX, _axisX, _axisZ);
                if (AxesY.Count > 0)
                    this.UpdateWallReferences(WallYZ, AxesY[0], _axisZ);
            }
        }

        public bool HideWallsAndAxes
        {
            get { return _hideWallsAndAxes; }
            set { _hideWallsAndAxes = value; }
        }

        public bool NoFeetWorld
        {
            get { return _noFeetWorld; }
            set { _noFeetWorld = value; }
        }

        /// <summary>
        /// Binds a wall to two axes; a null wall is ignored, and each axis is assigned only when it
        /// differs, so the Wall setters are not run when nothing changes.
        /// </summary>
        private void UpdateWallReferences(Wall wall, Axis axis1, Axis axis2)
        {
            if (wall != null)
            {
                if (wall.Axis1 != axis1)
                {
                    wall.Axis1 = axis1;
                }
                if (wall.Axis2 != axis2)
                {
                    wall.Axis2 = axis2;
                }
            }
        }
        public Wall WallXY
        {
            get { return _wallXY; }
            set
            {
                // The value must not be null, because SecAxis1 is read on it whatever the axis
                // count; the primary pair is X with the first Y axis, a second Y axis becomes
                // SecAxis2, and AxisX2 becomes SecAxis1.
                _wallXY = value;
                if (AxesY.Count > 0)
                    this.UpdateWallReferences(_wallXY, _axisX, AxesY[0]);
                if (AxesY.Count > 1 && _wallXY.SecAxis2 != AxesY[1])
                {
                    _wallXY.SecAxis2 = AxesY[1];
                }
                if (this.WallXY.SecAxis1 != _axisX2)
                {
                    this.WallXY.SecAxis1 = _axisX2;
                }
            }
        }

        public Wall WallYZ
        {
            get { return _wallYZ; }
            set
            {
                // Binds the first Y axis and Z; a YZ wall set before any Y axis exists stays
                // unbound until a later setter call.
                _wallYZ = value;
                if (AxesY.Count > 0)
                    this.UpdateWallReferences(_wallYZ, AxesY[0], _axisZ);
            }
        }

        public Wall WallZX
        {
            get { return _wallZX; }
            set
            {
                // Binds Z first and X second, the same order the constructor uses.
                _wallZX = value;
                this.UpdateWallReferences(_wallZX, _axisZ, _axisX);
            }
        }

        public WallRanges WallRanges
        {
            get { return _wallRanges; }
            set { _wallRanges = value; }
        }

        public float DirectionalLightRatio
        {
            get { return _directionalLightRatio; }
            set { _directionalLightRatio = value; }
        }

        public bool InfiniteLightSource
        {
            get { return _infiniteLightSource; }
            set { _infiniteLightSource = value; }
        }

        public Vector3d LightSource
        {
            get { return _lightSource; }
            set { _lightSource = value; }
        }

        #endregion

        /// <summary>
        /// True when the X axis runs along some direction other than world X; SetBoundRect then
        /// swaps the world width and height, and Draw switches to a left-handed world.
        /// </summary>
        public bool SwappedAxes
        {
            get { return this.AxisX != null && this.AxisX.AxisDirection != AxisDirection.X; }
        }

        public List<ReferenceLine> ReferenceLines { get; private set; }

        /// <summary>
        /// BoundRect shifted by the device's output origin; set in Draw and used as the clip while
        /// axes are drawn.
        /// </summary>
        public RectangleF BoundRectWithOffset { get; private set; }

        /// <summary>
        /// Runs only the autoscale pass, without preparing the device, the axes or the layers.
        /// </summary>
        public void CalcAxesMinMax()
        {
            this.PrepareAutoScaleAxes();
        }

        /// <summary>
        /// Cache of the visible layers sorted with ZOrderComparer(true); Prepare clears it, so
        /// changes in visibility or Z made after Prepare are not seen by Draw.
        /// </summary>
        ArrayList _orderedLayerList = null;
        ArrayList OrderedLayerList
        {
            get
            {
                if (_orderedLayerList == null)
                {
                    _orderedLayerList = new ArrayList();
                    foreach (ChartLayer layer in this._chartLayers)
                    {
                        if (layer.Visible)
                        {
                            _orderedLayerList.Add(layer);
                        }
                    }
                    this._orderedLayerList.Sort(new ChartLayer.ZOrderComparer(true));
                }
                return _orderedLayerList;
            }
        }

        /// <summary>
        /// The steps run in this order because autoscale must fill Min/Max before AxisPosition
        /// reads them, and positions must exist before each axis prepares. The placeholder
        /// 100x100x100 input region keeps measuring possible before SetBoundRect computes the real
        /// world box. StateKeeper puts the device back the way it was on dispose.
        /// </summary>
        public override void Prepare(MeasuringDevice device)
        {
            _orderedLayerList = null;
            using (new DrawingDevice.StateKeeper(device))
            {
                this.PrepareDevice(device);
                device.InputRegion = new Bar(100, 100, 100);

                // The wall thickness is added to the axis weight so that GetBoundingBox can widen
                // the world box by that amount; a hidden or missing wall adds zero.
                this._axisX.AdjacentWallWeight = _wallZX.Visible ? _wallZX.Width : 0;
                foreach (Axis axisY in AxesY)
                    axisY.AdjacentWallWeight = _wallYZ != null && _wallYZ.Visible ? _wallYZ.Width : 0;

                this.PrepareAutoScaleAxes();

                // X is placed against the first Y axis, and every Y axis is placed against X.
                AxisPosition(device, this._axisX, this.AxesY.First());
                foreach (Axis axisY in this.AxesY)
                    AxisPosition(device, axisY, this._axisX);
                this._axisX.Prepare(device);
                this._axisX2.Prepare(device);
                foreach (Axis axisY in this.AxesY)
                    axisY.Prepare(device);
                this._axisZ.Prepare(device);
                foreach (ReferenceLine refLine in this.ReferenceLines)
                    refLine.Prepare(device);

                if (this._wallYZ != null) this._wallXY.Prepare(device);
                if (this._wallYZ != null) this._wallYZ.Prepare(device);
                this._wallZX.Prepare(device);
                foreach (ChartLayer layer in this.OrderedLayerList)
                {
                    layer.Prepare(device);
                }
                foreach (WallRange range in this._wallRanges)
                    range.Prepare(device);
            }

            base.Prepare(device);
        }

        /// <summary>
        /// Turns axis.Position from a value on the adjacent axis into a fraction of that axis's
        /// range, only once per axis, for example Position 25 against 0..100 gives 0.25. A NaN
        /// position, one outside the half-open range, one equal to Min, or an empty range leaves
        /// the axis unpositioned and Position unchanged.
        /// </summary>
        private void AxisPosition(MeasuringDevice device, Axis axis, Axis adjacentAxis)
        {
            if (!axis.IsAxisPositioned)
            {
                bool positioned = !Double.IsNaN(axis.Position) && IsValueBetween(axis.Position, adjacentAxis.Min, adjacentAxis.Max);
                axis.IsAxisPositioned = positioned && axis.Position != adjacentAxis.Min && adjacentAxis.Min != adjacentAxis.Max;
                if (axis.IsAxisPositioned)
                {
                    axis.Position = (axis.Position - adjacentAxis.Min) / (adjacentAxis.Max - adjacentAxis.Min);
                }
            }
            // Works out the unit-cube corner the axis starts from, beginning at Vector3d.OrtZ; a
            // reversed neighbour zeroes Z and moves the start to the far end of the neighbour's
            // vector.
            Vector3d axisOriginOrt = Vector3d.OrtZ;
            if (adjacentAxis.Reversed)
            {
                axisOriginOrt.Z = 0;
                axisOriginOrt = axisOriginOrt + adjacentAxis.AxisWorldVector;
            }
            // When the neighbour's vector points away from the viewer, the depth coordinate is
            // mirrored (0 becomes 1 and 1 becomes 0), so the axis sits on the face that is seen.
            if (!device.IsVectorOrientedToObserver(Vector3d.Zero, adjacentAxis.AxisWorldVector))
            {
                axisOriginOrt.Z = 1 - axisOriginOrt.Z;
            }
            // Direction in which the axis's ticks and labels extend: by default opposite to the
            // neighbour axis. In orthogonal projection a reversed neighbour flips it back.
            // Otherwise an origin at depth 0 extends toward -Z, and a neighbour facing away flips
            // it.
            Vector3d axisExtent = -adjacentAxis.AxisWorldVector;
            if (this.Projection == ProjectionType.OrthogonalProjection)
            {
                if (adjacentAxis.Reversed)
                {
                    axisExtent = -axisExtent;
                }
            }
            else if (axisOriginOrt.Z == 0)
            {
                axisExtent = -Vector3d.OrtZ;
            }
            else if (!device.IsVectorOrientedToObserver(Vector3d.Zero, adjacentAxis.AxisWorldVector))
            {
                axisExtent = -axisExtent;
            }
            axis.AxisExtentVector = axisExtent;
            axis.AxisOriginOrt = axisOriginOrt;
        }

        /// <summary>
        /// Changes the bound rectangle.
        /// </summary>
        /// <param name="rc">New bound rectangle.</param>
        public override void SetBoundRect(MeasuringDevice device, RectangleF rc)
        {
            // Projection settings must be on the device before bounds are fitted. With walls and
            // axes hidden, 2% is cut from every side, so 1000x500 becomes 960x480. Otherwise 240
            // units are reserved on every side of the bound rectangle.
            PrepareDevice(device);
            RectangleF inputRegion;
            if (HideWallsAndAxes)
            {
                inputRegion = RectangleF.Inflate(rc, -0.02f * rc.Width, -0.02f * rc.Height);
                base.SetBoundRect(device, inputRegion);
                inputRegion = this.BoundRect;
            }
            else
            {
                base.SetBoundRect(device, rc);
                inputRegion = RectangleF.Inflate(this.BoundRect, -240, -240);
            }
            // AdjustBounds takes away room for axis labels before CalcBoundaries fits the world
            // box into what is left.
            AdjustBounds(device, ref inputRegion);
            CalcBoundaries(device, inputRegion);

            // World sizes this large mean the fit did not converge to usable numbers; the
            // exception is caught by Draw and ends drawing quietly.
            if (_worldBoundaries.Width > 1e9f ||
                _worldBoundaries.Height > 1e9f ||
                _worldBoundaries.Depth > 1e9f)
            {
                throw new NotEnoughSpaceException("CalcBoundaries failed");
            }
            float worldXSize = _worldBoundaries.Width;
            float worldYSize = _worldBoundaries.Height;
            // With swapped axes, the X axis spans the world height and the Y axes span the world
            // width.
            if (SwappedAxes)
            {
                float t = worldYSize;
                worldYSize = worldXSize;
                worldXSize = t;
            }
            _axisX.Layout(0, worldXSize);
            foreach (Axis axisY in AxesY)
                axisY.Layout(0, worldYSize, worldXSize);
            _axisZ.Layout(0, _worldBoundaries.Depth);
            _axisX2.Layout(0, worldXSize);
            foreach (ReferenceLine refLine in this.ReferenceLines)
                refLine.Layout(worldXSize, worldYSize);
        }

        /// <summary>
        /// Adds the lighting settings, which only matter when painting, to the projection settings
        /// that are shared with measuring.
        /// </summary>
        private void PrepareDrawingDevice(DrawingDevice device)
        {
            PrepareDevice(device);
            device.DirectionalLightRatio = _directionalLightRatio;
            device.InfiniteLightSource = _infiniteLightSource;
            device.LightSource = _lightSource;
        }

        /// <summary>
        /// Must run before any point transform or orientation test on the device, since both depend
        /// on these angles and ratios.
        /// </summary>
        private void PrepareDevice(IChartDevice device)
        {
            device.RotationAngleX = RotationAngleX;
            device.RotationAngleY = RotationAngleY;
            device.DX = OrthoDX;
            device.DY = OrthoDY;
            device.Projection = Projection;
            device.PerspectiveRatio = this._perspectiveRatio;
        }

        #region Phase 1. AutoScale Axes

        /// <summary>
        /// For each visible layer, takes its X and Y axes that autoscale and records the data
        /// proxies that feed them. Series whose SeriesSet has fewer than the renderer's Count
        /// entries are skipped. The renderer's ShiftedX or ShiftedY index array chooses the
        /// proxies; with no array, a categorical axis uses proxy 0 and other axes take nothing from
        /// that series.
        /// </summary>
        void CollectAutoScaleAxes(Hashtable autoScaleAxes)
        {
            foreach (ChartLayer layer in this.OrderedLayerList)
            {
                var axes = new System.Collections.ArrayList(2);
                if (layer.AxisX.AutoScale != AutoScaleType.None)
                {
                    axes.Add(layer.AxisX);
                }
                if (layer.AxisY.AutoScale != AutoScaleType.None)
                {
                    axes.Add(layer.AxisY);
                }

                foreach (Axis axis in axes)
                {
                    var axisData = autoScaleAxes.Contains(axis) ?
                        autoScaleAxes[axis] as AxisData : null;
                    if (axisData == null)
                        autoScaleAxes.Add(axis, axisData = new AxisData());

                    // Which index array to use depends on whether this axis is the layer's X axis
                    // or its Y axis.
                    SeriesIndexes axisIndex = ((axis == layer.AxisX) ?
                        SeriesIndexes.ShiftedX : SeriesIndexes.ShiftedY);

                    foreach (SeriesView series in layer.Renderer.GetFilteredSeriesColl())
                    {
                        var count = layer.Renderer.SeriesIndex(SeriesIndexes.Count);
                        if (series.SeriesSet.Count >= count)
                        {
                            var seriesArray = layer.Renderer.SeriesIndexA(axisIndex);
                            if (seriesArray == null)
                            {
                                if (!(axis is CategoricalAxis))
                                {
                                    continue;
                                }
                                seriesArray = new[] { 0 };
                            }
                            foreach (int si in seriesArray)
                            {
                                SeriesDataProxy proxy = series.SeriesSet[si];
                                // IndexOf removes duplicates, so a proxy shared by two layers is
                                // measured once and mapped to the layer that came last.
                                int proxyIndex = axisData.DataProxies.IndexOf(proxy);
                                if (proxyIndex < 0)
                                    proxyIndex = axisData.DataProxies.Add(proxy);
                                axisData.ProxyIndexToLayerMap[proxyIndex] = layer;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets ActualMin/ActualMax for every autoscaled axis found in the visible layers. A
        /// categorical axis spans 0 to the largest proxy count. A Renko axis and a
        /// ScalarCategoryAxis compute their own extremes. Other numeric axes join the per-layer
        /// ranges and pass them to ApplySmartAutoScale.
        /// </summary>
        private void PrepareAutoScaleAxes()
        {
            Hashtable autoScaleAxes = new Hashtable(4);

            CollectAutoScaleAxes(autoScaleAxes);

            foreach (Axis axis in autoScaleAxes.Keys)
            {
                AxisData axisData = autoScaleAxes[axis] as AxisData;
                // Starting from MaxValue and MinValue makes the first real value replace them; if
                // no value arrives, min stays above max and the range falls back to 0..0 below.
                double min = Double.MaxValue, max = Double.MinValue;

                if (axis is CategoricalAxis)
                {
                    max = min = 0.0;

                    // For example, proxies with 5 and 8 points give a range of 0..8.
                    foreach (SeriesDataProxy proxy in axisData.DataProxies)
                    {
                        max = Math.Max(max, proxy.Count);
                    }
                    // A bound that is not autoscaled keeps its current value; the max is then
                    // raised to at least the min, so the range is never inverted.
                    if (((axis.AutoScale & AutoScaleType.Min) == 0))
                    {
                        min = axis.ActualMin;
                    }
                    if (((axis.AutoScale & AutoScaleType.Max) == 0))
                    {
                        max = axis.ActualMax;
                    }
                    axis.ActualMin = min;
                    axis.ActualMax = Math.Max(min, max);
                }
                else if (axis is RenkoAxis)
                {
                    RenkoAxis renkoAxis = (RenkoAxis)axis;
                    renkoAxis.CalcMinMaxValue(out min, out max);
                    renkoAxis.AdjustRange(min, max, true);
                    // An empty or inverted range from the Renko axis collapses to 0..0 before the
                    // autoscale is applied.
                    if (min > max)
                    {
                        max = min = 0;
                    }
                    renkoAxis.ApplyAutoScale(min, max, axis.AutoScale);
                }
                else
                {
                    bool scaleToFullLayerRange = false;
                    if (axis is ScalarCategoryAxis)
                    {
                        ((ScalarCategoryAxis)axis).CalcMinMaxValue(out min, out max);
                    }
                    else
                    {
                        // Stacked layers start at 0 so their range always includes zero; other
                        // layers start empty. Every layer in the collection gets an entry,
                        // including layers that do not feed this axis.
                        Hashtable layerMins = new Hashtable(this.Layers.Count);
                        Hashtable layerMaxs = new Hashtable(this.Layers.Count);
                        foreach (ChartLayer layer in this.Layers)
                        {
                            if (layer.Renderer is StackedBase)
                                layerMins[layer] = layerMaxs[layer] = 0.0;
                            else
                            {
                                layerMins[layer] = Double.MaxValue;
                                layerMaxs[layer] = Double.MinValue;
                            }
                        }
                        for (int proxyIndex = 0; proxyIndex < axisData.DataProxies.Count; proxyIndex++)
                        {
                            double dmin, dmax;
                            var layer = axisData.ProxyIndexToLayerMap[proxyIndex] as ChartLayer;
                            var stacked = layer.Renderer as StackedBase;
                            // 100%-stacked layers are left out here because they are replaced by
                            // the percentage pass below.
                            if (stacked == null || !stacked.IsStacked100Pct)
                            {
                                layer.Renderer.CalcMinMaxValue(axisData.DataProxies[proxyIndex], out dmin, out dmax);
                                if (stacked != null)
                                {
                                    // A stacked layer adds the negative minimums and the positive
                                    // maximums of its proxies: ranges -2..5 and -1..3 stack to
                                    // -3..8, while an unstacked layer would give -2..5.
                                    if (dmin < 0)
                                    {
                                        layerMins[layer] = (double)layerMins[layer] + dmin;
                                    }
                                    if (dmax > 0)
                                    {
                                        layerMaxs[layer] = (double)layerMaxs[layer] + dmax;
                                    }
                                }
                                else
                                {
                                    layerMins[layer] = Math.Min((double)layerMins[layer], dmin);
                                    layerMaxs[layer] = Math.Max((double)layerMaxs[layer], dmax);
                                }
                            }
                        }

                        //Workaround for AllowStack100Percentage
                        scaleToFullLayerRange = true;
                        // The full-range clamp applies only if every layer is 100%-stacked; any
                        // other layer turns it off.
                        foreach (ChartLayer layer in this.Layers)
                        {
                            var stacked = layer.Renderer as StackedBase;
                            if (stacked != null && stacked.IsStacked100Pct)
                            {
                                int maxSerCount = 0;
                                // The point loop runs up to the largest Series.Count among the
                                // layer's series views.
                                foreach (object igr in layer.SeriesViews)
                                    maxSerCount = Math.Max(((SeriesView)igr).Series.Count, maxSerCount);

                                double fmin = 0, fmax = 0;
                                for (int proxyIndex = 0; proxyIndex < maxSerCount; proxyIndex++)
                                {
                                    double lmin, lmax;
                                    StackedBase.CalcPointMinMax(layer, proxyIndex, out lmin, out lmax);
                                    // Each point is scaled so that its total span is 100: lmin -20
                                    // and lmax 60 give a ratio of 1.25 and a range of -25..75. A
                                    // point with zero span is skipped.
                                    if (lmax != lmin)
                                    {
                                        var ratio = 100 / (lmax - lmin);
                                        fmax = Math.Max(fmax, lmax * ratio);
                                        fmin = Math.Min(fmin, lmin * ratio);
                                    }
                                }
                                layerMaxs[layer] = fmax;
                                layerMins[layer] = fmin;
                            }
                            else
                            {
                                scaleToFullLayerRange = false;
                            }
                        }

                        // The axis range is the union of all layer ranges.
                        foreach (double fmin in layerMins.Values)
                            min = Math.Min(min, fmin);
                        foreach (double fmin in layerMaxs.Values)
                            max = Math.Max(max, fmin);
                    }

                    if (min > max)
                    {
                        max = min = 0;
                    }
                    ((NumericalAxis)axis).ApplySmartAutoScale(min, max);
                    // For all-100%-stacked charts, the smart autoscale may pad the range past
                    // ±100; the range is clamped back to -100..100.
                    if (scaleToFullLayerRange)
                    {
                        if (axis.ActualMax > 100)
                            axis.ActualMax = 100;
                        if (axis.ActualMin < -100)
                            axis.ActualMin = -100;
                    }
                }
            }
            autoScaleAxes.Clear();
        }

        #endregion

        /// <summary>
        /// Fits the projected world box into screenArea over two passes. Each pass builds a box of
        /// width rescale, height rescale times the aspect ratio and depth rescale times zDepth, and
        /// measures its projected bounds. The output rectangle is scaled uniformly by the smaller
        /// fit factor and shifted. The second pass starts from the new output width, so world units
        /// end up close to output units.
        /// </summary>
        private void CalcBoundaries(IChartDevice device, RectangleF screenArea)
        {
            using (new DrawingDevice.StateKeeper(device))
            {
                // A zero-width area falls back to a square aspect ratio.
                var aspectRatio = screenArea.Width > 0 ? screenArea.Height / screenArea.Width : 1;
                var zDepth = this.Projection != ProjectionType.OrthogonalProjection ? this._zDepthRatio : 0;
                float rescale = 1000;
                for (var iteration = 0; iteration < 2; iteration++)
                {
                    _worldBoundaries = new Bar((int)rescale, (int)(rescale * aspectRatio), (int)(rescale * zDepth));
                    _outputRectangle = screenArea;
                    var spaceToKeep = GetBoundingBox(device);
                    // Example: area (0,0,800,400) with projected bounds (-40,0,880,400) gives X
                    // 0.909 and Y 1. The height is shrunk to 363.6 and centred at Y 18.2. The
                    // output moves by X 36.4 and Y 18.2 and becomes 727x364.
                    var invOutputScaleX = screenArea.Width / spaceToKeep.Width;
                    var invOutputScaleY = screenArea.Height / spaceToKeep.Height;

                    RectangleF shrinkedArea = screenArea;
                    // The looser direction is shrunk to match the tighter one, and the shrink is
                    // split evenly so the plot stays centred.
                    if (invOutputScaleX > invOutputScaleY)
                    {
                        float shrinkedWidth = shrinkedArea.Width * invOutputScaleY / invOutputScaleX;
                        shrinkedArea.Inflate(-(shrinkedArea.Width - shrinkedWidth) / 2, 0);
                    }
                    else
                    {
                        float shrinkedHeight = shrinkedArea.Height * invOutputScaleX / invOutputScaleY;
                        shrinkedArea.Inflate(0, -(shrinkedArea.Height - shrinkedHeight) / 2);
                    }

                    _outputRectangle.X += invOutputScaleX * (shrinkedArea.X - spaceToKeep.X);
                    _outputRectangle.Y += invOutputScaleY * (shrinkedArea.Y - spaceToKeep.Y);
                    var minimalScale = Math.Min(invOutputScaleX, invOutputScaleY);
                    _outputRectangle.Width *= minimalScale;
                    _outputRectangle.Height *= minimalScale;
                    rescale = _outputRectangle.Width;
                }
            }
        }

        /// <summary>
        /// Projects the world box, enlarged by wall thicknesses, with the current settings, and
        /// returns its screen bounds. An output region of 1 unit or less returns Empty. Setting
        /// InputRegion and OutputRegion on the device is a side effect that later transforms rely
        /// on.
        /// </summary>
        private RectangleF GetBoundingBox(IChartDevice device)
        {
            device.InputRegion = _worldBoundaries;
            device.OutputRegion = Rectangle.Ceiling(_outputRectangle);
            if (device.OutputRegion.Width <= 1 || device.OutputRegion.Height <= 1)
                return RectangleF.Empty;
            if (_noFeetWorld)
                return device.OutputRegion;

            var bounds = _worldBoundaries;
            var extent = Vector3d.Zero;
            foreach (var axis in new[] { this._axisX, this.AxesY.First() })
            {
                // A wall next to an axis adds its weight along each world direction the axis runs
                // in. The box grows toward negative X only when the axis faces the viewer, and
                // always toward negative Y.
                var width = (int)axis.AdjacentWallWeight;
                if (width > 0)
                {
                    if (axis.AxisWorldVector.X != 0) bounds.Width += width;
                    if (axis.AxisWorldVector.Y != 0) bounds.Height += width;
                    if (axis.AxisWorldVector.X != 0 && device.IsVectorOrientedToObserver(Vector3d.Zero, axis.AxisWorldVector))
                        extent.X -= width;
                    if (axis.AxisWorldVector.Y != 0)
                        extent.Y -= width;
                }
            }
            // The XY wall's thickness extends the box backward in depth.
            if (WallXY.Width > 0)
            {
                extent.Z -= WallXY.Width;
                bounds.Depth += (int)WallXY.Width;
            }

            //Get region
            var rect = new PointF[]
            {
                new PointF(extent.X, extent.Y),
                new PointF(extent.X + bounds.Width, extent.Y),
                new PointF(extent.X + bounds.Width, extent.Y + bounds.Height),
                new PointF(extent.X, extent.Y + bounds.Height),
            };
            var rect2 = rect.Clone() as PointF[];

            // The front and back faces are projected separately; the bounds of all eight corners
            // cover the whole box under any rotation.
            device.SetPlane(new Vector3d(0, 0, extent.Z), Vector3d.OrtX, Vector3d.OrtY);
            rect = device.TransformPoints(rect);
            device.SetPlane(new Vector3d(0, 0, extent.Z + bounds.Depth), Vector3d.OrtX, Vector3d.OrtY);
            rect2 = device.TransformPoints(rect2);

            var allpts = new PointF[8];
            rect.CopyTo(allpts, 0);
            rect2.CopyTo(allpts, 4);
            return GraphicUtils.GetPolygonBounds(allpts);
        }

        /// <summary>
        /// Takes room for axis labels out of bounds: left and right first, then top and bottom.
        /// Nothing happens when the output region or bounds are under about 10 units. Side widths
        /// use the widest axis on each side plus its offset. Top and bottom use a sum, and the last
        /// such axis is laid out again against the fitted box.
        /// </summary>
        private void AdjustBounds(MeasuringDevice device, ref RectangleF bounds)
        {
            if (device.OutputRegion.Width < 10 || device.OutputRegion.Height <= 10)
                return;

            if (bounds.Height < 10 || bounds.Width < 10)
                return;

            RectangleF inputReg = bounds;

            var topWidth = 0f;
            var bottomWidth = 0f;
            var leftWidth = 0f;
            var rightWidth = 0f;
            var axes = new List<Axis>();
            Axis axis1 = null;
            bool overlapped = false;
            if (!_hideWallsAndAxes)
            {
                if (this.AxisX.Visible)
                    axes.Add(this.AxisX);
                axes.AddRange(this.AxesY.Where(x => x.Visible));
            }
            foreach (var axis in axes)
            {
                switch (axis.LabelsPosition)
                {
                    case ElementsPosition.Bottom:
                        axis1 = axis;
                        bottomWidth += axis.Width;
                        break;
                    case ElementsPosition.Top:
                        axis1 = axis;
                        topWidth += axis.Width;
                        break;
                    case ElementsPosition.Left:
                        // A second axis on the same side marks it as overlapped, so shared caps
                        // use the side's total width instead of each axis's own width.
                        if (leftWidth > 0) overlapped = true;
                        leftWidth = Math.Max(leftWidth, axis.Width + axis.Offset);
                        break;
                    case ElementsPosition.Right:
                        if (rightWidth > 0) overlapped = true;
                        rightWidth = Math.Max(rightWidth, axis.Width + axis.Offset);
                        break;
                }
            }
            // Sides may use at most 80% of the width: with a width of 1000, left 500 and right
            // 400, the ratio is 800/900, and a non-overlapped left axis of width 500 is capped at
            // 444.
            if (leftWidth + rightWidth > bounds.Width * 0.8f)
            {
                float ratio = bounds.Width * 0.8f / (leftWidth + rightWidth);
                foreach (var axis in axes)
                {
                    if (axis.LabelsPosition == ElementsPosition.Left && leftWidth > 0)
                    {
                        if (overlapped)
                        {
                            axis.SetMaxExtent(leftWidth * ratio);
                        }
                        else
                        {
                            axis.SetMaxExtent(axis.Width * ratio);
                        }
                    }
                    if (axis.LabelsPosition == ElementsPosition.Right && rightWidth > 0)
                    {
                        if (overlapped)
                        {
                            axis.SetMaxExtent(rightWidth * ratio);
                        }
                        else
                        {
                            axis.SetMaxExtent(axis.Width * ratio);
                        }
                    }
                }
                // After capping, side widths are measured again from the axes' new widths, without
                // their offsets.
                leftWidth = rightWidth = 0;
                foreach (var axis in axes)
                {
                    switch (axis.LabelsPosition)
                    {
                        case ElementsPosition.Left:
                            leftWidth = Math.Max(leftWidth, axis.Width);
                            break;
                        case ElementsPosition.Right:
                            rightWidth = Math.Max(rightWidth, axis.Width);
                            break;
                    }
                }
            }
            bounds.Offset(leftWidth, 0);
            bounds.Width -= leftWidth + rightWidth;

            // The horizontal label axis needs a fitted world box first, because the room for its
            // labels depends on how long its edge appears on screen.
            if (axis1 != null)
            {
                PrepareDevice(device);
                CalcBoundaries(device, bounds);

                var region = GetBoundingBox(device);
                // Projects the front X edge of the world: with a bounds width of 900, a box width
                // of 1000 and an edge spanning 800, labels get 720 units.
                var rect = new PointF[] { PointF.Empty, new PointF(_worldBoundaries.Width, 0) };
                device.SetPlane(Vector3d.Zero, Vector3d.OrtX, Vector3d.OrtY);
                rect = device.TransformPoints(rect);
                float spaceToKeep = (float)bounds.Width;
                if (region.Width > 0)
                    spaceToKeep *= Math.Abs(rect[0].X - rect[1].X) / region.Width;
                axis1.LayoutLabels(device, spaceToKeep, bounds.Height * 0.8f);

                // The width after layout replaces the reserved amount, on top if any top axis
                // exists, otherwise on the bottom.
                if (topWidth > 0)
                    topWidth = axis1.Width;
                else if (bottomWidth > 0)
                    bottomWidth = axis1.Width;
            }
            bounds.Offset(0, topWidth);
            bounds.Height -= (topWidth + bottomWidth);
        }

        #region Rendering
        /// <summary>
        /// Pie-like chart types draw only through the base region step. Drawing stops when any axis
        /// is 20 world units or shorter. Walls come first, then the layers, clipped to the
        /// projected input bounds, then the axes and reference lines, clipped to the offset bound
        /// rectangle. The device state and clip are saved before and restored in finally, even when
        /// NotEnoughSpaceException ends drawing early.
        /// </summary>
        public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
        {
            if (this.CoreChart.Type == ChartType.Doughnut || this.CoreChart.Type == ChartType.Funnel ||
                this.CoreChart.Type == ChartType.Pyramid || this.CoreChart.Type == ChartType.Pie)
            {
                base.Draw(device, measurementsContext);
            }

            if (this._axisX.WorldWidth <= 20 || this.AxesY.Any(x => x.WorldWidth <= 20))
                return;

            // Stored rectangles are relative to the region, so they are shifted by the device's
            // output origin before use.
            var base_offset = new PointF(device.OutputRegion.X, device.OutputRegion.Y);
            RectangleF outputRegionWithOffset = this._outputRectangle;
            outputRegionWithOffset.Offset(base_offset);
            var rc = this.BoundRect;
            rc.Offset(base_offset);
            this.BoundRectWithOffset = rc;
            object oldState = device.CurrentState;
            RectangleF? clipBounds = device.ClipBounds;

            try
            {
                PrepareDrawingDevice(device);
                device.InputRegion = _worldBoundaries;
                device.OutputRegion = Rectangle.Ceiling(outputRegionWithOffset);
                device.IsLeftHandWorld = SwappedAxes;
                if (!_hideWallsAndAxes && AxesY.Any())
                {
                    var axisY1 = AxesY.First();
                    if (!SwappedAxes)
                    {
                        // The YZ wall stays at the origin when the X axis faces the viewer;
                        // otherwise it moves past the far end of X plus the wall thickness, so it
                        // stays behind the data.
                        if (_wallYZ != null)
                            _wallYZ.Offset = device.IsVectorOrientedToObserver(Vector3d.Zero, AxisX.AxisWorldVector)
                                ? Vector3d.Zero
                                : AxisX.AxisWorldVector * (AxisX.WorldWidth + _wallYZ.Width);
                    }
                    else
                    {
                        // With swapped axes the ZX wall is moved instead, along the first Y axis,
                        // and the test is the reverse of the one used for the YZ wall.
                        _wallZX.Offset = device.IsVectorOrientedToObserver(Vector3d.Zero, axisY1.AxisWorldVector)
                            ? axisY1.AxisWorldVector * (axisY1.WorldWidth + _wallZX.Width)
                            : Vector3d.Zero;
                    }
                    if (_wallYZ != null)
                    {
                        // The shared ranges are given to all three walls only when a YZ wall
                        // exists, and removed again after it is drawn.
                        _wallXY.WallRanges = _wallZX.WallRanges = _wallYZ.WallRanges = _wallRanges;
                    }
                    _wallXY.Draw(device, measurementsContext);
                    // The ZX wall is drawn when the axes are swapped or when it faces the viewer;
                    // the YZ wall is drawn when the axes are not swapped or when it faces the
                    // viewer.
                    if (SwappedAxes || _wallZX.IsPlaneOrientedToFace(device))
                        _wallZX.Draw(device, measurementsContext);
                    if (_wallYZ != null)
                    {
                        if (!SwappedAxes || _wallYZ.IsPlaneOrientedToFace(device))
                        {
                            _wallYZ.Draw(device, measurementsContext);
                            _wallYZ.WallRanges = _wallXY.WallRanges = _wallZX.WallRanges = null;
                        }
                    }
                }

                RectangleF clipArea = this._noFeetWorld ? device.OutputRegion : device.GetInputBounds();
                device.ClipBounds = clipArea;
                // Each layer gets the depth slot between the previous layer's Z and its own, with
                // 10% margins: from 0 to Z 10, the thickness is 8 centred at 5; the next layer at
                // Z 20 is centred at 15.
                float pmax = 0; // previous layers max
                foreach (ChartLayer layer in this.OrderedLayerList)
                {
                    float thick = layer.Z - pmax; // maximal Zid
                    float layerDepth = thick * 0.10f /* px*/;
                    thick -= layerDepth * 2;
                    float layerPos = layer.Z - layerDepth - thick / 2;
                    layer.Draw(device, layerPos, thick, _worldBoundaries.Depth);
                    pmax = layer.Z;
                }

                device.ClipBounds = this.BoundRectWithOffset;
                if (!_hideWallsAndAxes)
                {
                    // draw axes while adding measurements
                    foreach (var axis in new[] { this._axisX }.Union(this.AxesY))
                    {
                        // Scales the unit-cube origin from AxisPosition to the world box, then
                        // sets the device plane from the axis's own vector and its extent vector.
                        var origin = new Vector3d(axis.AxisOriginOrt.X * _worldBoundaries.Width,
                            axis.AxisOriginOrt.Y * _worldBoundaries.Height,
                            axis.AxisOriginOrt.Z * _worldBoundaries.Depth);

                        device.SetPlane(origin, axis.AxisWorldVector, axis.AxisExtentVector);

                        axis.Draw(device, measurementsContext);
                        // Reference lines are drawn while the X axis's plane is active.
                        if (axis == _axisX)
                        {
                            foreach (var refLine in this.ReferenceLines)
                                refLine.Draw(device, measurementsContext);
                        }
                    }
                }

                // Without a measurements context only the drawing is done.
                if (measurementsContext == null)
                    return;

                var nx = measurementsContext.TwipsPerPixelX;
                var ny = measurementsContext.TwipsPerPixelY;

                // The plot-area measure is the bound rectangle divided by the context's
                // TwipsPerPixel factors.
                var measure = new RectangleF(this.BoundRect.X / nx, this.BoundRect.Y / ny, this.BoundRect.Width / nx, this.BoundRect.Height / ny);

                measurementsContext.AddMeasure(new ChartPartArea(ChartParts.PlotArea, measure, 0));
            }
            catch (Exception ex)
            {
                // A NotEnoughSpaceException ends drawing without an error; other exceptions are
                // thrown again.
                if (!(ex is NotEnoughSpaceException))
                    throw ex;
            }
            finally
            {
                device.ClipBounds = clipBounds;
                device.CurrentState = oldState;
            }
        }
        #endregion

        #region IRenderableObject Members

        public override float VerticalElasticity
        {
            get
            {
                return 2.0f;
            }
        }

        public override float HorizontalElasticity
        {
            get
            {
                return 2.0f;
            }
        }

        #endregion

        /// <summary>
        /// Half-open range test that accepts either bound order: (5, 10, 0) is true and (10, 0, 10)
        /// is false.
        /// </summary>
        private static bool IsValueBetween(double value, double min, double max)
        {
            return Math.Min(min, max) <= value && value < Math.Max(min, max);
        }
    }
}
