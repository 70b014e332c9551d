using System.Windows;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a 3D Areas mesh .
	/// </summary>
	/// <remarks>
	/// It is a block mesh, with specific texture coordinates.
	/// </remarks>
	internal class AreasMesh
	{
		/// <summary>
		/// Builds one block per consecutive pair, with origins matched per point. Texture U spreads
		/// across 0..1 over the whole series in steps of 1/(l-1); a single point makes that step
		/// infinite.
		/// </summary>
		public static MeshInfo CreateMeshInfo(Point3D[] pts, double[] origins, double r, bool inverted)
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
				// Pairs with equal X are skipped but still advance U, so the texture stays aligned
				// to point index.
				if (p1.X == p2.X)
				{
					p1 = p2;
					xv += dxv;
					continue;
				}
				var mio = AreaBlockMesh.CreateMeshInfo(p1, p2, origins[j - 1], origins[j], r, inverted);

				// TEXTURE! block texture is different. Block must be Left-Right assigned.
				// Positions are p1,-1,r,fw; p1,-1,-r,fw; p1,+1,-r,fw; p1,+1,r,fw; 
				// Normals are -1,z/k (z1); -1,-z/k; 1,-z/k; 1,z/k
				mio.TextureCoordinates[9] = new Point(xv, 0);
				mio.TextureCoordinates[10] = new Point(xv + dxv, 0);
				mio.TextureCoordinates[14] = new Point(xv + dxv, 1);
				mio.TextureCoordinates[13] = new Point(xv, 1);
				mio.TextureCoordinates[8] = new Point(xv, 0);
				mio.TextureCoordinates[12] = new Point(xv, 1);
				mio.TextureCoordinates[15] = new Point(xv + dxv, 1);
				mio.TextureCoordinates[11] = new Point(xv + dxv, 0);

				merged = MeshInfo.MergeMesh(merged, mio);
				p1 = p2;
				xv += dxv;
			}
			return merged;
		}

		public static MeshGeometry3D CreateMesh(Point3D[] pts, double[] origins, double r, bool inverted)
		{
			return CreateMeshInfo(pts, origins, r, inverted).CreateMesh();
		}


		/// <summary>
		/// Points come in independent pairs, each with its own origin. The null check must come
		/// before the Length/2, which the first check covers.
		/// </summary>
		public static MeshInfo CreateMeshInfo(AreaInfo ai, double r, bool inverted)
		{
			Point3D[] pts = ai.Points;
			double[] origins = ai.Origins;
			if (pts == null || pts.Length == 0)
				return MeshInfo.Empty;

			MeshInfo merged = new MeshInfo();
			int l = pts.Length/2; // the actual number of "spots"
			if (pts == null || origins == null || pts.Length != origins.Length)
				return MeshInfo.Empty;

			double xv = 0;
			double dxv = 1.0/l;
			for (int j = 0; j < l; j++)
			{
				// we mesh them in the reversed X order. 
				var p1 = pts[j*2];
				var p2 = pts[j*2 + 1];
				var mio = AreaBlockMesh.CreateMeshInfo(p1, p2, origins[j*2], origins[j*2 + 1], r, inverted);

				// TEXTURE! block texture is different. Block must be Left-Right assigned.
				// Positions are p1,-1,r,fw; p1,-1,-r,fw; p1,+1,-r,fw; p1,+1,r,fw; 
				// Normals are -1,z/k (z1); -1,-z/k; 1,-z/k; 1,z/k
				mio.TextureCoordinates[9] = new Point(xv, 0);
				mio.TextureCoordinates[10] = new Point(xv + dxv, 0);
				mio.TextureCoordinates[14] = new Point(xv + dxv, 1);
				mio.TextureCoordinates[13] = new Point(xv, 1);
				mio.TextureCoordinates[8] = new Point(xv, 0);
				mio.TextureCoordinates[12] = new Point(xv, 1);
				mio.TextureCoordinates[15] = new Point(xv + dxv, 1);
				mio.TextureCoordinates[11] = new Point(xv + dxv, 0);

				merged = MeshInfo.MergeMesh(merged, mio);
				xv += dxv;
			}
			return merged;
		}

		/// <summary>
		/// Points come in groups of four per block. Texture U is set from where each corner's X
		/// falls between the block's xmin and xmax, within the block's 1/l share of U (l groups).
		/// </summary>
		public static MeshInfo CreateMeshInfo4(AreaInfo ai, double r, bool inverted)
		{
			Point3D[] pts = ai.Points;
			if (pts == null || pts.Length == 0) return MeshInfo.Empty;

			MeshInfo merged = new MeshInfo();
			int l = pts.Length/4;
			if (l < 1) return MeshInfo.Empty;
			double xv = 0;
			double dxv = 1.0/l;
			for (int j = 0; j < l; j++)
			{
				// we mesh them in the reversed X order. 
				var p1 = pts[j*4 + 0];
				var p2 = pts[j*4 + 1];
				var p3 = pts[j*4 + 2];
				var p4 = pts[j*4 + 3];
				// here we need to calculate coordinates
				double xmin = p1.X;
				double xmax = p1.X;
				foreach (Point3D p in new Point3D[] {p2, p3, p4})
				{
					if (p.X < xmin)
						xmin = p.X;
					else if (p.X > xmax)
						xmax = p.X;
				}
				// Splits the corners into the left column (X equal to xmin) and the rest,
				// recording Y extremes for each, so GetTx can map the bottom to V=0 and the top to
				// V=1.
				double y1min = double.NaN;
				double y1max = double.NaN;
				double y2min = double.NaN;
				double y2max = double.NaN;
				foreach (Point3D p in new Point3D[] {p1, p2, p3, p4})
				{
					if (p.X == xmin)
					{
						if (double.IsNaN(y1min) || p.Y < y1min)
							y1min = p.Y;
						if (double.IsNaN(y1max) || p.Y > y1max)
							y1max = p.Y;
					}
					else
					{
						if (double.IsNaN(y2min) || p.Y < y2min)
							y2min = p.Y;
						if (double.IsNaN(y2max) || p.Y > y2max)
							y2max = p.Y;
					}
				}
				var mio = AreaBlockMesh.CreateMeshInfo4(p1, p2, p3, p4, r, inverted);
				System.Windows.Point pt = GetTx(mio.Positions[10].X, mio.Positions[10].Y, xmin, xmax, y1min, y1max, y2min, y2max, xv, dxv);
				// All three copies of each corner get the same coordinate.
				mio.TextureCoordinates[10] = mio.TextureCoordinates[2] = mio.TextureCoordinates[18] = mio.TextureCoordinates[3] = mio.TextureCoordinates[11] = mio.TextureCoordinates[19] = pt;
				pt = GetTx(mio.Positions[9].X, mio.Positions[9].Y, xmin, xmax, y1min, y1max, y2min, y2max , xv, dxv);
				mio.TextureCoordinates[9] = mio.TextureCoordinates[1] = mio.TextureCoordinates[17] = mio.TextureCoordinates[0] = mio.TextureCoordinates[8] = mio.TextureCoordinates[16] = pt;
				pt = GetTx(mio.Positions[13].X, mio.Positions[13].Y, xmin, xmax, y1min, y1max, y2min, y2max , xv, dxv);
				mio.TextureCoordinates[13] = mio.TextureCoordinates[5] = mio.TextureCoordinates[21] = mio.TextureCoordinates[4] = mio.TextureCoordinates[12] = mio.TextureCoordinates[20] = pt;
				pt = GetTx(mio.Positions[14].X, mio.Positions[14].Y, xmin, xmax, y1min, y1max, y2min, y2max , xv, dxv);
				mio.TextureCoordinates[14] = mio.TextureCoordinates[6] = mio.TextureCoordinates[22] = mio.TextureCoordinates[7] = mio.TextureCoordinates[15] = mio.TextureCoordinates[23] = pt;

				merged = MeshInfo.MergeMesh(merged, mio);
				xv += dxv;
			}
			return merged;
		}

		/// <summary>
		/// Maps a corner to U = xt + dxt·(x−xmin)/(xmax−xmin). Example: xt=0.25, dxt=0.25, x
		/// halfway gives U=0.375. V is 0 only at its column's min Y. A zero-width block leaves V at
		/// 0.
		/// </summary>
		private static Point GetTx(double x, double y, double xmin, double xmax, double y1min, double y1max, double y2min, double y2max, double xt, double dxt)
		{
			Point p = new Point();
			if (xmin == xmax)
				p.X = xt;
			else
			{
				if (x == xmin)
				{
					p.X = xt;
					if (y == y1min)
						p.Y = 0;
					else
						p.Y = 1;
				}
				else
				{
					p.X = xt + dxt*(x - xmin)/(xmax - xmin);
					if (y == y2min)
						p.Y = 0;
					else
						p.Y = 1;
				}
			}
			return p;
		}
	}

}
