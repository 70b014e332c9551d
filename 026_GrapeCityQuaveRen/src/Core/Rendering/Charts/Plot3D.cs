/*
 * Holds the 3D chart world (axes, walls, series layers, projection and lighting settings) and
 * turns it into a projected drawing in three stages. Prepare copies the view settings to the
 * device, derives each auto-scaled axis range from the visible layers' data, orients every axis
 * against its neighbour and prepares all child items. SetBoundRect reserves room for axis labels,
 * then searches for the world size and screen rectangle that let the projected world box fill the
 * available area, and lays out the axes in that world. Draw reads the worldSize and boundRect
 * computed there, places the walls, draws each layer in its own depth slice, then the axes and
 * reference lines, and records the plot area. The cached, Z-sorted list of visible layers is
 * shared by all stages and rebuilt on each Prepare.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using LayoutDevice = GrapeCity.QuaveRen.Core.Rendering.Charts.ChartPlane;
    /// <summary>
    /// Represents the three-dimensional world
    /// in which the data is displayed.
    /// </summary>
	internal sealed class Plot3D : ChartBlock
	{
        /// <summary>
        /// Host chart; Draw reads its chart type to decide whether the base block is drawn first.
        /// </summary>
        private ChartHost chart;
        /// <summary>
        /// Depth of the world as a fraction of its width, used only for non-orthogonal projections;
        /// with a 1000-unit wide world the default gives a depth of 400.
        /// </summary>
        private float zDepthRatio = 0.4f;
        /// <summary>
        /// Projection, rotation and perspective values are copied onto every device by
        /// PrepareDevice, so layout and drawing see the same view.
        /// </summary>
        private ProjectionType projection;
        private float rotationAngleX;
        private float rotationAngleY;
        /// <summary>The DX to apply for orthographic projections.</summary>
        private float orthoDX = 0.1f;
        /// <summary>The DY to apply for orthographic projections.</summary>
        private float orthoDY = 0.2f;
        /// <summary>
        /// Copied to the device as its PerspectiveRatio in PrepareDevice.
        /// </summary>
        private float perspectiveRatio;
        /// <summary>
        /// All layers of the chart; only the visible ones take part in scaling and drawing, through
        /// SeriesLayers.
        /// </summary>
        private LayerCollection2 layers;

        private ChartAxis2 axisX;
        private ChartAxis2 axisZ;
        private ChartAxis2 axisX2;
        /// <summary>
        /// Y axes in order; several members index the first entry directly (Prepare calls First(),
        /// CalcMaximalBounds reads AxesY[0]), so at least one Y axis must be present before layout.
        /// </summary>
        public readonly List<ChartAxis2> AxesY = new List<ChartAxis2>();

		/// <summary>
		/// Only wallZX is created by the constructor; wallXY and wallYZ stay null until assigned
		/// through their properties.
		/// </summary>
		private Wall2 wallXY;
		private Wall2 wallZX;
		private Wall2 wallYZ;

		/// <summary>
		/// Ranges handed to the three walls for the duration of wall drawing in Draw.
		/// </summary>
		private WallRangeCollection wallRanges;

		/// <summary>
		/// Copied to the projected device only, so it affects drawing but not layout.
		/// </summary>
		private float directionalLightRatio;

		/// <summary>
		/// Defaults to light from infinity; copied with the light source to the projected device in
		/// PrepareProjectedDevice.
		/// </summary>
		private bool infiniteLightSource = true;

        /// <summary>
        /// When set, SetBoundRect insets by 2% instead of 240 units, and label layout, wall drawing
        /// and axis drawing skip the axes.
        /// </summary>
        private bool hideWallsAndAxes;
        /// <summary>
        /// When set, the projected bounds are taken as the whole output region and the layers are
        /// clipped to that region instead of the computed world bounds.
        /// </summary>
        private bool noFeetWorld;

        /// <summary>
        /// Determines whether any light is based at infinity.
        /// </summary>
		/// <value>
        /// If True, the data lighting will appear to come from infinity, 
        /// e.g. from beyond the picture boundaries,
        /// so that the direction of light beam is the same in every point of charting area. 
        /// The direction of light can be set by LightSource property. 
        /// If False, the data lighting will appear to come from the certain point, 
        /// which can be set as the LightSource property,
        /// so that the direction of light beam is the different in every point of charting area. 
        /// </value>
		public bool InfiniteLightSource
		{
			get
			{
				return infiniteLightSource;
			}
			set
			{
				infiniteLightSource = value;
			}
		}

        /// <summary>
        /// Light position used when InfiniteLightSource is false.
        /// </summary>
        private Vector3d lightSource = new Vector3d(1, -1, 100);

        /// <summary>
        /// Sets the coordinates of the certain point for light sourse.
        /// </summary>
        /// <value>
        /// The certain point, from which the data lighting will appear to come.
        /// This property works if the InfiniteLightSource property is set to False.
        /// </value>
		public Vector3d LightSource
		{
			get
			{
				return this.lightSource;
            }
            set
            {
                lightSource = value;
            }
        }


        /// <summary>
        /// Specifies whether the value and category axes are swapped.
        /// </summary>
		public bool SwappedAxes
		{
			// The category axis normally runs along world X; any other direction means the chart
			// is drawn with axes swapped, which makes SetBoundRect exchange world width and height
			// and Draw switch the device to a left-handed world.
			get { return null != AxisX && AxisX.AxisDirection != AxisDirection.X; }
		}

		// Reference Lines
		private List<ReferenceLineItem> refLines;
        /// <summary/>
		public List<ReferenceLineItem> ReferenceLines
		{
			get	{ return refLines; }
			private set { refLines = value; }
		}

        /// <summary>
        /// Screen rectangle that the projected world occupies, computed by CalcMaxRectangle; it
        /// differs from the base block's BoundRect, which is the whole block area.
        /// </summary>
        private RectangleF boundRect = RectangleF.Empty;
		/// <summary>
		/// World extent in world units, set by CalcMaxRectangle and used for axis layout, device
		/// input region and layer depth.
		/// </summary>
		private Size3D worldSize = new Size3D(0,0,0);
        /// <summary>
        /// BoundRect shifted by the device output origin in Draw; used as the clip region while
        /// axes are drawn.
        /// </summary>
        private RectangleF boundRectWithOffset;
        internal RectangleF PlotBounds
        {
            get
            {
                return boundRect;
            }
        }

        internal ChartHost Chart
        {
            get { return chart; }
        }

        /// <summary/>
        public RectangleF BoundRectWithOffset
        {
            get { return boundRectWithOffset; }
            private set { boundRectWithOffset = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Plot3D"/> class.
        /// </summary>
        /// <param name="chart"></param>
		public Plot3D( ChartHost chart )
		{
            this.chart = chart;
            // Layers receive this plot as their owner.
            layers = new LayerCollection2(this);

            // The primary and secondary X axes are category axes, the Z axis is a value scale; Y
            // axes must be added to AxesY from outside.
            axisX = new CategoryAxis2(this, AxisDirection.X);
            axisX2 = new CategoryAxis2(this, AxisDirection.X);
            axisZ = new ValueAxisScale(this, AxisDirection.Z);

            wallZX = new Wall2(AxisZ, AxisX);
            // The secondary X axis starts hidden but is still prepared and laid out like the
            // primary one.
            axisX2.Visible = false;
         
			wallRanges = new WallRangeCollection();
			ReferenceLines = new List<ReferenceLineItem>();
		}

		#region computing
		/// <summary/>
		public void CalcAxesMinMax( )
		{
            // Public entry to the same range computation that Prepare performs.
            CalcAxesMinMax2();
		}

        /// <summary>
        /// Lazy cache behind SeriesLayers; Prepare sets it to null so each pass picks up the
        /// current layer visibility.
        /// </summary>
        private ArrayList seriesLayers = null;

        #region Layers

        public LayerCollection2 Layers
        {
            get { return layers; }
        }
        private ArrayList SeriesLayers
        {
            get
            {
                // Built once per Prepare from the visible layers only, sorted by LayerZComparer;
                // Draw walks this order to give each layer the depth slice between its Z and the
                // previous layer's Z.
                if (seriesLayers == null)
                {
                    seriesLayers = new ArrayList();
                    foreach (ChartLayer2 layer in Layers)
                    {
                        if (layer.Visible)
                            seriesLayers.Add(layer);
                    }
                    seriesLayers.Sort(new ChartLayer2.LayerZComparer(true));
                }
                return seriesLayers;
            }
        }

        #endregion

        #region projection
        /// <summary/>
        public ProjectionType Projection
        {
            get { return projection; }
            set { projection = value; }
        }

        /// <summary/>
        public float RotationAngleX
        {
            get { return rotationAngleX; }
            set { rotationAngleX = value; }
        }

        /// <summary/>
        public float RotationAngleY
        {
            get { return rotationAngleY; }
            set { rotationAngleY = value; }
        }

        /// <summary/>
        public float OrthoDX
        {
            get { return orthoDX; }
            set { orthoDX = value; }
        }

        /// <summary/>
        public float OrthoDY
        {
            get { return orthoDY; }
            set { orthoDY = value; }
        }

        /// <summary/>
        public float PerspectiveRatio
        {
            get { return perspectiveRatio; }
            set { perspectiveRatio = value; }
        }

        /// <summary/>
        public float ZDepthRatio
        {
            get { return zDepthRatio; }
            set { zDepthRatio = value; }
        }
        #endregion

        /// <summary>
        /// Represents the X axis.
        /// </summary>
        /// <value>The X axis.</value>
        public ChartAxis2 AxisX
        {
            get { return axisX; }
            set
            {
                // Rebinds the walls that use the X axis; the XY wall is updated only once a Y axis
                // exists, since it pairs X with the first Y axis.
                axisX = value;
                if (AxesY.Count > 0)
                    SetWallAxes(WallXY, axisX, AxesY[0]);
                SetWallAxes(WallZX, axisX, axisZ);
            }
        }

        /// <summary>
        /// Represents the secondary X axis.
        /// </summary>
        public ChartAxis2 AxisX2
        {
            get			{ return axisX2; }
            set
            {
                axisX2 = value;
                // Keeps the XY wall's secondary axis in step with the new secondary X axis.
                if (WallXY.SecAxis1 != axisX2)
                    WallXY.SecAxis1 = axisX2;
            }
        }

		/// <summary>
		/// Represents the Z axis.
		/// </summary>
		/// <value>The Z axis.</value>	
		public ChartAxis2 AxisZ
		{
			get { return axisZ;}
            set
            {
                // Rebinds the ZX wall and, when a Y axis exists, the YZ wall to the new Z axis.
                axisZ = value;
                SetWallAxes(WallZX, axisX, axisZ);
                if (AxesY.Count > 0)
                    SetWallAxes(WallYZ, AxesY[0], axisZ);
            }
		}

        #region WallRanges
        /// <summary/>
		public bool HideWallsAndAxes
        {
            get { return hideWallsAndAxes; }
            set { hideWallsAndAxes = value; }
        }

        /// <summary/>
		public bool NoFeetWorld
        {
            get { return noFeetWorld; }
            set { noFeetWorld = value; }
        }

        /// <summary>
        /// Skips a null wall and assigns an axis only when it differs from the current one, so
        /// Wall2 setters run only on a real change.
        /// </summary>
        private void SetWallAxes(Wall2 wall, ChartAxis2 axis1, ChartAxis2 axis2)
        {
            if (wall == null)
                return;
            if (wall.Axis1 != axis1)
                wall.Axis1 = axis1;
            if (wall.Axis2 != axis2)
                wall.Axis2 = axis2;
        }

		/// <summary/>
		public Wall2 WallXY
		{
			get { return wallXY; }
            set{
                // Binds the new wall to X and the first Y axis, the second Y axis as its secondary
                // vertical axis when there is one, and the secondary X axis.
                wallXY = value;
                if (AxesY.Count > 0)
                    SetWallAxes(wallXY, axisX, AxesY[0]);
                if (AxesY.Count > 1 && wallXY.SecAxis2 != AxesY[1])
                    wallXY.SecAxis2 = AxesY[1];
                if (WallXY.SecAxis1 != axisX2)
                    WallXY.SecAxis1 = axisX2;
            }

		}

        /// <summary/>
		public Wall2 WallYZ
		{
			get { return wallYZ; }
            set{
                // Pairs the YZ wall with the first Y axis and the Z axis when a Y axis exists.
                wallYZ = value;
                if (AxesY.Count > 0)
                    SetWallAxes(wallYZ, AxesY[0], axisZ);
            }
		}

        /// <summary/>
		public Wall2 WallZX
		{
			get { return wallZX; }
			set
            {
                wallZX = value;
                SetWallAxes(wallZX, axisZ, axisX);
            }
		}

        /// <summary/>
		public WallRangeCollection WallRanges
		{
			get	{ return wallRanges; }
			set	{ wallRanges = value; }
        }
        #endregion

        /// <summary/>
        public float DirectionalLightRatio
		{
			get	{ return directionalLightRatio; }
			set	{ directionalLightRatio = value; }
		}

        /// <summary>
        /// Prepares the <see paramref="device"/> and the chart objects for rendering.
        /// </summary>
		/// <param name="device">Device on which the chart is rendered</param>
        public override void Prepare( LayoutDevice device )
		{
            // Drops the layer cache so visibility changes since the last pass are reflected in
            // scaling and preparation.
            seriesLayers = null;
            // Device changes made during preparation happen inside a state scope that is disposed
            // at the end of the block.
            using (new ProjectedDeviceBase.StateScope(device))
            {
                PrepareDevice(device);
                // Preparation works against a fixed 100×100×100 world; the axis orientation tests
                // in PrepareAxis use this region.
                device.InputRegion = new Size3D(100, 100, 100);
                // Each axis carries the thickness of the wall next to it, or 0 when that wall is
                // hidden or absent; CalcMaximalBounds widens the world box by this amount.
                axisX.AdjacentWallWeight = wallZX.Visible ? wallZX.Width : 0;
                foreach (ChartAxis2 yAxis in AxesY)
                    yAxis.AdjacentWallWeight = wallYZ != null && wallYZ.Visible ? wallYZ.Width : 0;
                // Ranges must be known before PrepareAxis, which turns an axis Position into a
                // fraction of the adjacent axis range.
                CalcAxesMinMax2();
                // X is oriented against the first Y axis, and each Y axis against X.
                PrepareAxis(device, axisX, AxesY.First());
                foreach (ChartAxis2 yAxis in AxesY)
                    PrepareAxis(device, yAxis, axisX);

                // Go through and prepare all items
                axisX.Prepare(device);
                axisX2.Prepare(device);
                foreach (ChartAxis2 yAxis in AxesY)
                    yAxis.Prepare(device);

                axisZ.Prepare(device);

                foreach (ReferenceLineItem refLine in ReferenceLines)
                    refLine.Prepare(device);

                if (wallYZ != null) wallXY.Prepare(device);
                if (wallYZ != null) wallYZ.Prepare(device);
                wallZX.Prepare(device);
                // Layers are prepared in the same Z order in which Draw renders them.
                foreach (object obj in SeriesLayers)
                {
                    ChartLayer2 layer = (ChartLayer2)obj;
                    layer.Prepare(device);
                }
                // Wall ranges are prepared after the layers.
                foreach (object obj in wallRanges)
                {
                    WallRange2 range = (WallRange2)obj;
                    range.Prepare(device);
                }
            }

            base.Prepare(device);
		}

        /// <summary>
        /// Works out where an axis line sits and which way its labels extend, from the adjacent
        /// axis. A numeric Position inside the adjacent range is turned once into a fraction, then
        /// the origin and the extent direction are chosen from whether the adjacent axis is
        /// reversed and faces the observer. The results, AxisOriginOrt and AxisExtentVector, are
        /// what Draw scales by worldSize and uses as the drawing plane.
        /// </summary>
        private void PrepareAxis(LayoutDevice device, ChartAxis2 axis, ChartAxis2 adjacentAxis)
        {
            if (!axis.IsAxisPositioned)
            {
                bool invertAdjVectorPosition = false;
                // A NaN Position means the axis has no explicit crossing point and is left
                // unpositioned.
                if (!double.IsNaN(axis.Position))
                {
                    invertAdjVectorPosition = IsAxisValueInRange(axis.Position, adjacentAxis.Min, adjacentAxis.Max);
                }
                else
                {
                    invertAdjVectorPosition = false;
                }
                // Conversion happens only for a value inside the half-open adjacent range, not
                // equal to its Min and with a non-zero span, which keeps the division below from
                // dividing by zero. Example: adjacent range 0..200 and Position 50 give 0.25;
                // Position 0 stays unpositioned.
                axis.IsAxisPositioned = invertAdjVectorPosition && axis.Position != adjacentAxis.Min && adjacentAxis.Min != adjacentAxis.Max;
                if (axis.IsAxisPositioned)
                {
                    axis.Position = (axis.Position - adjacentAxis.Min) / (adjacentAxis.Max - adjacentAxis.Min);
                }
            }
            Vector3d newOrthogonal = Vector3d.OrtZ;
            // With a reversed adjacent axis the origin loses its Z part and moves along the
            // adjacent axis vector, i.e. to its far end.
            if (adjacentAxis.Reversed)
            {
                newOrthogonal.Z = 0;
                newOrthogonal = newOrthogonal + adjacentAxis.AxisWorldVector;
            }
            // When the adjacent axis points away from the observer, the Z part of the origin is
            // mirrored (0 becomes 1 and 1 becomes 0) so the axis stays on the visible side.
            if (!device.IsVectorOrientedToObserver(Vector3d.Zero, adjacentAxis.AxisWorldVector))
                newOrthogonal.Z = 1 - newOrthogonal.Z;

            // By default labels extend opposite to the adjacent axis direction.
            Vector3d newVector = -adjacentAxis.AxisWorldVector;

            if (Projection == ProjectionType.Orthogonal)
            {
                // In the orthogonal projection, an axis can be reversed only, it cannot tilt to Z-axis.
                if (adjacentAxis.Reversed)
                {
                    newVector = -newVector;
                }
            }
            else
            {
                // In perspective views an origin with Z of 0 extends its labels toward negative Z;
                // otherwise the extent is flipped when the adjacent axis faces away.
                if (newOrthogonal.Z == 0)
                {
                    newVector = -Vector3d.OrtZ;
                }
                else
                {
                    if (!device.IsVectorOrientedToObserver(Vector3d.Zero, adjacentAxis.AxisWorldVector))
                        newVector = -newVector;
                }
            }

            axis.AxisExtentVector = newVector;
            axis.AxisOriginOrt = newOrthogonal;
        }
        /// <summary>
        /// Sets the bounding rectangle for the chart. 
        /// </summary>
        /// <param name="device"></param>
        /// <param name="rc"></param>
        public override void SetBoundRect(LayoutDevice device, RectangleF rc)
        {
            // The device must hold the current view before label space and projected bounds are
            // measured.
            PrepareDevice(device);
            RectangleF bounds;
            if (HideWallsAndAxes)
            {
                // Hidden walls and axes need only a 2% margin per side, e.g. 200 units on each
                // side of a 10000-unit wide rectangle.
                bounds = RectangleF.Inflate(rc, -0.02f * rc.Width, -0.02f * rc.Height);
                base.SetBoundRect( device, bounds );
                bounds = BoundRect;
            }
            else
            {
                base.SetBoundRect( device, rc );
                // Otherwise 240 units are cut from every side of the block bounds; Draw treats
                // BoundRect as twips when it converts it to pixels.
                bounds = RectangleF.Inflate(BoundRect, -240, -240);
            }
            // Label space is removed from bounds first, and the world is then fitted into what
            // remains.
            CalcBoundaries(device, ref bounds);
            CalcMaxRectangle(device, bounds);
            
            // A runaway world size is reported as InvalidLabelScaleException; SetBoundRect does
            // not catch it, so it reaches the caller.
            if (worldSize.Width > 1e9 || worldSize.Height > 1e9 || worldSize.Depth > 1e9)
                throw new InvalidLabelScaleException("CalcBoundaries failed");
            
            float width = worldSize.Width;
            float height = worldSize.Height;
            // With swapped axes the category axis spans the world height and the value axes the
            // width.
            if (SwappedAxes)
            {
                float tmp = height; height = width; width = tmp;
            }
            axisX.Layout(0, width);

            foreach (ChartAxis2 yAxis in AxesY)
                yAxis.Layout(0, height, width);
            axisZ.Layout(0, worldSize.Depth);

            axisX2.Layout(0, width);

            // Reference lines receive the same width and height as the axes, after any swap.
            foreach (ReferenceLineItem refLine in ReferenceLines)
                refLine.Layout(width, height);
            
        }

        /// <summary>
        /// Adds lighting on top of the view settings; only Draw uses this, because lighting does
        /// not affect layout.
        /// </summary>
        private void PrepareProjectedDevice(ProjectedDeviceBase device)
        {
            PrepareDevice(device);
            device.DirectionalLightRatio = directionalLightRatio;
            device.InfiniteLightSource = infiniteLightSource;
            device.LightSource = lightSource;
        }

        /// <summary>
        /// Called at the start of Prepare, SetBoundRect and CalcBoundaries, so each measurement
        /// uses the plot's current projection.
        /// </summary>
        private void PrepareDevice(DeviceBase device)
        {
            device.RotationAngleX = RotationAngleX;
            device.RotationAngleY = RotationAngleY;
            device.DX = OrthoDX;
            device.DY = OrthoDY;
            device.Projection = Projection;
            device.PerspectiveRatio = perspectiveRatio;
        }

        /// <summary>
        /// Computes ActualMin and ActualMax for every auto-scaled axis found in the visible layers,
        /// with one branch for category axes, one for ValueAxis2 and one for the remaining axes,
        /// which are cast to ValueAxisScale.
        /// </summary>
        private void CalcAxesMinMax2()
        {
            Hashtable autoScaleAxes = new Hashtable(4);
            CollectAutoScaleAxes (autoScaleAxes);

            foreach(ChartAxis2 axis in autoScaleAxes.Keys)
            {
                AutoScaleData axisScrollInfo = autoScaleAxes[axis] as AutoScaleData;
                double seriesMin = double.MaxValue;
                double seriesMax = double.MinValue;

                if(axis is CategoryAxis2)
                {
                    // Category range is 0 to the longest series; e.g. adapters with 5 and 8 points
                    // give 0..8.
                    seriesMax = seriesMin = 0;
                    foreach(SeriesDataAdapter dataProxy in axisScrollInfo.DataProxies)
                        seriesMax = Math.Max(seriesMax, dataProxy.Count);

                    // Min autoscale
                    if( (axis.AutoScale & AutoScaleType.Min) == 0 )
                        seriesMin = axis.ActualMin;
                    
                    // Max autoscale
                    if( (axis.AutoScale & AutoScaleType.Max) == 0 )
                        seriesMax = axis.ActualMax;

                    axis.ActualMin = seriesMin;
                    // Max is raised to Min if needed; a fixed ActualMin of 10 with a computed max
                    // of 8 gives 10..10.
                    axis.ActualMax = Math.Max(seriesMin, seriesMax);
                }
                else if(axis is ValueAxis2)
                {
                    ValueAxis2 cas = (ValueAxis2) axis;
                    cas.CalcMinMaxValue(out seriesMin, out seriesMax);

                    cas.AdjustRange(seriesMin, seriesMax, true);

                    // An inverted range after adjustment, such as the MaxValue/MinValue start with
                    // no data, collapses to 0..0.
                    if( seriesMin > seriesMax )
                        seriesMin = seriesMax = 0;

                    cas.ApplyAutoScale(seriesMin, seriesMax, axis.AutoScale);
                }
                else
                {
                    bool all100Stacked = false;
                    if(axis is DataAxis)
                        ((DataAxis) axis).CalcMinMaxValue(out seriesMin, out seriesMax);
                    else
                    {
                        // Each layer starts at 0..0 when stacked, since stacks grow from zero, and
                        // at MaxValue/MinValue otherwise so the first series sets the range.
                        Hashtable layerMinHashTable = new Hashtable(Layers.Count);
                        Hashtable layerMaxHashTable = new Hashtable(Layers.Count);

                        foreach(ChartLayer2 layer in Layers)
                        {
                            if (layer.Renderer is StackedChartRenderer)
                                layerMinHashTable[layer] = layerMaxHashTable[layer] = 0d;
                            else
                            {
                                layerMinHashTable[layer] = double.MaxValue;
                                layerMaxHashTable[layer] = double.MinValue;
                            }
                        }
                        for( int idx = 0; idx< axisScrollInfo.DataProxies.Count; idx++)
                        {
                            ChartLayer2 layer = axisScrollInfo.ProxyIndexToLayerMap[idx] as ChartLayer2;
                            StackedChartRenderer stackedRenderer = layer.Renderer as StackedChartRenderer;

                            // 100% stacked layers are skipped here and get their range from the
                            // per-point pass below.
                            if( stackedRenderer == null || !stackedRenderer.IsStacked100Pct )
                            {
                                double loc_seriesMin;
                                double loc_seriesMax;
                                layer.Renderer.CalcMinMaxValue( axisScrollInfo.DataProxies[idx], out loc_seriesMin, out loc_seriesMax );
                                // Stacked series add up: negative minima extend the bottom and
                                // positive maxima the top; series ranges -2..5 and -1..3 give
                                // -3..8.
                                if (stackedRenderer != null)
                                {
                                    if (loc_seriesMin < 0)
                                        layerMinHashTable[layer] = (double)layerMinHashTable[layer] + loc_seriesMin;
                                    if (loc_seriesMax > 0)
                                        layerMaxHashTable[layer] = (double)layerMaxHashTable[layer] + loc_seriesMax;
                                }
                                else
                                {
                                    layerMinHashTable[layer] = Math.Min( (double)layerMinHashTable[layer], loc_seriesMin );
                                    layerMaxHashTable[layer] = Math.Max( (double)layerMaxHashTable[layer], loc_seriesMax );
                                }
                            }
                        }

                        // Stays true only if every layer in Layers uses a 100% stacked renderer.
                        all100Stacked = true;
                        foreach( ChartLayer2 layer in Layers)
                        {
                            StackedChartRenderer stackedRenderer = layer.Renderer as StackedChartRenderer;
                            if (stackedRenderer == null || !stackedRenderer.IsStacked100Pct)
                            {
                                all100Stacked = false;
                                continue;
                            }
                            int maxDataPoints = 0;
                            foreach( SeriesView2 serie in layer.SeriesViews )
                                maxDataPoints = Math.Max(serie.Series.Count, maxDataPoints);

                            double stacked100PercentMinSeries = 0;
                            double stacked100PercentMaxSeries = 0;
                            for( int pointIndex = 0; pointIndex< maxDataPoints; pointIndex++)
                            {
                                // Each point's stack span is scaled to 100; a point ranging
                                // -20..60 gives coefficient 1.25 and -25..75. Points with zero
                                // span are skipped, which also avoids a division by zero.
                                StackedChartRenderer.CalcPointMinMax( layer, pointIndex, out double loc_seriesMin, out double loc_seriesMax );

                                if( loc_seriesMax != loc_seriesMin )
                                {
                                    double coefficient = 100.0d / ( loc_seriesMax - loc_seriesMin );
                                    stacked100PercentMaxSeries = Math.Max( stacked100PercentMaxSeries,
                                        loc_seriesMax * coefficient );
                                    stacked100PercentMinSeries = Math.Min( stacked100PercentMinSeries,
                                        loc_seriesMin * coefficient );    
                                }
                            }
                            // The layer's range becomes the extreme scaled values, both bounded by
                            // the starting 0.
                            layerMaxHashTable[layer] = stacked100PercentMaxSeries;
                            layerMinHashTable[layer] = stacked100PercentMinSeries;
                        }
                        // All layers are combined; non-stacked layers with no data for this axis
                        // keep their MaxValue/MinValue start and leave the result unchanged, while
                        // stacked ones contribute 0.
                        foreach(double loc_minValue in layerMinHashTable.Values)
                            seriesMin = Math.Min(seriesMin, loc_minValue);
                        
                        foreach(double loc_maxValue in layerMaxHashTable.Values)
                            seriesMax = Math.Max(seriesMax, loc_maxValue);
                    }
                    if( seriesMin > seriesMax )
                        seriesMin = seriesMax = 0;

                    ((ValueAxisScale)axis).ApplySmartAutoScale(seriesMin, seriesMax);

                    // When every layer is 100% stacked, smart scaling is not allowed beyond ±100.
                    if( all100Stacked && axis.ActualMax > 100 )
                        axis.ActualMax = 100;
                    if( all100Stacked && axis.ActualMin < -100 )
                        axis.ActualMin = -100;
                }
            }
            autoScaleAxes.Clear();
        }

        /// <summary>
        /// Maps each auto-scaled X or Y axis of the visible layers to the data adapters that feed
        /// it and to the layer each adapter belongs to.
        /// </summary>
        private void CollectAutoScaleAxes(Hashtable autoScaleAxes)
        {
            foreach(ChartLayer2 layer in SeriesLayers)
            {
                ArrayList axisList = new ArrayList(2);

                if(layer.AxisX.AutoScale != AutoScaleType.None)
                    axisList.Add(layer.AxisX);
                if(layer.AxisY.AutoScale != AutoScaleType.None)
                    axisList.Add(layer.AxisY);
                foreach(ChartAxis2 axis in axisList)
                {
                    // X axes read the columns named by ValueIndex1, Y axes those named by
                    // ValueIndex2.
                    SeriesIndexes seriesIndices = axis == layer.AxisX ? SeriesIndexes.ValueIndex1 : SeriesIndexes.ValueIndex2;
                    if( !autoScaleAxes.Contains(axis) )
                        autoScaleAxes.Add( axis, new AutoScaleData() );

                    AutoScaleData axisScrinfo = autoScaleAxes[axis] as AutoScaleData;
                    foreach (SeriesView2 seriesSet in layer.Renderer.GetFilteredSeriesColl())
                    {
                        // Series sets with fewer columns than the renderer's required count are
                        // ignored.
                        if (seriesSet.SeriesSet.Count >= layer.Renderer.SeriesIndex(SeriesIndexes.Count))
                        {
                            int[] xSeriesIndices = layer.Renderer.SeriesIndexA(seriesIndices);
                            if (xSeriesIndices == null)
                            {
                                // When the renderer names no columns, category axes fall back to
                                // column 0 and other axes skip this series set.
                                if (!(axis is CategoryAxis2))
                                    continue;
                                xSeriesIndices = new int[] { 0 };
                            }
                            foreach (int chartIndex in xSeriesIndices)
                            {
                                SeriesDataAdapter dataProxy = seriesSet.SeriesSet[chartIndex];
                                // An adapter is added only once; if several layers share it, the
                                // map keeps the layer seen last.
                                int proxyIndex = axisScrinfo.DataProxies.IndexOf(dataProxy);
                                if (proxyIndex < 0)
                                    proxyIndex = axisScrinfo.DataProxies.Add(dataProxy);
                                axisScrinfo.ProxyIndexToLayerMap[proxyIndex] = layer;
                            }
                        }
                    }
                }
            }
        }
		#endregion

		/// <summary>
		/// Finds the world size and screen rectangle that let the projected world box fill
		/// screenArea while keeping its proportions. Each pass projects the current world, measures
		/// how far the projected bounds must scale to fit, scales and shifts boundRect by the
		/// smaller factor, and feeds the new width back as the world width, so after the second
		/// pass world units track screen width.
		/// </summary>
		private void CalcMaxRectangle( DeviceBase device, RectangleF screenArea )
		{
            using (new ProjectedDeviceBase.StateScope(device))
            {
                float screenWidth = screenArea.Width;
                float screenHeight = 0;

                // ratioP keeps the world's height-to-width proportion equal to the screen area's;
                // 1000×600 gives 0.6.
                float ratioP = 1;
                if ( screenWidth > screenHeight )
                {
                    ratioP = screenArea.Height / screenArea.Width;
                }

                // This local shadows the field so orthogonal projections get a world with zero
                // depth.
                float zDepthRatio = 0;
                if (projection != ProjectionType.Orthogonal)
                    zDepthRatio = this.zDepthRatio;

                float ratioZ = zDepthRatio;
                float size = 1000f;

                for (int pass = 0; pass < 2; pass++)
                {
                    this.worldSize = new Size3D(
                        (int)size, (int)(size * ratioP), (int)(size * ratioZ));

                    boundRect = screenArea;
                    RectangleF calc_bounds = CalcMaximalBounds(device);
                    
                    // Shrink bounds, such that the ratio is kept.
                    float xRatio = screenArea.Width / calc_bounds.Width;
                    float yRatio = screenArea.Height / calc_bounds.Height;
                    RectangleF calc_bounds_2 = screenArea;
                    
                    // The area is cut on the side with slack so the target keeps the projected
                    // proportions; in the example the height shrinks to 600×0.8/1.2 = 400,
                    // centred.
                    if (xRatio > yRatio)
                    {
                        float newWidth = (calc_bounds_2.Width * yRatio) / xRatio;
                        calc_bounds_2.Inflate(-(calc_bounds_2.Width - newWidth) / 2, 0);
                    }
                    else
                    {
                        float newHeight = (calc_bounds_2.Height * xRatio) / yRatio;
                        calc_bounds_2.Inflate(0, -(calc_bounds_2.Height - newHeight) / 2);
                    }
                    // Shift physical coordinates
                    boundRect.X += xRatio * (calc_bounds_2.X - calc_bounds.X);
                    boundRect.Y += yRatio * (calc_bounds_2.Y - calc_bounds.Y);

                    // Scaling by the smaller factor keeps the box inside the area; in the example
                    // boundRect goes from 1000×600 to 800×480.
                    float min = Math.Min(xRatio, yRatio);
                    boundRect.Width *= min;
                    boundRect.Height *= min;

                    size = boundRect.Width;
                }
            }
		}
		
		/// <summary>
		/// Projects the world box, widened by adjacent wall thickness, onto the current boundRect
		/// and returns the screen rectangle it covers.
		/// </summary>
		private RectangleF CalcMaximalBounds(DeviceBase device)
		{
            device.InputRegion = worldSize;
            device.OutputRegion = Rectangle.Ceiling(boundRect);

            Rectangle rect = device.OutputRegion;
            // An output region of 1 pixel or less in width or height yields an empty rectangle.
            if (rect.Width <= 1 || rect.Height <= 1)
                return RectangleF.Empty;

            if (this.NoFeetWorld)
                return (RectangleF)device.OutputRegion;

            // An adjacent wall might be positioned below the axis.
            // Then, the width of the wall has to be added to the boundaries.

            Size3D newInputRegionMax = worldSize;

            Vector3d origin = Vector3d.Zero;

            // Walls next to X and the first Y axis widen the box along that axis direction; the
            // origin moves back along Y, and along X only when the axis faces the observer.
            foreach (ChartAxis2 axis in new ChartAxis2[] { axisX, AxesY[0] })
            {
                int weight = (int)axis.AdjacentWallWeight;
                if (weight > 0)
                {
                    if (axis.AxisWorldVector.X != 0)
                        newInputRegionMax.Width += weight;
                    if (axis.AxisWorldVector.Y != 0)
                        newInputRegionMax.Height += weight;

                    if (axis.AxisWorldVector.X != 0 && device.IsVectorOrientedToObserver(Vector3d.Zero, axis.AxisWorldVector))
                        origin.X -= weight;
                    if (axis.AxisWorldVector.Y != 0)
                        origin.Y -= weight;
                }
            }
            // The XY wall's thickness extends the box behind the front plane along Z.
            if (WallXY.Width > 0)
            {
                origin.Z = origin.Z - WallXY.Width;
                newInputRegionMax.Depth = newInputRegionMax.Depth + (int)WallXY.Width;
            }

            PointF[] points1 = new PointF[] {
                                            new PointF(origin.X, origin.Y),
                                            new PointF(origin.X + newInputRegionMax.Width, origin.Y),
                                            new PointF(origin.X + newInputRegionMax.Width, origin.Y + newInputRegionMax.Height),
                                            new PointF(origin.X, origin.Y + newInputRegionMax.Height),
                                            };
            PointF[] points2 = points1.Clone() as PointF[];

            // Front and back faces of the box are projected separately; the bounds of their 8
            // corners are the box's screen bounds.
            device.SetPlane(new Vector3d(0f, 0f, origin.Z), Vector3d.OrtX, Vector3d.OrtY);
            points1 = device.TransformPoints(points1);

            device.SetPlane(new Vector3d(0f, 0f, origin.Z + newInputRegionMax.Depth), Vector3d.OrtX, Vector3d.OrtY);
            points2 = device.TransformPoints(points2);

            PointF[] points = new PointF[8];
            points1.CopyTo((Array)points, 0);
            points2.CopyTo((Array)points, 4);
            RectangleF res = GeometryUtils.GetPolygonBounds(points);

            return res;
		}
		
		/// <summary>
		/// Removes room for axis labels from screenArea: left and right first from axis widths,
		/// then top and bottom after a trial layout of the world to learn how much screen length
		/// the X axis gets.
		/// </summary>
		private void CalcBoundaries( LayoutDevice device, ref RectangleF screenArea )
		{
            // Areas under 10 units in either direction are left unchanged.
            if (device.OutputRegion.Width < 10 || device.OutputRegion.Height <= 10
                || screenArea.Height < 10 || screenArea.Width < 10)
                return;

            bool hideYAxis = false;
            List<ChartAxis2> axisList = new List<ChartAxis2>();

            if (HideWallsAndAxes == false)
            {
                if (AxisX.Visible)
                    axisList.Add(AxisX);
                axisList.AddRange(AxesY.Where(axis => axis.Visible));
            }
            float topLabelHeight = 0;
            float leftLabelHeight = 0;
            float rightLabelHeight = 0;
            float bottomLabelHeight = 0;
            ChartAxis2 lastAxisLabelsBreaks = null;

            foreach (ChartAxis2 axis in axisList)
            {
                // Top and bottom label widths add up, and the last such axis is the one whose
                // labels are laid out below.
                if (axis.LabelsPosition == ElementsPosition.Bottom)
                {
                    lastAxisLabelsBreaks = axis;
                    bottomLabelHeight += axis.Width;
                }
                else if (axis.LabelsPosition == ElementsPosition.Top)
                {
                    lastAxisLabelsBreaks = axis;
                    topLabelHeight += axis.Width;
                }
                else if (axis.LabelsPosition == ElementsPosition.Left)
                {
                    // A second axis on the same side sets hideYAxis, after which the side's common
                    // extent is used instead of each axis's own width when shrinking.
                    if (leftLabelHeight > 0)
                        hideYAxis = true;
                    leftLabelHeight = Math.Max(leftLabelHeight, axis.Width + (float)axis.Offset);
                }
                else if (axis.LabelsPosition == ElementsPosition.Right)
                {
                    if (rightLabelHeight > 0)
                        hideYAxis = true;
                    rightLabelHeight = Math.Max(rightLabelHeight, axis.Width + (float)axis.Offset);
                }
            }

            // Side labels may take at most 80% of the width; left 600 and right 400 in a 1000-wide
            // area give ratio 0.8.
            if (leftLabelHeight + rightLabelHeight > screenArea.Width * 0.8f)
            {
                float ratio = screenArea.Width * 0.8f / (leftLabelHeight + rightLabelHeight);
                foreach (ChartAxis2 axis in axisList)
                {
                    if (axis.LabelsPosition == ElementsPosition.Left && leftLabelHeight > 0)
                    {
                        if (hideYAxis)
                            axis.SetMaxExtent(leftLabelHeight * ratio);
                        else
                            axis.SetMaxExtent(axis.Width * ratio);
                    }
                    if (axis.LabelsPosition == ElementsPosition.Right && rightLabelHeight > 0)
                    {
                        if (hideYAxis)
                            axis.SetMaxExtent(rightLabelHeight * ratio);
                        else
                            axis.SetMaxExtent(axis.Width * ratio);
                    }
                }
                // Side widths are measured again from the axes after their limits are set, this
                // time without offsets.
                rightLabelHeight = leftLabelHeight = 0;
                foreach (ChartAxis2 axis in axisList)
                {
                    if (axis.LabelsPosition == ElementsPosition.Left)
                        leftLabelHeight = Math.Max(leftLabelHeight, axis.Width);
                    if (axis.LabelsPosition == ElementsPosition.Right)
                        rightLabelHeight = Math.Max(rightLabelHeight, axis.Width);
                }
            }

            screenArea.Offset(leftLabelHeight, 0);
            screenArea.Width -= (leftLabelHeight + rightLabelHeight);


            if (lastAxisLabelsBreaks != null)
            {
                // This trial fit changes worldSize and boundRect; SetBoundRect recomputes both
                // afterwards on the reduced area.
                PrepareDevice(device);
                CalcMaxRectangle(device, screenArea);

                RectangleF maxBounds = CalcMaximalBounds(device);
                PointF[] points = { PointF.Empty, new PointF(worldSize.Width, 0) };
                
                device.SetPlane(Vector3d.Zero, Vector3d.OrtX, Vector3d.OrtY);
                points = device.TransformPoints(points);

                float screenAreamax = screenArea.Width;

                // The label length is the area width times the X axis's share of the projected
                // bounds; the axis spanning 600 of 800 in a 1000-wide area gives 750.
                if (maxBounds.Width > 0)
                    screenAreamax *= Math.Abs(points[0].X - points[1].X) / maxBounds.Width;

                // Labels may take up to 80% of the height; the measured axis width then replaces
                // the summed top or bottom value, top first.
                lastAxisLabelsBreaks.LayoutLabels(device, screenAreamax, screenArea.Height * 0.8f);
                if (topLabelHeight > 0)
                    topLabelHeight = lastAxisLabelsBreaks.Width;
                else if (bottomLabelHeight > 0)
                    bottomLabelHeight = lastAxisLabelsBreaks.Width;

                screenArea.Offset(0, topLabelHeight);
                screenArea.Height -= (topLabelHeight + bottomLabelHeight);
            }
        }

        /// <summary/>
        public override float VerticalElasticity
        {
            get
            {
                // Both elasticities are fixed at 2.
                return 2f;
            }
        }

        /// <summary/>
        public override float HorizontalElasticity
        {
            get
            {
                return 2f;
            }
        }

        /// <summary/>
        public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
        {
            // For area, stacked area, waterfall and pie charts the base block draws first.
            ChartType chartType = Chart.Type;
            if (chartType == ChartType.Area || chartType == ChartType.StackedArea
                || chartType == ChartType.Waterfall || chartType == ChartType.Pie)
            {
                base.Draw(device, measurementsContext);
            }

            // Nothing is drawn when any axis spans 20 world units or less.
            if (axisX.WorldWidth <= 20
                || AxesY.Any(x => x.WorldWidth <= 20))
            {
                return;
            }
            // Layout rectangles are relative; they are shifted by the device output origin before
            // use.
            PointF layoutOffset = new PointF(device.OutputRegion.X, device.OutputRegion.Y);
            RectangleF layoutOutputRegion = boundRect;
            layoutOutputRegion.Offset(layoutOffset);
            RectangleF layoutBoundRect = BoundRect;
            layoutBoundRect.Offset(layoutOffset);
            BoundRectWithOffset = layoutBoundRect;
            // Device state and clip are saved here and restored in finally, including on early
            // return or a caught exception.
            object deviceState = device.CurrentState;
            RectangleF? aggregateBoundRect = device.ClipBounds;
            try
            {
                this.PrepareProjectedDevice(device);
                device.InputRegion = this.worldSize;

                device.OutputRegion = Rectangle.Ceiling(layoutOutputRegion);
                device.LeftHandWorld = SwappedAxes;


                if (!HideWallsAndAxes && AxesY.Any())
                {
                    ChartAxis2 firstYAxis = AxesY[0];
                    if (!SwappedAxes)
                    {
                        if (wallYZ != null)
                        {
                            // Without a swap, the YZ wall moves to the far end of the X axis when
                            // X points away from the observer, offset by world width plus wall
                            // thickness.
                            wallYZ.Offset = device.IsVectorOrientedToObserver(Vector3d.Zero, AxisX.AxisWorldVector)
                                ? Vector3d.Zero
                                : AxisX.AxisWorldVector * (AxisX.WorldWidth + wallYZ.Width);
                        }
                    }
                    else
                    {
                        // With a swap the ZX wall is moved instead, here when the first Y axis
                        // faces the observer.
                        wallZX.Offset = !device.IsVectorOrientedToObserver(Vector3d.Zero, firstYAxis.AxisWorldVector)
                            ? Vector3d.Zero
                            : firstYAxis.AxisWorldVector * (firstYAxis.WorldWidth + wallZX.Width);
                    }

                    if (wallYZ != null) wallYZ.WallRanges = wallXY.WallRanges = wallZX.WallRanges = wallRanges;

                    // Draw the walls
                    wallXY.Draw(device, measurementsContext);


                    // The ZX wall is drawn in swapped mode or when it faces the viewer; the YZ
                    // wall without a swap or when it faces the viewer.
                    if (SwappedAxes || wallZX.IsPlaneOrientedToFace(device))
                    {
                        wallZX.Draw(device, measurementsContext);
                    }

                    if (wallYZ != null && (!SwappedAxes || wallYZ.IsPlaneOrientedToFace(device)))
                    {
                        wallYZ.Draw(device, measurementsContext);
                        wallYZ.WallRanges = wallXY.WallRanges = wallZX.WallRanges = null;
                    }
                }

                RectangleF screenArea;
                if (NoFeetWorld)
                {
                    screenArea = (RectangleF)device.OutputRegion;
                }
                else
                {
                    // Layers are clipped to the projected world bounds, or to the whole output
                    // region when NoFeetWorld is set.
                    screenArea = device.ComputeBounds();
                }
                device.ClipBounds = new RectangleF?(screenArea);

                // Draw the areas:
                float Z = 0;
                // Each layer fills the Z gap since the previous layer minus 10% on each side;
                // previous Z 0 and area.Z 10 give depth 8 centred at 5.
                foreach (ChartLayer2 area in SeriesLayers)
                {
                    float layerZ1 = area.Z - Z, layerZ2;
                    layerZ2 = layerZ1 * 0.1f;
                    layerZ1 -= 2 * layerZ2;
                    float layerMiddleZ = area.Z - layerZ2 - layerZ1 / 2;
                    area.Draw(device, layerMiddleZ, layerZ1, worldSize.Depth);
                    Z = area.Z;
                }
                // Axes are clipped to the whole offset block, so labels outside the world box
                // remain visible.
                device.ClipBounds = new RectangleF?(BoundRectWithOffset);

                // Draw Axes
                if (HideWallsAndAxes == false)
                {
                    // Union keeps each axis once even if the same object is both X and a Y axis.
                    foreach (ChartAxis2 axis in (new ChartAxis2[] { axisX }).Union(AxesY))
                    {
                        // AxisOriginOrt holds fractions of the world, so scaling by worldSize
                        // gives the axis origin; the plane is spanned by the axis direction and
                        // its label extent.
                        Vector3d origin = new Vector3d(axis.AxisOriginOrt.X * worldSize.Width,
                                        axis.AxisOriginOrt.Y * worldSize.Height,
                                            axis.AxisOriginOrt.Z * worldSize.Depth);
                        device.SetPlane(origin, axis.AxisWorldVector, axis.AxisExtentVector);

                        axis.Draw(device, measurementsContext);

                        // Reference lines are drawn in the X axis plane, right after that axis.
                        if(axis == axisX)
                        {
                            // Draw Reference Lines
                            foreach (ReferenceLineItem refLine in ReferenceLines)
                            {
                                refLine.Draw(device, measurementsContext);
                            }
                        }
                    }

                }

                // Without a measurement context no plot area is recorded; finally still restores
                // the device.
                if (measurementsContext == null)
                    return;

                float twipsPerPixelX = measurementsContext.TwipsPerPixelX;
                float twipsPerPixelY = measurementsContext.TwipsPerPixelY;
                // BoundRect is in twips; 1440 twips at 15 twips per pixel gives 96 pixels.
                RectangleF plotArea = new RectangleF(BoundRect.X / twipsPerPixelX, BoundRect.Y / twipsPerPixelY,
                    BoundRect.Width / twipsPerPixelX, BoundRect.Height / twipsPerPixelY);
                measurementsContext.AddMeasure(new ChartPartArea(ChartParts.PlotArea, plotArea, 0));
            }
            catch (InvalidLabelScaleException)
            {
                // A label scale failure ends drawing without error; the finally block still
                // restores clip and state.
                return;
            }
            finally
            {
                device.ClipBounds = aggregateBoundRect;
                device.CurrentState = deviceState;
            }
        }

        /// <summary>
        /// Half-open range that accepts min and max in either order; bounds 10 and 0 accept 0 but
        /// reject 10.
        /// </summary>
        private static bool IsAxisValueInRange(double value, double min, double max)
        {
            return Math.Min(min, max) <= value && value < Math.Max(max, min);
        }

        /// <summary>
        /// Per-axis result of CollectAutoScaleAxes; ProxyIndexToLayerMap is keyed by positions in
        /// DataProxies.
        /// </summary>
        private class AutoScaleData
        {
            public SeriesDataCollection DataProxies = new SeriesDataCollection();
            public Hashtable ProxyIndexToLayerMap = new Hashtable();
        }
    }
}
