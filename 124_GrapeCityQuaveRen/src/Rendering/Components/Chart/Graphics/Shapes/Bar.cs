/*
 * Draws a bar as a box of six filled rectangles on faces derived from the device's current plane.
 * DrawInternal builds the box corner and three edge vectors from Bounds, OffsetZ and Depth, and
 * defines each face by an origin and two axes. It then reuses one 1000x1000 Rectangle, pointing
 * the device plane at each face in turn before drawing it. AdjustShapeFillStyle gives some faces a
 * solid color when the fill is a gradient. Under perspective projection, faces turned away from
 * the observer are drawn first; otherwise they are skipped.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    using Projection = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.ProjectionType;
    /// <summary>
    /// 3D rectangle with depth represented by the Depth field
    /// 
    /// Note: top side - plane 0
    /// Note: bottom side - plane 1
    /// </summary>
    internal sealed class Bar : Shape
    {
        #region nested data

        /// <summary>
        /// One face, spanning Origin to Origin + OX + OY, because the shared 1000-unit rectangle is
        /// drawn with each axis divided by 1000.
        /// </summary>
        private sealed class PlaneDefinition
        {
            public readonly Vector3d Origin;
            public readonly Vector3d OX;
            public readonly Vector3d OY;

            public PlaneDefinition(Vector3d origin, Vector3d ox, Vector3d oy)
            {
                this.Origin = origin;
                this.OX = ox;
                this.OY = oy;
            }
        }

        /// <summary>
        /// Indices into the planes array built in DrawInternal, so they must match its order;
        /// AdjustShapeFillStyle picks the gradient end faces by them.
        /// </summary>
        const int TOP_PLANE_IDX = 0;
        const int BOTTOM_PLANE_IDX = 1;
        const int RIGHT_PLANE_IDX = 3;
        const int LEFT_PLANE_IDX = 5;

        #endregion

		private RectangleF _bounds;
		private Line _lineStyle;
		private Backdrop _fillStyle;
		private float _depth;
		private float _offsetZ;
    
		public Backdrop FillStyle
		{
			get	{ return _fillStyle; }
			set	{ _fillStyle = value; }
		}

		public Line LineStyle
		{
			get	{ return _lineStyle; }
			set	{ _lineStyle = value; }
		}

        public RectangleF Bounds
		{
			get	{ return _bounds; }
			set	{ _bounds = value; }
		}

		public float Depth
		{
			get	{ return _depth; }
			set	{ _depth = value; }
		}

		public float OffsetZ
		{
			get	{ return _offsetZ; }
			set	{ _offsetZ = value; }
		}

		#region ctors

        public Bar(Line lineStyle, Backdrop fillStyle, RectangleF bounds)
		{
			_lineStyle = lineStyle;
			_fillStyle = fillStyle;
			_bounds = bounds;
		}
		#endregion

		
		protected override void DrawInternal(DrawingDevice device)
		{
			using( new DrawingDevice.StateKeeper(device) )
			{
				// top left back point
                Vector3d origin = device.LastPlaneOrigin + device.LastPlaneOx * _bounds.X + device.LastPlaneOy * _bounds.Y + Vector3d.OrtZ * _offsetZ;

                // Bounds are in units of the current plane's axes. Example: Width 20 on a unit Ox
                // gives an edge 20 long.
                Vector3d ox = device.LastPlaneOx * _bounds.Width;
                Vector3d oy = device.LastPlaneOy * _bounds.Height;
                Vector3d oz = -( ox ^ oy );

                // Rescales oz to length _depth; the check avoids dividing by zero when oz has no
                // length.
                if (oz.Length > 0)
                    oz *= _depth / oz.Length;
                if (device.IsLeftHandWorld)
                    oz = -oz;

                // Faces in the order the index constants expect: 0 at the +oy edge, 1 at the
                // origin edge, 2 spanning ox and oy, 3 at the +ox edge, 4 a copy of 2 moved by oz,
                // and 5 the X = 0 side. Opposite faces swap or negate an axis, so each pair has
                // opposite orientation.
                PlaneDefinition[] planes = new[]
                                           {
                                               new PlaneDefinition(origin + oy, ox, oz),
                                               new PlaneDefinition(origin, oz, ox),
                                               new PlaneDefinition(origin, ox, oy),
                                               new PlaneDefinition(origin + ox, oz, oy),
                                               new PlaneDefinition(origin + ox + oz, -ox, oy),
                                               new PlaneDefinition(origin + oz, -oz, oy),
                };



                // Rectangle of 1000x1000 units; each plane's axes are scaled by 1/1000
                // so that it covers the whole face.
                RectangleF bounds = new RectangleF(0, 0, 1000, 1000);
                Rectangle rectangle = new Rectangle(_lineStyle, _fillStyle, bounds);
                _fillStyle.FitToRectangle(bounds);

                
                // Faces turned away are drawn only under perspective, and they go first so that
                // the facing faces drawn by the next loop cover them.
                if (device.Projection == Projection.Perspective)
                {

                    for (int i = 0; i < planes.Length; i++)
                    {
                        var plane = planes[i];

                        //draw invisible plane
                        if (!device.IsPlaneOrientedToObserver(plane.Origin, plane.OX, plane.OY))
                        {
                            device.SetPlane(plane.Origin,plane.OX/1000f, plane.OY/1000f );
                            AdjustShapeFillStyle(rectangle, i);
                            device.Draw(rectangle);
                        }
                    }
                    
                    
                }

                for (int i = 0; i < planes.Length; i++)
                {
                    var plane = planes[i];


                    //draw visible plane
                    if (device.IsPlaneOrientedToObserver(plane.Origin, plane.OX, plane.OY))
                    {
                        device.SetPlane(plane.Origin, plane.OX/1000f, plane.OY/1000f);
                        AdjustShapeFillStyle(rectangle, i);
                        device.Draw(rectangle);
                    }   
                    
                }
            }
		}

        /// <summary>
        /// With a gradient fill, TopBottom gives the top face solid Color and the bottom solid
        /// Color2, and LeftRight gives the left face Color and the right Color2. Every other face
        /// keeps the gradient. A non-gradient fill leaves the fill the shape was constructed with.
        /// </summary>
        private void AdjustShapeFillStyle(Rectangle planeShape, int planeIndex)
        {
            if (_fillStyle.Style == BackdropStyle.Gradient)
            {
                if ((planeIndex == TOP_PLANE_IDX && _fillStyle.Gradient == GradientType.TopBottom)
                    ||(planeIndex == LEFT_PLANE_IDX && _fillStyle.Gradient == GradientType.LeftRight))
                {
                    planeShape.FillStyle = new Backdrop(_fillStyle.Color, _fillStyle.Alpha);
                    return;
                }
                
                if ((planeIndex == BOTTOM_PLANE_IDX && _fillStyle.Gradient == GradientType.TopBottom)
                    ||(planeIndex == RIGHT_PLANE_IDX && _fillStyle.Gradient == GradientType.LeftRight))
                {
                    planeShape.FillStyle = new Backdrop(_fillStyle.Color2, _fillStyle.Alpha);
                    return;
                }

                // The rectangle is shared between faces, so this resets any solid fill left over
                // from an earlier face.
                planeShape.FillStyle = _fillStyle;
            }
        }
	}
}
