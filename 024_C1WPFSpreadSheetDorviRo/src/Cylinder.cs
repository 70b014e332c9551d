/*
 * Produces cylinder geometry. The Cylinder element sizes a box around its center, passes it to
 * CylMesh, and then turns the result from +Y toward the requested direction. Two static helpers
 * build an open curved wall between two angles, either as a new mesh or appended to an existing
 * one. They add a bottom and a top vertex at each angle step and join neighbouring pairs with two
 * triangles.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;


namespace C1.WPF.SpreadSheet.DorviRo
{
    class Cylinder : FrameworkElement3D
    {
        private double _radius = 1.0;
        private double _height = 1.0;
        private Vector3D _direction = new Vector3D();

        public Cylinder(Point3D center, Vector3D direction, double radius, double height)
        {
            _center = center;
            _direction = direction;
            _radius = radius;
            _height = height;

        }

        protected override GeometryModel3D CreateModel()
        {
            // The box is 2·radius wide in X and Z and height tall in Y, centered on _center. For
            // example, center (0,0,0), radius 1 and height 4 give location (−1,−2,−1) and size
            // (2,4,2).
            Point3D location = new Point3D(_center.X - _radius, _center.Y - 0.5 * _height, _center.Z - _radius);
            Size3D size = new Size3D(2 * _radius, _height, 2 * _radius);
            MeshGeometry3D mesh = CylMesh.CreateMesh(location, size);

            // rotating mesh if necessary
            if (_direction.X != 0 || _direction.Y != 0 || _direction.Z != 0)
            {
                // The rotation axis is the cross product of +Y and _direction, and the angle is
                // the angle between them, taken about _center. Normals are rotated too;
                // transforming a vector applies only the rotation, not the offset of the center.
                Vector3D v1 = new Vector3D(0.0, 1.0, 0.0);
                double angle = Vector3D.AngleBetween(v1, _direction);
                Vector3D cross = Vector3D.CrossProduct(v1, _direction);
                RotateTransform3D rt3d = new RotateTransform3D(new AxisAngleRotation3D(cross, angle), _center);
                for (int i = 0; i < mesh.Positions.Count; i++)
                    mesh.Positions[i] = rt3d.Transform(mesh.Positions[i]);
                for (int i = 0; i < mesh.Normals.Count; i++)
                    mesh.Normals[i] = rt3d.Transform(mesh.Normals[i]);
            }

            return new GeometryModel3D(mesh, this.Material);
        }

        /// <summary>
        /// Degrees are converted to radians. Position 2i is the bottom and 2i+1 the top at step i,
        /// and each step after the first adds two triangles. For example, n=1 from 0 to 90 gives
        /// positions 0-3 and the triangles (0,2,1) and (2,3,1). No caps are added.
        /// </summary>
        public static MeshGeometry3D CreateMesh(Point3D center, double radius, double height, double start, double end, int n)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();

            double dy = 0.5 * height;
            start *= Math.PI / 180;
            end *= Math.PI / 180;

            for (int i = 0; i <= n; i++)
            {
                double a = start + (end - start) * i / n;
                double x = center.X + radius * Math.Cos(a);
                double z = center.Z + radius * Math.Sin(a);
                mesh.Positions.Add(new Point3D(x, center.Y - dy, z));
                mesh.Positions.Add(new Point3D(x, center.Y + dy, z));
                if (i > 0)
                {
                    mesh.TriangleIndices.Add(2 * i - 2);
                    mesh.TriangleIndices.Add(2 * i);
                    mesh.TriangleIndices.Add(2 * i - 1);

                    mesh.TriangleIndices.Add(2 * i);
                    mesh.TriangleIndices.Add(2 * i + 1);
                    mesh.TriangleIndices.Add(2 * i - 1);
                }
            }
            return mesh;
        }
        /// <summary>
        /// Builds the same wall, offset by the existing position count. Each triangle lists its
        /// vertices in the opposite order to CreateMesh, so this wall faces the other way.
        /// </summary>
        public static void AddToMesh(MeshGeometry3D mesh, Point3D center, double radius, double height, double start, double end, int n)
        {
            int _index = mesh.Positions.Count;

            double dy = 0.5 * height;
            start *= Math.PI / 180;
            end *= Math.PI / 180;

            for (int i = 0; i <= n; i++)
            {
                double a = start + (end - start) * i / n;
                double x = center.X + radius * Math.Cos(a);
                double z = center.Z + radius * Math.Sin(a);
                mesh.Positions.Add(new Point3D(x, center.Y - dy, z));
                mesh.Positions.Add(new Point3D(x, center.Y + dy, z));
                if (i > 0)
                {
                    mesh.TriangleIndices.Add(_index + 2 * i - 2);
                    mesh.TriangleIndices.Add(_index + 2 * i - 1);
                    mesh.TriangleIndices.Add(_index + 2 * i);

                    mesh.TriangleIndices.Add(_index + 2 * i);
                    mesh.TriangleIndices.Add(_index + 2 * i - 1);
                    mesh.TriangleIndices.Add(_index + 2 * i + 1);
                }
            }
        }

    }
}
