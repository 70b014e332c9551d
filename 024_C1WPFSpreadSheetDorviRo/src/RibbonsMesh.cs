using System.Windows;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a 3D Ribbon lines mesh .
	/// </summary>
	/// <remarks>
	/// Ribbon mesh, 
	/// </remarks>
	internal class RibbonsMesh
	{

		/// <summary>
		/// Chains ribbon blocks between consecutive points, with U advancing 1/(l-1) per segment.
		/// Needs at least one point.
		/// </summary>
		public static MeshInfo CreateMeshInfo(Point3D[] pts, double thickness, double r)
		{
			MeshInfo merged = new MeshInfo();
			Point3D p1 = pts[0]; // pt of the prev block
			int l = pts.Length;
			double xv = 0;
			double dxv = 1.0/(l - 1);
			for (int j = 1; j < l; j++)
			{
				// we mesh them in the reversed X order. 
				var p2 = pts[j];
				// Vertical segments are skipped, but their U step is kept.
				if (p1.X == p2.X)
				{
					p1 = p2;
					xv += dxv;
					continue;
				}
				var mio = RibbonBlockMesh.CreateMeshInfo(p1, p2, thickness, r);

				// TEXTURE! block texture is different. Block must be Left-Right assigned.
				// Positions are p1,-1,r,fw; p1,-1,-r,fw; p1,+1,-r,fw; p1,+1,r,fw; 
				// Normals are -1,z/k (z1); -1,-z/k; 1,-z/k; 1,z/k
				mio.TextureCoordinates[0] = new Point(xv, 1);
				mio.TextureCoordinates[1] = new Point(xv, 0);
				mio.TextureCoordinates[2] = new Point(xv + dxv, 0);
				mio.TextureCoordinates[3] = new Point(xv + dxv, 1);

				mio.TextureCoordinates[5] = new Point(xv, 1);
				mio.TextureCoordinates[6] = new Point(xv + dxv, 1);
				mio.TextureCoordinates[7] = new Point(xv + dxv, 0);
				mio.TextureCoordinates[8] = new Point(xv, 0);

				merged = MeshInfo.MergeMesh(merged, mio);
				p1 = p2;
				xv += dxv;
			}
			return merged;
		}

		/// <summary>
		/// Takes independent pairs; null, fewer than two, or an odd count give an empty mesh. Each
		/// pair advances U by 1/l, where l is the pair count.
		/// </summary>
		public static MeshInfo CreateMeshInfo2(Point3D[] pts, double thickness, double r)
		{
			if (pts == null || pts.Length < 2 || (pts.Length%2 == 1))
				return MeshInfo.Empty;
			MeshInfo merged = new MeshInfo();
			int l = pts.Length/2;
			double xv = 0;
			double dxv = 1.0/l;
			for (int i = 0; i < l; i++)
			{
				// we mesh them in the reversed X order. 
				var p1 = pts[2*i];
				var p2 = pts[2*i + 1];
				if (p1.X == p2.X)
				{
					p1 = p2;
					xv += dxv;
					continue;
				}
				var mio = RibbonBlockMesh.CreateMeshInfo(p1, p2, thickness, r);

				// TEXTURE! block texture is different. Block must be Left-Right assigned.
				// Positions are p1,-1,r,fw; p1,-1,-r,fw; p1,+1,-r,fw; p1,+1,r,fw; 
				// Normals are -1,z/k (z1); -1,-z/k; 1,-z/k; 1,z/k
				mio.TextureCoordinates[0] = new Point(xv, 1);
				mio.TextureCoordinates[1] = new Point(xv, 0);
				mio.TextureCoordinates[2] = new Point(xv + dxv, 0);
				mio.TextureCoordinates[3] = new Point(xv + dxv, 1);

				mio.TextureCoordinates[5] = new Point(xv, 1);
				mio.TextureCoordinates[6] = new Point(xv + dxv, 1);
				mio.TextureCoordinates[7] = new Point(xv + dxv, 0);
				mio.TextureCoordinates[8] = new Point(xv, 0);

				merged = MeshInfo.MergeMesh(merged, mio);
				xv += dxv;
			}
			return merged;

		}

		public static MeshGeometry3D CreateMesh(Point3D[] pts, double thickness, double r)
		{
			return CreateMeshInfo(pts, thickness, r).CreateMesh();
		}


	}
}
