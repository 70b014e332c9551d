/*
 * Draws a chart wall: a backdrop plane spanned by two primary axes, optionally extruded into a box
 * of thickness Width, carrying wall range bands, interlaced strips and gridlines. Draw sets the
 * device plane from Offset and the two axis world vectors and draws the backdrop. If the normal
 * has a Z part or the projection is not Identical, it then moves the plane to the visible face and
 * draws, in order: ranges meant for below the grid, all strips, all gridlines, and ranges meant
 * for on top. WallRange2.Prepare must run before Draw so each range knows its root axis. Ranges
 * whose root is neither wall axis are skipped.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class Wall2 : ChartArea2
    {
        private ChartAxis2 firstAxis;
        private ChartAxis2 secondAxis;
        private ChartAxis2 firstSecAxis;
        private ChartAxis2 secondSecAxis;
        private float width;
        private BackdropElement wallBackdrop;
        private ShadowedBorder wallBorder;
        private WallRangeCollection wallRanges;

        public BackdropElement Backdrop 
        {
            get { return this.wallBackdrop; }
            set { this.wallBackdrop = value; }
        }
        public ShadowedBorder Border
        {
            get { return this.wallBorder; }
            set { this.wallBorder = value; }
        }
        public ChartAxis2 Axis1
        {
            get { return this.firstAxis; }
            set
            {
                if (!value.IsPrimary)
                    throw new System.ArgumentException("Wall.Axis should be primary axis");

                this.firstAxis = value;
            }
        }
        public ChartAxis2 Axis2
        {
            get { return this.secondAxis; }
            set
            {
                if (!value.IsPrimary)
                    throw new System.ArgumentException("Wall.Axis should be primary axis");

                this.secondAxis = value;
            }
        }
        public ChartAxis2 SecAxis1
        {
            get { return this.firstSecAxis; }
            set
            {
                // Null is accepted here and makes Draw skip this axis's gridlines; a non-null axis
                // must still be primary.
                if (value != null && !value.IsPrimary)
                    throw new System.ArgumentException("Wall.Axis should be primary axis");

                this.firstSecAxis = value;
            }
        }
        public ChartAxis2 SecAxis2
        {
            get { return this.secondSecAxis; }
            set
            {
                if (value != null && !value.IsPrimary)
                    throw new System.ArgumentException("Wall.Axis should be primary axis");

                this.secondSecAxis = value;
            }
        }
        public float Width
        {
            get { return this.width; }
            set { this.width = value; }
        }
        /// <summary>
        /// Origin passed to every SetPlane call in Draw; when the wall has depth and faces away,
        /// gridlines go on the plane at Offset minus normal times Width.
        /// </summary>
        public Vector3d Offset 
        {
            get { return this.offset; }
            set { this.offset = value; }
        }

		public WallRangeCollection WallRanges 
		{
			get { return wallRanges; }
			set { wallRanges = value; }
		}

		private Vector3d offset = Vector3d.Zero;
        
        /// <summary>
        /// Assigns through the properties so the primary-axis check applies to both constructor
        /// arguments.
        /// </summary>
        public Wall2(ChartAxis2 axis1, ChartAxis2 axis2)
        {
            this.Axis1 = axis1;
            this.Axis2 = axis2;
        }

        public override void Prepare(ChartPlane device)
        {
        }

        /// <summary>
        /// Tests the plane through the origin spanned by the two axis vectors; Draw uses the answer
        /// to choose which face of a thick wall gets gridlines.
        /// </summary>
        public bool IsPlaneOrientedToFace(ProjectedDeviceBase device)
        {
            return device.IsPlaneOrientedToObserver(Vector3d.Zero, this.Axis1.AxisWorldVector, this.Axis2.AxisWorldVector);
        }
        /// <summary>
        /// Strips and Grid choose what one DrawAxisGridTicks call draws. Axis1 marks an axis
        /// running along the plane's first direction, so gridlines are vertical at x equal to the
        /// tick and strips span x; without it both run horizontally.
        /// </summary>
        private enum DrawGridlineOption
        {
            None = 0,
            Strips = 1,
            Grid = 1 << 1,
            All = Strips | Grid,
            Axis1 = 1 << 2,
        }

        public override void Draw(ProjectedDeviceBase device, MeasurementContext measurementsContext)
        {
            if (!this.Visible)
                return;
            
            // Select normal
            Vector3d normal = firstAxis.AxisWorldVector ^ secondAxis.AxisWorldVector;
            // Flipping keeps the normal on the same side of the wall in a left-handed world, which
            // the depth shift below depends on.
            if (device.LeftHandWorld)
                normal = -normal;

            // False only for a normal with no Z part under Identical projection; such a wall gets
            // neither the flat rectangle nor gridlines and ranges.
            bool normHasZ = normal.Z != 0 || device.Projection != ProjectionType.Identical;

            // Draw backdrop
            if (this.wallBackdrop != null)
                this.wallBackdrop.GraphicsBackdrop.IsLocked = true;

            device.SetPlane(this.offset, firstAxis.AxisWorldVector, secondAxis.AxisWorldVector);

            if (this.wallBackdrop != null)
            {
                // Plane coordinates run from the origin to each axis's world width, so the
                // backdrop fills the whole wall.
                var bounds = new RectangleF(0, 0, firstAxis.WorldWidth, secondAxis.WorldWidth);
                // Clones are taken because FitToRectangle and IsCentered change the objects, and
                // the wall's own backdrop and border must stay as set.
                var backdrop = (Backdrop2)this.wallBackdrop.GraphicsBackdrop.Clone();
                backdrop.FitToRectangle(bounds);
                var border = (StrokeStyle)this.Border.Line.Clone();
                border.IsCentered = false;
                ChartShape lineGeometry = null;
                // A box with Width as depth is used only for a positive Width under a
                // non-Identical projection; otherwise a flat rectangle, or nothing when normHasZ
                // is false.
                if (this.width > 0 && device.Projection != ProjectionType.Identical)
                {
                    var extGeom = new Box3D(border, backdrop, bounds)
                    { Depth = this.width };
                    lineGeometry = extGeom;

                    bool isOrtZ = (firstAxis.AxisWorldVector ^ secondAxis.AxisWorldVector) * Vector3d.OrtZ != 0;
                    // Depth is reduced by one plus the length of (DX, DY); for DX = 3 and DY = 4
                    // the length is 5, so a depth of 12 becomes 2.
                    if (device.Projection == ProjectionType.Orthogonal & isOrtZ)
                        extGeom.Depth /= 1 + (float)System.Math.Sqrt(device.DX * device.DX + device.DY * device.DY);
                }
                else if (normHasZ)
                    lineGeometry = new RectangleShape2(border, backdrop, bounds);
                if (lineGeometry != null)
                    lineGeometry.Draw(device);
            }
            if (!normHasZ)
                return;

            // Shift backdrop by depth
            if (this.IsPlaneOrientedToFace(device) || this.width <= 0)
                device.SetPlane(this.offset, firstAxis.AxisWorldVector, secondAxis.AxisWorldVector);
            else
                device.SetPlane(this.offset - normal * this.width, firstAxis.AxisWorldVector, secondAxis.AxisWorldVector);

            this.DrawWallRanges(device, false);

            // Draw gridlines
            if (this.firstAxis != null && this.secondAxis != null)
            {
                // Every strip is drawn in the first pass and every gridline in the second, so no
                // strip covers a gridline of another axis. Each line spans from 0 to the other
                // axis's WorldX2.
                var drawOptionsArray = new[] { DrawGridlineOption.Strips, DrawGridlineOption.Grid };
                for (int i = 0; i < drawOptionsArray.Length; i++)
                {
                    var nonGridDrawOption = drawOptionsArray[i];
                    this.DrawAxisGridlines(device, firstAxis, this.secondAxis.WorldX2, DrawGridlineOption.Axis1 | nonGridDrawOption);
                    this.DrawAxisGridlines(device, secondAxis, this.firstAxis.WorldX2, DrawGridlineOption.None | nonGridDrawOption);
                    if (this.firstSecAxis != null)
                        this.DrawAxisGridlines(device, firstSecAxis, this.secondAxis.WorldX2, DrawGridlineOption.Axis1 | nonGridDrawOption);
                    if (this.secondSecAxis != null)
                        this.DrawAxisGridlines(device, secondSecAxis, this.firstAxis.WorldX2, DrawGridlineOption.None | nonGridDrawOption);
                }
            }
            this.DrawWallRanges(device, true);
        }

		/// <summary>
		/// Draws each range whose DrawOnTopOfGridLines equals drawOnTopOfGrid, which is how Draw
		/// splits ranges into a pass before the gridlines and one after.
		/// </summary>
		private void DrawWallRanges(ProjectedDeviceBase device, bool drawOnTopOfGrid)
		{
			if (this.wallRanges == null || this.wallRanges.Count == 0)
				return;
			foreach (WallRange2 wallRange in this.wallRanges)
			{
				if (wallRange.owningAxis != this.firstAxis && wallRange.owningAxis != this.secondAxis)
					continue;
				if (drawOnTopOfGrid != wallRange.DrawOnTopOfGridLines)
					continue;
				// The range spans values along its owning axis and stretches across the
				// perpendicular axis, or across those adjacent axes that sit on it.
				var perpendicularValueAxis = wallRange.owningAxis == this.firstAxis
					? this.secondAxis
					: this.firstAxis;

				var wallRangeAxes = new AxisCollection2();

				if (wallRange.AdjacentAxes.Count > 0)
				{
					foreach (ChartAxis2 axis in wallRange.AdjacentAxes)
					{
						var primaryAxis = axis;
						// An adjacent axis counts only when its PlacementAxis chain ends at the
						// perpendicular axis; if AdjacentAxes is not empty but none match, the
						// range is not drawn.
						while (primaryAxis.PlacementAxis != null)
							primaryAxis = primaryAxis.PlacementAxis;
						if (primaryAxis == perpendicularValueAxis)
							wallRangeAxes.Add(axis);
					}
				}
				else
					wallRangeAxes.Add(perpendicularValueAxis);
				var valueStart = wallRange.PrimaryAxis.ToWorldFromValue(wallRange.StartValue);
				var valueEnd = wallRange.PrimaryAxis.ToWorldFromValue(wallRange.EndValue);

				// The band starts at the smaller world position and its width is the distance
				// between them; if StartValue maps to 120 and EndValue to 40, dx is 40 and dw is
				// 80.
				var dx = System.Math.Min(valueStart, valueEnd);
				var dw = System.Math.Abs(valueEnd - valueStart);

				if (float.IsNaN(dx) || float.IsNaN(dw))
					continue;
				foreach (ChartAxis2 axis in wallRangeAxes)
				{
					RectangleF rect;
					// For the first axis the band spans x and the crossing axis's world span gives
					// y; for the second axis the roles swap.
					if (wallRange.owningAxis == this.firstAxis)
						rect = new RectangleF(dx, axis.WorldX1, dw, axis.WorldWidth);
					else
						rect = new RectangleF(axis.WorldX1, dx, axis.WorldWidth, dw);
					// The same range object is bound to each rectangle in turn and drawn once per
					// crossing axis.
					wallRange.SetBoundRect(null, rect);
					wallRange.Draw(device, null);
				}
			}
		}

		/// <summary>
		/// Child axes are drawn first, then this axis. Major ticks drawn without Grid give strips
		/// only; minor and then major ticks drawn without Strips give gridlines, so major lines end
		/// up over minor ones. In the Strips pass the last two calls draw nothing, and in the Grid
		/// pass the first does not.
		/// </summary>
		private void DrawAxisGridlines(ProjectedDeviceBase _device, ChartAxis2 _axis, float _gridLineWidth, DrawGridlineOption drawOptions)
        {
            if (_axis.childAxes != null)
            {
                foreach (ChartAxis2 ax in _axis.childAxes)
                    DrawAxisGridlines(_device, ax, _gridLineWidth, drawOptions);
            }

            this.DrawAxisGridTicks(_device, _axis.MajorTick, _axis, _gridLineWidth, drawOptions & ~DrawGridlineOption.Grid);
            this.DrawAxisGridTicks(_device, _axis.MinorTick, _axis, _gridLineWidth, drawOptions & ~DrawGridlineOption.Strips);
            this.DrawAxisGridTicks(_device, _axis.MajorTick, _axis, _gridLineWidth, drawOptions & ~DrawGridlineOption.Strips);
        }

        /// <summary>
        /// Walks ticks from the first tick up to the axis maximum. At each tick it draws a gridline
        /// across the wall, and it fills every other interval between ticks with a strip. One line
        /// shape and one strip shape are reused, with new points or bounds each step.
        /// </summary>
        private void DrawAxisGridTicks(ProjectedDeviceBase _device, AxisTickOptions _tick, ChartAxis2 _axis, float _gridLineWidth, DrawGridlineOption drawOptions)
        {
            // A step of zero or less would never advance the tick loop.
            if (_tick.Step <= 0)
                return;

            bool checkGridLines = _tick.ShowGridlines;

            if (checkGridLines &&
                GeometryUtils.LineIsNullOrInvisible(_tick.Line))
                checkGridLines = false;

			bool drawGridLine = (drawOptions & DrawGridlineOption.Grid) != 0;

            if (!drawGridLine)
                checkGridLines = false;

            bool drawStrip = _axis.Interlaced && (drawOptions & DrawGridlineOption.Strips) != 0;

			PolygonShape2 stripBackLine = null;
			RectangleShape2 stripBack = null;
            
            if (checkGridLines)
            {
                stripBackLine = new PolygonShape2(_tick.Line, PointF.Empty, PointF.Empty);
                checkGridLines = stripBackLine != null && stripBackLine.LineStyle != null;
            }
            
            if (drawStrip)
            {
                // A strip gets dark gray when the wall has no backdrop or its color is empty or
                // transparent; otherwise it gets the backdrop color at 80 percent.
                bool opaqueColorFound = this.Backdrop == null || this.Backdrop.GraphicsBackdrop.Color == Color.Empty || this.Backdrop.GraphicsBackdrop.Color == Color.Transparent;

                // For a backdrop of RGB (200, 100, 50) the strip color is (160, 80, 40), opaque
                // because no alpha is given.
                Color color = opaqueColorFound ? Color.DarkGray : Color.FromArgb((int)(0.8 * this.Backdrop.GraphicsBackdrop.Color.R),
                                                                                   (int)(0.8 * this.Backdrop.GraphicsBackdrop.Color.G),
                                                                                   (int)(0.8 * this.Backdrop.GraphicsBackdrop.Color.B));
                var stripBackGround = new Backdrop2(color);
                stripBack = new RectangleShape2((StrokeStyle)null, stripBackGround, RectangleF.Empty);
            }

            if (!checkGridLines && !drawStrip)
                return;

            _axis.GetFirstTick(_tick, out double tickValue, out int tickPosition);
            var prevBgData = false;
            var prevValue = float.NegativeInfinity;
            bool majorTick = _tick == _axis.MajorTick;

            while (tickValue <= _axis.Max)
            {
                // Rounding to whole world units puts lines and strip edges on the same
                // coordinates.
                var currValue = (float)System.Math.Round(_axis.ToWorldFromValue(tickValue), 0);

                // prevBgData starts false and flips at each tick, so with ticks t0, t1, t2, t3
                // strips fill t0 to t1 and t2 to t3 only.
                if (drawStrip && prevBgData)
                {
                    if ((drawOptions & DrawGridlineOption.Axis1) != 0)
                        stripBack.Bounds = new RectangleF(prevValue, 0, currValue - prevValue, _gridLineWidth);
                    else
                        stripBack.Bounds = new RectangleF(0, prevValue, _gridLineWidth, currValue - prevValue);

                    stripBack.Draw(_device);
                }

                if (checkGridLines)
                {
                    if ((drawOptions & DrawGridlineOption.Axis1) != 0)
                        stripBackLine.Points = new PointF[] { new PointF(currValue, 0), new PointF(currValue, _gridLineWidth) };
                    else
                        stripBackLine.Points = new PointF[] { new PointF(0, currValue), new PointF(_gridLineWidth, currValue) };

                    _device.Draw(stripBackLine);
                }
                prevValue = currValue;
                prevBgData = !prevBgData;
                // Major ticks advance by tick position, minor ticks by rounding to the step; the
                // loop ends once a value passes the axis maximum.
                tickValue = majorTick ? _axis.GetNextTickValue(tickValue, tickPosition, _tick.Step) : _axis.GetNextRoundedTick(tickValue, _tick.Step);
                tickPosition++;
            }
        }


    }

    /// <summary>
    /// A value band on a wall, running from StartValue to EndValue on PrimaryAxis, with the option
    /// to draw it above the gridlines.
    /// </summary>
    internal class WallRange2 : ChartBlock
    {
        internal ChartAxis2 owningAxis;

        public ChartAxis2 PrimaryAxis
        {
            get { return this.primaryAxis; }
            set { this.primaryAxis = value; }
        }
        public double StartValue
        {
            get { return this.startValue; }
            set { this.startValue = value; }
        }
        public double EndValue
        {
            get { return this.endValue; }
            set { this.endValue = value; }
        }
        public AxisCollection2 AdjacentAxes { get { return this.adjacentAxes; } set { this.adjacentAxes = value; } }
        public bool DrawOnTopOfGridLines
        {
            get { return this.drawOnTopOfGridLines; }
            set { this.drawOnTopOfGridLines = value; }
        }
        public override void Prepare(ChartPlane device)
        {
            base.Prepare(device);

            // owningAxis is reset on each Prepare and set to the root of PrimaryAxis's
            // PlacementAxis chain. It stays null without a primary axis, which keeps the range off
            // both wall axes in Wall2.DrawWallRanges.
            this.owningAxis = null;

            if (this.primaryAxis != null)
            {
                ChartAxis2 primaryAxis = this.primaryAxis;
                while (primaryAxis.PlacementAxis != null)
                {
                    primaryAxis = primaryAxis.PlacementAxis;
                }
                this.owningAxis = primaryAxis;
            }

            if (this.Backdrop != null)
                this.Backdrop.GraphicsBackdrop.IsLocked = true;
        }
        private bool drawOnTopOfGridLines = false;
        private ChartAxis2 primaryAxis;
        private double startValue;
        private double endValue;
        /// <summary>
        /// Starts as an empty collection, so a range with no adjacent axes spans the whole
        /// perpendicular wall axis.
        /// </summary>
        private AxisCollection2 adjacentAxes = new AxisCollection2();
    }

    /// <summary>
    /// Typed list of WallRange2 over CollectionBase; Item casts each stored entry back to
    /// WallRange2.
    /// </summary>
    internal class WallRangeCollection : System.Collections.CollectionBase
    {
        public int Add(WallRange2 anObject)
        {
            return List.Add(anObject);
        }
        public void Remove(WallRange2 anObject)
        {
            List.Remove(anObject);
        }
        public WallRange2 Item(int index)
        {
            return (WallRange2)List[index];
        }
        public int IndexOf(WallRange2 value)
        {
            return List.IndexOf(value);
        }
    }
}
