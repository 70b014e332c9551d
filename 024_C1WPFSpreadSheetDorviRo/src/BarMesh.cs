using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// BarMesh.
	/// </summary>
	internal class BarMesh
	{
		/// <summary>
		/// Builds an axis-aligned box from location (min corner) and size; each face gets its own
		/// four vertices so it can carry a flat normal and its own texture region.
		/// </summary>
		public static MeshInfo CreateMeshInfo(Point3D location, Size3D size)
		{
			MeshInfo meshInfo = new MeshInfo();
			//Setup the location points
			//p0 is min, p1 is max.
			System.Windows.Media.Media3D.Point3D p0 = location;
			System.Windows.Media.Media3D.Point3D p1 = location;
			p1.Offset(size.X, size.Y, size.Z);

			// 24 positions (6 faces x 4 vertices) and 36 indices (6 faces x 2 triangles x 3).
			int nrPositions = 4 + 4*5;
			int nrIndices = 6*6;
			Point3D[] p = new Point3D[nrPositions];
			int[] t = new int[nrIndices];
			Point[] uv = new Point[nrPositions];
			Vector3D[] n = new Vector3D[nrPositions];
			//define texture coordinate stuff
			double d1 = 1.0/(size.X + 2*size.Z);
			double d2 = size.Z*d1;
			double d3 = (size.X + size.Z)*d1;

			// Same unfolding vertically: Y + 2Z tall, with d5 and d6 marking where the middle band
			// starts and ends.
			double d4 = 1.0/(size.Y + 2*size.Z);
			double d5 = size.Z*d4;
			double d6 = (size.Z + size.Y)*d4;

			//face 1 - front
			p[0] = new Point3D(p0.X, p0.Y, p0.Z);
			// The faces are labelled as they stand, but the normal below is -X, so this quad is
			// the p0.X side.
			p[1] = new Point3D(p0.X, p0.Y, p1.Z);
			p[2] = new Point3D(p0.X, p1.Y, p1.Z);
			p[3] = new Point3D(p0.X, p1.Y, p0.Z);

			//make the triangles
			t[0] = 0; //triangle p0 p1 p2
			t[1] = 1;
			t[2] = 2;
			t[3] = 0; //triangle p0 p2 p3
			t[4] = 2;
			t[5] = 3;

			//define texture coords
			uv[0] = new Point(0, d6);
			uv[1] = new Point(d2, d6);
			uv[2] = new Point(d2, d5);
			uv[3] = new Point(0, d5);

			//define normals
			n[0] = n[1] = n[2] = n[3] = new Vector3D(-1, 0, 0);

			//face 2 - top
			p[4] = new Point3D(p0.X, p0.Y, p1.Z);
			p[5] = new Point3D(p1.X, p0.Y, p1.Z);
			p[6] = new Point3D(p1.X, p1.Y, p1.Z);
			p[7] = new Point3D(p0.X, p1.Y, p1.Z);

			//make the triangles
			t[6] = 4; //triangle p0 p1 p2
			t[7] = 5;
			t[8] = 6;
			t[9] = 4; //triangle p0 p2 p3
			t[10] = 6;
			t[11] = 7;

			//define texture coords
			uv[4] = new Point(d2, d6);
			uv[5] = new Point(d3, d6);
			uv[6] = new Point(d3, d5);
			uv[7] = new Point(d2, d5);

			//define normals
			n[4] = n[5] = n[6] = n[7] = new Vector3D(0, 0, 1);

			//face 3 - back
			p[8] = new Point3D(p1.X, p0.Y, p1.Z);
			p[9] = new Point3D(p1.X, p0.Y, p0.Z);
			p[10] = new Point3D(p1.X, p1.Y, p0.Z);
			p[11] = new Point3D(p1.X, p1.Y, p1.Z);

			//make the triangles
			t[12] = 8; //triangle p0 p1 p2
			t[13] = 9;
			t[14] = 10;
			t[15] = 8; //triangle p0 p2 p3
			t[16] = 10;
			t[17] = 11;

			//define texture coords
			uv[8] = new Point(d3, d6);
			uv[9] = new Point(1, d6);
			uv[10] = new Point(1, d5);
			uv[11] = new Point(d3, d5);

			//define normals
			n[8] = n[9] = n[10] = n[11] = new Vector3D(1, 0, 0);

			//face 4 - bottom
			p[12] = new Point3D(p1.X, p0.Y, p0.Z);
			p[13] = new Point3D(p0.X, p0.Y, p0.Z);
			p[14] = new Point3D(p0.X, p1.Y, p0.Z);
			p[15] = new Point3D(p1.X, p1.Y, p0.Z);

			//make the triangles
			t[18] = 12; //triangle p0 p1 p2
			t[19] = 13;
			t[20] = 14;
			t[21] = 12; //triangle p0 p2 p3
			t[22] = 14;
			t[23] = 15;

			//define texture coords
			uv[12] = new Point(1, d6);
			uv[13] = new Point(0, d6);
			uv[14] = new Point(0, d5);
			uv[15] = new Point(1, d5);

			//define normals
			n[12] = n[13] = n[14] = n[15] = new Vector3D(0, 0, -1);

			//face 5 - left
			p[16] = new Point3D(p0.X, p0.Y, p1.Z);
			p[17] = new Point3D(p0.X, p0.Y, p0.Z);
			p[18] = new Point3D(p1.X, p0.Y, p0.Z);
			p[19] = new Point3D(p1.X, p0.Y, p1.Z);

			//make the triangles
			t[24] = 16; //triangle p0 p1 p2
			t[25] = 17;
			t[26] = 18;
			t[27] = 16; //triangle p0 p2 p3
			t[28] = 18;
			t[29] = 19;

			//define texture coords
			uv[16] = new Point(d2, d6);
			// This face and the last one use the outer bands (0 to d5, d6 to 0) of the texture
			// layout.
			uv[17] = new Point(d2, 0);
			uv[18] = new Point(d3, 0);
			uv[19] = new Point(d3, d6);

			//define normals
			n[16] = n[17] = n[18] = n[19] = new Vector3D(0, -1, 0);

			//face 6 - right
			p[20] = new Point3D(p0.X, p1.Y, p1.Z);
			p[21] = new Point3D(p1.X, p1.Y, p1.Z);
			p[22] = new Point3D(p1.X, p1.Y, p0.Z);
			p[23] = new Point3D(p0.X, p1.Y, p0.Z);

			//make the triangles
			t[30] = 20; //triangle p0 p1 p2
			t[31] = 21;
			t[32] = 22;
			t[33] = 20; //triangle p0 p2 p3
			t[34] = 22;
			t[35] = 23;

			//define texture coords
			uv[20] = new Point(d2, d5);
			uv[21] = new Point(d3, d5);
			uv[22] = new Point(d3, 0);
			uv[23] = new Point(d2, 0);

			//define normals
			n[20] = n[21] = n[22] = n[23] = new Vector3D(0, 1, 0);

			// The arrays are handed over without copying, so the caller owns them from here on.
			meshInfo.Positions = p;
			meshInfo.TriangleIndices = t;
			meshInfo.TextureCoordinates = uv;
			meshInfo.Normals = n;
			return meshInfo;
		}
	}
}
