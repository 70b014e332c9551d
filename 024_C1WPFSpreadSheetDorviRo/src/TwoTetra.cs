/*
 * Builds a model from TwoTetraMesh for the box given by location and size. It sets Center through
 * Utils3D.FindCenter before creating the mesh.
 */
using System.Windows;
using System.Windows.Media.Media3D;


namespace C1.WPF.SpreadSheet.DorviRo
{
    class TwoTetra : FrameworkElement3D
    {
        private Point3D _location = new Point3D();
        private Size3D _size = new Size3D();

        public TwoTetra(Point3D location, Size3D size)
        {
            _location = location;
            _size = size;
        }

        protected override GeometryModel3D CreateModel()
        {
            Center = Utils3D.FindCenter(_location, _size);
            return new GeometryModel3D(TwoTetraMesh.CreateMesh(_location, _size), this.Material);
        }
    }
}
