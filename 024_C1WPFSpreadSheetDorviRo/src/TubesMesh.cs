using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a tube mesh.
	/// </summary>
	/// <remarks>
	/// Prototype: cylinder or tube.
	/// </remarks>
	internal class TubesMesh
	{
		/// <summary>
		/// Creates MeshInfo.
		/// </summary>
		public static MeshInfo CreateMeshInfo(Point3D[] pts, double r)
		{
			MeshInfo mergedAll = new MeshInfo();
			Point3D p1 = pts[0]; // pt of the prev tube
			int l = pts.Length;
			for (int j = 1; j < l; j++)
			{
				var p2 = pts[j];
				var mio = TubeMesh.CreateMeshInfo(p1, p2, r);
				mergedAll = MeshInfo.MergeMesh(mergedAll, mio);
				p1 = p2;
			}
			return mergedAll;
		}

		public static MeshGeometry3D CreateMesh(Point3D[] pts, double r)
		{
			return CreateMeshInfo(pts, r).CreateMesh();
		}
	}
}
