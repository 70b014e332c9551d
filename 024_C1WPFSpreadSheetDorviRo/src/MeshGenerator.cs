/*
 * Extrudes a 2D path into a closed 3D prism. The path is sampled at nparts+1 evenly spaced length
 * fractions, and each sample is scaled from the path's bounds into the X/Z extent of the given
 * box. The resulting outline is swept vertically from location.Y to location.Y + size.Y. Side
 * walls and the top and bottom caps share one vertex array, with separate copies of each outline
 * point for side and cap normals. Both caps are fanned from two center vertices at indices 0 and
 * 1.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents an auxiliary generator for PolarRadar visual.
	/// </summary>
	internal class MeshGenerator
	{
		/// <summary>
		/// With nparts = 0, only the four start vertices are produced and no triangles.
		/// </summary>
		public static MeshInfo Create(PathGeometry pg, Point3D location, Size3D size, int nparts)
		{
			Point3D center = Utils3D.FindCenter(location, size);
			double y1 = location.Y;
			double y2 = location.Y + size.Y;
			MeshInfo mi = new MeshInfo();
			// There are four fixed vertices (both centers, plus the first outline point at bottom
			// and top) and six per part: two side vertices at the previous point, two at the new
			// point and two cap vertices at the new point. Each part adds four triangles, hence
			// nparts*12 indices.
			int kv = nparts*6+4;
			Point3D[] positions = new Point3D[kv];
			Vector3D[] normals = new Vector3D[kv];
			System.Windows.Point[] texturecoords = new Point[kv];
			int[] trianglecoors = new int[nparts*12];

			Point firstPt = new Point();
			Point firstPnorm = new Point();
			Rect bounds = pg.Bounds;
			pg.GetPointAtFractionLength(0, out firstPt, out firstPnorm);
			// Example: with bounds.X 0, width 10, sample X 5, location.X 1 and size.X 4, x0 = 1 +
			// 0.5*4 = 3. The path's Y maps to 3D Z the same way.
			double x0 = location.X + (firstPt.X - bounds.X)/bounds.Width*size.X;
			double z0 = location.Z + (firstPt.Y - bounds.Y)/bounds.Height*size.Z;

			int jt = 0;
			int jv = 0;
			normals[jv] = Utils3D.Down;
			texturecoords[jv] = new System.Windows.Point(0.5, 0);
			positions[jv++] = new Point3D(center.X, y1, center.Z);
			normals[jv] = Utils3D.Up;
			texturecoords[jv] = new System.Windows.Point(0.5, 1); // cap texture can be different
			positions[jv++] = new Point3D(center.X, y2, center.Z);

			Point firstnorm = Utils.GetNormal(firstPnorm);

			// first point: total normal
			double dx = x0 - center.X;
			double dz = z0 - center.Z;
			double dr = Math.Sqrt(dx*dx + dz*dz); // radius at point
			// Example: radius 1 and height 2 give 1/(2+2) = 0.25. The value stays below 0.5, so
			// the bottom and top caps use 0.75 and 0.25.
			dr /= 2 * dr + size.Y; // this normalizes radius to make unit sphere to avoid distortion
			double tx = 0;
			normals[jv] = Utils3D.Down;
			texturecoords[jv] = new System.Windows.Point(tx, 1 - dr);
			positions[jv++] = new Point3D(x0, y1, z0);
			normals[jv] = Utils3D.Up;
			texturecoords[jv] = new System.Windows.Point(tx, dr);
			positions[jv++] = new Point3D(x0, y2, z0);

			for (int k = 0; k < nparts; k++)
			{
				pg.GetPointAtFractionLength((k+1.0)/nparts, out firstPt, out firstPnorm);
				double x1 = location.X + (firstPt.X - bounds.X)/bounds.Width*size.X;
				double z1 = location.Z + (firstPt.Y - bounds.Y)/bounds.Height*size.Z;

				// first subset of two points: normal at first edge can be perpendicular at first half-point
				normals[jv] = new Vector3D(firstnorm.X, 0, firstnorm.Y);
				texturecoords[jv] = new System.Windows.Point(tx, 1 - dr);
				positions[jv++] = new Point3D(x0, y1, z0);
				normals[jv] = new Vector3D(firstnorm.X, 0, firstnorm.Y);
				texturecoords[jv] = new System.Windows.Point(tx, dr);
				positions[jv++] = new Point3D(x0, y2, z0);

				// points for outer edge
				// number of texture coords should match positions.Length
				dx = x1 - center.X;
				dz = z1 - center.Z;
				double dr1 = Math.Sqrt(dx * dx + dz * dz); // radius at point
				dr1 /= 2 * dr1 + size.Y; // this normalizes radius to make unit sphere to avoid dstorsion

				System.Windows.Point normal = Utils.GetNormal(firstPnorm);
				double tt = (k + 1.0)/nparts;
				normals[jv] = new Vector3D(normal.X, 0, normal.Y);
				texturecoords[jv] = new System.Windows.Point(tt, dr1);
				positions[jv++] = new Point3D(x1, y2, z1);
				normals[jv] = new Vector3D(normal.X, 0, normal.Y);
				texturecoords[jv] = new System.Windows.Point(tt, 1 - dr1);
				positions[jv++] = new Point3D(x1, y1, z1);

				// this normal is ideal for triangle 3,2,1 and 4,2,3 from rectangle
				trianglecoors[jt++] = jv - 4;
				trianglecoors[jt++] = jv - 3;
				trianglecoors[jt++] = jv - 2;
				trianglecoors[jt++] = jv - 4;
				trianglecoors[jt++] = jv - 2;
				trianglecoors[jt++] = jv - 1;

				normals[jv] = Utils3D.Down;
				texturecoords[jv] = new System.Windows.Point(tt, dr1);
				positions[jv++] = new Point3D(x1, y1, z1);
				normals[jv] = Utils3D.Up;
				texturecoords[jv] = new System.Windows.Point(tt, 1-dr1);
				positions[jv++] = new Point3D(x1, y2, z1);

				// Cap fans: jv-2 and jv-1 are this part's bottom and top cap vertices, and jv-8
				// and jv-7 are the previous ones (indices 2 and 3 on the first pass). Each pair is
				// joined to center 0 or 1.
				trianglecoors[jt++] = jv - 2;
				trianglecoors[jt++] = 0;
				trianglecoors[jt++] = jv - 8;
				trianglecoors[jt++] = jv - 7;
				trianglecoors[jt++] = 1;
				trianglecoors[jt++] = jv - 1;

				x0 = x1;
				z0 = z1;
				firstnorm = normal;
				tx = tt;
				dr = dr1;
			}

			mi.Positions = positions;
			mi.TriangleIndices = trianglecoors;
			mi.TextureCoordinates = texturecoords;
			mi.Normals = normals;
			return mi;
		}
	}
}
