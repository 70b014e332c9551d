using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Summary description for CylMesh.
	/// </summary>
	internal class CylMesh
	{
		/// <summary>
		/// Default number of segments around a full 360-degree circle.
		/// </summary>
		static int _nparts = 48;

		public static MeshInfo CreateMeshInfo(Point3D location, Size3D size)
		{
			return CreateMeshInfo(location, size, _nparts, 0, 360, true);
		}

		public static MeshInfo CreateMeshInfo(Point3D location, Size3D size, int nparts, 
			double a0, double a1, bool hasCaps)
		{
			MeshInfo meshInfo = new MeshInfo();

			// Scales the segment count to the arc, e.g. 48 over 0..180 gives 24; at least 2 are
			// kept so the angle step below has a non-zero divisor and the mesh is not empty.
			nparts = Math.Max(2, (int)(nparts*(a1-a0)/360));

			double height = size.Y;
			double xRad = 0.5*size.X;
			double zRad = 0.5*size.Z;
			Point3D center = new Point3D(location.X + size.X*0.5, location.Y + size.Y*0.5, location.Z + size.Z*0.5);

			// Make the points.
			int nrPositions = nparts*4 + 2;
			// Sized for side and caps on every segment; without caps, or because segment 0 adds no
			// side, the trailing indices stay 0.
			int nIndex = nparts*4*3; //not always used - too much memory is allocated
			Point3D[] pts = new Point3D[nrPositions];
			int[] tIndex = new int[nIndex];
			Point[] uv = new Point[nrPositions];
			Vector3D[] n = new Vector3D[nrPositions];
			Point3D[] outlinePts = new Point3D[nparts*4];

			double hh = height*0.5;
			int pts_used=0;
			int iIndex = 0;
			int outlineIndex = 0;

			Vector3D upVect = new Vector3D(0, 1, 0);
			Vector3D downVect = new Vector3D(0, -1, 0);

			pts[pts_used] = new Point3D(center.X, center.Y - hh, center.Z);
			uv[pts_used] = new Point(0.5,1);
			n[pts_used++] = downVect;

			pts[pts_used] = new Point3D(center.X, center.Y + hh, center.Z);
			uv[pts_used] = new Point(0.5,0);
			n[pts_used++] = upVect;

			for (int i = 0; i < nparts; i++) 
			{
				// Divides by nparts-1 so the last segment lands exactly on a1; for a full circle
				// the first and last points coincide.
				double ang = (a0+i*(a1-a0)/(nparts-1))*Math.PI/180;
				double rx = center.X + xRad*Math.Cos( ang );
				double rz = center.Z + zRad*Math.Sin( ang );

				double radius = Math.Sqrt( Math.Pow( rx-center.X, 2 ) + Math.Pow( rz-center.Z, 2 ) );
				// The V coordinate maps the unfolded bottom cap, side and top cap onto 0..1; e.g.
				// radius 1, height 2 puts the side between 0.25 and 0.75.
				double topness = radius/(2*radius + height);

				double u = i/(double)nparts;

				Point3D pi_0 = new Point3D( rx, center.Y - hh, rz );
				pts[pts_used] = pi_0;
				Vector3D normi = new Vector3D( rx - center.X, 0, rz - center.Z );
				uv[pts_used] = new Point(u, 1-topness);
				n[pts_used++] = normi;

				Point3D pi0 = new Point3D( rx, center.Y + hh, rz );
				pts[pts_used] = pi0;
				uv[pts_used] = new Point(u, topness);
				n[pts_used++] = normi;

				// Each segment writes two line pairs (bottom then top); the earlier points come
				// from the previous segment's slots.
				outlinePts[outlineIndex+1] = pi_0;
				outlinePts[outlineIndex+3] = pi0;
				if ( i>0 ) 
				{
					outlinePts[outlineIndex] = outlinePts[outlineIndex - 3]; //this is the same point as last time
					outlinePts[outlineIndex+2] = outlinePts[outlineIndex - 1];
				}
				
				// Segment 0 has no previous point, so its start slots are filled with the last
				// point once it exists.
				if ( i==nparts-1 ) outlinePts[0] = pi_0;
				if ( i==nparts-1 ) outlinePts[2] = pi0;

				outlineIndex += 4;

				// Make the side.
				if ( i>0 ) 
				{
					// Side quad between this segment's radial pair (pts_used-2, -1) and the
					// previous one (-6, -5).
					tIndex[iIndex++] = pts_used-6;
					tIndex[iIndex++] = pts_used-5;
					tIndex[iIndex++] = pts_used-1;

					tIndex[iIndex++] = pts_used-6;
					tIndex[iIndex++] = pts_used-1;
					tIndex[iIndex++] = pts_used-2;
				}
				else 
				{
				}
			
				// The same points with the cap normals.
				pts[pts_used] = pi_0;
				uv[pts_used] = new Point(u, 1-topness);
				n[pts_used++] = downVect;

				pts[pts_used] = pi0;
				uv[pts_used] = new Point(u, topness);
				n[pts_used++] = upVect;

				if (hasCaps) 
				{
					// Make the top and bottom caps.
					if ( i>0 ) 
					{
						// The bottom.
						tIndex[iIndex++] = 0;
						tIndex[iIndex++] = pts_used-6;
						tIndex[iIndex++] = pts_used-2;
										
						// The top.
						tIndex[iIndex++] = 1;
						tIndex[iIndex++] = pts_used-1;
						tIndex[iIndex++] = pts_used-5;
					}
					else 
					{
						// The bottom.
						tIndex[iIndex++] = 0;
						// For segment 0 the cap fans out to the last segment's cap vertices at
						// nrPositions-2 and -1, which are written only later in this loop.
						tIndex[iIndex++] = nrPositions-2;
						tIndex[iIndex++] = pts_used-2;
										
						// The top.
						tIndex[iIndex++] = 1;
						tIndex[iIndex++] = pts_used-1;
						tIndex[iIndex++] = nrPositions-1;
					}
				}


			}

			//model
			meshInfo.Positions = pts;
			meshInfo.TriangleIndices = tIndex;
			meshInfo.TextureCoordinates = uv;
			meshInfo.Normals = n;
			meshInfo.OutlinePoints = outlinePts;

			return meshInfo;
		}


		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size)
		{
			return CreateMesh( location, size, _nparts );
		}

		public static System.Windows.Media.Media3D.MeshGeometry3D CreateMesh(System.Windows.Media.Media3D.Point3D location, System.Windows.Media.Media3D.Size3D size, int nparts)
		{
			return CreateMeshInfo(location, size, nparts, 0, 360, true).CreateMesh();
		}

		/// <summary>
		/// Compute the normal on the quadrant of the ellipse between the angles specified.
		/// </summary>
		 static Vector3D GetNormal(Point3D center, double a1, double a2, double rx, double rz)
		{
			double a = 0.5*(a1+a2);
			double x = center.X + rx*Math.Cos(a);
			double z = center.Z + rz*Math.Sin(a);
			// Points from the rim toward the centre, the opposite of the outward normals used
			// above.
			return Point3D.Subtract(center, new Point3D(x, center.Y, z));
		}
	}
}
