/*
 * Lays out and draws a chart's plot area in 2D or 3D. It owns five axes (categorical X, numerical
 * Y and Z, and secondary X2 and Y2), three walls that each span two of those axes, the chart
 * layers, and the projection and lighting settings that prepareDevice copies onto a Device.
 * Prepare auto-scales the axis ranges from the visible layers' data, decides which axes sit at an
 * explicit position, and prepares the axes, walls and wall ranges against a nominal 100-unit
 * space. draw then fits a world box into the padded bounds with calcTransformation and re-prepares
 * the axes until that box stops changing size. It then draws the walls that IsPlaneOrientedToFace
 * accepts, the layers in Z order, the remaining walls, the primary axes and finally the markers.
 * Device state is saved before each pass and restored after it.
 */
using System;
using Diag = System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.Text;
using System.Xml.XPath;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    /// <summary>
    /// Reports a fixed 50x50 internal size and a horizontal elasticity of twice its vertical one,
    /// and works out its real geometry only when drawn.
    /// </summary>
    internal sealed class PlotAreaPlace : Region
    {
        #region Constants

        /// <summary>
        /// Upper clamp on the world box's height-to-width ratio in calcTransformation; the lower
        /// clamp there is 0.05.
        /// </summary>
        const float HeightRatioLimit = 20f;
        /// <summary>
        /// Smallest usable size in device units, applied to the padded bounds, to the projected
        /// world box and to the final output rectangle. CalculateHeightRatioOld also uses it as the
        /// size of its probe step.
        /// </summary>
        const float MinPlotAreaSize = 10f;

        #endregion

        #region Private fields

        /// <summary>
        /// Rotation angles are stored only here and reach the device through prepareDevice.
        /// </summary>
        float _rotationAngleX;
        float _rotationAngleY;
        /// <summary>
        /// When this equals default(ProjectionType), the world box is built with zero depth and
        /// ZDepthRatio is ignored.
        /// </summary>
        ProjectionType projection;
        /// <summary>
        /// Each wall holds two primary axes and up to two secondary ones, and the axis and wall
        /// setters keep those references in step.
        /// </summary>
        Wall _wallXY;
        Wall _wallYZ;
        Wall _wallZX;
        Line _seriesLine;
        Axis axisX;
        Axis axisY;
        Axis axisZ;
        Axis axisX2;
        Axis axisY2;
        float directionalLightRatio;
        private IFormatProvider _formatProvider;

        #endregion

        #region Public properties

        /// <summary>
        /// Subtracted from boundRect in draw before the world box is fitted.
        /// </summary>
        public Padding Padding { get; set; }

        private bool _isInvertedXY = false;
        /// <summary>
        /// Passed to the device as IsLeftHandWorld. In draw it swaps the world width and height
        /// that feed the X and Y axes, and in DrawAxis it swaps which edge the secondary axes are
        /// placed on.
        /// </summary>
        public bool IsInvertedXY
        {
            get { return _isInvertedXY; }
            set
            {
                _isInvertedXY = value;
            }
        }

        public ChartLayerCollection Layers { get { return chartLayers; } }

        public ProjectionType Projection
        {
            get { return projection; }
            set { projection = value; }
        }

        public float RotationAngleX
        {
            get { return _rotationAngleX; }
            set
            {
                _rotationAngleX = value;
            }
        }

        public float RotationAngleY
        {
            get { return _rotationAngleY; }
            set
            {
                _rotationAngleY = value;
            }
        }

        /// <summary>
        /// Copied to the device's DX and DY by prepareDevice.
        /// </summary>
        public float OrthoDX
        {
            get { return orthoDX; }
            set { orthoDX = value; }
        }

        public float OrthoDY
        {
            get { return orthoDY; }
            set { orthoDY = value; }
        }

        public float PerspectiveRatio
        {
            get { return _perspectiveRatio; }
            set { _perspectiveRatio = value; }
        }

        /// <summary>
        /// Fraction of the smaller world side used as depth. With the default 0.4, a 500x300 world
        /// box gets a depth of 120.
        /// </summary>
        public float ZDepthRatio
        {
            get { return zDepthRatio; }
            set { zDepthRatio = value; }
        }

        public Axis AxisX
        {
            get { return axisX; }
            set
            {
                // The new axis is pushed into WallXY as its first axis and into WallZX as its
                // second, so the walls never keep a replaced axis.
                axisX = value;
                updateWallAxes(WallXY, axisX, axisY);
                updateWallAxes(WallZX, axisZ, axisX);
            }
        }

        public Axis AxisY
        {
            get { return axisY; }
            set
            {
                axisY = value;
                updateWallAxes(WallXY, axisX, axisY);
                updateWallAxes(WallYZ, axisY, axisZ);
            }
        }

        public Axis AxisX2
        {
            get { return axisX2; }
            set
            {
                // Unlike the primary axis setters, this one dereferences WallXY and WallZX
                // directly, so those walls must already be assigned. The constructor sets the
                // field, not this property, for that reason.
                axisX2 = value;
                if (WallXY.SecAxis1 != axisX2) WallXY.SecAxis1 = axisX2;
                if (WallZX.SecAxis2 != axisX2) WallZX.SecAxis2 = axisX2;
            }
        }

        public Axis AxisY2
        {
            get { return axisY2; }
            set
            {
                // Goes in as the second secondary axis of WallXY and the first secondary axis of
                // WallYZ.
                axisY2 = value;
                if (WallXY.SecAxis2 != axisY2) WallXY.SecAxis2 = axisY2;
                if (WallYZ.SecAxis1 != axisY2) WallYZ.SecAxis1 = axisY2;
            }
        }

        public Axis AxisZ
        {
            get { return axisZ; }
            set
            {
                axisZ = value;
                updateWallAxes(WallZX, axisZ, axisX);
                updateWallAxes(WallYZ, axisY, axisZ);
            }
        }

        /// <summary>
        /// When set, AdjustBounds reserves no room for axes, and neither the walls nor any axis are
        /// drawn.
        /// </summary>
        bool hideWallsAndAxes;
        public bool HideWallsAndAxes
        {
            get { return hideWallsAndAxes; }
            set { hideWallsAndAxes = value; }
        }

        /// <summary>
        /// When set, calcBoundingBox reports the device output region instead of the projected box,
        /// and layers are clipped to the whole boundRect.
        /// </summary>
        bool noFeetWorld;
        public bool NoFeetWorld
        {
            get { return noFeetWorld; }
            set { noFeetWorld = value; }
        }

        /// <summary>
        /// Accepts a null wall, and assigns each axis only when the wall holds a different
        /// reference.
        /// </summary>
        private void updateWallAxes(Wall wall, Axis axis1, Axis axis2)
        {
            if (wall != null)
            {
                if (wall.Axis1 != axis1) wall.Axis1 = axis1;
                if (wall.Axis2 != axis2) wall.Axis2 = axis2;
            }
        }

        public Wall WallXY
        {
            get { return _wallXY; }
            set
            {
                // Reads the axes through their properties, so a newly assigned wall immediately
                // receives the current primary and secondary axes.
                _wallXY = value;
                updateWallAxes(_wallXY, AxisX, AxisY);
                if (_wallXY != null && _wallXY.SecAxis2 != AxisY2) _wallXY.SecAxis2 = AxisY2;
                if (_wallXY != null && _wallXY.SecAxis1 != AxisX2) _wallXY.SecAxis1 = AxisX2;
            }
        }

        public Wall WallYZ
        {
            get { return _wallYZ; }
            set
            {
                _wallYZ = value;
                updateWallAxes(_wallYZ, AxisY, AxisZ);
                if (_wallYZ != null && _wallYZ.SecAxis1 != AxisY2) _wallYZ.SecAxis1 = AxisY2;
            }
        }

        public Wall WallZX
        {
            get { return _wallZX; }
            set
            {
                _wallZX = value;
                updateWallAxes(_wallZX, AxisZ, AxisX);
                if (_wallZX != null && _wallZX.SecAxis2 != AxisX2) _wallZX.SecAxis2 = AxisX2;
            }
        }

        public Line SeriesLine
        {
            get { return _seriesLine; }
            set { _seriesLine = value; }
        }

        /// <summary>
        /// Shared with the three walls only while the first set of walls is drawn in draw, and
        /// detached again afterwards.
        /// </summary>
        WallRanges wallRanges;
        public WallRanges WallRanges
        {
            get { return wallRanges; }
            set { wallRanges = value; }
        }

        public float DirectionalLightRatio
        {
            get { return directionalLightRatio; }
            set { directionalLightRatio = value; }
        }

        /// <summary>
        /// Together with LightSource, these are copied unchanged to the device in prepareDevice.
        /// </summary>
        bool infiniteLightSource = true;
        public bool InfiniteLightSource
        {
            get { return infiniteLightSource; }
            set { infiniteLightSource = value; }
        }

        Vector3d lightSource = new Vector3d(1.0f, -1.0f, 100.0f);
        public Vector3d LightSource
        {
            get { return lightSource; }
            set { lightSource = value; }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Default view settings, used until the properties above replace them.
        /// </summary>
        float zDepthRatio = 0.4f;
        float _perspectiveRatio = 0.5f;
        float orthoDX = 0.1f;
        float orthoDY = 0.2f;
        ChartLayerCollection chartLayers;
        /// <summary>
        /// World box (width, height, depth) in whole world units, produced by calcTransformation
        /// and used as the device input region when drawing.
        /// </summary>
        Bar _worldBoundaries = Bar.Empty;
        /// <summary>
        /// Device rectangle that the world box maps onto, narrowed by calcTransformation so the
        /// projected box fits inside the bounds.
        /// </summary>
        RectangleF _outputRectangle = RectangleF.Empty;
        #endregion

        #region Constructor


        /// <summary>
        /// The axes are created before the walls because the wall setters read them. X2 and Y2
        /// start hidden.
        /// </summary>
        public PlotAreaPlace(IFormatProvider formatProvider)
        {
            chartLayers = new ChartLayerCollection(this);

            axisX = new CategoricalAxis(this, AxisDirection.X, formatProvider);
            axisX2 = new NumericalAxis(this, AxisDirection.X, formatProvider);
            axisY = new NumericalAxis(this, AxisDirection.Y, formatProvider);
            axisY2 = new NumericalAxis(this, AxisDirection.Y, formatProvider);
            axisZ = new NumericalAxis(this, AxisDirection.Z, formatProvider);

            // Assigned through the properties so each setter also attaches the secondary axes,
            // which the Wall constructor is not given.
            WallXY = new Wall(AxisX, AxisY);
            WallYZ = new Wall(AxisY, AxisZ);
            WallZX = new Wall(AxisZ, AxisX);

            axisX2.Visible = axisY2.Visible = false;

            wallRanges = new WallRanges();
        }



        #endregion

        #region Public methods

        /// <summary>
        /// Runs auto-scaling on its own, without touching any device, so axis ranges can be read
        /// before Prepare or draw.
        /// </summary>
        public void CalcAxesMinMax()
        {
            prepareAutoScaleAxes();
        }

        /// <summary>
        /// Per auto-scaled axis: the distinct data proxies that feed it, and for each proxy index
        /// the layer that added it. When two layers share one proxy, the later layer wins.
        /// </summary>
        class AxisData
        {
            public DataProxyCollection DataProxies = new DataProxyCollection();
            public Hashtable ProxyIndexToLayerMap = new Hashtable();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// StateKeeper restores the device at the end of the using block, so the nominal
        /// 100x100x100 input space and the 0 to 1000 axis coordinates set here never reach the real
        /// draw.
        /// </summary>
        public override void Prepare(Device device)
        {
            using (new Device.StateKeeper(device))
            {
                prepareDevice(device);
                device.InputRegion = new Bar(100, 100, 100);
                device.OutputRegion = new Rectangle(0, 0, 100, 100);

                // Axes are given the width of the wall beside them, or 0 when that wall is hidden.
                axisX._adjacentWallWeight = _wallZX.Visible ? _wallZX.Width : 0;
                axisY._adjacentWallWeight = _wallYZ.Visible ? _wallYZ.Width : 0;

                axisZ.SetWorldCoords(0.0f, 1000.0f);
                axisX.SetWorldCoords(0.0f, 1000.0f);
                axisY.SetWorldCoords(0.0f, 1000.0f);
                axisX2.SetWorldCoords(0.0f, 1000.0f);
                axisY2.SetWorldCoords(0.0f, 1000.0f);

                // Must run before the positioned checks below, because those checks read the axis
                // Min and Max that auto-scaling sets.
                prepareAutoScaleAxes();

                // A primary axis counts as positioned only when its Position is a number, lies
                // within the other axis' range, and does not equal that axis' Min.
                axisX._isAxisPositioned =
                    !double.IsNaN(axisX.Position) &&
                    CoreUtil.IsValueBetween(axisX.Position, axisY.Min, axisY.Max) &&
                    (axisX.Position != axisY.Min);
                axisY._isAxisPositioned =
                    !double.IsNaN(axisY.Position) &&
                    CoreUtil.IsValueBetween(axisY.Position, axisX.Min, axisX.Max) &&
                    (axisY.Position != axisX.Min);

                // The secondary axes use an inclusive test in either order, and Y2 is also refused
                // at X2's Max. For example, with X2 spanning 0 to 10, a Y2 Position of 10 is not
                // positioned.
                axisX2._isAxisPositioned =
                    !double.IsNaN(axisX2.Position) &&
                    IsValueBetweenOrEqual(axisX2.Position, axisY2.Min, axisY2.Max);
                axisY2._isAxisPositioned =
                    !double.IsNaN(axisY2.Position) &&
                    IsValueBetweenOrEqual(axisY2.Position, axisX2.Min, axisX2.Max) &&
                    (axisY2.Position != axisX2.Max);

                // Set before the Prepare calls below so the secondary axes are prepared as such.
                axisX2._isSecondAxis = true;
                axisY2._isSecondAxis = true;

                axisX.Prepare(device);
                axisX2.Prepare(device);
                axisY.Prepare(device);
                axisY2.Prepare(device);
                axisZ.Prepare(device);
                _wallXY.Prepare(device);
                _wallYZ.Prepare(device);
                _wallZX.Prepare(device);
                foreach (WallRange wallRange in wallRanges)
                    wallRange.Prepare(device);
            }

            // Called after the using block, so the base class sees the device state as it was on
            // entry.
            base.Prepare(device);
        }

        /// <summary>
        /// Inclusive range test that ignores the order of the bounds: value 5 with min 10 and max 0
        /// gives true.
        /// </summary>
        private bool IsValueBetweenOrEqual(double value, double min, double max)
        {
            return Math.Min(min, max) <= value && value <= Math.Max(min, max);
        }

        /// <summary>
        /// Shared by Prepare and draw so both work with the same rotation, projection, lighting and
        /// handedness.
        /// </summary>
        private void prepareDevice(Device device)
        {
            device.RotationAngleX = RotationAngleX;
            device.RotationAngleY = RotationAngleY;
            device.DX = orthoDX;
            device.DY = orthoDY;
            device.PerspectiveRatio = PerspectiveRatio;
            device.Projection = projection;
            device.DirectionalLightRatio = directionalLightRatio;
            device.InfiniteLightSource = infiniteLightSource;
            device.LightSource = lightSource;
            device.IsLeftHandWorld = _isInvertedXY;
        }

        /// <summary>
        /// Fills the table with one AxisData per auto-scaled axis. Layers that share an axis merge
        /// into one entry, invisible layers are skipped, and so are layers whose X and Y axes are
        /// both fixed.
        /// </summary>
        private void collectAutoScaleAxes(Hashtable autoScaleAxes)
        {
            foreach (ChartLayer layer in chartLayers)
            {
                if (!layer.Visible) continue;
                if (layer.AxisX.AutoScale == AutoScaleType.None && layer.AxisY.AutoScale == AutoScaleType.None) continue;

                ArrayList layerAutoScaleAxes = new ArrayList(2);
                if (layer.AxisX.AutoScale != AutoScaleType.None) layerAutoScaleAxes.Add(layer.AxisX);
                if (layer.AxisY.AutoScale != AutoScaleType.None) layerAutoScaleAxes.Add(layer.AxisY);
                foreach (Axis axis in layerAutoScaleAxes)
                {
                    // The renderer's X series indexes feed the layer's X axis, and its Y series
                    // indexes feed its Y axis.
                    SeriesIndexes seriesIndex = axis == layer.AxisX ? SeriesIndexes.AsXs : SeriesIndexes.AsYs;
                    if (!autoScaleAxes.Contains(axis))
                    {
                        autoScaleAxes.Add(axis, new AxisData());
                    }
                    AxisData autoAxisData = autoScaleAxes[axis] as AxisData;
                    foreach (SeriesView seriesView in layer.Renderer.GetFilteredSeriesColl())
                    {
                        // A series view with fewer data sets than the renderer's series count is
                        // skipped, which keeps the indexing below within range.
                        if (seriesView.SeriesSet.Count < layer.Renderer.SeriesIndex(SeriesIndexes.Count)) continue;
                        int[] indexes = layer.Renderer.SeriesIndexA(seriesIndex);
                        // With no index list, a categorical axis falls back to data set 0 so it
                        // can still count points, and a numerical axis takes nothing from this
                        // view.
                        if (indexes == null)
                        {
                            if (!(axis is CategoricalAxis)) continue;
                            indexes = new int[] { 0 };
                        }
                        foreach (int dataProxyIndex in indexes)
                        {
                            SeriesDataProxy dataProxy = seriesView.SeriesSet[dataProxyIndex];
                            // Proxies are deduplicated with IndexOf, so a proxy reached through
                            // several views is counted once.
                            int proxyIndexOfAuto = autoAxisData.DataProxies.IndexOf(dataProxy);
                            if (proxyIndexOfAuto < 0)
                                proxyIndexOfAuto = autoAxisData.DataProxies.Add(dataProxy);

                            autoAxisData.ProxyIndexToLayerMap[proxyIndexOfAuto] = layer;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rounds x to 1, 2, 5 or 10 times a power of ten. With round set it picks the nearest
        /// candidate, otherwise the next one up. For 240 the exponent is 2 and the fraction 2.4,
        /// giving 200 with rounding and 500 without. The chosen multiplier comes back in
        /// roundedFraction, and x of 0 or less gives 1.
        /// </summary>
        private double getNiceNumber(double x, bool round, out int roundedFraction)
        {
            if (x <= 0.0)
            {
                roundedFraction = 1;
                return 1.0;
            }
            int exponent = (int)Math.Floor(Math.Log10(x));
            double fraction = x / Math.Pow(10, exponent);
            double niceFraction;
            if (round)
            {
                if (fraction < 1.5)
                    niceFraction = 1.0;
                else if (fraction < 3.0)
                    niceFraction = 2.0;
                else if (fraction < 7.0)
                    niceFraction = 5.0;
                else
                    niceFraction = 10.0;
            }
            else
            {
                if (fraction <= 1.0)
                    niceFraction = 1.0;
                else if (fraction <= 2.0)
                    niceFraction = 2.0;
                else if (fraction <= 5.0)
                    niceFraction = 5.0;
                else
                    niceFraction = 10.0;
            }
            roundedFraction = (int)niceFraction;
            return niceFraction * Math.Pow(10, exponent);
        }

        /// <summary>
        /// Derives the tick steps, bounds and label format from the data range. For min 0, max 87
        /// and NTicks 5: the range rounds up to 100, and 100/4 = 25 rounds to a major step of 20
        /// with fraction 2, so the minor step is 10. The bounds snap to 0 and 100, the scale stays
        /// 1, and the label format is "{0:0}".
        /// </summary>
        private void applySmartAutoScale(NumericalAxis axis, double min, double max)
        {
            int dummyFraction;
            int nTicks = axis.NTicks;
            double range = getNiceNumber(max - min, false, out dummyFraction);
            int majorGridFraction;
            double majorGridStep = getNiceNumber(range / (nTicks - 1), true, out majorGridFraction);
            if (axis.MajorTick != null) axis.MajorTick.Step = majorGridStep;
            if (axis.MinorTick != null) axis.MinorTick.Step = majorGridStep / majorGridFraction;
            axis.ActualMin = Math.Floor(min / majorGridStep) * majorGridStep;
            axis.ActualMax = Math.Ceiling(max / majorGridStep) * majorGridStep;

            // Steps more than two decades from 1 are scaled so labels stay short. A step of 1000
            // gives scale 1000 and no decimals. A step of 0.0002 gives scale 0.001, leaving 0.2
            // and so one decimal ("0.#"). A step of 0.05 keeps scale 1 and gets "0.##".
            double scale = 1;
            if (Math.Abs(Math.Log10(majorGridStep)) > 2)
            {
                scale = Math.Pow(10, Math.Ceiling(Math.Log10(majorGridStep)));
            }
            int fracDigits = (int)Math.Max(-Math.Floor(Math.Log10(majorGridStep / scale)), 0);
            StringBuilder builder = new StringBuilder("0");
            if (fracDigits > 0)
            {
                builder.Append('.');
                builder.Append('#', fracDigits);
            }
            axis.LabelFormat = "{0:" + builder.ToString() + "}";
            axis.LabelScale = scale;
        }

        /// <summary>
        /// For each auto-scaled axis, computes a data range, keeps any end whose AutoScale flag is
        /// off, and snaps the result to the grid step or hands it to applySmartAutoScale.
        /// </summary>
        private void prepareAutoScaleAxes()
        {
            Hashtable autoScaleAxes = new Hashtable(4);
            collectAutoScaleAxes(autoScaleAxes);
            foreach (Axis axis in autoScaleAxes.Keys)
            {
                AxisData adata = autoScaleAxes[axis] as AxisData;

                double min = double.MaxValue;
                double max = double.MinValue;

                // A categorical axis runs from 0 to the largest point count among its proxies;
                // proxies of 12 and 8 points give 0 to 12. It falls back to 0 to 1 only when every
                // layer uses a Doughnut or FunnelPyramidBase renderer.
                if (axis is CategoricalAxis)
                {
                    bool valueFlag = false;
                    min = max = 0.0;
                    // The check runs over all layers, not only those on this axis, and stops at
                    // the first layer of any other renderer type.
                    foreach (ChartLayer layer in Layers)
                    {
                        if ((layer.Renderer is Doughnut) || (layer.Renderer is FunnelPyramidBase))
                        {
                            min = 0.0;
                            max = 1.0;
                        }
                        else
                        {
                            valueFlag = true;
                            break;
                        }
                    }
                    if (valueFlag)
                    {
                        foreach (SeriesDataProxy dataProxy in adata.DataProxies)
                        {
                            max = Math.Max(max, dataProxy.Count);
                        }
                    }
                    if ((axis.AutoScale & AutoScaleType.Min) == 0)
                        min = axis.ActualMin;
                    if ((axis.AutoScale & AutoScaleType.Max) == 0)
                        max = axis.ActualMax;
                    axis.ActualMin = min;
                    // Max is raised to at least min, so a kept ActualMin above the data never
                    // gives a reversed range.
                    axis.ActualMax = Math.Max(min, max);
                }
                else
                {
                    // Tracks one min and max per layer. Area, bar and stacked layers (but not
                    // Gantt) start at 0, so their range always includes zero. Other layers start
                    // at sentinels that any real value replaces.
                    Hashtable valueMins = new Hashtable(Layers.Count);
                    Hashtable valueMaxes = new Hashtable(Layers.Count);
                    bool valueFlag = false;
                    double autoAxisMin = 0;
                    double autoAxisMax = 0;
                    foreach (ChartLayer layer in Layers)
                    {
                        // Doughnut and funnel layers get no entry here; their fixed 0 to 1 range
                        // is used only when no other kind of layer exists.
                        if ((layer.Renderer is Doughnut) || (layer.Renderer is FunnelPyramidBase))
                        {
                            autoAxisMin = 0.0;
                            autoAxisMax = 1.0;
                        }
                        else
                        {
                            if (((layer.Renderer is Area) || (layer.Renderer is BarBase) || (layer.Renderer is StackedBase)) && !(layer.Renderer is Gantt))
                            {
                                valueMins[layer] = valueMaxes[layer] = 0.0;
                            }
                            else
                            {
                                valueMins[layer] = double.MaxValue;
                                valueMaxes[layer] = double.MinValue;
                            }
                            valueFlag = true;
                        }
                    }

                    for (int cDataIndex = 0; cDataIndex < adata.DataProxies.Count; ++cDataIndex)
                    {
                        double dataMin, dataMax;
                        ChartLayer layer = adata.ProxyIndexToLayerMap[cDataIndex] as ChartLayer;
                        // A renderer implementing ICalculateValuesRange measures the proxy itself;
                        // otherwise the proxy measures its own values.
                        ICalculateValuesRange axisCalculateInterface = layer.Renderer as ICalculateValuesRange;
                        if (axisCalculateInterface != null)
                        {
                            axisCalculateInterface.CalcMinMaxValue(adata.DataProxies[cDataIndex], out dataMin, out dataMax);
                        }
                        else
                            adata.DataProxies[cDataIndex].CalcMinMaxValue(out dataMin, out dataMax);
                        // Stacked layers add up the negative minimums and the positive maximums.
                        // Proxies with ranges (-2, 5) and (-1, 3) give -3 to 8.
                        if (layer.Renderer is StackedBase)
                        {
                            if (dataMin < 0) valueMins[layer] = (double)valueMins[layer] + dataMin;
                            if (dataMax > 0) valueMaxes[layer] = (double)valueMaxes[layer] + dataMax;
                        }
                        else
                        {
                            valueMins[layer] = Math.Min((double)valueMins[layer], dataMin);
                            valueMaxes[layer] = Math.Max((double)valueMaxes[layer], dataMax);
                        }
                    }
                    if (!valueFlag)
                    {
                        min = autoAxisMin;
                        max = autoAxisMax;
                    }
                    // Every layer entry is merged, including layers that sent no proxy to this
                    // axis, so an area or bar layer's starting zero is always included.
                    foreach (double axisMin in valueMins.Values)
                        min = Math.Min(min, axisMin);
                    foreach (double axisMax in valueMaxes.Values)
                        max = Math.Max(max, axisMax);
                    // When no data replaced the sentinels, the range collapses to 0 to 0. Then 1%
                    // padding is added, to min only when min is not zero. For example, 10 to 110
                    // becomes 9 to 111.
                    if (min > max) min = max = 0;
                    double range = Math.Abs(max - min) * 0.01;
                    if (min != 0.0) min -= range;
                    max += range;

                    if ((axis.AutoScale & AutoScaleType.Min) == 0)
                        min = axis.ActualMin;
                    if ((axis.AutoScale & AutoScaleType.Max) == 0)
                        max = axis.ActualMax;
                    if ((axis.AutoScale & AutoScaleType.SmartLabels) != 0)
                    {
                        applySmartAutoScale(axis as NumericalAxis, min, max);
                    }
                    else
                    {
                        // Without smart labels the range snaps outward to the major tick step, or
                        // to 1 when no positive step is set. With a step of 20, 9 to 111 becomes 0
                        // to 120.
                        double majorGridStep = 1.0;
                        if (axis.MajorTick != null && axis.MajorTick.Step > 0.0) majorGridStep = axis.MajorTick.Step;
                        axis.ActualMin = Math.Floor(min / majorGridStep) * majorGridStep;
                        axis.ActualMax = Math.Ceiling(max / majorGridStep) * majorGridStep;
                    }
                }
            }
            autoScaleAxes.Clear();
        }

        /// <summary>
        /// Fixed requested size; the real geometry is worked out in draw.
        /// </summary>
        protected override SizeF calcInternalSize(Device device)
        {
            return new SizeF(50.0f, 50.0f);
        }

        /// <summary>
        /// Finds the world height-to-width ratio whose projected box best fills screenArea. Each of
        /// the two passes projects a box matching the current guess and one 10 units larger, then
        /// moves the guess by the secant estimate. For example, with a screen width of 400 and
        /// projected widths of 440 and 451, the width changes by (int)(-40 / 11.001 * 10) = -36, to
        /// 364. The 0.001 prevents division by zero when both boxes match, and a zero width gives a
        /// ratio of 1.
        /// </summary>
        private float CalculateHeightRatioOld(Device device, RectangleF screenArea)
        {
            RectangleF helpArea = screenArea;
            for (int i = 0; i < 2; ++i)
            {
                int width = (int)helpArea.Width;
                int height = (int)helpArea.Height;
                Bar spaceSize = new Bar(width, height, (int)(Math.Min(width, height) * (projection != default(ProjectionType) ? zDepthRatio : 0)));
                device.InputRegion = spaceSize;
                device.OutputRegion = Rectangle.Ceiling(helpArea);
                RectangleF boundingBox = calcBoundingBox(device as Device2d, spaceSize);
                Bar spaceSizeOver = new Bar(width + 10, height + 10, (int)((10 + Math.Min(width, height)) * (projection != default(ProjectionType) ? zDepthRatio : 0)));
                RectangleF boundingBoxOver = calcBoundingBox(device as Device2d, spaceSizeOver);
                helpArea.Width += (int)((screenArea.Width - boundingBox.Width) / (boundingBoxOver.Width - boundingBox.Width + 0.001f) * MinPlotAreaSize);
                helpArea.Height += (int)((screenArea.Height - boundingBox.Height) / (boundingBoxOver.Height - boundingBox.Height + 0.001f) * MinPlotAreaSize);
            }
            if (helpArea.Width == 0) return 1f;
            return helpArea.Height / helpArea.Width;
        }

        /// <summary>
        /// Fits the world box into bounds and sets _worldBoundaries and _outputRectangle. It
        /// returns false when the bounds, the projected box or the result is smaller than
        /// MinPlotAreaSize.
        /// </summary>
        private bool calcTransformation(Device device, RectangleF bounds)
        {
            // calculate world
            bool oldMethodForHeightRatio = true;

            // Axis room is taken out first, so everything below works on the space left for the
            // box itself.
            AdjustBounds(device, ref bounds);

            if (bounds.Width < MinPlotAreaSize || bounds.Height < MinPlotAreaSize)
                return false;

            float dxRatio = projection != default(ProjectionType) ? zDepthRatio : 0.0f;
            float heightRatio;
            if (oldMethodForHeightRatio)
            {
                heightRatio = CalculateHeightRatioOld(device, bounds);
            }
            else
            {
                heightRatio = bounds.Width > 0f ? bounds.Height / bounds.Width : 1f;
            }
            // Keeps the ratio between 0.05 and HeightRatioLimit, whichever method produced it.
            heightRatio = Math.Min(Math.Max(heightRatio, 0.05f), HeightRatioLimit);
            using (new Device.StateKeeper(device))
            {
                float calcWidth = bounds.Width;
                if (oldMethodForHeightRatio)
                {
                    // Depth is the smaller side times the depth ratio. Bounds 400 wide with ratio
                    // 0.75 and ZDepthRatio 0.4 give a world box of 400 x 300 x 120.
                    _worldBoundaries = new Bar((int)calcWidth, (int)(calcWidth * heightRatio), (int)(Math.Min(calcWidth, calcWidth * heightRatio) * dxRatio));
                }
                else
                {
                    _worldBoundaries = new Bar((int)calcWidth, (int)(calcWidth * heightRatio), (int)(calcWidth * dxRatio));
                }

                _outputRectangle = bounds;
                device.InputRegion = _worldBoundaries;
                device.OutputRegion = Rectangle.Ceiling(_outputRectangle);

                RectangleF boundingBox2d = calcBoundingBox(device as Device2d, _worldBoundaries);
                if (boundingBox2d.Width < MinPlotAreaSize || boundingBox2d.Height < MinPlotAreaSize)
                    return false;
                // One uniform scale, the smaller of the two ratios, keeps the projected box
                // undistorted, and the slack along the other direction is split evenly. For
                // example, bounds of 400x300 and a box of 500x300 at the origin give ratios 0.8
                // and 1.0. The adjusted height is 240 and is inset by 30, so the output becomes
                // 320x240 at y = 30.
                float deviceToWorldX = bounds.Width / boundingBox2d.Width;
                float deviceToWorldY = bounds.Height / boundingBox2d.Height;

                RectangleF boundingBoxAdjusted = bounds;
                if (deviceToWorldX > deviceToWorldY)
                {
                    float calcAdjusteWidth = boundingBoxAdjusted.Width * deviceToWorldY / deviceToWorldX;
                    boundingBoxAdjusted.Inflate(-(boundingBoxAdjusted.Width - calcAdjusteWidth) / 2, 0);
                }
                else
                {
                    float calcAdjusteHeight = boundingBoxAdjusted.Height * deviceToWorldX / deviceToWorldY;
                    boundingBoxAdjusted.Inflate(0, -(boundingBoxAdjusted.Height - calcAdjusteHeight) / 2);
                }
                _outputRectangle.X += deviceToWorldX * (boundingBoxAdjusted.X - boundingBox2d.X);
                _outputRectangle.Y += deviceToWorldY * (boundingBoxAdjusted.Y - boundingBox2d.Y);
                _outputRectangle.Width *= Math.Min(deviceToWorldX, deviceToWorldY);
                _outputRectangle.Height *= Math.Min(deviceToWorldX, deviceToWorldY);
            }
            // Strictly greater than, so a result of exactly MinPlotAreaSize also fails.
            return (_outputRectangle.Width > MinPlotAreaSize) && (_outputRectangle.Height > MinPlotAreaSize);
        }

        /// <summary>
        /// Projects the front face (z = 0) and the back face (z = Depth) of the box through the
        /// device and returns the 2D bounds of all eight corners. An output region of 1 unit or
        /// less gives an empty rectangle, which the callers then reject as too small.
        /// </summary>
        private RectangleF calcBoundingBox(Device2d device, Bar spaceSize)
        {
            if (NoFeetWorld) return (RectangleF)device.OutputRegion;

            Vector3d up = Vector3d.Zero;
            if (device.OutputRegion.Width <= 1 || device.OutputRegion.Height <= 1) return RectangleF.Empty;
            PointF[] pts1 = new PointF[]{
				new PointF(up.X, up.Y),
				new PointF(up.X + spaceSize.Width, up.Y),
				new PointF(up.X + spaceSize.Width, up.Y + spaceSize.Height),
				new PointF(up.X, up.Y + spaceSize.Height)
			};
            // Copied before transforming, so the back face starts from the original corners.
            PointF[] pts2 = pts1.Clone() as PointF[];
            device.SetPlane(Vector3d.OrtZ * up.Z, Vector3d.OrtX, Vector3d.OrtY);
            pts1 = device.TransformPoints(pts1);
            device.SetPlane(Vector3d.OrtZ * (up.Z + spaceSize.Depth), Vector3d.OrtX, Vector3d.OrtY);
            pts2 = device.TransformPoints(pts2);

            PointF[] pts = new PointF[8];
            pts1.CopyTo(pts, 0);
            pts2.CopyTo(pts, 4);

            float xmin = float.MaxValue;
            float xmax = float.MinValue;
            float ymin = float.MaxValue;
            float ymax = float.MinValue;
            foreach (PointF pt in pts)
            {
                xmin = Math.Min(xmin, pt.X);
                xmax = Math.Max(xmax, pt.X);
                ymin = Math.Min(ymin, pt.Y);
                ymax = Math.Max(ymax, pt.Y);
            }

            return new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
        }

        /// <summary>
        /// Works out how much room each side needs for axis thickness and arrows, raises each side
        /// to the largest axis margin matched to it, then moves and shrinks bounds. For example,
        /// right 20, left 30, bottom 15 and top 10 turn a 400x300 rectangle at the origin into
        /// 350x275 at (20, 15).
        /// </summary>
        private void AdjustBounds(Device device, ref RectangleF bounds)
        {
            if (device.OutputRegion.Width <= 1 || device.OutputRegion.Height <= 1) return;

            float outSideLeftSpace = 0;
            float outSideRightSpace = 0;
            float outSideTopSpace = 0;
            float outSideBottomSpace = 0;

            if (!hideWallsAndAxes)
            {
                float maxMarginTop = 0;
                float maxMarginBottom = 0;
                float maxMarginLeft = 0;
                float maxMarginRight = 0;
                foreach (Axis axis in new Axis[]{AxisX, AxisY, AxisX2, AxisY2})
                {
                    if (axis.Visible)
                    {                       
                        // The perpendicular partner of each axis. Only these four axes are
                        // iterated, so it is never null here.
                        Axis primary = (axis == AxisX) ? AxisY : 
                            (axis == AxisX2) ? AxisY2 : 
                            (axis == AxisY) ? AxisX :
                            (axis == AxisY2) ? AxisX2 : null;
                        bool isForAxes2 = (axis == AxisX2 || axis == axisY2);
                        if (axis.AxisWorldVector == Vector3d.OrtX)
                        {
                            // The side depends on whether the partner axis is reversed, and the
                            // secondary axes flip that choice through the XOR.
                            if (primary.Reversed ^ isForAxes2)
                                outSideBottomSpace += axis._thickness;
                            else
                                outSideTopSpace += axis._thickness;
                            if (axis.Reversed)
                                outSideRightSpace += getArrowLen(axis);
                            else
                                outSideLeftSpace += getArrowLen(axis);

                        }
                        else if (axis.AxisWorldVector == Vector3d.OrtY)
                        {
                            if (primary.Reversed ^ isForAxes2)
                                outSideLeftSpace += axis._thickness;
                            else
                                outSideRightSpace += axis._thickness;
                            // Arrow room for Y-direction axes is truncated to whole units, unlike
                            // the X branch.
                            if (!axis.Reversed)
                                outSideBottomSpace += (int)getArrowLen(axis);
                            else
                                outSideTopSpace += (int)getArrowLen(axis);
                        }

                        maxMarginLeft = Math.Max(maxMarginLeft, axis.Margins.Left);
                        maxMarginRight = Math.Max(maxMarginRight, axis.Margins.Right);
                        maxMarginTop = Math.Max(maxMarginTop, axis.Margins.Top);
                        maxMarginBottom = Math.Max(maxMarginBottom, axis.Margins.Bottom);
                    }
                }
                // Each side compares with the margin field as named in these four lines: right
                // with Left, left with Right, bottom with Top and top with Bottom.
                outSideRightSpace = Math.Max(outSideRightSpace, maxMarginLeft);
                outSideLeftSpace = Math.Max(outSideLeftSpace, maxMarginRight);
                outSideBottomSpace = Math.Max(outSideBottomSpace, maxMarginTop);
                outSideTopSpace = Math.Max(outSideTopSpace, maxMarginBottom);

                // adjust screen region
                bounds.Offset(outSideRightSpace, outSideBottomSpace);
                bounds.Width -= outSideRightSpace + outSideLeftSpace;
                bounds.Height -= outSideBottomSpace + outSideTopSpace;
            }
        }

        /// <summary>
        /// Only primary axes get arrow room: 1.9 times three times the line weight, with a floor of
        /// 2 on the weight. A weight of 1 gives 11.4, a weight of 4 gives 22.8, and a secondary
        /// axis gives 0.
        /// </summary>
        private float getArrowLen(Axis axis)
        {
            float len = 0;
            if (axis.IsPrimary)
                len = (3 * Math.Max(axis.Line.Weight, 2.0f));
            return len * 1.9f;
        }

        /// <summary>
        /// Saves the device state by hand and restores it in the finally block, so an early return
        /// or an exception still clears the clip and restores the state.
        /// </summary>
        protected override void draw(Device device)
        {
            base.draw(device);
            object savedState = device.CurrentState;
            try
            {
                prepareDevice(device);
                RectangleF calcBounds = new RectangleF(
                    boundRect.Left + Padding.Left,
                    boundRect.Top + Padding.Top,
                    boundRect.Width - Padding.Horizontal,
                    boundRect.Height - Padding.Vertical
                    );

                // refine device OuputRect and then calculate world size
                if (!calcTransformation(device, calcBounds)) return;

                axisX2._isSecondAxis = true;
                axisY2._isSecondAxis = true;

                float width, newWidth;
                float height, newHeight;
                // With IsInvertedXY set, the world height feeds the X axes and the world width
                // feeds the Y axes.
                width = newWidth = !_isInvertedXY ? _worldBoundaries.Width : _worldBoundaries.Height;
                height = newHeight = !_isInvertedXY ? _worldBoundaries.Height : _worldBoundaries.Width;

                // calcTransformation re-reads axis thickness and margins through AdjustBounds, so
                // the axes are re-prepared and the box refitted until width and height each move
                // by no more than one unit. Inside the loop its return value is not checked.
                do
                {
                    width = newWidth;
                    height = newHeight;

                    axisX.SetWorldCoords(0.0f, width);
                    axisY.SetWorldCoords(0.0f, height);
                    axisX2.SetWorldCoords(0.0f, width);
                    axisY2.SetWorldCoords(0.0f, height);
                    axisZ.SetWorldCoords(0.0f, _worldBoundaries.Depth);

                    axisX.Prepare(device);
                    axisY.Prepare(device);
                    axisX2.Prepare(device);
                    axisY2.Prepare(device);
                    axisZ.Prepare(device);

                    // refine device OuputRect and then calculate world size
                    calcTransformation(device, calcBounds);

                    newWidth = !_isInvertedXY ? _worldBoundaries.Width : _worldBoundaries.Height;
                    newHeight = !_isInvertedXY ? _worldBoundaries.Height : _worldBoundaries.Width;
                } while (
                    Math.Abs(width - newWidth) > 1 ||
                    Math.Abs(height - newHeight) > 1);

                // Positioned axes get an offset in world units, taken from where their Position
                // falls on the partner axis.
                if (axisX._isAxisPositioned)
                    axisX._positionOffset = axisY.ToWorldFromValue(axisX.Position);
                if (axisY._isAxisPositioned)
                    axisY._positionOffset = axisX.ToWorldFromValue(axisY.Position);

                if (axisX2._isAxisPositioned)
                    axisX2._positionOffset = axisY2.ToWorldFromValueForSecondAxis(axisX2.Position);
                if (axisY2._isAxisPositioned)
                    axisY2._positionOffset = axisX2.ToWorldFromValueForSecondAxis(axisY2.Position);

                device.InputRegion = _worldBoundaries;
                device.OutputRegion = Rectangle.Ceiling(_outputRectangle);

                // draw walls with axes
                if (!hideWallsAndAxes)
                {
                    // Wall ranges are lent to the walls only for this first set of walls.
                    _wallYZ._wallRanges = _wallXY._wallRanges = _wallZX._wallRanges = wallRanges;
                    // Walls that IsPlaneOrientedToFace accepts are drawn before the layers, and
                    // the rest after them, so each wall and both secondary axes are drawn exactly
                    // once. The secondary axes travel with WallXY.
                    if (IsPlaneOrientedToFace(device, _wallXY))
                    {
                        _wallXY.DrawAll(device);
                        DrawAxis(device, axisX2, axisY, true);
                        DrawAxis(device, axisY2, axisX, true);
                    }
                    if (IsPlaneOrientedToFace(device, _wallZX))
                        _wallZX.DrawAll(device);
                    if (IsPlaneOrientedToFace(device, _wallYZ))
                        _wallYZ.DrawAll(device);
                    _wallYZ._wallRanges = _wallXY._wallRanges = _wallZX._wallRanges = null;
                }

                // draw layers (sorted)
                device.SetClip(NoFeetWorld ? this.boundRect : calcBounds);
                ArrayList layersSorted = new ArrayList();
                foreach (ChartLayer layer in chartLayers)
                {
                    if (layer.Visible)
                        layersSorted.Add(layer);
                }
                // zPos is each layer's Z minus the previous layer's Z, so layers at Z 0, 1 and 3
                // receive 0, 1 and 2.
                layersSorted.Sort(new ChartLayer.ZOrderComparer(true));
                float moveZ = 0;
                LayerDrawContext layerDrawContext = new LayerDrawContext();
                layerDrawContext.device = device;
                layerDrawContext.zScale = _worldBoundaries.Depth;
                foreach (ChartLayer layer in layersSorted)
                {
                    layerDrawContext.zPos = layer.Z - moveZ;
                    layer.Draw(ref layerDrawContext);
                    moveZ = layer.Z;
                }
                device.SetClip(boundRect);

                // draw walls with axes
                if (!hideWallsAndAxes)
                {
                    if (!IsPlaneOrientedToFace(device, _wallXY))
                    {
                        _wallXY.DrawAll(device);
                        DrawAxis(device, axisX2, axisY, true);
                        DrawAxis(device, axisY2, axisX, true);
                    }
                    if (!IsPlaneOrientedToFace(device, _wallZX))
                        _wallZX.DrawAll(device);
                    if (!IsPlaneOrientedToFace(device, _wallYZ))
                        _wallYZ.DrawAll(device);
                }
                // Primary axes are drawn after walls and layers, so they sit on top.
                DrawAxis(device, axisX, axisY, false);
                DrawAxis(device, axisY, axisX, false);
                // Marker layers are collected in the context while the layers draw, then drawn
                // last and their positions released.
                foreach (MarkerLayer layer in layerDrawContext.MarkerLayers)
                {
                    layer.Draw(layerDrawContext.device);
                    layer.ReleaseMarkerPositions();
                }
            }
            catch (Exception ex)
            {
                // A NotEnoughSpaceException ends drawing quietly; any other exception is rethrown.
                if (!(ex is NotEnoughSpaceException))
                    throw ex;
            }
            finally
            {
                device.SetClip(RectangleF.Empty);
                device.CurrentState = savedState;
            }
        }

        /// <summary>
        /// Places the axis plane and draws the axis. Primary axes sit at the back depth. X2 (Y2
        /// when inverted) sits at the world height, and the other secondary axis at the world
        /// width. When invertInsideValue is true, IsAxisInside is flipped for this call only and
        /// restored afterwards.
        /// </summary>
        private void DrawAxis(Device device, Axis axis, Axis adjacentAxis, bool invertInsideValue)
        {
            if (hideWallsAndAxes)
                return;
            if (axis == null || adjacentAxis == null)
                return;
            if (invertInsideValue)
                axis.IsAxisInside = !axis.IsAxisInside;
            Vector3d pos;
            if (axis != axisX2 && axis != axisY2)
            {
                pos = Vector3d.OrtZ * (float)_worldBoundaries.Depth;
            }
            else if (axis == axisX2 ^ _isInvertedXY)
            {
                pos = Vector3d.OrtY * (float)_worldBoundaries.Height;
            }
            else
            {
                pos = Vector3d.OrtX * (float)_worldBoundaries.Width;
            }
            // The second plane direction points toward or away from the adjacent axis depending on
            // IsAxisInside.
            device.SetPlane(pos, axis.AxisWorldVector, adjacentAxis.AxisWorldVector * (axis.IsAxisInside ? 1 : -1));
            axis.DrawAll(device);
            if (invertInsideValue)
                axis.IsAxisInside = !axis.IsAxisInside;
        }

        /// <summary>
        /// Asks the device whether the plane through the origin spanned by the wall's two axis
        /// directions faces the observer.
        /// </summary>
        public static bool IsPlaneOrientedToFace(Device device, Wall wall)
        {
            return device.IsPlaneOrientedToObserver(Vector3d.Zero, wall.Axis1.AxisWorldVector, wall.Axis2.AxisWorldVector);
        }

        /// <summary>
        /// Vertical elasticity of 1 against a horizontal elasticity of 2 for this region.
        /// </summary>
        public override float VerticalElasticity { get { return 1.0f; } }
        public override float HorizontalElasticity { get { return 2.0f; } }

        #endregion
    }

}
