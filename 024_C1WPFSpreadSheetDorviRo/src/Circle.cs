/*
 * Generates flat circular disks and sectors as triangle fans, either in a new MeshGeometry3D or
 * appended to an existing one so that several shapes can share a mesh. The append variants first
 * read the mesh's current position count and offset every index by it. The full disks close the
 * fan with a last triangle back to the first rim point. The sector variants take start and end
 * angles in degrees and reverse the winding when the sweep runs backwards. The Circle element
 * itself only stores a center, a radius and a material.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class Circle : FrameworkElement3D
    {
        const int NTriangles = 48;

        private double _radius = 1.0;
        
        public Circle(Point3D center, double radius, Material material)
        {
            _center = center;
            _radius = radius;
            this.Material = material;
        }

        /// <summary>
        /// Calls AddToMesh on a new mesh, so the indices start at zero.
        /// </summary>
        public static MeshGeometry3D CreateMesh(Point3D center, double radius, int n)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();

            AddToMesh(mesh, center, radius, n);

            return mesh;
        }

        /// <summary>
        /// Adds the center, then n rim points in the XY plane at center.Z, then n triangles. For
        /// example, n=4 into an empty mesh puts rim indices 1-4 at 0°, 90°, 180° and 270°, and
        /// gives the triangles (0,1,2), (0,2,3), (0,3,4) and the closing (0,4,1).
        /// </summary>
        public static void AddToMesh(MeshGeometry3D mesh, Point3D center, double radius, int n)
        {
            int index = mesh.Positions.Count;

            mesh.Positions.Add(center);
            mesh.Positions.Add(new Point3D(center.X + radius, center.Y, center.Z));
            for (int i = 1; i < n; i++)
            {
                double a = 2 * Math.PI * i / n;
                double x = center.X + radius * Math.Cos(a);
                double y = center.Y + radius * Math.Sin(a);
                mesh.Positions.Add(new Point3D(x, y, center.Z));

                mesh.TriangleIndices.Add(index);
                mesh.TriangleIndices.Add(index + i);
                mesh.TriangleIndices.Add(index + i + 1);
            }
            mesh.TriangleIndices.Add(index);
            mesh.TriangleIndices.Add(index + n);
            mesh.TriangleIndices.Add(index + 1);
        }

        /// <summary>
        /// Builds the same fan as AddToMesh, but in the XZ plane at center.Y. TruncatedCone uses
        /// this orientation for its caps.
        /// </summary>
        public static void AddToMesh2(MeshGeometry3D mesh, Point3D center, double radius, int n)
        {
            int index = mesh.Positions.Count;
            mesh.Positions.Add(center);
            mesh.Positions.Add(new Point3D(center.X + radius, center.Y, center.Z));
            for (int i = 1; i < n; i++)
            {
                double a = 2 * Math.PI * i / n;
                double x = center.X + radius * Math.Cos(a);
                double z = center.Z + radius * Math.Sin(a);
                mesh.Positions.Add(new Point3D(x, center.Y, z));

                mesh.TriangleIndices.Add(index);
                mesh.TriangleIndices.Add(index + i);
                mesh.TriangleIndices.Add(index + i + 1);
            }
            mesh.TriangleIndices.Add(index);
            mesh.TriangleIndices.Add(index + n);
            mesh.TriangleIndices.Add(index + 1);
        }


        /// <summary>
        /// The center is at index 0 and rim point i is at index i+1, so each triangle joins rim
        /// points i−1 and i. For example, start 0, end 90 and n=2 place rim points at 0°, 45° and
        /// 90° (indices 1-3) and emit (0,2,1) and (0,3,2).
        /// </summary>
        public static MeshGeometry3D CreateMesh(Point3D center, double radius, double start, double end, int n)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();

            bool reverse = false;               // indicates the reverse order

            // Swapping start and end makes the angle always increase. The reverse flag then
            // reverses each triangle's vertex order, so the winding still follows the sweep
            // direction the caller asked for.
            if (start > end)
            {
                reverse = true;
                double d = start; start = end; end = d;
            }

            start *= Math.PI / 180;
            end *= Math.PI / 180;
            // add center

            mesh.Positions.Add(center);
            for (int i = 0; i <= n; i++)
            {
                double a = start + (end - start) * i / n;
                double x = center.X + radius * Math.Cos(a);
                double z = center.Z + radius * Math.Sin(a);
                mesh.Positions.Add(new Point3D(x, center.Y, z));

                if (i > 0)
                {
                    mesh.TriangleIndices.Add(0);
                    if (!reverse) mesh.TriangleIndices.Add(i + 1);
                    mesh.TriangleIndices.Add(i);
                    if (reverse) mesh.TriangleIndices.Add(i + 1);
                }
            }

            return mesh;
        }

        public static void AddToMesh(MeshGeometry3D mesh, Point3D center, double radius, double start, double end, int n)
        {
            // Builds the same sector fan as the static CreateMesh, with every index offset by the
            // mesh's existing position count so the sector can be appended to a shared mesh.
            int _index = mesh.Positions.Count;
            bool reverse = false;               // indicates the reverse order

            if (start > end)
            {
                reverse = true;
                double d = start; start = end; end = d;
            }

            start *= Math.PI / 180;
            end *= Math.PI / 180;

            // add center
            mesh.Positions.Add(center);

            for (int i = 0; i <= n; i++)
            {
                double a = start + (end - start) * i / n;
                double x = center.X + radius * Math.Cos(a);
                double z = center.Z + radius * Math.Sin(a);
                mesh.Positions.Add(new Point3D(x, center.Y, z));

                if (i > 0)
                {
                    mesh.TriangleIndices.Add(_index);
                    if (!reverse) mesh.TriangleIndices.Add(_index + i + 1);
                    mesh.TriangleIndices.Add(_index + i);
                    if (reverse) mesh.TriangleIndices.Add(_index + i + 1);
                }
            }
        }

    }
}
