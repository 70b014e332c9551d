/*
 * Combines two identical tetrahedra, the second turned 180 degrees about the X axis through the
 * centre so its apex points down, and merges them into one mesh.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// TwoTetraMesh.
	/// </summary>
	internal class TwoTetraMesh
	{
		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{				
			MeshInfo meshInfo1 = TetraMesh.CreateMeshInfo(location, size);
			// A separate call builds separate arrays, so these can be rotated in place without
			// changing meshInfo1.
			MeshInfo meshInfo2 = TetraMesh.CreateMeshInfo(location, size);
			System.Windows.Media.Media3D.Point3D p0 = Utils3D.FindCenter(location, size);
			RotateTransform3D rotate = new RotateTransform3D(new AxisAngleRotation3D(new Vector3D(1, 0, 0), 180), p0);
			for (int i = 0; i < meshInfo2.Positions.Length; i++)
				meshInfo2.Positions[i] = rotate.Transform(meshInfo2.Positions[i]);

			// Normals are rotated too so they stay matched to the turned faces.
			for (int i = 0; i < meshInfo2.Normals.Length; i++)
				meshInfo2.Normals[i] = rotate.Transform(meshInfo2.Normals[i]);

			MeshInfo merged = MeshInfo.MergeMesh(meshInfo1, meshInfo2);
			return merged.CreateMesh();
		}
	}
}
