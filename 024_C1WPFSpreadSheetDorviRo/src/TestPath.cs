/*
 * Builds a model from a 2D path. The path is a unit rectangle with rounded corners of radius 0.2,
 * and MeshGenerator turns it into a mesh placed by location and size, with 64 passed as its last
 * argument.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class TestPath : FrameworkElement3D
    {
        private Point3D _location = new Point3D();
        private Size3D _size = new Size3D();

        public TestPath(Point3D location, Size3D size)
        {
            _location = location;
            _size = size;
        }

        protected override GeometryModel3D CreateModel()
        {
            Center = Utils3D.FindCenter(_location, _size);

            // The path uses unit coordinates, and location and size are passed to MeshGenerator
            // together with it.
            PathGeometry pg = new PathGeometry();
            pg.AddGeometry(
                new RectangleGeometry(
                    new Rect(0.0, 0.0, 1.0, 1.0),
                    0.2, 0.2));
            return new GeometryModel3D(MeshGenerator.Create(pg, _location, _size, 64).CreateMesh(), this.Material);
        }
    }
}
