/*
 * Builds a regular tetrahedron, apex up, centred on the point from Utils3D.FindCenter, with its
 * circumradius set to the mean half-extent of size. Each of the four faces gets three vertices of
 * its own, so every face carries one flat normal from a cross product and its own texture
 * triangle.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// TetraMesh.
	/// </summary>
	internal class TetraMesh
	{
		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{
			return CreateMeshInfo(location, size).CreateMesh();
		}

		public static MeshInfo CreateMeshInfo(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{
			MeshInfo meshInfo = new MeshInfo();
			// Mean of the three half-sizes; size 3, 3, 3 gives 1.5.
			double R = (size.X + size.Y + size.Z)/6;
			Point3D[] V = new Point3D[4];

			//the top point of the tetrahedron
			double R0 = R/3;
			// The base plane lies R0 = R/3 below the centre, so R1 is the apex height, L0 the edge
			// length for that height and h1 the height of the base triangle; with R 1.5 they come
			// to 2, about 2.449 and about 2.121.
			double R1 = R+R0;
			double L0 = 3*R1/Math.Sqrt(6);
			double h1 = L0*0.5*Math.Sqrt(3);


			Point3D center = Utils3D.FindCenter(location, size);

			V[0] = new Point3D(center.X, center.Y + R, center.Z);
			V[1] = new Point3D(center.X, center.Y - R0, center.Z + 2*h1/3);
			V[2] = new Point3D(center.X - 0.5*L0, center.Y - R0, center.Z - h1/3);
			V[3] = new Point3D(center.X + 0.5*L0, center.Y - R0, center.Z - h1/3);

			int nrPositions = 4*3;
			int nrIndices = 4*3;

			Point3D[] points = new Point3D[nrPositions];
			Vector3D[] normals = new Vector3D[nrPositions];
			int[] indices = new int[nrIndices];
			Point[] uv = new Point[nrPositions];
			Vector3D n;
			//face 1

			n = Vector3D.CrossProduct(Point3D.Subtract(V[2], V[0]), 
				Point3D.Subtract(V[1], V[0]));

			points[0] = V[0];
			points[1] = V[1];
			points[2] = V[2];

			// Index order follows the vertex order used in the cross product, so the front side
			// faces the way the normal points; faces 1 and 3 list indices out of storage order for
			// that.
			indices[0] = 0;
			indices[1] = 2;
			indices[2] = 1;

			// Each face maps to one of four triangles of the unit square meeting at its centre
			// (0.5, 0.5): left, right, top and bottom in face order.
			uv[0] = new Point(0, 0);
			uv[1] = new Point(0, 1);
			uv[2] = new Point(0.5, 0.5);

			normals[0] = normals[1] = normals[2] = n;


			//face 2

			n = Vector3D.CrossProduct(Point3D.Subtract(V[1], V[0]), 
				Point3D.Subtract(V[3], V[0]));

			points[3] = V[0];
			points[4] = V[1];
			points[5] = V[3];

			indices[3] = 3;
			indices[4] = 4;
			indices[5] = 5;

			uv[3] = new Point(1, 0);
			uv[4] = new Point(1, 1);
			uv[5] = new Point(0.5, 0.5);

			normals[3] = normals[4] = normals[5] = n;


			//face 3

			n = Vector3D.CrossProduct(Point3D.Subtract(V[3], V[0]), 
				Point3D.Subtract(V[2], V[0]));

			points[6] = V[0];
			points[7] = V[2];
			points[8] = V[3];

			indices[6] = 6;
			indices[7] = 8;
			indices[8] = 7;

			uv[6] = new Point(0, 0);
			uv[7] = new Point(0.5, 0.5);
			uv[8] = new Point(1, 0);

			normals[6] = normals[7] = normals[8] = n;


			//face 4

			n = Vector3D.CrossProduct(Point3D.Subtract(V[2], V[1]), 
				Point3D.Subtract(V[3], V[1]));

			points[9] = V[1];
			points[10] = V[2];
			points[11] = V[3];

			indices[9] = 9;
			indices[10] = 10;
			indices[11] = 11;

			uv[9] = new Point(0, 1);
			uv[10] = new Point(0.5, 0.5);
			uv[11] = new Point(1, 1);

			normals[9] = normals[10] = normals[11] = n;

			meshInfo.Positions = points;
			meshInfo.TriangleIndices = indices;
			meshInfo.TextureCoordinates = uv;
			meshInfo.Normals = normals;

			return meshInfo;
		}
	}
}
