/*
 * Builds a tube through the 3D points of a line-like series. Render stores the points and a radius
 * of 0.7 times the bound depth. CreateMeshInfo may replace the points with a spline before meshing
 * them, and Center keeps the base centre but takes its Z from the first point.
 */
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents tube shape
    /// </summary>
    public class TubesShape3D : Shape3D
    {
        /// <summary>
        /// Gets or sets whether shape should be smoothed via C2 spline.
        /// </summary>
        public bool Smoothed
        {
            get { return _smoothed; }
            set { _smoothed = value; }
        }

        protected Point3D[] _pts;

        protected override void Render(RenderContext rc)
        {
            _pts = rc.Points3D;
			// Example: a bound depth of 0.5 gives a radius of 0.35.
			_rad = 0.7 * rc.Bounds.SizeZ;
        }

        internal override MeshInfo CreateMeshInfo()
        {
            // The splined points replace _pts, so each later call splines the previous result
            // again.
            if (Smoothed)
                if (_pts != null && _pts.Length > 1)
                {
                    Spline3D sp = new Spline3D(_pts);
                    _pts = sp.Calculate();
                }

            return TubesMesh.CreateMeshInfo(_pts, _rad);
        }

        #region overrides

        public override Point3D Center
        {
            get
            {
                Point3D pt = base.Center;
                if (_pts != null && _pts.Length > 0)
                    return new Point3D(pt.X, pt.Y, _pts[0].Z);
                else
                    return pt;
            }
        }

		#endregion

		#region fields
		bool _smoothed = false;
		/// <summary>
		/// Starts at 0.3 and is overwritten by Render.
		/// </summary>
		protected double _rad = 0.3;
		#endregion
	}
}
