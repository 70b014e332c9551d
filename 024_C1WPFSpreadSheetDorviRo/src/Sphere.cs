/*
 * Builds a sphere model inside the box given by a corner location and a size. It sets Center to
 * the box midpoint and gets the mesh from SphereMesh.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class Sphere : FrameworkElement3D
    {
        private Point3D _location = new Point3D();
        private Size3D _size = new Size3D();

        public Sphere(Point3D location, Size3D size)
        {
            _location = location;
            _size = size;
        }

        protected override GeometryModel3D CreateModel()
        {
            Center = new Point3D(_location.X + _size.X * 0.5, _location.Y + _size.Y * 0.5, _location.Z + _size.Z * 0.5);
            return new GeometryModel3D(SphereMesh.CreateMesh(_location, _size), this.Material);
        }
    }
}
