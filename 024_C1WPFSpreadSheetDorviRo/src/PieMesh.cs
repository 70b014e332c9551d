/*
 * Builds triangle data for a solid pie slice and returns it as a MeshInfo. The slice is a wedge of
 * height pi.Height between z = -h/2 and z = +h/2, spanning pi.Sweep degrees from pi.Angle around
 * pi.Center at radius pi.RadiusX. CreateMeshInfo produces a sharp-edged wedge plus outline edge
 * points, and CreateMeshSmoothInfo produces the same wedge with rounded rims. CreateMesh turns the
 * sharp-edged result into a MeshGeometry3D through MeshInfo.CreateMesh. Both builders sample the
 * arc from the shared _nparts density and write every triangle as three fresh vertices in one flat
 * array, indexed 0..count-1, so no vertex is shared between triangles.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Класс создаёт 3d сетку для основного круга диаграммы
	/// </summary>
	class PieMesh
	{
        /// <summary>
        /// Arc sampling density: the number of points a full 360-degree sweep is divided into, one
        /// point per 2 degrees. Both builders derive their point count np from it.
        /// </summary>
        private static int _nparts = 180;
        /// <summary>
        /// In CreateMeshInfo this doubles as the vertex count reserved per arc point (3 + 3 face
        /// vertices and 6 wall vertices). In the smoothing loops it is the number of samples on the
        /// quarter-circle bevel, which gives NSmooth - 1 = 11 arc steps.
        /// </summary>
        private const int NSmooth = 12;

        /// <summary>
        /// Returns positions, texture coordinates, identity triangle indices and outline points for
        /// a sharp-edged wedge. The arc is cut into np - 1 segments. Each segment adds one triangle
        /// on the z = -h/2 face, one on the z = +h/2 face and two on the curved outer wall. The
        /// first and last segments also add the flat radial end walls that close the slice.
        /// </summary>
        public static MeshInfo CreateMeshInfo(PieInfo pi)
        {
            MeshInfo mi = new MeshInfo();

            double sweep = pi.Sweep;
            double angle = pi.Angle;

            double h = pi.Height;
            double r1 = pi.RadiusX;
            Point3D center = new Point3D(pi.Center.X, pi.Center.Y, 0);

            // The point count scales with the sweep: sweep 90 gives round(90 / 360 * 180) = 45
            // points and 44 segments, and a full 360 gives 180. The floor of 2 keeps at least one
            // segment, so a zero or tiny sweep still yields geometry and step never divides by
            // zero.
            int np = (int)Math.Round(Math.Abs(sweep) / 360.0 * _nparts);
            if (np < 2) np = 2;

            // Angular step in degrees between neighbouring points. It keeps the sign of sweep, so
            // a negative sweep walks the other way from angle, while np uses the absolute value.
            // For 90 degrees with np = 45 the step is 90 / 44 ≈ 2.045.
            double step = sweep / (np - 1);
            double hs = 0.5 * h;

            double currentAngle = angle;

            // Vertex budget: each of the np - 1 segments writes 12 vertices and each of the two
            // end walls writes 6, so 12 * (np - 1) + 12 = 12 * np for np ≥ 3.
            int count = np * NSmooth;
            Point3D[] Positions = new Point3D[count];
            int ip = 0;
            Point[] textureCoordinates = new Point[count];

            // Outline budget: 4 points per segment, plus 8 from the first segment and 6 from the
            // last, gives 4 * (np - 1) + 14 = (np + 2) * 4 + 2 for np ≥ 3. Points are written in
            // pairs, each pair being the two ends of one edge.
            Point3D[] outLine = new Point3D[(np + 2) * 4 + 2];
            int iol = 0;

            int i = 0;
            for (; i < np - 1; i++)
            {
                // Both ends of segment i, converted from degrees to radians for Math.Cos and
                // Math.Sin. The rim points lie at distance r1 from the centre in the XY plane.
                double angle1_0 = (currentAngle + step * i) * (Math.PI / 180);
                double x1up0 = center.X + r1 * Math.Cos(angle1_0);
                double y1up0 = center.Y + r1 * Math.Sin(angle1_0);

                double angle1_2 = (currentAngle + step * (i + 1)) * (Math.PI / 180);
                double x1up2 = center.X + r1 * Math.Cos(angle1_2);
                double y1up2 = center.Y + r1 * Math.Sin(angle1_2);

                // These texture coordinates map the unit circle onto the square [0,1] x [0,1]
                // around (0.5, 0.5). Angle 0 maps to (1, 0.5), so the slice rim follows the edge
                // of a circular texture region.
                Point p10 = new Point(0.5 + 0.5 * Math.Cos(angle1_0), 0.5 + 0.5 * Math.Sin(angle1_0));
                Point p11 = new Point(0.5 + 0.5 * Math.Cos(angle1_2), 0.5 + 0.5 * Math.Sin(angle1_2));

                //top 
                textureCoordinates[ip] = new Point(0.5, 0.5);
                // Fan triangle on the z = -h/2 face, ordered centre, far point, near point. The
                // rim pair is also stored as one outline edge.
                Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                outLine[iol++] = Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs);
                outLine[iol++] = Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs);

                //bottom
                textureCoordinates[ip] = new Point(0.5, 0.5);
                // The same triangle on the z = +h/2 face with the two rim points swapped. This
                // reverses the winding, so the two faces point opposite ways along z.
                Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs);
                outLine[iol++] = Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);
                outLine[iol++] = Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);

                //hranka
                textureCoordinates[ip] = p10;
                // Outer wall quad between the two rim points, split into two triangles. Its
                // texture coordinates reuse the rim mapping, so the texture wraps around the side.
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

                //hranki po storonam
                if (i == 0)
                {
                    // First segment only: closes the slice at the start angle with a full-height
                    // rectangle from the rim to the centre, written as two triangles. The outline
                    // gains the radial edges on both faces and, just below, the two vertical edges
                    // at the rim and at the centre.
                    outLine[iol++] = Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs);
                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);
                    outLine[iol++] = Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                    outLine[iol++] = Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs);
                    outLine[iol++] = Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);

                    outLine[iol++] = new Point3D(x1up0, y1up0, center.Z - hs);
                    outLine[iol++] = new Point3D(x1up0, y1up0, center.Z + hs);
                    outLine[iol++] = new Point3D(center.X, center.Y, center.Z - hs);
                    outLine[iol++] = new Point3D(center.X, center.Y, center.Z + hs);
                }
                else if (i == np - 2)
                {
                    // Last segment only: the matching end wall at angle + sweep. Its vertex order
                    // is reversed relative to the start wall, so it faces the other way. The
                    // outline adds both radial edges and the rim's vertical edge; the centre's
                    // vertical edge already came from the first segment.
                    outLine[iol++] = Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs);
                    outLine[iol++] = Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);

                    outLine[iol++] = Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                    outLine[iol++] = Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs);


                    outLine[iol++] = new Point3D(x1up2, y1up2, center.Z - hs);
                    outLine[iol++] = new Point3D(x1up2, y1up2, center.Z + hs);
                }
            }

            // Identity index list: triangle k uses vertices 3k, 3k+1 and 3k+2. The order in which
            // Positions was filled therefore fixes both the triangles and their winding.
            int[] indexMesh = new int[count];
            i = 0;
            for (; i < count; i++)
                indexMesh[i] = i;

            mi.Positions = Positions;
            mi.TriangleIndices = indexMesh;
            mi.TextureCoordinates = textureCoordinates;
            // Only this builder assigns OutlinePoints; CreateMeshSmoothInfo does not set it.
            mi.OutlinePoints = outLine;
            return mi;
        }

        /// <summary>
        /// Builds the same wedge with rounded rims. The flat faces shrink to radius r1 - d, and the
        /// outer wall shrinks to z between -h/2 + d and h/2 - d. A quarter-circle strip of radius d
        /// joins each face to the wall, and the end walls follow that rounded profile. edgeSmooth
        /// scales the rounding as a fraction of its largest allowed size.
        /// </summary>
        public static MeshInfo CreateMeshSmoothInfo(PieInfo pi, double edgeSmooth)
        {
            double es = edgeSmooth;
            // Only values above 1 are clamped. At 1 the bevel radius d reaches half of the smaller
            // of height and radius, so d never exceeds hs or r1 / 2.
            if (es > 1) es = 1;
            MeshInfo mi = new MeshInfo();

            double sweep = pi.Sweep;
            double startAngle = pi.Angle;

            double h = pi.Height;
            double r1 = pi.RadiusX;
            Point3D center = new Point3D(pi.Center.X, pi.Center.Y, 0);

            // Bevel radius. With h = 0.2, r1 = 1 and es = 1, d = 0.5 * 0.2 = 0.1 = hs, so the
            // straight part of the outer wall has zero height and the rim is a full half-round.
            // With es = 0.5, d = 0.05 and a 0.1-high straight band remains.
            double d = es * 0.5 * Math.Min(h, r1);
            int np = (int)Math.Round(Math.Abs(sweep) / 360.0 * _nparts);
            if (np < 2) np = 2;

            double step = sweep / (np - 1);
            double hs = 0.5 * h;

            double currentAngle = startAngle;

            // Vertex budget of 156 per point. Each segment writes 144 vertices: 3 + 3 for the
            // faces, 6 for the wall and 11 bevel steps of 12. Each end wall writes 84: 18 for flat
            // strips and 11 corner steps of 6. For np = 45 that is 44 * 144 + 168 = 6504 vertices,
            // and for any np ≥ 2 the total fits within np * 156.
            int count = np * (2 * 6 * 13);
            Point3D[] Positions = new Point3D[count];
            int ip = 0;
            Point[] textureCoordinates = new Point[count];

            int i = 0;
            for (; i < np - 1; i++)
            {
                double angle1_0 = (currentAngle + step * i) * (Math.PI / 180);
                double x1up0 = center.X + r1 * Math.Cos(angle1_0);
                double y1up0 = center.Y + r1 * Math.Sin(angle1_0);
                // Point at the inner bevel radius r1 - d, where the flat faces end and the bevel
                // strips begin.
                double x2up0 = center.X + (r1 - d) * Math.Cos(angle1_0);
                double y2up0 = center.Y + (r1 - d) * Math.Sin(angle1_0);

                double angle1_2 = (currentAngle + step * (i + 1)) * (Math.PI / 180);
                double x1up2 = center.X + r1 * Math.Cos(angle1_2);
                double y1up2 = center.Y + r1 * Math.Sin(angle1_2);
                double x2up2 = center.X + (r1 - d) * Math.Cos(angle1_2);
                double y2up2 = center.Y + (r1 - d) * Math.Sin(angle1_2);

                Point p10 = new Point(0.5 + 0.5 * Math.Cos(angle1_0), 0.5 + 0.5 * Math.Sin(angle1_0));
                Point p11 = new Point(0.5 + 0.5 * Math.Cos(angle1_2), 0.5 + 0.5 * Math.Sin(angle1_2));

                //top 
                textureCoordinates[ip] = new Point(0.5, 0.5);
                // Flat face at z = -h/2, which now reaches only radius r1 - d.
                Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs);
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);

                //bottom
                textureCoordinates[ip] = new Point(0.5, 0.5);
                Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs);
                Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);

                //hranka
                textureCoordinates[ip] = p10;
                // Straight part of the outer wall at the full radius r1. It is shortened by d at
                // each end to leave room for the bevels.
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs + d);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs + d);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs - d);

                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs + d);
                textureCoordinates[ip] = p11;
                Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs - d);
                textureCoordinates[ip] = p10;
                Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs - d);

                //сглаживание
                #region smoothing
                for (int j = 0; j < NSmooth - 1; j++)
                {
                    // Bevel sample j on a quarter circle centred at radius r1 - d and height h/2 -
                    // d. At angle 0 it gives (R, Z) = (r1, h/2 - d), the top of the straight wall.
                    // At 90 degrees it gives (r1 - d, h/2), the edge of the flat face. Samples j
                    // and j + 1 bound one band.
                    double angle = j * Math.PI / 2d / (NSmooth - 1);
                    double R = r1 - d * (1d - Math.Cos(angle));
                    double Z = center.Z + hs - d * (1d - Math.Sin(angle));

                    double angle1 = (j + 1) * Math.PI / 2d / (NSmooth - 1);
                    double R1 = r1 - d * (1d - Math.Cos(angle1));
                    double Z1 = center.Z + hs - d * (1d - Math.Sin(angle1));



                    // The band between samples j and j + 1 on the +h/2 side, as a quad across the
                    // segment split into two triangles.
                    Positions[ip++] = new Point3D(
                        center.X + R * Math.Cos(angle1_0),
                        center.Y + R * Math.Sin(angle1_0),
                        Z);
                    Positions[ip++] = new Point3D(
                            center.X + R * Math.Cos(angle1_2),
                            center.Y + R * Math.Sin(angle1_2),
                            Z);
                    Positions[ip++] = new Point3D(
                            center.X + R1 * Math.Cos(angle1_2),
                            center.Y + R1 * Math.Sin(angle1_2),
                            Z1);

                    Positions[ip++] = new Point3D(
                            center.X + R1 * Math.Cos(angle1_0),
                            center.Y + R1 * Math.Sin(angle1_0),
                            Z1);
                    Positions[ip++] = new Point3D(
                        center.X + R * Math.Cos(angle1_0),
                        center.Y + R * Math.Sin(angle1_0),
                        Z);
                    Positions[ip++] = new Point3D(
                        center.X + R1 * Math.Cos(angle1_2),
                        center.Y + R1 * Math.Sin(angle1_2),
                        Z1);


                    // Mirror for the -h/2 side: R is unchanged and Z is reflected to -h/2 + d * (1
                    // - sin). The vertex order is flipped so the winding matches the mirrored
                    // surface.
                    R = r1 - d * (1d - Math.Cos(angle));
                    R1 = r1 - d * (1d - Math.Cos(angle1));

                    Z = center.Z - hs + d * (1d - Math.Sin(angle));
                    Z1 = center.Z - hs + d * (1d - Math.Sin(angle1));

                    Positions[ip++] = new Point3D(
                        center.X + R * Math.Cos(angle1_0),
                        center.Y + R * Math.Sin(angle1_0),
                        Z);
                    Positions[ip++] = new Point3D(
                        center.X + R1 * Math.Cos(angle1_2),
                        center.Y + R1 * Math.Sin(angle1_2),
                        Z1);
                    Positions[ip++] = new Point3D(
                            center.X + R * Math.Cos(angle1_2),
                            center.Y + R * Math.Sin(angle1_2),
                            Z);

                    Positions[ip++] = new Point3D(
                        center.X + R1 * Math.Cos(angle1_0),
                        center.Y + R1 * Math.Sin(angle1_0),
                        Z1);
                    Positions[ip++] = new Point3D(
                        center.X + R1 * Math.Cos(angle1_2),
                        center.Y + R1 * Math.Sin(angle1_2),
                        Z1);
                    Positions[ip++] = new Point3D(
                            center.X + R * Math.Cos(angle1_0),
                            center.Y + R * Math.Sin(angle1_0),
                            Z);
                }
                #endregion


                if (i == 0)
                {
                    // First segment: the start end wall. This rectangle spans from the rim to the
                    // centre over the straight height -h/2 + d .. h/2 - d.
                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z - hs + d);
                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs - d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs + d);

                    Positions[ip++] = new Point3D(x1up0, y1up0, center.Z + hs - d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs - d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs + d);


                    // Strips from the centre out to radius r1 - d, covering the bands of height d
                    // next to each flat face. The corner left between them and the rounded rim is
                    // filled by the loop below.
                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs);
                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs + d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);

                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z - hs + d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs + d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);

                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs - d);

                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs - d);
                    Positions[ip++] = new Point3D(x2up0, y2up0, center.Z + hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs - d);

                    //ugols
                    for (int j = 0; j < NSmooth - 1; j++)
                    {

                        // Corner fan: each bevel band's two sample points form a triangle with the
                        // bevel centre (r1 - d, ±(h/2 - d)) on the end plane. This makes the end
                        // wall follow the rounded profile exactly.
                        double angle = j * Math.PI / 2d / (NSmooth - 1);
                        double R = r1 - d * (1d - Math.Cos(angle));
                        double Z = center.Z + hs - d * (1d - Math.Sin(angle));

                        double angle1 = (j + 1) * Math.PI / 2d / (NSmooth - 1);
                        double R1 = r1 - d * (1d - Math.Cos(angle1));
                        double Z1 = center.Z + hs - d * (1d - Math.Sin(angle1));


                        Positions[ip++] = new Point3D(
                                center.X + R * Math.Cos(angle1_0),
                                center.Y + R * Math.Sin(angle1_0),
                           Z);
                        Positions[ip++] = new Point3D(
                            center.X + R1 * Math.Cos(angle1_0),
                            center.Y + R1 * Math.Sin(angle1_0),
                            Z1);
                        Positions[ip++] = new Point3D(
                                x2up0,
                                y2up0,
                                center.Z + hs - d);

                        R = r1 - d * (1d - Math.Cos(angle));
                        R1 = r1 - d * (1d - Math.Cos(angle1));

                        Z = center.Z - hs + d * (1d - Math.Sin(angle));
                        Z1 = center.Z - hs + d * (1d - Math.Sin(angle1));

                        Positions[ip++] = new Point3D(
                                center.X + R * Math.Cos(angle1_0),
                                center.Y + R * Math.Sin(angle1_0),
                                Z);
                        Positions[ip++] = new Point3D(
                                x2up0,
                                y2up0,
                                center.Z - hs + d);
                        Positions[ip++] = new Point3D(
                            center.X + R1 * Math.Cos(angle1_0),
                            center.Y + R1 * Math.Sin(angle1_0),
                            Z1);
                    }

                }
                else if (i == np - 2)
                {
                    // Last segment: the end wall at angle + sweep. It is built like the start
                    // wall, but with vertices reordered so it faces the opposite way.
                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z - hs + d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs + d);
                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs - d);


                    Positions[ip++] = new Point3D(x1up2, y1up2, center.Z + hs - d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs + d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs - d);


                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs + d);

                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z - hs + d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z - hs + d);

                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs - d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs);

                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs - d);
                    Positions[ip++] = new Point3D(center.X, center.Y, center.Z + hs - d);
                    Positions[ip++] = new Point3D(x2up2, y2up2, center.Z + hs);




                    // Corner fan for the end wall, mirroring the start wall's fan with reversed
                    // winding.
                    for (int j = 0; j < NSmooth - 1; j++)
                    {

                        double angle = j * Math.PI / 2d / (NSmooth - 1);
                        double R = r1 - d * (1d - Math.Cos(angle));
                        double Z = center.Z + hs - d * (1d - Math.Sin(angle));

                        double angle1 = (j + 1) * Math.PI / 2d / (NSmooth - 1);
                        double R1 = r1 - d * (1d - Math.Cos(angle1));
                        double Z1 = center.Z + hs - d * (1d - Math.Sin(angle1));


                        Positions[ip++] = new Point3D(
                                center.X + R * Math.Cos(angle1_2),
                                center.Y + R * Math.Sin(angle1_2),
                                Z);
                        Positions[ip++] = new Point3D(
                                x2up2,
                                y2up2,
                                center.Z + hs - d);
                        Positions[ip++] = new Point3D(
                            center.X + R1 * Math.Cos(angle1_2),
                            center.Y + R1 * Math.Sin(angle1_2),
                            Z1);

                        R = r1 - d * (1d - Math.Cos(angle));
                        R1 = r1 - d * (1d - Math.Cos(angle1));

                        Z = center.Z - hs + d * (1d - Math.Sin(angle));
                        Z1 = center.Z - hs + d * (1d - Math.Sin(angle1));

                        Positions[ip++] = new Point3D(
                                center.X + R * Math.Cos(angle1_2),
                                center.Y + R * Math.Sin(angle1_2),
                                Z);
                        Positions[ip++] = new Point3D(
                            center.X + R1 * Math.Cos(angle1_2),
                            center.Y + R1 * Math.Sin(angle1_2),
                            Z1);
                        Positions[ip++] = new Point3D(
                                x2up2,
                                y2up2,
                                center.Z - hs + d);
                    }
                }
            }

            // Identity indices, as in CreateMeshInfo; the vertex order alone defines the
            // triangles.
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
        /// Convenience wrapper that returns the sharp-edged wedge as a WPF mesh. This class offers
        /// no such wrapper for the smooth variant.
        /// </summary>
        public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(PieInfo pi)
        {
            return CreateMeshInfo(pi).CreateMesh();
        }
	}
}
