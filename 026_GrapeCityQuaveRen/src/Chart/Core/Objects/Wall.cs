/*
 * Draws a chart wall: the plane spanned by two primary axes, filled with a backdrop. In a
 * non-identical projection the wall is extruded into a bar of Width thickness, and its visible
 * side faces get gridlines. When the wall faces the viewer, draw paints the ranges flagged to sit
 * below the gridlines, then the gridlines of both axes and their secondary axes, then the ranges
 * flagged for the top. WallRange is a region from StartValue to EndValue along PrimaryAxis. Its
 * Prepare must run first to find the outermost placement axis that drawWallRanges relies on.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Summary description for Wall
	/// </summary>
	internal class Wall : ChartObject
	{
		private Axis _axis1;
		private Axis _axis2;
		private Axis _secondaryAxis1;
		private Axis _secondaryAxis2;
		private Backdrop _backdrop;
		/// <summary>
		/// When this is null or empty, drawWallRanges draws nothing.
		/// </summary>
		internal WallRanges _wallRanges;
		private float _width = 10;

		public Backdrop Backdrop
		{
			get
			{
				return _backdrop;
			}
			set
			{
				this._backdrop = value;
			}
		}

		public Axis Axis1
		{
			get
			{
				return _axis1;
			}
			set
			{
				// A null value throws here, unlike the secondary axes, which accept null.
				if (!value.IsPrimary)
				{
					throw new ArgumentException(@"Wall.Axis should be primary axis");
				}
				_axis1 = value;
			}
		}

		public Axis Axis2
		{
			get
			{
				return _axis2;
			}
			set
			{
				if (!value.IsPrimary)
				{
					throw new ArgumentException(@"Wall.Axis should be primary axis");
				}
				_axis2 = value;
			}
		}

		public Axis SecAxis1
		{
			get
			{
				return _secondaryAxis1;
			}
			set
			{
				if (value != null && !value.IsPrimary)
				{
					throw new ArgumentException(@"Wall.Axis should be primary axis");
				}
				_secondaryAxis1 = value;
			}
		}

		public Axis SecAxis2
		{
			get
			{
				return _secondaryAxis2;
			}
			set
			{
				if (value != null && !value.IsPrimary)
				{
					throw new ArgumentException(@"Wall.Axis should be primary axis");
				}
				_secondaryAxis2 = value;
			}
		}

		public float Width
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		public Wall(Axis axis1, Axis axis2)
		{
			Axis1 = axis1;
			Axis2 = axis2;
		}

		public override void Prepare(Device device)
		{
		}

		protected override void draw(Device device)
		{
			if (!Visible) return;

			// The ^ product of the two axis directions serves as the wall normal; it is flipped in
			// a left-handed world.
			Vector3d PlaneNormal = _axis1.AxisWorldVector ^ _axis2.AxisWorldVector;
			if (device.IsLeftHandWorld)
				PlaneNormal = -PlaneNormal;

			// When this is false, the normal has no Z component and the projection is Identical,
			// so nothing at all is drawn.
			bool hasThickness =
				PlaneNormal.Z != 0 ||
				device.Projection != ProjectionType.Identical;

			using (new CoreUtil.RegisteredDrawHelper(this, device))
			{
				if (_backdrop != null)
				{
					_backdrop.GraphicsBackdrop.IsInvertedY = true;

				}


				device.SetPlane(Vector3d.Zero, _axis1.AxisWorldVector, _axis2.AxisWorldVector);
				float thickness = 0;
				if (_backdrop != null)
				{


					RectangleF r = new RectangleF(0f, 0f, _axis1.WorldWidth, _axis2.WorldWidth);
					// Fits a clone to the whole wall in plane coordinates, leaving the shared
					// backdrop's own fit untouched.
					Graphics.Backdrop backdrop = (Graphics.Backdrop)_backdrop.GraphicsBackdrop.Clone();
					backdrop.FitToRectangle(r);
					Shape shape = null;
					// A positive Width in a non-identical projection draws a solid bar; otherwise
					// a flat rectangle is drawn only when the wall has thickness.
					if (_width > 0 && device.Projection != ProjectionType.Identical)
					{
						Bar bar = new Bar(null, backdrop, r);
						thickness = _width;

						bool drawProjection = ((_axis1.AxisWorldVector ^ _axis2.AxisWorldVector) * Vector3d.OrtZ) != 0;
						if (device.Projection == ProjectionType.Orthogonal && drawProjection)
						{
							//thickness may increase visibly by occupying projection to axis, make it less.
							//change thickness in respect to projection of projected wall to XY plane
							thickness /= 1 + (float)Math.Sqrt(device.DX * device.DX + device.DY * device.DY);
						}
						// Example: Width 10 with DX 0.3 and DY 0.4 gives a square root of 0.5, so
						// the orthogonal depth becomes 10 / 1.5, about 6.67.
						bar.Depth = thickness;
						shape = bar;
					}
					else if (hasThickness)
						shape = new Graphics.Shapes.Rectangle((Graphics.Line)null, backdrop, r);

					if (shape != null)
						shape.Draw(device);
				}

				// thickness is positive only when a bar was drawn, so edge gridlines appear only
				// on a solid wall.
				if (thickness > 0 && device.Projection != ProjectionType.Identical)
				{
					Vector3d axis1 = _axis2.AxisWorldVector;
					Vector3d axis2 = _axis1.AxisWorldVector;
					Vector3d axis3 = axis1 ^ axis2;
					if (device.IsLeftHandWorld)
						axis3 = -axis3;
					// Plane through the far end of Axis1, spanned by Axis2 and the normal, which
					// is the bar's side face. Axis2's gridlines are drawn there, thickness deep,
					// if that face turns toward the observer.
					Vector3d VectorFromOriginToNearestCorner = _axis1.AxisWorldVector * _axis1.WorldWidth;

					if (device.IsPlaneOrientedToObserver(VectorFromOriginToNearestCorner, _axis2.AxisWorldVector, -axis3))
					{
						device.SetPlane(VectorFromOriginToNearestCorner, axis1, axis3);
						drawWallGridlines(device, _axis2, thickness, true);
					}

					// Does the same at the far end of Axis2, drawing Axis1's gridlines across the
					// other side face.
					VectorFromOriginToNearestCorner = _axis2.AxisWorldVector * _axis2.WorldWidth;
					if (device.IsPlaneOrientedToObserver(VectorFromOriginToNearestCorner, _axis1.AxisWorldVector, axis3))
					{
						device.SetPlane(VectorFromOriginToNearestCorner, axis2, axis3);
						drawWallGridlines(device, _axis1, thickness, true);
					}

				}
			}

			if (hasThickness)
			{
				//draw the front face only if necessary
				if (PlotAreaPlace.IsPlaneOrientedToFace(device, this))
				{
					//draw slabs
					device.SetPlane(Vector3d.Zero, _axis1.AxisWorldVector, _axis2.AxisWorldVector);
					// Ranges not flagged DrawOnTopOfGridLines are drawn first so that the
					// gridlines cover them.
					drawWallRanges(device, false);

					//draw gridlines
					if (_axis1 != null && _axis2 != null)
					{
						// Axis1's lines reach Axis2's WorldX2 and Axis2's lines reach Axis1's
						// WorldX2. isAxis1 chooses which plane coordinate holds the tick position.
						drawWallGridlines(device, _axis1, _axis2.WorldX2, true);
						if (_secondaryAxis1 != null)
							drawWallGridlines(device, _secondaryAxis1, _axis2.WorldX2, true);
						drawWallGridlines(device, _axis2, _axis1.WorldX2, false);
						if (_secondaryAxis2 != null)
							drawWallGridlines(device, _secondaryAxis2, _axis1.WorldX2, false);
					}

					//draw slabs on top of gird lines
					drawWallRanges(device, true);
				}
			}
		}

		/// <summary>
		/// Draws each visible range whose DrawOnTopOfGridLines equals drawOnTopOfGrid, as one slab
		/// per adjacent axis, spanning the range's start and end world positions.
		/// </summary>
		private void drawWallRanges(Device device, bool drawOnTopOfGrid)
		{
			if ((_wallRanges == null) || (_wallRanges.Count == 0))
				return;

			foreach (WallRange wallRange in _wallRanges)
			{
				if (!wallRange.Visible ||
					(drawOnTopOfGrid != wallRange.DrawOnTopOfGridLines) ||
					wallRange.topLevelPrimaryAxis == null ||
					wallRange.PrimaryAxis == null)
				{
					continue;
				}

				// A range whose outermost axis is orthogonal to both wall axes does not run along
				// this wall, so it is skipped.
				if (
					(IsOrthogonal(_axis1, wallRange.topLevelPrimaryAxis) &&
					IsOrthogonal(_axis2, wallRange.topLevelPrimaryAxis))
					)
				{
					continue;
				}

				// find the axis that is perpendicular to wall slab
				// if there's any, we will skip slabs' extrusions
				// to walls' corners - that will solve the problem
				// of "tails" that we have till now. But that doesn't
				// remove the need to additionaly optimize the
				// ExtendFacetPrm function

				AxesCollection perpendicularAxes = new AxesCollection();
				// The slab spans the wall axis other than the one the range runs along. When the
				// range's axis is neither a wall axis nor a secondary one, both wall axes are
				// used.
				if (wallRange.topLevelPrimaryAxis == _axis1 ||
					wallRange.topLevelPrimaryAxis == _secondaryAxis1)
				{
					perpendicularAxes.Add(_axis2);
				}
				else if (wallRange.topLevelPrimaryAxis == _axis2 ||
						 wallRange.topLevelPrimaryAxis == _secondaryAxis2)
				{
					perpendicularAxes.Add(_axis1);
				}
				else
				{
					perpendicularAxes.Add(_axis1);
					perpendicularAxes.Add(_axis2);
				}

				AxesCollection adjacentAxes = new AxesCollection();
				// Explicit adjacent axes are kept only when their direction matches one of those
				// axes; when none are given, the perpendicular axes are used.
				if (wallRange.AdjacentAxes.Count > 0)
				{
					foreach (Axis adjacentAxis in wallRange.AdjacentAxes)
					{
						AxisDirection dir = adjacentAxis.AxisDirection;
						foreach (Axis perpendicularAxis in perpendicularAxes)
						{
							if (perpendicularAxis.AxisDirection == dir)
							{
								adjacentAxes.Add(adjacentAxis);
								break;
							}
						}
					}
				}
				else
				{
					adjacentAxes = perpendicularAxes;
				}

				//walls depth on one side , in pixels
				float sceneSize1 = (float)Math.Round(wallRange.PrimaryAxis.ToWorldFromValue(wallRange.StartValue), 0);
				float sceneSize2 = (float)Math.Round(wallRange.PrimaryAxis.ToWorldFromValue(wallRange.EndValue), 0);

				float wallOffsetFromWorldStart = Math.Min(sceneSize1, sceneSize2);
				float wallOffsetFromWorldEnd = Math.Abs(sceneSize2 - sceneSize1) + 1;


				// do not crash if sceneSize1 or sceneSize2 are NaN
				if (float.IsNaN(wallOffsetFromWorldStart) || float.IsNaN(wallOffsetFromWorldEnd))
					continue;


				// If the range's axis is orthogonal to Axis2, the range runs along Axis1 and its
				// span goes on the rectangle's X coordinate; otherwise it goes on Y. The adjacent
				// axis fills the other coordinate.
				bool prmAxisIsOrthogonalTo_Axis2 = IsOrthogonal(wallRange.topLevelPrimaryAxis, _axis2);

				using (new CoreUtil.RegisteredDrawHelper(wallRange, device))
				{
					foreach (Axis axis in adjacentAxes)
					{
						RectangleF boundrect;
						if (prmAxisIsOrthogonalTo_Axis2)
						{
							boundrect = (new RectangleF(
								wallOffsetFromWorldStart,
								axis.WorldX1,
								wallOffsetFromWorldEnd,
								axis.WorldWidth + 1));
						}
						else
						{
							boundrect = (new RectangleF(
								axis.WorldX1,
								wallOffsetFromWorldStart,
								axis.WorldWidth + 1,
								wallOffsetFromWorldEnd));
						}

						// The bound rect is reset before each DrawAll, so one range draws once per
						// adjacent axis.
						wallRange.SetBoundRect(device, boundrect);
						wallRange.DrawAll(device);
					}
				}
			}
		}

		/// <summary>
		/// Draws secondary axes first, recursively, then minor ticks, then major ticks, so major
		/// lines lie over minor ones. An invisible axis skips its secondary axes too.
		/// </summary>
		private void drawWallGridlines(Device device, Axis axis, float gridLineWidth, bool isAxis1)
		{
			if (!axis.Visible)
				return;

			if (axis._secondaryAxes != null)//every second axis gridline should be drawn on the other wall
				foreach (Axis sAxis in axis._secondaryAxes)
					drawWallGridlines(device, sAxis, gridLineWidth, isAxis1);

			drawGridlines(device, axis.MinorTick, axis, gridLineWidth, isAxis1);
			drawGridlines(device, axis.MajorTick, axis, gridLineWidth, isAxis1);
		}

		private void drawGridlines(Device device, Tick tick, Axis axis, float gridLineWidth, bool isAxis1)
		{
			if (!tick.Visible)
				return;
			// A non-positive step would never advance value, so the method returns instead.
			if (tick.Step <= 0.0) return;
			// don't draw grid lines if they are not visible
			if ((tick.GridLine == null) || (tick.GridLine.Weight <= 0) || (tick.GridLine.Style == LineStyle.None) || (tick.GridLine.Color.Equals(Color.Transparent)))
				return;

			Polyline polyline = new Polyline(tick.GridLine, (PointF[])null);

			int edge;
			double value;
			axis.getFirstVisibleTick(tick, out value, out edge);

			float lastPos = float.MinValue;

			while (value <= axis.Max)
			{
				float pos = (float)Math.Round(axis.ToWorldFromValue(value), 0);
				// Skips ticks within 2 units of the last line drawn; for example, rounded
				// positions 10, 11 and 13 draw 10 and 13. lastPos starts at float.MinValue, so the
				// first tick draws.
				if (Math.Abs(pos - lastPos) < 2)
				{
					value += tick.Step;
					continue;
				}

				lastPos = pos;

				// When isAxis1 is true, the tick position goes on the plane's first coordinate and
				// the line extends gridLineWidth along the second; when false, the two coordinates
				// swap.
				polyline.Points = isAxis1 ? new PointF[]
				{
					new PointF(pos, 0),
					new PointF(pos, gridLineWidth)
				} : new PointF[]
				{
					new PointF(0, pos),
					new PointF(gridLineWidth, pos)
				};
				device.Draw(polyline);

				value += tick.Step;
			}
		}

		protected override void PreparePlaneSettings(Device device)
		{
			device.SetPlane(Vector3d.Zero, _axis1.AxisWorldVector, _axis2.AxisWorldVector);
		}

		private bool IsOrthogonal(Axis axis1, Axis axis2)
		{
			// Scalar product of the axis directions; a tolerance of float.Epsilon means
			// effectively zero.
			return Math.Abs(axis1.AxisWorldVector * axis2.AxisWorldVector) <= float.Epsilon;
		}
	}

	/// <summary>
	/// Summary description for WallRange.
	/// </summary>
	internal class WallRange : Region
	{
		private Axis primaryAxis = null;
		private AxesCollection adjacentAxes = new AxesCollection();
		private bool drawOnTopOfGridLines = false;
		private double startValue;
		private double endValue;
		/// <summary>
		/// Outermost axis in the PlacementAxis chain, recomputed by Prepare; drawWallRanges skips
		/// the range while this is null.
		/// </summary>
		internal Axis topLevelPrimaryAxis = null;

		public WallRange()
		{
		}

		public Axis PrimaryAxis
		{
			get
			{
				return primaryAxis;
			}
			set
			{
				primaryAxis = value;
			}
		}

		public double StartValue
		{
			get
			{
				return startValue;
			}
			set
			{
				startValue = value;
			}
		}

		public double EndValue
		{
			get
			{
				return endValue;
			}
			set
			{
				endValue = value;
			}
		}

		public AxesCollection AdjacentAxes
		{
			get
			{
				return adjacentAxes;
			}
			set
			{
				adjacentAxes = value;
			}
		}

		public bool DrawOnTopOfGridLines
		{
			get
			{
				return drawOnTopOfGridLines;
			}
			set
			{
				drawOnTopOfGridLines = value;
			}
		}

		public override void Prepare(Device device)
		{
			//lets find the outer-most primary axis on per side of wall range
			//we will be using this primary axis only to calculate the offset from
			//the edge of the wall range
			base.Prepare(device);
			topLevelPrimaryAxis = null;
			if (primaryAxis != null)
			{
				Axis tmpAxis = primaryAxis;
				// Example: if PrimaryAxis is placed on axis B and B is placed on A, which has no
				// placement axis, the result is A.
				while (tmpAxis.PlacementAxis != null)
					tmpAxis = tmpAxis.PlacementAxis;
				topLevelPrimaryAxis = tmpAxis;
			}
			if (this.Backdrop != null)
				this.Backdrop.GraphicsBackdrop.IsInvertedY = true;

		}

		protected override void draw(Device device)
		{
			base.draw(device);
		}
	}

	/// <summary>
	/// Summary description for WallRanges.
	/// </summary>
	internal class WallRanges
		: System.Collections.CollectionBase
	{
		public int Add(WallRange anObject)
		{
			return List.Add(anObject);
		}

		public void Remove(WallRange anObject)
		{
			List.Remove(anObject);
		}

		public WallRange Item(int index)
		{
			return (WallRange)List[index];
		}

		public int IndexOf(WallRange value)
		{
			return List.IndexOf(value);
		}
	}
}
