/*
 * Draws a chart bar as a box with six rectangular faces, placed in the device's last plane.
 * DrawInternal takes the base face from Bounds, extrudes it by Depth along a normal and shifts it
 * by OffsetZ along world Z. Each face is then drawn with one shared 1000-by-1000 Rectangle, after
 * SetPlane maps that rectangle onto the face. Before each draw, AdjustShapeFillStyle resets that
 * rectangle's fill for the face being drawn.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Class of the shape for the Graphics class
	/// to draw three-dimensional bar.
	/// </summary>
	internal sealed class Bar : Shape
	{
		#region ======   PRIVATE DATA MEMBERS   ======
		
		/// <summary>
		/// Side rectangles structure.
		/// </summary>
		private const int TOP_PLANE_IDX = 0;
		/// <summary>
		/// Indexes into the six-entry planes array built in DrawInternal. Index 2 is the base face
		/// spanned by ox and oy, and index 4 is the face opposite it; both are used as literals.
		/// </summary>
		private const int BOTTOM_PLANE_IDX = 1;
		private const int RIGHT_PLANE_IDX = 3;
		private const int LEFT_PLANE_IDX = 5;
		
		/// <summary>
		///  Object data members.
		/// </summary>
		private RectangleF _bounds;
		private Line _lineStyle = null;
		private Backdrop _fillStyle = null;
		private float _depth = 0;
		private float _offsetZ = 0; 		
		#endregion

		#region ======   PUBLIC PROPERTIES   ======
		public Backdrop FillStyle 
		{
			get{ return _fillStyle; }
			set{ _fillStyle = value; }
		}
		public Line LineStyle
		{
			get{ return _lineStyle; }
			set{ _lineStyle = value; }
		}
		public RectangleF Bounds 
		{
			get{ return _bounds; }
			set{ _bounds = value; }
		}
		public float Depth 
		{
			get{ return _depth; }
			set{ _depth = value; }
		}
		public float OffsetZ 
		{
			get{ return _offsetZ; }
			set{ _offsetZ = value; }
		}
		#endregion

		#region ======   CONSTRUCTOR   ======
		/// <summary>
		/// Creates a new instance of the Bar class to 
		/// draw three-dimensional bar using given style.
		/// </summary>
		/// <param name="lineStyle">Style of the border of the primitive.</param>
		/// <param name="fillStyle">Style to fill the inner part of the primitive.</param>
		/// <param name="bounds">Bar bounds.</param>
		public Bar( Line lineStyle, Backdrop fillStyle, RectangleF bounds)
		{
			_lineStyle = lineStyle;
			_fillStyle = fillStyle;
			_bounds = bounds;
		}
		#endregion
		
		#region ======   METHODS   ======
		/// <summary>
		/// Draws primitive to the given device.
		/// </summary>
		/// <param name="device">Device to draw primitive.</param>
		protected override void DrawInternal(DrawingDevice device)
		{
			using (DrawingDevice.StateKeeper state = new DrawingDevice.StateKeeper(device))
			{
				Vector3d origin, ox, oy;
				Vector3d normal;
				PlaneDefinition[] planes;
				// Every face is drawn as this fixed rectangle. SetPlane gets the face axes divided
				// by 1000, so the corner (1000, 1000) lands on pl.Origin + pl.OX + pl.OY, and one
				// FitToRectangle call serves all six faces.
				RectangleF rectPrimitive = new RectangleF(0, 0, 1000f, 1000f);
				
				origin = device.LastPlaneOrigin + device.LastPlaneOx * _bounds.X + device.LastPlaneOy * _bounds.Y + Vector3d.OrtZ * _offsetZ;
				ox = device.LastPlaneOx * _bounds.Width;
				oy = device.LastPlaneOy * _bounds.Height;
				// normal is rescaled to length _depth: a raw length of 4 with _depth 10 is
				// multiplied by 2.5. A zero-length result, from zero width or height, is left as
				// is, so there is no division by zero.
				normal = -(ox ^ oy);
				if (normal.Length > 0)
					normal *= _depth / normal.Length;
				if (device.IsLeftHandWorld) normal = -normal;
				// definition of the plane arrays 
				planes = new PlaneDefinition[6];
				planes[TOP_PLANE_IDX] = new PlaneDefinition(origin + oy, ox, normal);
				planes[BOTTOM_PLANE_IDX  ] = new PlaneDefinition(origin, normal, ox);
				planes[2] = new PlaneDefinition(origin, ox, oy);
				planes[RIGHT_PLANE_IDX  ] = new PlaneDefinition(origin + ox, normal, oy);
				planes[4] = new PlaneDefinition(origin + ox + normal, -ox, oy);
				planes[LEFT_PLANE_IDX] = new PlaneDefinition(origin + normal, -normal, oy);
					
				Rectangle planeShape = new Rectangle(_lineStyle, _fillStyle, rectPrimitive);
				_fillStyle.FitToRectangle(rectPrimitive);
				// Under non-orthogonal projection, faces turned away from the observer are drawn
				// first, so the facing ones drawn in the next loop paint over them. Under
				// orthogonal projection, turned-away faces are never drawn.
				if (device.Projection != Projection.Orthogonal)
				{
					for (int i = 0; i < planes.Length; i++)
					{
						PlaneDefinition pl = planes[i];
						if (device.IsPlaneOrientedToObserver(pl.Origin, pl.OX, pl.OY))
							continue;
						device.SetPlane(pl.Origin, pl.OX / 1000f, pl.OY / 1000f);
						AdjustShapeFillStyle(planeShape, i);
						device.Draw(planeShape);
					}
				}
				for (int i = 0; i < planes.Length; i++)
				{
					PlaneDefinition pl = planes[i];
					if (!device.IsPlaneOrientedToObserver(pl.Origin, pl.OX, pl.OY))
						continue;
					device.SetPlane(pl.Origin, pl.OX / 1000f, pl.OY / 1000f);
					AdjustShapeFillStyle(planeShape, i);
					device.Draw(planeShape);
				}
			}
		}
		
		/// <summary>
		/// For a TopBottom gradient, face 0 gets solid Color and face 1 solid Color2. For
		/// LeftRight, face 5 gets Color and face 3 gets Color2. All other faces, and non-gradient
		/// styles, get _fillStyle, and the fill is reassigned on every call.
		/// </summary>
		private void AdjustShapeFillStyle(Rectangle planeShape, int planeIndex)
		{
			if (_fillStyle.Style != BackdropStyle.Gradient)
				return;
			if (((planeIndex == TOP_PLANE_IDX) && (_fillStyle.Gradient == GradientType.TopBottom))
				|| ((planeIndex == LEFT_PLANE_IDX) && (_fillStyle.Gradient == GradientType.LeftRight)))
			{
				planeShape.FillStyle = new Backdrop(_fillStyle.Color, _fillStyle.Alpha);
			}
			else if (((planeIndex == BOTTOM_PLANE_IDX) && (_fillStyle.Gradient == GradientType.TopBottom))
				|| ((planeIndex == RIGHT_PLANE_IDX) && (_fillStyle.Gradient == GradientType.LeftRight)))
			{
				planeShape.FillStyle = new Backdrop(_fillStyle.Color2, _fillStyle.Alpha);
			}
			else
				planeShape.FillStyle = _fillStyle;
		}
		#endregion
	
	/// <summary>
	/// Origin and two edge vectors of one face, passed unscaled to IsPlaneOrientedToObserver and
	/// scaled by 1/1000 to SetPlane.
	/// </summary>
	private sealed class PlaneDefinition
	{
		public readonly Vector3d Origin;
		public readonly Vector3d OX;
		public readonly Vector3d OY;

		public PlaneDefinition(Vector3d origin, Vector3d ox, Vector3d oy)
		{
			Origin = origin;
			OX = ox;
			OY = oy;
		}
	}
	}
}
