/*
 * Wraps a single quadrilateral, given as four corners in order, as a two-triangle model. It has an
 * optional separate back material and can expose the model inside a Model3DGroup.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    internal class Plane : FrameworkElement3D
    {
        private Point3D _p0, _p1, _p2, _p3;

        internal Material BackMaterial
        {
            get { return _backMaterial; }
            set { _backMaterial = value; }
        }

        internal Point3D P0
        {
            get { return _p0; }
        }

        internal Point3D P1
        {
            get { return _p1; }
        }

        internal Point3D P2
        {
            get { return _p2; }
        }

        internal Point3D P3
        {
            get { return _p3; }
        }

        private Material _backMaterial = null;

        Model3DGroup _mg = null;

        public Plane(Point3D p0, Point3D p1, Point3D p2, Point3D p3, Material mat)
        {
            _p0 = p0; _p1 = p1; _p2 = p2; _p3 = p3;
            this.Material = mat;
        }

        override protected GeometryModel3D CreateModel()
        {
            // The triangles (0,2,1) and (0,3,2) split the quad along the diagonal from p0 to p2.
            // The texture coordinates map p0, p1, p2 and p3 to the corners of the unit square, so
            // a brush spans the whole quad.
            GeometryModel3D gm = new GeometryModel3D
            (
                new MeshGeometry3D
                {
                    Positions = { _p0, _p1, _p2, _p3 },
                    TriangleIndices = { 0, 2, 1, 0, 3, 2 },
                    TextureCoordinates = { new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 1) }
                },
                base.Material);

            // Without a BackMaterial, the model keeps the default of no back material.
            if (BackMaterial != null)
                gm.BackMaterial = BackMaterial;

            return gm;
        }

        public Model3DGroup ModelGroup
        {
            get
            {
                // The group is created on the first read and then cached, so later reads return
                // the same group.
                if (_mg == null)
                {
                    _mg = new Model3DGroup();
                    _mg.Children.Add(base.Model);
                }
                return _mg;
            }
        }


    }
}
