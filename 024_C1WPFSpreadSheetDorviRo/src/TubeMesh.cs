/*
 * Builds a cylinder of radius r from p1 to p2. CylMesh supplies an upright cylinder with the
 * segment's length, centered on the midpoint. Its positions and normals are then rotated about
 * that midpoint so that its Y axis points along p2 - p1.
 */
using System;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a tube mesh.
	/// </summary>
	/// <remarks>
	/// Prototype: cylinder or tube.
	/// </remarks>
	internal class TubeMesh
	{
		/// <summary>
		/// Creates MeshInfo.
		/// </summary>
		public static MeshInfo CreateMeshInfo(Point3D p1, Point3D p2, double r)
		{
			var center = new Point3D(p1.X + 0.5 * (p2.X - p1.X),
									 p1.Y + 0.5 * (p2.Y - p1.Y),
									 p1.Z + 0.5 * (p2.Z - p1.Z));
			var vector = Point3D.Subtract(p2, p1);
			double dx = (p2.X - p1.X);
			double dy = (p2.Y - p1.Y);
			double dz = (p2.Z - p1.Z);
			double len = Math.Sqrt(dx*dx + dy*dy + dz*dz);

			// Example: p1 (0,0,0), p2 (0,2,0) and r 0.5 give origin (-0.5,0,-0.5) and size
			// (1,2,1).
			var origin = new Point3D(center.X - r, center.Y - 0.5 * len, center.Z - r);
			var size = new Size3D(2 * r, len, 2 * r);
			MeshInfo mi = CylMesh.CreateMeshInfo(origin, size);

			// rotate cylinder: translate before rotation
			var up = Utils3D.Up;
			double angle = Vector3D.AngleBetween(up, vector);
			// A zero angle means the cylinder is already aligned, and it would also give a zero
			// cross-product axis.
			if (angle != 0)
			{
				var axis = Vector3D.CrossProduct(up, vector);
				var rm = new RotateTransform3D(new AxisAngleRotation3D(axis, angle), center);
				int k = 0;
				for (; k < mi.Positions.Length; k++)
					mi.Positions[k] = rm.Transform(mi.Positions[k]);
				k = 0;
				for (; k < mi.Normals.Length; k++)
					mi.Normals[k] = rm.Transform(mi.Normals[k]);
			}
			return mi;
		}
	}
}
