using System;
using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents a 3d pie shape object
    /// </summary>
    public class Pie3DShape : Shape3D
    {
        private PieInfo _pi;

        /// <summary>
        /// Gets or sets the <see cref="PieInfo"/> structure defining the pie shape.
        /// </summary>
        public PieInfo PieInfo
        {
            get { return _pi; }
            set { _pi = value; }
        }

        /// <summary>
        /// A hollow pie (InnerRadius &gt; 0) always uses PieMesh2 and ignores EdgeSmoothing. Solid
        /// pies are smoothed only when EdgeSmoothing &gt; 0, which the default of 0 is not.
        /// </summary>
        internal override MeshInfo CreateMeshInfo()
        {
            if (this.PieInfo.InnerRadius > 0)
                return PieMesh2.CreateMeshInfo(this.PieInfo);
            else
            {
                if (this.EdgeSmoothing > 0)
                    return PieMesh.CreateMeshSmoothInfo(this.PieInfo, this.EdgeSmoothing);
                else
                    return PieMesh.CreateMeshInfo(this.PieInfo);
            }
        }

        /// <summary>
        /// Does not call the base Render, so bounds and view clipping are not applied. Contexts
        /// that are not PieRenderContext leave PieInfo unchanged.
        /// </summary>
        protected override void Render(RenderContext rc)
        {
			PieRenderContext prc = rc as PieRenderContext;
			if (prc != null)
				this.PieInfo = prc.PieInfo;
        }

        #region overrides

        /// <summary>
        /// A point on the outer rim at the slice's middle angle, with Z = 0. For centre (0,0),
        /// radius 0.4, angle 0 and sweep -90, this is (0.283, -0.283).
        /// </summary>
        public override System.Windows.Media.Media3D.Point3D Center
        {
            get
            {
                double ang = 0.017453292519943295 * (this.PieInfo.Angle + 0.5 * this.PieInfo.Sweep);
                double x, y;
				System.Windows.Point pt = this.PieInfo.Center;
				x = pt.X + this.PieInfo.RadiusX * Math.Cos(ang);
				pt = this.PieInfo.Center;
				y = pt.Y + this.PieInfo.RadiusY * Math.Sin(ang);
                return new System.Windows.Media.Media3D.Point3D(x, y, 0);
            }
        }

        #endregion

        #region dependency properties

        /// <summary>
        /// Identifies the <see cref="EdgeSmoothing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EdgeSmoothingProperty =
            DependencyProperty.Register("EdgeSmoothing", typeof(double), typeof(Pie3DShape), new PropertyMetadata((double)0));

        /// <summary>
        /// Gets or sets edge smoothing factor.
        /// It should be in the range [0-1].
        /// </summary>
        public double EdgeSmoothing
        {
            get { return (double)GetValue(EdgeSmoothingProperty); }
            set { SetValue(EdgeSmoothingProperty, value); }
        }

        #endregion
    }
}
