using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a 3D AreaBlock mesh. 
	/// </summary>
	internal class AreaBlockMesh
	{
		/// <summary>
		/// Creates a block from four points.
		/// </summary>
		/// <param name="rad">The radius, width of the point: given in Z direction.</param>
		public static MeshInfo CreateMeshInfo4(Point3D p1, Point3D p2, Point3D p3, Point3D p4, double rad, bool inverted)
		{
			var pts9 = new[] {
					new Point3D(p4.X, p4.Y, p4.Z - rad),
					new Point3D(p4.X, p4.Y, p4.Z + rad),
					new Point3D(p3.X, p3.Y, p3.Z + rad),
					new Point3D(p3.X, p3.Y, p3.Z - rad),
					new Point3D(p2.X, p2.Y, p2.Z - rad),
					new Point3D(p2.X, p2.Y, p2.Z + rad),
					new Point3D(p1.X, p1.Y, p1.Z + rad),
					new Point3D(p1.X, p1.Y, p1.Z - rad)
				};

			return BlockMesh.CreateMeshInfo(pts9);
		}

		/// <summary>
		/// Creates a rectangle block.
		/// </summary>
		/// <param name="p1">First point, in XY plane.</param>
		/// <param name="p2">Second point, in YZ plane.</param>
		/// <param name="origin1">Origin for first point (anchor)</param>
		/// <param name="origin2">Origin for second point (anchor).</param>
		/// <param name="rad">The radius, width of the point: given in Z direction.</param>
		/// <param name="inverted">True means points are origins, pt1/pt2 are lower coordinates.</param>
		public static MeshInfo CreateMeshInfo(Point3D p1, Point3D p2, double origin1, double origin2, double rad, bool inverted)
		{
			// Current version: make eight points.
			MeshInfo mi;
			// Inverted: the origins act as X anchors, and the higher point always comes first.
			if (inverted)
			{
				if (p1.Y < p2.Y)
				{
					// swap
					Point3D pt = p1; p1 = p2; p2 = pt;
					double pd = origin1; origin1 = origin2; origin2 = pd;
				}
				var pts8i = new[]
				           {
				           	new Point3D(origin1, p1.Y, p1.Z - rad),
				           	new Point3D(origin1, p1.Y, p1.Z + rad),
				           	new Point3D(origin2, p2.Y, p2.Z + rad),
				           	new Point3D(origin2, p2.Y, p2.Z - rad),
				           	new Point3D(p1.X, p1.Y, p1.Z - rad),
				           	new Point3D(p1.X, p1.Y, p1.Z + rad),
				           	new Point3D(p2.X, p2.Y, p2.Z + rad),
				           	new Point3D(p2.X, p2.Y, p2.Z - rad)
				           };
				mi = BlockMesh.CreateMeshInfo(pts8i);
			}
			else
			{
				// Orders the pair by X, carrying the origins along, so the block is always built
				// left to right.
				if (p1.X > p2.X)
				{
					// swap
					Point3D pt = p1;
					p1 = p2;
					p2 = pt;
					double pd = origin1;
					origin1 = origin2;
					origin2 = pd;
				}
				// we require, that when X coordinates of two points coincide,
				// first coordinate must be ABOVE, second BELOW
				if (origin1 > p1.Y)
				{
					double d = origin1;
					origin1 = p1.Y;
					p1.Y = d;
				}
				if (origin2 > p2.Y)
				{
					double d = origin2;
					origin2 = p2.Y;
					p2.Y = d;
				}
				var pts8 = new[]
                   {
				           	new Point3D(p1.X, origin1, p1.Z - rad),
				           	new Point3D(p1.X, origin1, p1.Z + rad),
				           	new Point3D(p2.X, origin2, p2.Z + rad),
				           	new Point3D(p2.X, origin2, p2.Z - rad),
				           	new Point3D(p1.X, p1.Y, p1.Z - rad),
				           	new Point3D(p1.X, p1.Y, p1.Z + rad),
				           	new Point3D(p2.X, p2.Y, p2.Z + rad),
				           	new Point3D(p2.X, p2.Y, p2.Z - rad)
				           };
				mi = BlockMesh.CreateMeshInfo(pts8);
			}
			return mi;
		}
	}

}
