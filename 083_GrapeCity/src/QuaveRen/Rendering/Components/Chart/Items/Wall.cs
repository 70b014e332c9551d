/*
 * Draws the plane spanned by two primary axes: its backdrop and border, then wall ranges,
 * interlaced strips and gridlines for both axes and their secondary axes. Draw sets the device
 * plane to Offset and the two axis world vectors. From then on, x runs along Axis1 and y along
 * Axis2, each from 0 to that axis's world width. The backdrop is drawn as a flat rectangle, or as
 * a slab Width deep under a non-identical projection. Wall ranges are drawn in two passes, below
 * and above the grid, according to each range's DrawOnTopOfGridLines.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    /// <summary>
    /// Summary description for Chart2DWall.
    /// </summary>
    internal class Wall : ChartObject
    {
        private Axis _axis1;
        private Axis _axis2;
        private Axis _secondaryAxis1;
        private Axis _secondaryAxis2;
        /// <summary>
        /// Depth of the wall slab along its normal; 0 keeps the wall flat.
        /// </summary>
        private float width = 0f;
        public Backdrop Backdrop
        {
            get { return backdrop; }
            set { backdrop = value; }
        }

        public Border Border
        {
            get { return border; }
            set { border = value; }
        }
        public Axis Axis1
        {
            get
            {
                return this._axis1;
            }
            set
            {
                // Only primary axes are accepted; a non-primary axis throws ArgumentException.
                if (!value.IsPrimary) throw new System.ArgumentException("Wall.Axis should be primary axis");
                this._axis1 = value;
            }
        }
        public Axis Axis2
        {
            get
            {
                return this._axis2;
            }
            set
            {
                if (!value.IsPrimary) throw new System.ArgumentException("Wall.Axis should be primary axis");
                this._axis2 = value;
            }
        }
        public Axis SecAxis1
        {
            get
            {
                return this._secondaryAxis1;
            }
            set
            {
                // Secondary slots accept null to mean none; a non-null value must still report
                // IsPrimary.
                if (value != null && !value.IsPrimary) throw new System.ArgumentException("Wall.Axis should be primary axis");
                this._secondaryAxis1 = value;
            }
        }
        public Axis SecAxis2
        {
            get
            {
                return this._secondaryAxis2;
            }
            set
            {
                if (value != null && !value.IsPrimary) throw new System.ArgumentException("Wall.Axis should be primary axis");
                this._secondaryAxis2 = value;
            }
        }
        public float Width
        {
            set { this.width = value; }
            get { return this.width; }
        }

        private Vector3d offset = Vector3d.Zero;

        public Vector3d Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        private Backdrop backdrop;
        private Border border;

        private WallRanges wallRanges;

        public WallRanges WallRanges
        {
            get
            {
                return wallRanges;
            }
            set
            {
                wallRanges = value;
            }
        }

        public Wall(Axis axis1, Axis axis2)
        {
            this.Axis1 = axis1;
            this.Axis2 = axis2;
        }

        public override void Prepare(MeasuringDevice device)
        {

        }

        public bool IsPlaneOrientedToFace(DrawingDevice device)
        {
            // Tells whether the plane spanned by the two axis vectors faces the observer; Draw
            // uses this to choose which face of a slab gets the gridlines.
            return device.IsPlaneOrientedToObserver(Vector3d.Zero, this.Axis1.AxisWorldVector, this.Axis2.AxisWorldVector);
        }

        public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
        {
            if (!this.Visible)
                return;

            // The ^ product of the axis vectors serves as the wall normal and is negated in a
            // left-handed world. If the projection is Identical and the normal has no Z component,
            // nothing at all is drawn.
            Vector3d normVect = this._axis1.AxisWorldVector ^ this._axis2.AxisWorldVector;
            if (device.IsLeftHandWorld) normVect = -normVect;
            bool drawWall = normVect.Z != 0 || (device.Projection != ProjectionType.Identical);

            if (backdrop != null)
                this.backdrop.GraphicsBackdrop.IsInvertedY = true;

            device.SetPlane(this.offset, this._axis1.AxisWorldVector, this._axis2.AxisWorldVector);

            if (backdrop != null)
            {
                // The bounds cover the full world length of both axes in plane coordinates.
                RectangleF bounds = new RectangleF(0, 0, _axis1.WorldWidth, _axis2.WorldWidth);
                Graphics.Backdrop backdrop = (Graphics.Backdrop)this.backdrop.GraphicsBackdrop.Clone();

                backdrop.FitToRectangle(bounds);

                Line l = (Line)this.Border.Line.Clone();
                l.IsCentered = false;

                Shape s = null;
                if (width > 0 && device.Projection != ProjectionType.Identical)
                {
                    Graphics.Shapes.Bar bar = new Graphics.Shapes.Bar(l, backdrop, bounds);
                    float depth = width;

                    // Under orthogonal projection, a wall whose normal has a Z component has its
                    // depth divided by 1 plus the length of (DX, DY). Example: DX 0.3, DY 0.4 and
                    // Width 12 give 12 / 1.5 = 8.
                    bool isZPerpendicular = (_axis1.AxisWorldVector ^ _axis2.AxisWorldVector) * Vector3d.OrtZ != 0;
                    if (device.Projection == ProjectionType.Orthogonal)
                    {
                        if(isZPerpendicular)
                            depth = depth / (1 + (float)Math.Sqrt(device.DX * device.DX + device.DY * device.DY));
                    }
                    bar.Depth = depth;

                    s = bar;
                }
                else
                {
                    if (drawWall)
                        s = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(l, backdrop, bounds);
                }

                if (s != null)
                    s.Draw(device);

            }

            if (drawWall)
            {
                // When a wall with depth faces away, the plane moves back along the normal by
                // Width, so ranges and gridlines land on the slab's other face.
                if (!IsPlaneOrientedToFace(device) && width > 0)
                    device.SetPlane(this.offset - normVect * width, this._axis1.AxisWorldVector, this._axis2.AxisWorldVector);
                else
                    device.SetPlane(this.offset, this._axis1.AxisWorldVector, this._axis2.AxisWorldVector);

                // Ranges that belong under the grid come first, then strips and gridlines, then
                // ranges marked to sit on top.
                drawWallRanges(device, false);
                if (_axis1 != null && _axis2 != null)
                {
                    // The Strips pass runs for every axis before the Grid pass, so no strip covers
                    // a gridline of another axis.
                    foreach (DrawGridlineOption s in new DrawGridlineOption[2] { DrawGridlineOption.Strips, DrawGridlineOption.Grid })
                    {
                        // Axis1 lines are vertical and span up to Axis2's WorldX2; Axis2 lines are
                        // horizontal and span up to Axis1's WorldX2. The Axis1 flag tells
                        // drawGridlines which orientation to use.
                        drawWallGridlines(device, _axis1, _axis2.WorldX2, DrawGridlineOption.Axis1 | s); //axis 1
                        drawWallGridlines(device, _axis2, _axis1.WorldX2, s); //axis 2

                        if (_secondaryAxis1 != null)
                        {
                            drawWallGridlines(device, _secondaryAxis1, _axis2.WorldX2, DrawGridlineOption.Axis1 | s); //second axis 1
                        }

                        if (_secondaryAxis2 != null)
                        {
                            drawWallGridlines(device, _secondaryAxis2, _axis1.WorldX2, s); //second axis 2
                        }
                    }
                }

                drawWallRanges(device, true);
            }
        }

        void drawWallRanges(DrawingDevice device, bool drawOnTopOfGrid)
        {
            if (wallRanges == null || wallRanges.Count == 0)
                return;

            foreach (WallRange wallRange in this.wallRanges)
            {
                // A range whose top-level axis is neither wall axis is skipped; before
                // WallRange.Prepare runs, that field is null, so the range is skipped as well.
                if (wallRange.topLevelPrimaryAxis != _axis1 && wallRange.topLevelPrimaryAxis != _axis2)
                    continue;
                if (drawOnTopOfGrid != wallRange.DrawOnTopOfGridLines)
                    continue;

                Axis anotherAxis = (wallRange.topLevelPrimaryAxis == _axis1) ? _axis2 : _axis1;

                AxesCollection axes = new AxesCollection();

                // Adjacent axes limit the cross extent to those whose PlacementAxis chain ends at
                // the other wall axis. With no adjacent axes, the range covers the whole other
                // axis.
                if (wallRange.AdjacentAxes.Count > 0)
                {
                    foreach (Axis a in wallRange.AdjacentAxes)
                    {
                        Axis a0 = a;
                        while (a0.PlacementAxis != null)
                            a0 = a0.PlacementAxis;

                        if (a0 == anotherAxis)
                            axes.Add(a);
                    }
                }
                else
                {
                    axes.Add(anotherAxis);
                }

                float start = wallRange.PrimaryAxis.ToWorldFromValue(wallRange.StartValue);
                float end = wallRange.PrimaryAxis.ToWorldFromValue(wallRange.EndValue);

                // Start and end may come in either order: world values 40 and 10 give pos 10 and
                // width 30. A NaN from either mapping skips the range.
                float pos = Math.Min(start, end);
                float width = Math.Abs(end - start);

                if (float.IsNaN(pos) || float.IsNaN(width))
                    continue;

                foreach (Axis axis in axes)
                {
                    RectangleF bounds;

                    // For an Axis1 range, x comes from the range and y from the cross axis; for
                    // Axis2 the roles swap.
                    if (wallRange.topLevelPrimaryAxis == _axis1)
                        bounds = new RectangleF(pos, axis.WorldX1, width, axis.WorldWidth);
                    else
                        bounds = new RectangleF(axis.WorldX1, pos, axis.WorldWidth, width);

                    // A null device and a null measurements context lay out and draw the range
                    // without recording a chart part area.
                    wallRange.SetBoundRect(null, bounds);

                    wallRange.Draw(device, null);

                }

            }
        }

        private enum DrawGridlineOption
        {
            None = 0x0,
            Strips = 0x1,
            Grid = 0x2,
            All = Strips | Grid,
            Axis1 = 0x4,
        }

        private void drawWallGridlines(DrawingDevice device, Axis axis, float gridLineWidth, DrawGridlineOption drawOptions)
        {
            // Secondary axes that hang off this axis are drawn first, by recursion.
            if (axis._secondaryAxes != null)
            {
                foreach (Axis secondAxis in axis._secondaryAxes)
                    drawWallGridlines(device, secondAxis, gridLineWidth, drawOptions);
            }
            // The masks split one option set into major-tick strips, minor-tick gridlines, then
            // major-tick gridlines, so major lines land over minor ones. In Draw's Strips pass,
            // only the first call does anything; in the Grid pass, only the last two do.
            drawGridlines(device, axis.MajorTick, axis, gridLineWidth, drawOptions & ~DrawGridlineOption.Grid);
            drawGridlines(device, axis.MinorTick, axis, gridLineWidth, drawOptions & ~DrawGridlineOption.Strips);
            drawGridlines(device, axis.MajorTick, axis, gridLineWidth, drawOptions & ~DrawGridlineOption.Strips);
        }

        void drawGridlines(DrawingDevice device, Tick tick, Axis axis, float gridLineWidth, DrawGridlineOption drawOptions)
        {
            // A non-positive step draws nothing.
            if (tick.Step <= 0)
                return;

            bool drawGridLines = tick.ShowGridlines
                && !GraphicUtils.LineIsNullOrInvisible(tick.Line)
                && (drawOptions & DrawGridlineOption.Grid) != 0;

            bool drawStrips = axis.Interlaced && (drawOptions & DrawGridlineOption.Strips) != 0;

            Graphics.Shapes.Polyline gridLineShape = null;
            Graphics.Shapes.Rectangle stripShape = null;

            if (drawGridLines)
            {
                gridLineShape = new Graphics.Shapes.Polyline(tick.Line, PointF.Empty, PointF.Empty);
                drawGridLines = gridLineShape != null && gridLineShape.LineStyle != null;
            }

            if (drawStrips)
            {
                Color color;
                Color bc = this.Backdrop != null ? this.Backdrop.GraphicsBackdrop.Color : Color.Empty;
                // Strips are DarkGray on an empty or transparent backdrop, and otherwise an opaque
                // 80% of the backdrop's RGB: (200, 100, 50) becomes (160, 80, 40).
                if (bc == Color.Empty || bc == Color.Transparent)
                    color = Color.DarkGray;
                else
                    color = Color.FromArgb((int)(0.8 * bc.R), (int)(0.8 * bc.G), (int)(0.8 * bc.B));
                GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop(color);
                stripShape = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(null, backdrop, RectangleF.Empty);
            }

            if (drawGridLines || drawStrips)
            {
                int iTick;
                double value;
                // The walk runs from the first visible tick up to axis.Max, and each position is
                // rounded to whole world units.
                axis.getFirstVisibleTick(tick, out value, out iTick);
                bool isStartTick = false;
                float prev = float.NegativeInfinity;

                bool isMainTick = ReferenceEquals(tick, axis.MajorTick);

                while (value <= axis.Max)
                {
                    float worldX = (float)Math.Round(axis.ToWorldFromValue(value), 0);

                    if (drawStrips)
                    {
                        // isStartTick flips at each tick, so only every second gap gets a strip:
                        // ticks at 0, 10, 20 and 30 give strips over 0–10 and 20–30.
                        if (isStartTick)
                        {

                            if ((drawOptions & DrawGridlineOption.Axis1) != 0)
                                stripShape.Bounds = new RectangleF(prev, 0, worldX - prev, gridLineWidth);
                            else
                                stripShape.Bounds = new RectangleF(0, prev, gridLineWidth, worldX - prev);

                            stripShape.Draw(device);
                        }

                    }

                    if (drawGridLines)
                    {
                        if ((drawOptions & DrawGridlineOption.Axis1) != 0)
                            gridLineShape.Points = new PointF[] { new PointF(worldX, 0), new PointF(worldX, gridLineWidth) };
                        else
                            gridLineShape.Points = new PointF[] { new PointF(0, worldX), new PointF(gridLineWidth, worldX) };

                        device.Draw(gridLineShape);
                    }
                    prev = worldX;
                    isStartTick = !isStartTick;
                    // Major ticks advance through GetNextTickValue with the running tick index;
                    // minor ticks advance through GetNextMinorTickValue from the current value.
                    value = isMainTick ? axis.GetNextTickValue(value, iTick, tick.Step) : axis.GetNextMinorTickValue(value, tick.Step);
                    iTick++;
                }
            }
        }
    }
}
