/*
 * Builds a model that fills the box given by a corner location and a size. It sets Center to the
 * box midpoint, then passes location and size to BarMesh to get the mesh.
 */
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class BarElement3D : FrameworkElement3D
    {
        private Point3D _location = new Point3D();
        private Size3D _size = new Size3D();

        public BarElement3D(Point3D location, Size3D size)
        {
            _location = location;
            _size = size;
        }

        protected override GeometryModel3D CreateModel()
        {
            Center = new Point3D(_location.X + _size.X * 0.5, _location.Y + _size.Y * 0.5, _location.Z + _size.Z * 0.5);
            return new GeometryModel3D(BarMesh.CreateMeshInfo(_location, _size).CreateMesh(), this.Material);
        }
    }
}
