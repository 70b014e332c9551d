/*
 * Builds a flat ribbon through a series' points in a 3D chart. Render takes the points and radius
 * from the tube base, may spline the points, and clips them to the view bounds. CreateMeshInfo
 * then meshes that stored point set, sizing the ribbon from the radius with a thickness given as a
 * fraction of it.
 */
using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents simple ribbon shape
	/// </summary>
	public class RibbonShape3D : TubesShape3D
	{
		#region ** properties

		/// <summary>
		/// The ribbon thickness relative to radius. The value should be in the range [0-1].
		/// </summary>
		public double Thickness
		{
			get { return _thickness; }
			set { _thickness = value; }
		}
		#endregion

        #region overrides

        protected override void Render(RenderContext rc)
        {
			base.Render(rc);

			if (Smoothed)
                if (_pts != null && _pts.Length > 1)
                {
                    Spline3D sp = new Spline3D(_pts);
                    _pts = sp.Calculate();
                }

			double viewportMinX, viewportMaxX, viewportMinY, viewportMaxY;
			double x0 = rc.ViewBounds.X;
			double x1 = rc.ViewBounds.X + rc.ViewBounds.SizeX;
			double y0 = rc.ViewBounds.Y;
			double y1 = rc.ViewBounds.Y + rc.ViewBounds.SizeY;

			viewportMinX = x0; viewportMaxX = x1; viewportMinY = y0; viewportMaxY = y1;

			_pts = ClippingUtils.ClipRibbon(_pts, new Rect(viewportMinX, viewportMinY, viewportMaxX - viewportMinX, viewportMaxY - viewportMinY));
		}

		internal override MeshInfo CreateMeshInfo()
        {

			// With the default thickness 0.1 and the base radius 0.3 the ribbon is 0.03 thick.
			return RibbonsMesh.CreateMeshInfo2(_pts, _thickness * _rad, _rad);
		}

		#endregion
		#region ** fields
		double _thickness = 0.1;
		#endregion
	}
}
