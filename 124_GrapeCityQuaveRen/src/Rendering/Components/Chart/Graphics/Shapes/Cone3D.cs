/*
 * Draws a cone or truncated cone as two elliptical end faces and a side surface, on planes derived
 * from the device's current plane. Bounds gives the width and height, Depth stretches the ellipses
 * along the depth axis, and TopRadiusFactor sets how large the top is compared with the bottom.
 * DrawInternal draws in two passes, with faces turned away from the observer in the first.
 * GetFillStyle gives the end faces solid colors under a top-bottom gradient.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// top -  side drawn with ConeElements.Top
	/// bottom - side drawn with ConeElements.Bottom
	/// side  - side drawn with ConeElements.Side
	/// </summary>
	internal sealed class Cone3D : Shape
	{
		#region ConeElements
		enum ConeElements 
		{
			Top = 0,
			Bottom = 1,
			Side = 2
		}
		#endregion

		private float topRadiusFactor = 1f;
		private float depthFactor = 1;

		#region constructors
		public Cone3D(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.bounds =bounds;
		}
		#endregion

		#region public properties

		Line lineStyle; 
		public Line LineStyle
		{
			get{return lineStyle;}
			set{lineStyle = value;}
		}

		Backdrop fillStyle;
		public Backdrop FillStyle
		{
			get{return fillStyle;}
			set{fillStyle = value;}
		}

		RectangleF bounds;
		public RectangleF Bounds
		{
			get{return bounds;}
			set{bounds = value;}
		}
		/// <summary>
		/// TopRadius/BottomRadius ratio.
		/// If TopRadiusFactor is greater than 1.0 then TopRadius is greater than BottomRadius
		/// otherwise TopRadius is less than BottomRadius
		/// </summary>
		public float TopRadiusFactor
		{
			get{return this.topRadiusFactor;}
			set
			{
				// Accepted range is 0 to 10 inclusive; 0 yields a pointed top, which DrawInternal
				// does not draw.
				if( value<0f || value>10f )
					throw new ArgumentOutOfRangeException("Cone3D.TopRadiusFactor", value, "Should be positive and less than 10");
                this.topRadiusFactor = value;
			}
		}

		public float Depth
		{
			get{return this.depthFactor;}
			set
			{
				if( value<0f )
					throw new ArgumentOutOfRangeException("Cone3D.Depth", value, "Should be positive");
                this.depthFactor = value;
			}
		}

		#endregion //public properties

		protected override void DrawInternal(DrawingDevice device)
		{
			using( new DrawingDevice.StateKeeper(device))
			{
				Vector3d ox = device.LastPlaneOx;
				Vector3d oy = device.LastPlaneOy;
				Vector3d oz = -device.LastPlaneOz;

				// r is the radius along the plane's Ox axis and RL the radius along the depth
				// axis, scaled by Depth. Example: Width 40 and Depth 0.5 give r = 20 and RL = 10.
				float r = bounds.Width / 2;
				float RL = bounds.Width / 2 * depthFactor;
				float height = bounds.Height;

				// center of the bottom face
				Vector3d point = device.LastPlaneOrigin;
				point += ox * (bounds.X + r);
				point += oy * bounds.Y;
				// The larger end stays at full size and the other is scaled by the ratio. Example:
				// factor 0.5 gives top 0.5 and bottom 1, factor 2 gives top 1 and bottom 0.5, and
				// factor 0 gives a top of size 0.
				bool foldTop = topRadiusFactor<=1;
				float Top_k1 = foldTop ? topRadiusFactor : 1;
				float Bottom_k1 = foldTop ? 1 : 1/topRadiusFactor;

				// Each index is 1 when its face turns toward the observer, so the loop draws that
				// face in the second pass, after the hidden parts. The side index is fixed at 0,
				// so the side is always drawn in the first pass.
				int txtIndexBottom = device.IsPlaneOrientedToObserver(point, ox, -oz) ? 1 : 0;
				int txtIndexTop = device.IsPlaneOrientedToObserver(point+ oy * height, ox, oz) ? 1 : 0;
				int txtIndexSide = 0;
                #region draw cone

				// Both ellipses are centered on the plane origin, so their corners start at minus
				// the scaled radii.
				RectangleF bottomEllipse = new RectangleF(-r * Bottom_k1, -RL * Bottom_k1, 2*r * Bottom_k1, 2*RL * Bottom_k1);
                RectangleF topEllipse = new RectangleF(-r * Top_k1, -RL * Top_k1, 2 * r * Top_k1, 2 * RL * Top_k1);
				for(int txtIndex=0;txtIndex<2;txtIndex++)
				{
					if (txtIndex == txtIndexBottom)
					{ 
						var fillStyle = GetFillStyle(ConeElements.Bottom);
						fillStyle.FitToRectangle(bottomEllipse);
						
						device.SetPlane(point, ox, -oz);
                        device.DrawSector(lineStyle, fillStyle, new PointF(0, 0), 0, 0, bottomEllipse.Width / 2, bottomEllipse.Height / 2, 0, (float)Math.PI * 2, /*foldTopFace*/false); 
					}

					if (txtIndex == txtIndexTop)
					{
						var fillStyle = GetFillStyle(ConeElements.Top);
						fillStyle.FitToRectangle(topEllipse);
						
						if (Top_k1 != 0) //cone has only bottom face
						{
							device.SetPlane(point + oy * height, ox, oz);
                            device.DrawSector(lineStyle, fillStyle, new PointF(0, 0), 0, 0, topEllipse.Width / 2, topEllipse.Height / 2, 0, (float)Math.PI * 2, false);
						}
					}

					if (txtIndex == txtIndexSide)
					{
						device.SetPlane(point, ox, oz);
                        // The side is drawn without an outline. It is built from the bottom
                        // ellipse and the height, and topRadiusFactor is passed in to size its
                        // top.
                        device.DrawPolarPolygon(null, GetFillStyle(ConeElements.Side),
                            new PointF(0, 0), bottomEllipse, height,
                            0.0f, (float)Math.PI * 2, topRadiusFactor);
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// Bounds.Bottom is Y + Height.
		/// </summary>
		public override float GetVerticalPosition()
		{
			return bounds.Bottom;
		}

		#region private methods



		/// <summary>
		/// Under a TopBottom gradient, the top face gets solid Color2 and the bottom solid Color.
		/// The side, and every other gradient type, keep the original fill.
		/// </summary>
		private Backdrop GetFillStyle(ConeElements element)
		{
			if (fillStyle.Style == BackdropStyle.Gradient)
			{
                if ((element == ConeElements.Top) && fillStyle.Gradient == GradientType.TopBottom)
					return new Backdrop(fillStyle.Color2, fillStyle.Alpha);
				
				if ((element == ConeElements.Bottom) && fillStyle.Gradient == GradientType.TopBottom)
					return new Backdrop(fillStyle.Color, fillStyle.Alpha);

				return fillStyle;
			}
			return fillStyle;
		}
		#endregion
	}
}
