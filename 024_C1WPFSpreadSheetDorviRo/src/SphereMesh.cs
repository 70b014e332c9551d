/*
 * Builds an ellipsoid, or a patch of one, as a grid of rows of constant phi and columns of
 * constant theta, both given in degrees. Vertices are laid out row by row, each grid cell is then
 * split into two triangles, and positions are shifted by the point from Utils3D.FindCenter.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Summary description for SphereMesh.
	/// </summary>
	internal class SphereMesh
	{
		static int _tDiv = 30;
		static int _pDiv = 30;

		public static MeshInfo CreateMeshInfo(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size, int tDiv, int pDiv, double phi0, double phi1, double theta0, double theta1)
		{		
			MeshInfo meshInfo = new MeshInfo();
			Point3D center = Utils3D.FindCenter(location, size);
			Size3D radius = new Size3D(size.X/2, size.Y/2, size.Z/2);

			double dTheta = Math.PI/180*(theta1-theta0)/tDiv;
			double dPhi   = Math.PI/180*(phi1-phi0)/pDiv;
			// One vertex per grid line crossing, so at a full-turn seam the first and last columns
			// repeat positions but get u 0 and 1; 30 by 30 gives 961 vertices, 900 cells and 5400
			// indices.
			int nVertices = (pDiv+1)*(tDiv+1);
			int nFaces    =  pDiv  *  tDiv;

			System.Windows.Media.Media3D.Point3D[]  vertex    = new System.Windows.Media.Media3D.Point3D[nVertices];
			int[]        face      = new int[6*nFaces];
			System.Windows.Point[]       uv        = new System.Windows.Point[nVertices];
			System.Windows.Media.Media3D.Vector3D[]        n         = new System.Windows.Media.Media3D.Vector3D[nVertices];

			int v=0, f=0;
			for(int p=0; p<=pDiv;p++) {
				double phi = Math.PI/180*phi0+p*dPhi;
				for(int t=0; t<=tDiv;t++) {
					double theta = Math.PI/180*theta0+t*dTheta;
					Point3D vp = GetPosition(theta, phi, radius);
					vp.Offset(center.X, center.Y, center.Z);
					vertex[v]    = vp;
					n[v]         = GetNormal(theta, phi, radius);
					uv[v++]  = GetTextureCoordinate(theta, phi);
				}
			}
			for(int p=0; p<pDiv;p++) {
				for(int t=0; t<tDiv;t++) {
					// Vertex (p, t) sits at p*(tDiv+1)+t, so pHere and pNext start this row and
					// the next; each cell becomes triangles (t,p),(t,p+1),(t+1,p) and
					// (t+1,p),(t,p+1),(t+1,p+1).
					int tNext = t+1, pNext = (p+1)*(tDiv+1), pHere= p*(tDiv+1);
					face[f++]=t+pHere; 
					face[f++]=t+pNext;
					face[f++]=tNext+pHere;
					face[f++]=tNext+pHere; 
					face[f++]=t+pNext; 
					face[f++]=tNext+pNext;
				}
			}

			meshInfo.Positions = vertex;
			meshInfo.TriangleIndices = face;
			meshInfo.TextureCoordinates = uv;
			meshInfo.Normals = n;
			return meshInfo;
		}

		public static MeshInfo CreateMeshInfo(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{
			return CreateMeshInfo(location, size, _tDiv, _pDiv, 0, 180, 0, 360);
		}


		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{
			return CreateMeshInfo(location, size, _tDiv, _pDiv, 0, 180, 0, 360).CreateMesh();
		}

		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size, int tDiv, int pDiv)
		{
			return CreateMeshInfo(location, size, tDiv, pDiv, 0, 180, 0, 360).CreateMesh();
		}

		static System.Windows.Media.Media3D.Point3D GetPosition(double theta, double phi, Size3D radius)
		{
			// phi is measured from +Y, so phi 0 is the top pole and 180 degrees the bottom one;
			// theta turns from +Z toward +X.
			double x = radius.X * Math.Sin(theta) * Math.Sin(phi);
			double y = radius.Y * Math.Cos(phi);
			double z = radius.Z * Math.Cos(theta) * Math.Sin(phi);
			return new Point3D(x, y, z);
		}

		static Vector3D GetNormal(double theta, double phi, Size3D radius)
		{
			// Uses the centred, unnormalised position as the normal.
			return (Vector3D)GetPosition(theta, phi, radius);
		}
		
		static System.Windows.Point GetTextureCoordinate(double theta, double phi)
		{
			// Maps absolute angles, so the default ranges fill 0..1 on both axes while a partial
			// range covers only part of the texture.
			return new System.Windows.Point(theta/(2*Math.PI), phi/Math.PI);
		}
	}
}
