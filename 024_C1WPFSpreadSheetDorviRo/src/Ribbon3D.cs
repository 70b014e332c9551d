/*
 * Builds a flat slab that follows the segment from p1 to p2, with a thickness centered on that
 * segment in Y and a width along Z, as one WPF mesh. The constructor orders the ends by X.
 * CreateModel derives eight corners and adds them three times, so each pair of opposite faces has
 * its own vertices. Unlike the shape elements that work from a box, it does not set a center.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class Ribbon3D : FrameworkElement3D
    {
        private Point3D _p1 = new Point3D();
        private Point3D _p2 = new Point3D();
        private double _thickness = 0.0;
        private double _width = 0.0;

        /// <summary>
        /// Keeping the lower X as _p1 fixes the corner layout that the triangle indices below rely
        /// on.
        /// </summary>
        public Ribbon3D(Point3D p1, Point3D p2, double thickness, double width, Material material)
        {
            if (p1.X > p2.X)
            {
                _p1 = p2;
                _p2 = p1;
            }
            else
            {
                _p1 = p1;
                _p2 = p2;
            }

            _thickness = thickness;
            _width = width;
            this.Material = material;
        }

        protected override GeometryModel3D CreateModel()
        {
            // dh and dz are half the thickness and half the width. For example, p1=(0,1,0),
            // p2=(2,3,0), thickness 0.2 and width 1 give lower Y values of 0.9 and 2.9, upper Y
            // values of 1.1 and 3.1, and Z values of ±0.5.
            double dh = 0.5 * _thickness;
            double dz = 0.5 * _width;

            // Corners 0-3 are below the segment and 4-7 above it. Corners 0, 1, 4 and 5 are at
            // p1.X, and 2, 3, 6 and 7 at p2.X. Corners 0, 3, 4 and 7 lie at Z−dz, and 1, 2, 5 and
            // 6 at Z+dz.
            Point3D[] points = new Point3D[] { 
                        new Point3D(_p1.X, _p1.Y - dh, _p1.Z - dz), 
                        new Point3D(_p1.X, _p1.Y - dh, _p1.Z + dz),
                        new Point3D(_p2.X, _p2.Y - dh, _p2.Z + dz), 
                        new Point3D(_p2.X, _p2.Y - dh, _p2.Z - dz),
                        new Point3D(_p1.X, _p1.Y + dh, _p1.Z - dz),
                        new Point3D(_p1.X, _p1.Y + dh, _p1.Z + dz), 
                        new Point3D(_p2.X, _p2.Y + dh, _p2.Z + dz), 
                        new Point3D(_p2.X, _p2.Y + dh, _p2.Z - dz) };

            MeshGeometry3D mesh = new MeshGeometry3D();

            // adding top face of the block                 
            for (int i = 0; i < 8; i++) mesh.Positions.Add(points[i]);
            {
                // The first copy closes the lower face with (0,2,1) and (0,3,2) and the upper face
                // with (4,5,6) and (4,6,7).
                mesh.TriangleIndices.Add(0 + 0);
                mesh.TriangleIndices.Add(0 + 2);
                mesh.TriangleIndices.Add(0 + 1);

                mesh.TriangleIndices.Add(0 + 0);
                mesh.TriangleIndices.Add(0 + 3);
                mesh.TriangleIndices.Add(0 + 2);

                mesh.TriangleIndices.Add(0 + 4);
                mesh.TriangleIndices.Add(0 + 5);
                mesh.TriangleIndices.Add(0 + 6);

                mesh.TriangleIndices.Add(0 + 4);
                mesh.TriangleIndices.Add(0 + 6);
                mesh.TriangleIndices.Add(0 + 7);
            }


            // adding left face of the block
            for (int i = 0; i < 8; i++) mesh.Positions.Add(points[i]);
            {
                // The second copy, offset by 8, covers the long sides at Z−dz and Z+dz.
                mesh.TriangleIndices.Add(8 + 0);
                mesh.TriangleIndices.Add(8 + 4);
                mesh.TriangleIndices.Add(8 + 3);

                mesh.TriangleIndices.Add(8 + 4);
                mesh.TriangleIndices.Add(8 + 7);
                mesh.TriangleIndices.Add(8 + 3);

                mesh.TriangleIndices.Add(8 + 1);
                mesh.TriangleIndices.Add(8 + 2);
                mesh.TriangleIndices.Add(8 + 5);

                mesh.TriangleIndices.Add(8 + 5);
                mesh.TriangleIndices.Add(8 + 2);
                mesh.TriangleIndices.Add(8 + 6);
            }

            // adding right face of the block
            for (int i = 0; i < 8; i++) mesh.Positions.Add(points[i]);
            {
                // The third copy, offset by 16, closes the ends at p1.X and p2.X.
                mesh.TriangleIndices.Add(16 + 0);
                mesh.TriangleIndices.Add(16 + 5);
                mesh.TriangleIndices.Add(16 + 4);

                mesh.TriangleIndices.Add(16 + 0);
                mesh.TriangleIndices.Add(16 + 1);
                mesh.TriangleIndices.Add(16 + 5);

                mesh.TriangleIndices.Add(16 + 2);
                mesh.TriangleIndices.Add(16 + 3);
                mesh.TriangleIndices.Add(16 + 7);

                mesh.TriangleIndices.Add(16 + 2);
                mesh.TriangleIndices.Add(16 + 7);
                mesh.TriangleIndices.Add(16 + 6);
            }

            GeometryModel3D mod = new GeometryModel3D(mesh, this.Material);

            return mod;
        }
    }
}
