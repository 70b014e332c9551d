using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Represents simple bar shape
    /// </summary>
    public class BarShape3D : Shape3D
    {
        /// <summary>
        /// A shape clipped away yields an empty mesh.
        /// </summary>
        internal override MeshInfo CreateMeshInfo()
        {
            if (_sz.IsEmpty)
                return C1.WPF.SpreadSheet.DorviRo.MeshInfo.Empty;

            // A zero-height bar gets a minimal height of 0.001 so its mesh is not flat.
            if (_sz.Y == 0)
            {
                _sz.Y = 0.001;
                _loc.Y += 0.5 * _sz.Y;
            }

            // The default of 0.2 means bars are smoothed unless EdgeSmoothing is set to zero or
            // less.
            if (this.EdgeSmoothing > 0)
                return SmoothedBarMesh.CreateMeshInfo(_loc, _sz, this.EdgeSmoothing);
            else
                return BarMesh.CreateMeshInfo(_loc, _sz);
        }

        #region dependency properties

        /// <summary>
        /// Identifies the <see cref="EdgeSmoothing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EdgeSmoothingProperty =
            DependencyProperty.Register("EdgeSmoothing", typeof(double), typeof(BarShape3D), new PropertyMetadata(0.2));

        /// <summary>
        /// Gets or sets edge smoothing factor.
        /// NOTE: settup meaningful value can break chart billboard look, because 
        /// we use simple interpolation for smoothing with restricted vertex number.
        /// </summary>
        public double EdgeSmoothing
        {
            get { return (double)GetValue(EdgeSmoothingProperty); }
            set { SetValue(EdgeSmoothingProperty, value); }
        }

        #endregion
    }
}
