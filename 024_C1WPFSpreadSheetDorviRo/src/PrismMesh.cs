/*
 * Builds a closed prism whose cross-section is a polygon of nparts corners on the ellipse spanned
 * by size.X and size.Z, centred in the box and size.Y tall. One pass over the polygon edges gives
 * each edge its own side quad with a flat normal, plus cap copies of its end corners that fan into
 * the two centre points at indices 0 and 1.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Create an volumetric prism.
	/// </summary>
	internal class PrismMesh
	{
		static int _nparts = 48;

		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{
			return CreateMesh( location, size, _nparts );
		}

		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size, int nparts)
		{
			double height = size.Y;
			double xRad = 0.5*size.X;
			double zRad = 0.5*size.Z;
			Point3D center = new Point3D(location.X + size.X*0.5, location.Y + size.Y*0.5, location.Z + size.Z*0.5);

			MeshGeometry3D mesh = new MeshGeometry3D();

			// Make the points.
			int nrPositions = nparts*6 + 2;
			// Each side takes six vertices and twelve indices (the side quad plus one bottom and
			// one top fan triangle), and two centre vertices come first; nparts 4 gives 26
			// positions and 48 indices, while 0 gives only the centres and no triangles.
			int nIndex = nparts*4*3;
			Point3D[] positions = new Point3D[nrPositions];
			int[] tIndex = new int[nIndex];
			Point[] uv = new Point[nrPositions];
			Vector3D[] n = new Vector3D[nrPositions];

			double hh = height*0.5;
			int pts_used=0;
			int iIndex = 0;
			Vector3D upVect = new Vector3D(0, 1, 0);
			Vector3D downVect = new Vector3D(0, -1, 0);

			positions[pts_used] = new Point3D(center.X, center.Y - hh, center.Z);
			uv[pts_used] = new Point(0.5,1);
			n[pts_used++] = downVect;

			positions[pts_used] = new Point3D(center.X, center.Y + hh, center.Z);
			uv[pts_used] = new Point(0.5,0);
			n[pts_used++] = upVect;

			double X0 = center.X + xRad;
			double Z0 = center.Z;
			double topness0 = xRad/(2*xRad + height);
			double u0 = 0;
			for (int i = 1; i <= nparts; i++) 
			{
				double ang = 2*Math.PI*i/nparts;
				double rx = center.X + xRad*Math.Cos( ang );
				double rz = center.Z + zRad*Math.Sin( ang );

				// Splits v as if cap radius, height and cap radius lay end to end: top cap
				// 0..topness, side in between, bottom cap 1-topness..1; radius 1 and height 2 give
				// 0.25.
				double topness = Math.Sqrt( Math.Pow( rx-center.X, 2 ) + Math.Pow( rz-center.Z, 2 ) )/(2*Math.Sqrt( Math.Pow( rx-center.X, 2 ) + Math.Pow( rz-center.Z, 2 )) + height);
				double u = (double)i / (double) nparts;
				// Unnormalised vector from the axis to the middle of the current edge, shared by
				// its four side vertices so each face shades flat.
				Vector3D n1 = new Vector3D(0.5*(X0 + rx) - center.X, 0, 0.5*(Z0 + rz) - center.Z);

				Point3D p0 = new Point3D(X0, center.Y - hh, Z0);
				Point3D p1 = new Point3D(X0, center.Y + hh, Z0);

				positions[pts_used] = p0;
				uv[pts_used] = new Point(u0, 1-topness0);
				n[pts_used++] = n1;
			
				positions[pts_used] = p1;
				uv[pts_used] = new Point(u0, topness0);
				n[pts_used++] = n1;

				Point3D pi_0 = new Point3D(rx, center.Y - hh, rz);
				Point3D pi0 = new Point3D(rx, center.Y + hh, rz);

				positions[pts_used] = pi_0;
				uv[pts_used] = new Point(u, 1-topness);
				n[pts_used++] = n1;

				positions[pts_used] = pi0;
				uv[pts_used] = new Point(u, topness);
				n[pts_used++] = n1;

				// Make the side.
				tIndex[iIndex++] = pts_used-4;
				// pts_used-4 and -3 are the previous bottom and top corners, -2 and -1 the current
				// ones; the quad is split along the previous-bottom to current-top diagonal.
				tIndex[iIndex++] = pts_used-3;
				tIndex[iIndex++] = pts_used-1;

				tIndex[iIndex++] = pts_used-4;
				tIndex[iIndex++] = pts_used-1;
				tIndex[iIndex++] = pts_used-2;

				// Use the same points, but give the correct texture coordinates and normals
				positions[pts_used] = pi_0;
				uv[pts_used] = new Point(u, 1-topness);
				n[pts_used++] = downVect;

				positions[pts_used] = pi0;
				uv[pts_used] = new Point(u, topness);
				n[pts_used++] = upVect;

				// The bottom.
				if ( i > 1 ) 
				{
					// pts_used-8 and -7 are the previous corner's cap copies, six vertices back.
					tIndex[iIndex++] = 0;
					tIndex[iIndex++] = pts_used-8;
					tIndex[iIndex++] = pts_used-2;
								
					// The top.
					tIndex[iIndex++] = 1;
					tIndex[iIndex++] = pts_used-1;
					tIndex[iIndex++] = pts_used-7;
				}
				else 
				{
					// The bottom.
					tIndex[iIndex++] = 0;
					// The first side borrows the last side's cap copies at nrPositions-2 and -1,
					// which at angle 2π lie on the starting corner and so close the fan; those
					// slots are filled later in the loop.
					tIndex[iIndex++] = nrPositions-2;
					tIndex[iIndex++] = pts_used-2;
								
					// The top.
					tIndex[iIndex++] = 1;
					tIndex[iIndex++] = pts_used-1;
					tIndex[iIndex++] = nrPositions-1;
				}
				X0 = rx;
				Z0 = rz;
				topness0 = topness;
				u0 = u;
			}
			mesh.Positions = new Point3DCollection(positions);
			mesh.TriangleIndices = new Int32Collection(tIndex);
			mesh.TextureCoordinates = new PointCollection(uv);
			mesh.Normals = new Vector3DCollection(n);

			return mesh;
		}

		/// <summary>
		/// Compute the normal on the quadrant of the ellipse between the angles specified.
		/// </summary>
		static Vector3D GetNormal(Point3D center, double a1, double a2, double rx, double rz)
		{
			// Returns the centre minus the ellipse point at the mean angle, in radians, so the
			// vector is horizontal and points toward the axis.
			double a = 0.5*(a1+a2);
			double x = center.X + rx*Math.Cos(a);
			double z = center.Z + rz*Math.Sin(a);
			return Point3D.Subtract(center, new Point3D(x, center.Y, z));
		}
	}
}
