/*
 * Builds two cone-shaped WPF models by hand. One is a truncated cone whose axis stays along Y. The
 * other is a full cone built along Z and then rotated to point in a given direction. Both add the
 * slanted wall slice by slice, with new vertices for each slice. They add the flat ends through
 * Circle's fan helpers, so those indices continue after the wall. Both set BackMaterial to the
 * front material, so each triangle is drawn from either side.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
    class TruncatedCone : FrameworkElement3D
    {
        private double _radius1 = 1.0;
        private double _radius2 = 1.0;
        private double _height = 1.0;
        private Vector3D _direction = new Vector3D();
        private int _nparts = 48;

        public TruncatedCone(Point3D center, Vector3D direction, double radius1, double radius2, double height, Material material, int nparts)
        {
            _center = center;
            _direction = direction;
            _radius1 = radius1;
            _radius2 = radius2;
            _height = height;
            this.Material = material;
            _nparts = nparts;
        }

        /// <summary>
        /// For each slice, four positions are added: bottom and top at angle a, then bottom and top
        /// at the next angle. Two triangles use them, so slice i owns indices 4i to 4i+3. The
        /// values named y1, y2, yy1 and yy2 are Z coordinates.
        /// </summary>
        protected override GeometryModel3D CreateModel()
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            double dz = 0.5 * _height;
            for (int i = 0; i < _nparts; i++)
            {
                double a = 2 * Math.PI * i / _nparts;
                double x1 = _center.X + _radius1 * Math.Cos(a);
                double y1 = _center.Z + _radius1 * Math.Sin(a);
                double x2 = _center.X + _radius2 * Math.Cos(a);
                double y2 = _center.Z + _radius2 * Math.Sin(a);

                double aa = 2 * Math.PI * (i + 1) / _nparts;
                double xx1 = _center.X + _radius1 * Math.Cos(aa);
                double yy1 = _center.Z + _radius1 * Math.Sin(aa);
                double xx2 = _center.X + _radius2 * Math.Cos(aa);
                double yy2 = _center.Z + _radius2 * Math.Sin(aa);

                mesh.Positions.Add(new Point3D(x1, _center.Y - dz, y1));
                mesh.Positions.Add(new Point3D(x2, _center.Y + dz, y2));
                mesh.Positions.Add(new Point3D(xx1, _center.Y - dz, yy1));
                mesh.Positions.Add(new Point3D(xx2, _center.Y + dz, yy2));

                mesh.TriangleIndices.Add(4 * i);
                mesh.TriangleIndices.Add(4 * i + 2);
                mesh.TriangleIndices.Add(4 * i + 1);

                mesh.TriangleIndices.Add(4 * i + 2);
                mesh.TriangleIndices.Add(4 * i + 3);
                mesh.TriangleIndices.Add(4 * i + 1);
            }

            // The caps lie in the XZ plane: radius1 at the bottom (Y−dz) and radius2 at the top
            // (Y+dz). They are appended after the 4·_nparts wall positions.
            Circle.AddToMesh2(mesh, new Point3D(_center.X, _center.Y - dz, _center.Z), _radius1, _nparts);
            Circle.AddToMesh2(mesh, new Point3D(_center.X, _center.Y + dz, _center.Z), _radius2, _nparts);

            GeometryModel3D model = new GeometryModel3D(mesh, this.Material);

            model.BackMaterial = this.Material;
            return model;
        }
    }

    class Cone : FrameworkElement3D
    {
        private double _radius = 1.0;
        private double _height = 1.0;
        private Vector3D _direction = new Vector3D();
        private int _nparts = 48;

        public Cone(Point3D center, Vector3D direction, double radius, double height, Material material, int nparts)
        {
            _center = center;
            _direction = direction;
            _radius = radius;
            _height = height;
            this.Material = material;
            _nparts = nparts;
        }

        /// <summary>
        /// Builds the cone pointing along +Z. Each slice adds the apex at Z+dz and two base rim
        /// points at Z−dz, so slice i owns indices 3i to 3i+2. A base disk is then appended after
        /// the 3·_nparts wall positions.
        /// </summary>
        protected override GeometryModel3D CreateModel()
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            double dz = 0.5 * _height;
            for (int i = 0; i < _nparts; i++)
            {
                double a = 2 * Math.PI * i / _nparts;
                double x = _center.X + _radius * Math.Cos(a);
                double y = _center.Y + _radius * Math.Sin(a);

                double aa = 2 * Math.PI * (i + 1) / _nparts;
                double xx = _center.X + _radius * Math.Cos(aa);
                double yy = _center.Y + _radius * Math.Sin(aa);

                mesh.Positions.Add(new Point3D(_center.X, _center.Y, _center.Z + dz));
                mesh.Positions.Add(new Point3D(x, y, _center.Z - dz));
                mesh.Positions.Add(new Point3D(xx, yy, _center.Z - dz));

                mesh.TriangleIndices.Add(i * 3);
                mesh.TriangleIndices.Add(i * 3 + 1);
                mesh.TriangleIndices.Add(i * 3 + 2);
            }

            Circle.AddToMesh(mesh, new Point3D(_center.X, _center.Y, _center.Z - dz), _radius, _nparts);

            // Rotates the whole mesh about _center, by the angle from +Z to _direction, around the
            // cross product of the two. For example, direction (0,1,0) gives an angle of 90 and an
            // axis of (−1,0,0), which turns the apex onto +Y.
            Vector3D v1 = new Vector3D(0.0, 0.0, 1.0);
            double angle = Vector3D.AngleBetween(v1, _direction);
            Vector3D cross = Vector3D.CrossProduct(v1, _direction);
            // When _direction points along −Z, the cross product is zero and the angle is 180, so
            // the X axis is used instead to flip the cone over.
            if (cross.LengthSquared == 0.0 && angle > 90.0)
                cross = new Vector3D(1.0, 0.0, 0.0);
            RotateTransform3D rt3d = new RotateTransform3D(new AxisAngleRotation3D(cross, angle), _center);
            // Only positions are rotated, because neither the wall nor the disk adds any normals.
            for (int i = 0; i < mesh.Positions.Count; i++)
                mesh.Positions[i] = rt3d.Transform(mesh.Positions[i]);

            GeometryModel3D model = new GeometryModel3D(mesh, this.Material);

            model.BackMaterial = this.Material;

            return model;
        }
    }


}
