/*
 * Draws a truncated cone standing along the device plane's Y axis, with elliptical caps whose
 * depth radius is the width radius times Depth. DrawInternal sizes both caps from TopRadiusFactor
 * and then makes two passes. The first pass draws caps facing away from the observer plus the
 * side, and the second draws the facing caps. GetFillStyle chooses each element's fill.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Class of the shape for the Graphics class
	/// to draw truncated three-dimensional cone.
	/// </summary>
	internal sealed class Cone3D : Shape
	{
		#region =======  PRIVATE CONSTANTS  =======
		private enum ConeElements{ Top, Bottom, Side };
		#endregion
		
		#region =======  PRIVATE MEMEBRS  =======
		private Line lineStyle;
		private Backdrop fillStyle;
		private RectangleF bounds;
		/// <summary>
		/// Top radius relative to bottom radius. Values above 1 shrink the bottom instead of
		/// enlarging the top, so the wider cap spans bounds.Width.
		/// </summary>
		private float topRadiusFactor = 1.0f;
		private float depthFactor = 1.0f;
		#endregion

		#region =======  PROPERTIES  =======
		public Line LineStyle 
		{
			get{ return lineStyle;  }
			set{ lineStyle = value; }
		}
		public Backdrop FillStyle
		{
			get{ return fillStyle;  }
			set{ fillStyle = value; }
		}
		public RectangleF Bounds 
		{
			get{ return bounds;  }
			set{ bounds = value; }
		}
		/// <summary>
		/// Gets or sets the factor of the top base.
		/// Must be positive and less than 10.
		/// </summary>
		public float TopRadiusFactor
		{
			get{ return topRadiusFactor; }
			set
			{
				// Accepts 0 through 10 inclusive; 0 makes the top a point.
				if (value < 0 || value > 10)
					throw new ArgumentOutOfRangeException( "Cone3D.TopRadiusFactor", value, "Should be positive and less than 10" );
				topRadiusFactor = value;
			}
		}
		/// <summary>
		/// Gets or sets the relative depth factor 
		/// (1 is equal to the width of the object).
		/// Must be positive.
		/// </summary>
		public float Depth
		{
			get{ return depthFactor; }
			set
			{
				// Zero is accepted and flattens the caps in the depth direction.
				if (value <0)
					throw new ArgumentOutOfRangeException( "Cone3D.Depth", value, "Should be positive" );
				depthFactor = value;
			}
		}
					
		#endregion
		
		#region ========  METHODS  ========
		public Cone3D(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.bounds = bounds;
		}
		
		protected override void DrawInternal(DrawingDevice device)
		{
			using(DrawingDevice.StateKeeper state = new DrawingDevice.StateKeeper( device ))
			{
				Vector3d ox = device.LastPlaneOx, oy = device.LastPlaneOy, oz = -device.LastPlaneOz;
				// ry is the cap radius in depth: width 10 and Depth 0.5 give rx 5 and ry 2.5.
				float rx = bounds.Width / 2, ry = bounds.Width/2 * depthFactor;
				float height = bounds.Height;
				Vector3d origin = device.LastPlaneOrigin;
				origin += (ox * (bounds.X + rx));
				origin += (oy * (bounds.Y));
				// With width 10, a factor of 0.5 gives a top radius of 2.5 and a bottom of 5. A
				// factor of 2 gives a top of 5 and a bottom of 2.5.
				bool ot1 = topRadiusFactor <=1;
				float ottop = ot1 ? topRadiusFactor : 1;
				float otbottom = ot1 ? 1 : 1 / topRadiusFactor;
				
				// pass 0 draws the elements turned away from the observer, pass 1 the visible ones
				int drawBottom = device.IsPlaneOrientedToObserver(origin, ox, -oz) ? 1 : 0;
				int drawTop = device.IsPlaneOrientedToObserver(origin + oy * height, ox, oz) ? 1 : 0;
				// The side is always drawn in pass 0, after any hidden cap and before any facing
				// cap.
				int drawSide = 0;

				RectangleF bottomRect = new RectangleF(-rx * otbottom, -ry * otbottom, 2 * rx * otbottom, 2 * ry * otbottom);
				RectangleF topRect = new RectangleF(-rx * ottop, -ry * ottop, 2 * rx * ottop, 2 * ry * ottop);

				for (int i = 0; i < 2; ++i)
				{
					if (drawBottom == i)
					{
						Backdrop fs = GetFillStyle(ConeElements.Bottom);
						fs.FitToRectangle(bottomRect);
						device.SetPlane(origin, ox, -oz);
						device.DrawSector(lineStyle, fs
							, new PointF(0, 0), 0, 0, bottomRect.Width / 2, bottomRect.Height / 2, 0, 2 * (float)Math.PI, false
							);
					}
					if (drawTop == i)
					{
						Backdrop fs = GetFillStyle(ConeElements.Top);
						fs.FitToRectangle(topRect);
						// A zero top radius leaves no cap to draw, though the fill was still
						// fitted.
						if (ottop != 0)
						{
							device.SetPlane(origin + oy * height, ox, oz);
							device.DrawSector(lineStyle, fs
								, new PointF(0, 0), 0, 0, topRect.Width / 2, topRect.Height / 2, 0, 2 * (float)Math.PI, false
								);
						}
					}
					if (drawSide == i)
					{
						device.SetPlane(origin , ox, oz);
						// The line style is null, so the side is filled without an outline. The
						// call takes the bottom cap's rectangle, the height and topRadiusFactor.
						device.DrawPolarPolygon(null, GetFillStyle(ConeElements.Side), new PointF(0, 0), bottomRect, height, 0, 2 * (float)Math.PI, topRadiusFactor);
					}
				}
			}
		}

		public override float GetVerticalPosition()
		{
			return bounds.Bottom;
		}
		
		/// <summary>
		/// Only a TopBottom gradient changes anything: the top cap gets solid Color2 and the bottom
		/// gets solid Color. The side, and every other style, keeps fillStyle unchanged.
		/// </summary>
		private Backdrop GetFillStyle(ConeElements element)
		{
			if (fillStyle.Style != BackdropStyle.Gradient)
				return fillStyle;

			if (element == ConeElements.Top && fillStyle.Gradient == GradientType.TopBottom)
				return new Backdrop(fillStyle.Color2, fillStyle.Alpha);
			
			if (element == ConeElements.Bottom && fillStyle.Gradient == GradientType.TopBottom)
				return new Backdrop(fillStyle.Color, fillStyle.Alpha);
			
			return fillStyle;
		}
	#endregion
	}
}
