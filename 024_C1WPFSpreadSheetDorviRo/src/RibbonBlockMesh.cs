/*
 * Builds one straight ribbon segment as a box between two points. The box extends th above and
 * below each point in Y and rad in front of and behind it in Z. The eight corners are handed to
 * BlockMesh, which builds the faces.
 */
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
	internal class RibbonBlockMesh
	{
		public static MeshInfo CreateMeshInfo(Point3D p1, Point3D p2, double th, double rad)
		{
			// Swapping puts the smaller X first, so corners 0-3 and 4-7 run left to right.
			if (p1.X > p2.X)
			{
				var pt = p1;
				p1 = p2;
				p2 = pt;
			}

			var pts = new[]
			          	{
			          		new Point3D(p1.X, p1.Y - th, p1.Z - rad),	// 0
			          		new Point3D(p1.X, p1.Y - th, p1.Z + rad),	// 1
			          		new Point3D(p2.X, p2.Y - th, p2.Z + rad),	// 2
			          		new Point3D(p2.X, p2.Y - th, p2.Z - rad),	// 3
			          		new Point3D(p1.X, p1.Y + th, p1.Z - rad),	// 4
			          		new Point3D(p1.X, p1.Y + th, p1.Z + rad),	// 5
			          		new Point3D(p2.X, p2.Y + th, p2.Z + rad),	// 6
			          		new Point3D(p2.X, p2.Y + th, p2.Z - rad)	// 7
			          	};
			return BlockMesh.CreateMeshInfo(pts);
		}
	}
}
