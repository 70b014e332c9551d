/*
 * Builds a box with rounded edges and corners as one MeshInfo, combining six flat faces, eight
 * sphere pieces at the corners and twelve cylinder pieces along the edges with MeshInfo.MergeMesh.
 * The rounding radius comes from the smoothing factor and the smallest side, and the flat faces
 * are inset by it so they end where the rounded pieces begin. Corner pieces come from SphereMesh.
 * Edge pieces come from CylMesh; the edges parallel to y are placed directly, while CreateXEdge
 * and CreateZEdge build a piece in a box whose y extent is the edge length, turn it a quarter turn
 * and shift it onto one of the x or z edges.
 */
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows;


namespace C1.WPF.SpreadSheet.DorviRo
{
    internal class SmoothedBarMesh
    {
        /// <summary>
        /// location is the low corner and size the extent on each axis; smoothing is clamped to
        /// 0..1 and scales the radius.
        /// </summary>
        public static MeshInfo CreateMeshInfo(Point3D location, Size3D size, double smoothing)
        {
            double smallest = System.Math.Min(size.X, System.Math.Min(size.Y, size.Z));
            if (smoothing > 1.0) smoothing = 1.0;
            else if (smoothing < 0.0) smoothing = 0.0;
            // r is at most half the smallest side, so cp1 + r never passes cp2 - r on any axis;
            // for size (2, 4, 6) and smoothing 0.5, r = 0.5 * 0.5 * 2 = 0.5. With smoothing 0, r
            // is 0: the flat faces cover the whole box and the corner and edge pieces get
            // zero-sized boxes.
            double r = smoothing * 0.5 * smallest;
            Point3D cp1 = location;
            Point3D cp2 = location;
            cp2.Offset(size.X , size.Y , size.Z);

            // Six faces of four vertices each, with vertex i of face f at index 4f + i; each face
            // is drawn as two triangles, hence 36 indices.
            Point3D[] p = new Point3D[4 * 6];
            Int32[] indices = new Int32[6 * 6];
            Point[] tc = new Point[4 * 6];
            Vector3D[] normals = new Vector3D[4 * 6];

            // Only zo is used. Along u the texture gives a band of width zo to each side face: the
            // left face maps to 0..xn1, the front to xn1..xn2, the right to xn2..1, and the back
            // runs from 1 back to 0. For size.X = 2, denom is 1/4, so xn1 = 0.25 and xn2 = 0.75.
            const double xo = 1.0, yo = 1.0, zo = 1.0;
            double denom = 1 / (size.X + 2.0 * zo);
            double xn1 = zo * denom, xn2 = (size.X + zo) * denom;
            denom = 1 / (size.Y + 2 * zo);
            double yn1 = zo * denom, yn2 = (zo + size.Y) * denom;

            // Left (-x) (0,1,2,3)
            p[0] = new Point3D(cp1.X, cp1.Y+r, cp1.Z+r);
            p[1] = new Point3D(cp1.X, cp1.Y+r, cp2.Z-r);
            p[2] = new Point3D(cp1.X, cp2.Y-r, cp2.Z-r);
            p[3] = new Point3D(cp1.X, cp2.Y-r, cp1.Z+r);
            indices[0] = 0;
            indices[1] = 1;
            indices[2] = 2;
            indices[3] = 0;
            indices[4] = 2;
            indices[5] = 3;
            // Side faces use the v band yn1..yn2, with yn2 at the low-y vertices; for size.Y = 4,
            // yn1 = 1/6 and yn2 = 5/6.
            tc[0] = new Point(0, yn2);
            tc[1] = new Point(xn1, yn2);
            tc[2] = new Point(xn1, yn1);
            tc[3] = new Point(0, yn1);
            normals[0] = normals[1] = normals[2] = normals[3] = new Vector3D(-1, 0, 0);

            // front (+z) (4,5,6,7)
            p[4] = new Point3D(cp1.X+r, cp1.Y+r, cp2.Z);
            p[5] = new Point3D(cp2.X-r, cp1.Y+r, cp2.Z);
            p[6] = new Point3D(cp2.X-r, cp2.Y-r, cp2.Z);
            p[7] = new Point3D(cp1.X+r, cp2.Y-r, cp2.Z);
            indices[6] = 4;
            indices[7] = 5;
            indices[8] = 6;
            indices[9] = 4;
            indices[10] = 6;
            indices[11] = 7;
            tc[4] = new Point(xn1, yn2);
            tc[5] = new Point(xn2, yn2);
            tc[6] = new Point(xn2, yn1);
            tc[7] = new Point(xn1, yn1);
            normals[4] = normals[5] = normals[6] = normals[7] = new Vector3D(0, 0, 1);

            // Right (+x) (8,9,10,11)
            p[8] = new Point3D(cp2.X, cp1.Y+r, cp2.Z-r);
            p[9] = new Point3D(cp2.X, cp1.Y+r, cp1.Z+r);
            p[10] = new Point3D(cp2.X, cp2.Y-r, cp1.Z+r);
            p[11] = new Point3D(cp2.X, cp2.Y-r, cp2.Z-r);
            indices[12] = 8;
            indices[13] = 9;
            indices[14] = 10;
            indices[15] = 8;
            indices[16] = 10;
            indices[17] = 11;
            tc[8] = new Point(xn2, yn2);
            tc[9] = new Point(1, yn2);
            tc[10] = new Point(1, yn1);
            tc[11] = new Point(xn2, yn1);
            normals[8] = normals[9] = normals[10] = normals[11] = new Vector3D(1, 0, 0);

            // back, (-z) (12,13,14,15)
            p[12] = new Point3D(cp2.X-r, cp1.Y+r, cp1.Z);
            p[13] = new Point3D(cp1.X+r, cp1.Y+r, cp1.Z);
            p[14] = new Point3D(cp1.X+r, cp2.Y-r, cp1.Z);
            p[15] = new Point3D(cp2.X-r, cp2.Y-r, cp1.Z);
            indices[18] = 12;
            indices[19] = 13;
            indices[20] = 14;
            indices[21] = 12;
            indices[22] = 14;
            indices[23] = 15;
            tc[12] = new Point(1, yn2);
            tc[13] = new Point(0, yn2);
            tc[14] = new Point(0, yn1);
            tc[15] = new Point(1, yn1);
            normals[12] = normals[13] = normals[14] = normals[15] = new Vector3D(0, 0, -1);

            // Bottom (-y) (16,17,18,19)
            p[16] = new Point3D(cp1.X+r, cp1.Y, cp2.Z-r);
            p[17] = new Point3D(cp1.X+r, cp1.Y, cp1.Z+r);
            p[18] = new Point3D(cp2.X-r, cp1.Y, cp1.Z+r);
            p[19] = new Point3D(cp2.X-r, cp1.Y, cp2.Z-r);
            indices[24] = 16;
            indices[25] = 17;
            indices[26] = 18;
            indices[27] = 16;
            indices[28] = 18;
            indices[29] = 19;
            tc[16] = new Point(xn1, yn2);
            tc[17] = new Point(xn1, 0);
            tc[18] = new Point(xn2, 0);
            tc[19] = new Point(xn2, yn2);
            normals[16] = normals[17] = normals[18] = normals[19] = new Vector3D(0, -1, 0);

            // top (+y) (20,21,22,23)
            p[20] = new Point3D(cp1.X+r, cp2.Y, cp2.Z-r);
            p[21] = new Point3D(cp2.X-r, cp2.Y, cp2.Z-r);
            p[22] = new Point3D(cp2.X-r, cp2.Y, cp1.Z+r);
            p[23] = new Point3D(cp1.X+r, cp2.Y, cp1.Z+r);
            indices[30] = 20;
            indices[31] = 21;
            indices[32] = 22;
            indices[33] = 20;
            indices[34] = 22;
            indices[35] = 23;
            tc[20] = new Point(xn1, yn1);
            tc[21] = new Point(xn2, yn1);
            tc[22] = new Point(xn2, 0);
            tc[23] = new Point(xn1, 0);
            normals[20] = normals[21] = normals[22] = normals[23] = new Vector3D(0, 1, 0);

            MeshInfo m = new MeshInfo();
            m.Positions = p;
            m.TriangleIndices = indices;
            m.TextureCoordinates = tc;
            m.Normals = normals;

            // Each corner piece gets a cube of side 2r. On each axis its low corner is cp1 where
            // the bar corner is low and cp2 - 2r where it is high, and all eight combinations
            // appear below, each with its own angle ranges. nphi and ntheta are passed to
            // SphereMesh unchanged.
            Size3D sphericalSize = new Size3D(2.0 * r, 2.0 * r, 2.0 * r);
            int nphi = 8;
            int ntheta = 8;

            var mesh1 = SphereMesh.CreateMeshInfo(cp1, sphericalSize, nphi, ntheta, 90.0, 180.0, 180.0, 270.0);
            var mesh = mesh1;

            var mesh2 = SphereMesh.CreateMeshInfo(new Point3D(cp2.X - 2 * r, cp1.Y, cp1.Z), sphericalSize, nphi, ntheta, 90.0, 180.0, 90.0, 180.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh2);

            var mesh3 = SphereMesh.CreateMeshInfo(new Point3D(cp1.X, cp1.Y, cp2.Z - 2 * r), sphericalSize, nphi, ntheta, 90.0, 180.0, 270.0, 360.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh3);

            var mesh4 = SphereMesh.CreateMeshInfo(new Point3D(cp2.X - 2 * r, cp1.Y, cp2.Z - 2 * r), sphericalSize, nphi, ntheta, 90.0, 180.0, 0.0, 90.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh4);

            var mesh5 = SphereMesh.CreateMeshInfo(new Point3D(cp1.X, cp2.Y - 2 * r, cp1.Z), sphericalSize, nphi, ntheta, 0.0, 90.0, 180.0, 270.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh5);

            var mesh6 = SphereMesh.CreateMeshInfo(new Point3D(cp2.X - 2 * r, cp2.Y - 2 * r, cp1.Z), sphericalSize, nphi, ntheta, 0.0, 90.0, 90.0, 180.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh6);

            var mesh7 = SphereMesh.CreateMeshInfo(new Point3D(cp1.X, cp2.Y - 2 * r, cp2.Z - 2 * r), sphericalSize, nphi, ntheta, 0.0, 90.0, 270.0, 360.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh7);

            var mesh8 = SphereMesh.CreateMeshInfo(new Point3D(cp2.X - 2 * r, cp2.Y - 2 * r, cp2.Z - 2 * r), sphericalSize, nphi, ntheta, 0.0, 90.0, 0.0, 90.0);
            mesh = MeshInfo.MergeMesh(mesh, mesh8);

            // Right-left edge

            var mesh9 = CylMesh.CreateMeshInfo(new Point3D(cp2.X - 2 * r, cp1.Y + r, cp1.Z),
                new Size3D(2 * r, size.Y - 2 * r, 2 * r), 36, 270, 360, false);
            mesh = MeshInfo.MergeMesh(mesh, mesh9);

            // The four edges parallel to y (mesh9, this one, mesh11 and mesh20) each get a 2r by
            // 2r box at one x/z corner, starting at cp1.Y + r with y extent size.Y - 2r, the same
            // y range as the flat side faces.
            var mesh10 = CylMesh.CreateMeshInfo(new Point3D(cp1.X, cp1.Y + r, cp1.Z),
                new Size3D(2 * r, size.Y - 2 * r, 2 * r), 36, 180, 270, false);
            mesh = MeshInfo.MergeMesh(mesh, mesh10);

            var mesh11 = CylMesh.CreateMeshInfo(new Point3D(cp2.X - 2 * r, cp1.Y + r, cp2.Z - 2 * r),
                new Size3D(2 * r, size.Y - 2 * r, 2 * r), 36, 0, 90, false);
            mesh = MeshInfo.MergeMesh(mesh, mesh11);

            // cp is the bar's centre; CreateXEdge and CreateZEdge place their pieces relative to
            // it.
            var cp = new Point3D(location.X + 0.5 * size.X,
                location.Y + 0.5 * size.Y,
                location.Z + 0.5 * size.Z); ;
            // The sign pair chooses the edge: the four x-edge calls use every combination of d1
            // and d2, as do the four z-edge calls, each with its own quarter angle range.
            var mesh12 = CreateXEdge(cp, size, r, 270, 360, -1, 1);
            mesh = MeshInfo.MergeMesh(mesh, mesh12);

            var mesh13 = CreateXEdge(cp, size, r, 90, 180, 1, -1);
            mesh = MeshInfo.MergeMesh(mesh, mesh13);

            var mesh14 = CreateXEdge(cp, size, r, 180, 270, 1, 1);
            mesh = MeshInfo.MergeMesh(mesh, mesh14);

            var mesh15 = CreateZEdge(cp, size, r, 270, 360, -1, -1);
            mesh = MeshInfo.MergeMesh(mesh, mesh15);

            var mesh16 = CreateZEdge(cp, size, r, 0, 90, -1, 1);
            mesh = MeshInfo.MergeMesh(mesh, mesh16);

            var mesh17 = CreateZEdge(cp, size, r, 90, 180, 1, 1);
            mesh = MeshInfo.MergeMesh(mesh, mesh17);

            var mesh18 = CreateZEdge(cp, size, r, 180, 270, 1, -1);
            mesh = MeshInfo.MergeMesh(mesh, mesh18);

            var mesh19 = CreateXEdge(cp, size, r, 0, 90, -1, -1);
            mesh = MeshInfo.MergeMesh(mesh, mesh19);

            var mesh20 = CylMesh.CreateMeshInfo(new Point3D(cp1.X, cp1.Y + r, cp2.Z - 2 * r),
                new Size3D(2 * r, size.Y - 2 * r, 2 * r), 36, 90, 180, false);
            mesh = MeshInfo.MergeMesh(mesh, mesh20);

            // The flat faces are merged last, so their indices are shifted past the vertices of
            // every rounded piece.
            mesh = MeshInfo.MergeMesh(mesh, m);

            return mesh;
        }

        /// <summary>
        /// The box is centred on cp with y extent size.X - 2r, and the 90° turn about the z axis
        /// through cp lays it along x. The shift is d1 * (r - size.Y/2) in y and d2 * (r -
        /// size.Z/2) in z, so d = 1 moves it to the low side and d = -1 to the high side. For
        /// size.Y = 4 and r = 0.5, d1 = 1 gives cp.Y - 1.5, which equals cp1.Y + r.
        /// </summary>
        static MeshInfo CreateXEdge(Point3D cp, Size3D size, double r, double a0, double a1, int d1, int d2)
        {
            var mesh = CylMesh.CreateMeshInfo(
                new Point3D(cp.X - r, cp.Y - 0.5 * size.X + r, cp.Z - r),
                new Size3D(2 * r, size.X - 2.0 * r, 2 * r), 36, a0, a1, false);
            RotateTransform3D t = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(0, 0, 1), 90),
                cp);
            mesh.Transform(t.Value);
            // A new Matrix3D starts as identity, so setting only the offsets gives a pure
            // translation, and normals, which Transform does not translate, keep just the
            // rotation.
            Matrix3D m = new Matrix3D();
            m.OffsetY = d1 * (-0.5 * size.Y + r);
            m.OffsetZ = d2 * (-0.5 * size.Z + r);
            mesh.Transform(m);
            return mesh;
        }
        /// <summary>
        /// Same scheme as CreateXEdge: the box's y extent is size.Z - 2r, a 90° turn about the x
        /// axis through cp lays it along z, and d1 and d2 shift it in x and y.
        /// </summary>
        static MeshInfo CreateZEdge(Point3D cp, Size3D size, double r, double a0, double a1, int d1, int d2)
        {
            var mesh = CylMesh.CreateMeshInfo(
                new Point3D(cp.X - r, cp.Y - 0.5 * size.Z + r, cp.Z - r),
                new Size3D(2 * r, size.Z - 2.0 * r, 2 * r), 36, a0, a1, false);
            RotateTransform3D t = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1, 0, 0), 90),
                cp);
            mesh.Transform(t.Value);
            Matrix3D m = new Matrix3D();
            m.OffsetX = d1 * (-0.5 * size.X + r);
            m.OffsetY = d2 * (-0.5 * size.Y + r);
            mesh.Transform(m);
            return mesh;
        }
    }
}
