/*
 * Builds triangle data for a ring-shaped pie slice and returns it as a MeshInfo. The slice is a
 * sector between outer radius pi.RadiusX and inner radius pi.RadiusX * pi.InnerRadius, with height
 * pi.Height between z = -h/2 and z = +h/2. The arc is sampled at 180 points per full circle. Each
 * segment adds two triangles on each flat face and two each on the outer and inner walls, and the
 * first and last segments add the flat end walls. Vertices are not shared, indices run 0..count-1,
 * and CreateMesh converts the result through MeshInfo.CreateMesh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Класс создаёт 3d сетку для кругового сектора диаграммы
	/// </summary>
	class PieMesh2
	{
        /// <summary>
        /// Points per full 360-degree sweep. np and step follow the same rules as in PieMesh: sweep
        /// 90 gives 45 points, with a minimum of 2.
        /// </summary>
        private static int _nparts = 180;

        public static MeshInfo CreateMeshInfo(PieInfo pi)
        {
            MeshInfo mi = new MeshInfo();
            double sweep = pi.Sweep;
            double angle = pi.Angle;

            double h = pi.Height;
            double r1 = pi.RadiusX;
            // InnerRadius is a fraction of the outer radius: r1 = 1 and InnerRadius = 0.4 give r2
            // = 0.4. At 0 the inner edge collapses to the centre, and the shape becomes a full
            // slice whose inner wall has no area.
            double r2 = r1 * pi.InnerRadius;
            Point3D center = new Point3D(pi.Center.X, pi.Center.Y, 0);

            int np = (int)Math.Round(Math.Abs(sweep) / 360.0 * _nparts);
            if (np < 2) np = 2;
            double step = sweep / (np - 1);
            double hs = 0.5 * h;

            double currentAngle = angle;

            // 24 vertices per segment (6 per face and 6 per wall), plus 6 for each end wall. That
            // gives 24 * (np - 1) + 12, which stays within 24 * np.
            int count = np * 24;
            Point3D[] Positions = new Point3D[count];
            int ip = 0;
            Point[] textureCoordinates = new Point[count];

            int i = 0;
            for (; i < np - 1; i++)
            {
                double angle1_0 = (currentAngle + step * i) * (Math.PI / 180);
                double cos1_0 = Math.Cos(angle1_0);
                double sin1_0 = Math.Sin(angle1_0);
                double x1up0 = center.X + r1 * cos1_0;
                double y1up0 = center.Y + r1 * sin1_0;
                double x2up0 = center.X + r2 * cos1_0;
                double y2up0 = center.Y + r2 * sin1_0;

                double angle1_2 = (currentAngle + step * (i + 1)) * (Math.PI / 180);
                double cos1_2 = Math.Cos(angle1_2);
                double sin1_2 = Math.Sin(angle1_2);
                double x1up2 = center.X + r1 * cos1_2;
                double y1up2 = center.Y + r1 * sin1_2;
                double x2up2 = center.X + r2 * cos1_2;
                double y2up2 = center.Y + r2 * sin1_2;

                Point p10 = new Point(0.5 + 0.5 * cos1_0, 0.5 + 0.5 * sin1_0);
                Point p11 = new Point(0.5 + 0.5 * cos1_2, 0.5 + 0.5 * sin1_2);
                // Inner texture points are scaled by InnerRadius, so the texture keeps the same
                // ring proportions as the geometry. With InnerRadius 0.4, angle 0 maps to (0.7,
                // 0.5).
                Point p20 = new Point(0.5 + pi.InnerRadius * 0.5 * cos1_0, 0.5 + pi.InnerRadius * 0.5 * sin1_0);
                Point p21 = new Point(0.5 + pi.InnerRadius * 0.5 * cos1_2, 0.5 + pi.InnerRadius * 0.5 * sin1_2);

                //top
                textureCoordinates[ip] = p20;
                // Face at z = -h/2: the ring band between r2 and r1, as a quad of two triangles.
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs);
                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs);

                textureCoordinates[ip] = p20;
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);
                textureCoordinates[ip] = p21;
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs);

                //bottom
                textureCoordinates[ip] = p20;
                // Face at z = +h/2 with its winding reversed relative to the first, so the two
                // faces point opposite ways along z.
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);

                textureCoordinates[ip] = p20;
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);
                textureCoordinates[ip] = p21;
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);

                //outer hranka
                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);

                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);
                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);

                //inner hranka
                textureCoordinates[ip] = p20;
                // Inner wall at radius r2. It is wound opposite to the outer wall, so the two
                // walls face opposite radial directions.
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);
                textureCoordinates[ip] = p21;
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);
                textureCoordinates[ip] = p21;
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs);

                textureCoordinates[ip] = p20;
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);
                textureCoordinates[ip] = p20;
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                textureCoordinates[ip] = p21;
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);

                //hranki po storonam
                if (i == 0)
                {
                    // First segment: the end wall at the start angle, a full-height rectangle from
                    // the outer to the inner radius.
                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs);
                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);
                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);

                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);
                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);

                }
                else if (i == np - 2)
                {
                    // Last segment: the end wall at angle + sweep, with its vertex order reversed
                    // relative to the start wall.
                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs);
                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs);
                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);

                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);
                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs);
                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);
                }
            }

            // Identity indices: every triangle uses its own three vertices in the order they were
            // written.
            int[] indexMesh = new int[count];
            i = 0;
            for (; i < count; i++)
                indexMesh[i] = i;

            mi.Positions = Positions;
            mi.TriangleIndices = indexMesh;
            mi.TextureCoordinates = textureCoordinates;
            return mi;
        }

        /// <summary>
        /// Returns the ring sector as a WPF mesh via MeshInfo.CreateMesh.
        /// </summary>
        public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(PieInfo pi)
        {
            return CreateMeshInfo(pi).CreateMesh();
        }
	}
}
