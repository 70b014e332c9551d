/*
 * Tapers a mesh in place. Each vertex's horizontal distance from the center of the mesh bounds is
 * scaled by a factor that runs linearly from k1 at the bottom of the bounds to k2 at the top.
 * TransformMesh applies the factors passed to the constructor.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a squeeze 3D Mesh.
	/// </summary>
	internal class SqueezeMeshTransform : ITransformMesh
	{
#region Object model

		private double _k1, _k2;

		/// <summary>
		/// Initializes a new instance of <see cref="SqueezeMeshTransform"/>.
		/// </summary>
		public SqueezeMeshTransform(double k1, double k2)
		{
			_k1 = k1;
			_k2 = k2;
		}

		public void TransformMesh(MeshGeometry3D mesh)
		{
			Squeeze(mesh, _k1, _k2);
		}

#endregion

#region Implementation


		public static void Squeeze(MeshGeometry3D mesh, double k1, double k2)
		{
			if (mesh == null) return;

			Rect3D bounds = mesh.Bounds;
			Point3D pcenter = Utils3D.FindCenter(bounds);

			Point3DCollection positions = mesh.Positions;
			Vector3DCollection vnormals = mesh.Normals;

			for (int i = positions.Count, j = 0; j < i; j++)
			{
				// calculate new X and Z
				Point3D p1 = positions[j];
				// Example: with k1 = 1 and k2 = 0, a vertex halfway up the bounds gets a factor of
				// 0.5.
				double k11 = k1 + (k2 - k1) * (p1.Y - bounds.Y)/bounds.SizeY;

				// calculate transformation
				double dx1 = p1.X - pcenter.X, dz1 = p1.Z - pcenter.Z;
				double alpha1 = Math.Atan2(dz1, dx1);
				double r1 = Math.Sqrt(dx1 * dx1 + dz1 * dz1) * k11;
				p1.X = pcenter.X + r1 * Math.Cos(alpha1);
				p1.Z = pcenter.Z + r1 * Math.Sin(alpha1);

				// Point3D is a value type, so the changed copy must be written back into the
				// collection. Only positions change.
				positions[j] = p1;
			}
		}

#endregion
	}
}
