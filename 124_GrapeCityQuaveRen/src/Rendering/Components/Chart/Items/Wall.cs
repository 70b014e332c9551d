/*
 * Draws one wall of a 3D chart: the plane spanned by two primary axes and shifted by Offset. Draw
 * fills the plane with the backdrop, as a box with depth when Width is positive outside oblique
 * projection. On the same plane it then draws the wall ranges meant to lie under the grid, then
 * strips and gridlines for both axes and any secondary axes, and finally the ranges meant to lie
 * on top. drawWallGridlines first recurses through an axis's secondary axes, then draws that
 * axis's major and minor ticks. drawGridlines walks tick values from the first visible tick up to
 * the axis maximum, alternating strips.
 */
using System;
using System.Drawing;
using System.Linq;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using Rectangle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	internal class Wall : ChartObject
	{
		//Properties
		public Backdrop			Backdrop
		{
			get { return backdrop; }
			set { backdrop = value; }
		}

		public Border			Border
		{
			get { return border; }
			set { border = value; }
		}

		/// <summary>
		/// Axis1 and Axis2 must be non-null primary axes, because IsPrimary is read without a null
		/// check; the secondary setters also accept null.
		/// </summary>
		public Axis				Axis1
		{
			get { return _axis1; }
			set 
			{
				if (value.IsPrimary == false)
					throw new ArgumentException ("Wall.Axis should be primary axis");

				_axis1 = value;
			}
		}

		public Axis				Axis2
		{
			get { return _axis2; }
			set 
			{
				if (value.IsPrimary == false)
					throw new ArgumentException ("Wall.Axis should be primary axis");

				_axis2 = value;
			}
		}

		public Axis				SecAxis1
		{
			get { return _secondaryAxis1; }
			set 
			{
				if (value != null && value.IsPrimary == false)
					throw new ArgumentException ("Wall.Axis should be primary axis");

				_secondaryAxis1 = value;
			}
		}

		public Axis				SecAxis2
		{
			get { return _secondaryAxis2; }
			set 
			{
				if (value != null && value.IsPrimary == false)
					throw new ArgumentException ("Wall.Axis should be primary axis");

				_secondaryAxis2 = value;
			}
		}

		public float			Width
		{
			get { return width; }
			set { width = value; }
		}

		public Vector3d			Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public WallRanges		WallRanges
		{
			get { return wallRanges; }
			set { wallRanges = value; }
		}

	private	Axis			_axis1;
	private	Axis			_axis2;

	private Axis			_secondaryAxis1;
	private Axis			_secondaryAxis2;

	private float			width				= 0;
	private Vector3d			offset				= Vector3d.Zero;
	private Backdrop		backdrop			= null;
	private Border			border				= null;
	private WallRanges		wallRanges			= null;

		/// <summary>
		/// The constructor goes through the checking setters, so a non-primary axis throws here.
		/// </summary>
		public Wall(Axis axis1, Axis axis2)
		{
			Axis1 = axis1;
			Axis2 = axis2;
		}

		public override void Prepare(MeasuringDevice device)
		{
		}

		public bool IsPlaneOrientedToFace(DrawingDevice device)
		{
			return device.IsPlaneOrientedToObserver(Vector3d.Zero, Axis1.AxisWorldVector, Axis2.AxisWorldVector);
		}

		public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
		{
			if (!Visible) 
				return;

			//Attention: inverting the order of vectors results 
			//in the opposite direction of the vector product
			Vector3d vec = Axis1.AxisWorldVector ^ Axis2.AxisWorldVector;
			// vec is the wall normal. It is negated in a left-handed world and later used to shift
			// the plane back by Width.
			if (device.IsLeftHandWorld) vec = -vec;  
			
			// Details (ranges, strips, gridlines and the flat fill) are skipped only in oblique
			// projection when the normal has a zero Z component.
			bool bEnableDrawDetails = vec.Z != 0 || device.Projection != ProjectionType.Oblique;
           
            if (backdrop != null)
            {
                // Y inversion is set on the wall's own backdrop before the clone below is taken
                // from it.
                backdrop.GraphicsBackdrop.IsInvertedY = true;
            }

            device.SetPlane(Offset, Axis1.AxisWorldVector, Axis2.AxisWorldVector);
			if (backdrop != null) 
			{
                RectangleF rcPlane = new RectangleF(0, 0, Axis1.WorldWidth, Axis2.WorldWidth);
				// Fitting and uncentring are applied to the results of Clone rather than to the
				// wall's own backdrop and border line. A non-null backdrop therefore also needs a
				// non-null Border here.
				Graphics.Backdrop safeBackdrop = (Graphics.Backdrop)(backdrop.GraphicsBackdrop.Clone());
				safeBackdrop.FitToRectangle(rcPlane);
				Line safeBorder = (Line)(Border.Line.Clone());
				safeBorder.IsCentered = false;

				Shape plane = null;
				// A positive Width draws the wall as a Bar with depth, except in oblique
				// projection; otherwise a flat rectangle is drawn, but only when details are
				// enabled.
				if (width > 0 && device.Projection != ProjectionType.Oblique) 
				{
                    Bar bar = new Bar(safeBorder, safeBackdrop, rcPlane);
					float saveDepth = width;

					//!!! temp hack. Width between 0 and oblique ortho
					bool bLineIsOrthogonal = (Axis1.AxisWorldVector ^ Axis2.AxisWorldVector) * Vector3d.OrtZ != 0;
					// In orthogonal projection with a normal that has a Z component, depth is
					// divided by 1 plus the length of DX,DY; for example, DX 3 and DY 4 give Width
					// divided by 6.
					if(device.Projection == ProjectionType.Orthogonal && bLineIsOrthogonal)
						saveDepth /= 1 + (float)Math.Sqrt(device.DX * device.DX + device.DY * device.DY);

					bar.Depth = saveDepth;
					plane = bar;
				}
				else if(bEnableDrawDetails) 
				{
					plane = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Rectangle(safeBorder, safeBackdrop, rcPlane);
				}

				if (plane != null) 
					plane.Draw(device);
			}

			if(bEnableDrawDetails) 
			{
				// Details go on the plane at Offset when it faces the observer or has no
				// thickness; otherwise the plane is shifted by Width against the normal.
				if(IsPlaneOrientedToFace(device) || width <= 0)
					device.SetPlane(Offset, Axis1.AxisWorldVector, Axis2.AxisWorldVector);
				else
					device.SetPlane(Offset - vec*width, Axis1.AxisWorldVector, Axis2.AxisWorldVector);
                
                
                // Ranges not flagged to draw on top come first, so the strips and gridlines drawn
                // after them cover them.
                drawWallRanges(device, false);

				if(Axis1 != null && Axis2 != null) 
				{
                    // Every axis draws its strips before any axis draws gridlines, so no strip
                    // covers another axis's lines.
                    DrawGridlineOption[] drawOptions = new DrawGridlineOption[] { DrawGridlineOption.Strips, DrawGridlineOption.Grid };
					foreach (DrawGridlineOption option in drawOptions) 
					{
						// Each axis uses the other axis's WorldX2 as the length of its lines. The
						// Axis1 flag places ticks along plane X; without it, ticks go along plane
						// Y.
						drawWallGridlines(device, Axis1, Axis2.WorldX2, DrawGridlineOption.Axis1 | option);
						drawWallGridlines(device, Axis2, Axis1.WorldX2, DrawGridlineOption.None  | option);
					
						if(this._secondaryAxis1 != null) 
							drawWallGridlines(device, this._secondaryAxis1, Axis2.WorldX2, DrawGridlineOption.Axis1 | option);

						if(this._secondaryAxis2 != null) 
							drawWallGridlines(device, this._secondaryAxis2, Axis1.WorldX2, DrawGridlineOption.None | option);
					}
				}

                drawWallRanges(device, true);
			}
		}
        
        private void drawWallRanges( DrawingDevice device, bool drawOnTopOfGrid )
        {
            if( wallRanges == null || wallRanges.Count == 0 )
                return;

            foreach( WallRange range in wallRanges )
            {
                // Skips ranges whose primary axis does not lead, through PlacementAxis, to one of
                // this wall's axes; WallRange.Prepare must already have set topLevelPrimaryAxis.
                if (range.topLevelPrimaryAxis != Axis1 && range.topLevelPrimaryAxis != Axis2)
                    continue;
                if( drawOnTopOfGrid != range.DrawOnTopOfGridLines )
                    continue;

                // A range spans the other wall axis: its full width by default, or only those
                // adjacent axes whose placement chain ends at that axis.
                Axis secondaryTopLevelAxis = range.topLevelPrimaryAxis == Axis1 ? Axis2 : Axis1;
                AxesCollection adjacentAxisWithSameMainAxis = new AxesCollection();
                if( range.AdjacentAxes.Count > 0 )
                {
                    foreach( Axis adjAxis in range.AdjacentAxes )
                    {
                        Axis adjAxisTopLevel = adjAxis;
                        while( adjAxisTopLevel.PlacementAxis != null)
                            adjAxisTopLevel = adjAxisTopLevel.PlacementAxis;

                        if( adjAxisTopLevel == secondaryTopLevelAxis)
                            adjacentAxisWithSameMainAxis.Add(adjAxis);
                    }
                }
                else
                    adjacentAxisWithSameMainAxis.Add(secondaryTopLevelAxis);

                // For example, values whose world positions are 50 and 20 give minX 20 and width
                // 30. A NaN from either mapping skips the range.
                float X1 = range.PrimaryAxis.ToWorldFromValue(range.StartValue);
                float X2 = range.PrimaryAxis.ToWorldFromValue(range.EndValue);
                float minX = Math.Min(X1, X2);
                float width = Math.Abs(X2 - X1);
                if (float.IsNaN(minX) || float.IsNaN(width))
                    continue;
                foreach (Axis axis in adjacentAxisWithSameMainAxis)
                {
                    RectangleF rect;
                    // For ranges on Axis1, the range runs along plane X and the adjacent axis
                    // along Y; for Axis2 these swap.
                    if( range.topLevelPrimaryAxis == Axis1 )
                        rect = new RectangleF(minX, axis.WorldX1, width, axis.WorldWidth);
                    else
                        rect = new RectangleF(axis.WorldX1, minX, axis.WorldWidth, width);

                    // The same range is re-bounded and drawn once per adjacent axis, with no
                    // measuring device or measurements context.
                    range.SetBoundRect(null, rect);
                    range.Draw(device, null);
                }
            }
        }
		private void drawWallGridlines(DrawingDevice device, Axis axis, float gridLineWidth, DrawGridlineOption drawOptions) 
		{
			//draw gridlines from additional axes
			if(axis._secondaryAxes != null) 
			{
				foreach(Axis secondaryAxis in axis._secondaryAxes)
					drawWallGridlines(device, secondaryAxis, gridLineWidth, drawOptions);
			}

            // Major strips are drawn first, then minor gridlines, then major gridlines, so major
            // lines lie over minor ones. Masking out Grid or Strips limits each call to one kind.
            drawGridlines(device, axis.MajorTick, axis, gridLineWidth, drawOptions & ~DrawGridlineOption.Grid);
			drawGridlines(device, axis.MinorTick, axis, gridLineWidth, drawOptions & ~DrawGridlineOption.Strips);
			drawGridlines(device, axis.MajorTick, axis, gridLineWidth, drawOptions & ~DrawGridlineOption.Strips);
		}

		private void drawGridlines(DrawingDevice device, Tick tick, Axis axis, float gridLineWidth, DrawGridlineOption drawOptions)
		{
			// A step of zero or less draws nothing.
			if (tick.Step <= 0)
				return;

			bool drawLines  = tick.ShowGridlines && !GraphicUtils.LineIsNullOrInvisible(tick.Line)
				&& (drawOptions & DrawGridlineOption.Grid) != 0;
			bool drawStrips = axis.Interlaced && (drawOptions & DrawGridlineOption.Strips) != 0;

			Polyline gridLine = null;
			Rectangle strip = null;
			if(drawLines) 
			{
                gridLine = new Polyline(tick.Line, PointF.Empty, PointF.Empty);
                drawLines = gridLine != null && gridLine.LineStyle != null;
			}

			if(drawStrips) 
			{
                Color stripColor; 
                // Strips are 80% of the wall backdrop colour, or dark gray when it is empty or
                // transparent; e.g. RGB 200,100,50 gives 160,80,40.
                Color backDropColor = Backdrop != null ? Backdrop.GraphicsBackdrop.Color : Color.Empty;
                if (backDropColor == Color.Empty || backDropColor == Color.Transparent)
                    stripColor = Color.DarkGray;
                else
                    stripColor = Color.FromArgb((int)(0.8 * backDropColor.R), (int)(0.8 * backDropColor.G), (int)(0.8 * backDropColor.B));
                Graphics.Backdrop stripBackdrop = new Graphics.Backdrop(stripColor);
                strip = new Rectangle(null, stripBackdrop, RectangleF.Empty);
            }

			if(drawLines || drawStrips) 
			{
				int iturn;
				double val;
				// Starts at the first visible tick. iturn counts ticks and is passed on when major
				// tick values advance.
				axis.getFirstVisibleTick((Tick)tick, out val, out iturn);
				// Strips fill every other interval, starting with the first: ticks at 0, 10, 20
				// and 30 give strips 0–10 and 20–30.
				bool bGrayPart = false;
				float prevX = float.NegativeInfinity;
                bool isMajorTick = tick == axis.MajorTick;

				while(val <= axis.Max) 
				{
                    // World positions are rounded to whole units, so lines and strip edges land on
                    // the same coordinates.
                    float currentX = (float)Math.Round(axis.ToWorldFromValue(val), 0);

					if(drawStrips && bGrayPart) 
					{
						if((drawOptions & DrawGridlineOption.Axis1) != 0)
							strip.Bounds = new RectangleF(prevX, 0, currentX - prevX, gridLineWidth);
						else
							strip.Bounds = new RectangleF(0, prevX, gridLineWidth, currentX - prevX);
						strip.Draw(device);
					}

					if(drawLines) 
					{
						if((drawOptions & DrawGridlineOption.Axis1) != 0)
							gridLine.Points = new PointF[] { new PointF(currentX, 0), new PointF(currentX, gridLineWidth) };
						else
							gridLine.Points = new PointF[] { new PointF(0, currentX), new PointF(gridLineWidth, currentX) };
						device.Draw(gridLine);
					}

					prevX = currentX;
					bGrayPart = !bGrayPart;

					// Major ticks advance using the tick count; minor ticks advance from the
					// current value only.
					val = isMajorTick ? axis.GetNextTickValue(val, iturn, tick.Step) :
                        axis.GetNextMinorTickValue(val, tick.Step);
					iturn ++;
				}
			}
		}

		/// <summary>
		/// Grid and Strips choose what to draw. Axis1 places ticks along plane X; without it, ticks
		/// go along plane Y.
		/// </summary>
		[Flags]
		private enum DrawGridlineOption
		{
			None   = 0x00,
			Strips = 0x01,
			Grid   = 0x02,
			All    = (Strips | Grid),
			Axis1  = 0x04
		}
	}
}
