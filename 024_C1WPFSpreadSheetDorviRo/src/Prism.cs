/*
 * Builds a prism model inside the box given by a corner location and a size. It sets Center to the
 * box midpoint and lets PrismMesh build the mesh with the given number of planes.
 */
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class Prism : FrameworkElement3D
    {
        Point3D _location = new Point3D();
        Size3D _size = new Size3D();
        int _nPlanes = 8;
        public Prism(Point3D location, Size3D size, int nPlanes)
        {
            _location = location;
            _size = size;
            _nPlanes = nPlanes;
        }
        protected override GeometryModel3D CreateModel()
        {
            Center = new Point3D(_location.X + _size.X * 0.5, _location.Y + _size.Y * 0.5, _location.Z + _size.Z * 0.5);
            return new GeometryModel3D(PrismMesh.CreateMesh(_location, _size, _nPlanes), this.Material);
        }
    }
}
