using System;
using System.Windows;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace C1.WPF.SpreadSheet.DorviRo
{
	/// <summary>
	/// Represents a 3D block mesh. 
	/// </summary>
	/// <remarks>
	/// Not used by itself. 
	/// Used as a base for various light-based lines.
	/// </remarks>
	internal class BlockMesh
	{
		/// <summary>
		/// Builds a mesh based on eight points.
		/// </summary>
		/// <param name="pts0">Eight points: Left-Middle-Right plus depth.</param>
		public static MeshInfo CreateMeshInfo(Point3D[] pts0)
		{
			if (pts0.Length != 8)
				throw new ArgumentException("Array must have 8 points.");
			const int kv = 24;
			Point3D[] positions = new Point3D[kv];
			int[] indeces = new int[36];
			for (int i = 0; i < kv; i++)
				positions[i] = pts0[i % 8];

			// 0-3 and 4-7 form the two 4-point faces; the later groups use the copies for the side
			// faces.
			indeces[0] = 0;
			indeces[1] = 2;
			indeces[2] = 1;
			indeces[3] = 0;
			indeces[4] = 3;
			indeces[5] = 2;

			indeces[6] = 4;
			indeces[7] = 5;
			indeces[8] = 6;
			indeces[9] = 4;
			indeces[10] = 6;
			indeces[11] = 7;

			indeces[12] = 8;
			indeces[13] = 12;
			indeces[14] = 11;
			indeces[15] = 12;
			indeces[16] = 15;
			indeces[17] = 11;

			indeces[18] = 9;
			indeces[19] = 10;
			indeces[20] = 13;
			indeces[21] = 13;
			indeces[22] = 10;
			indeces[23] = 14;

			indeces[24] = 16;
			indeces[25] = 21;
			indeces[26] = 20;
			indeces[27] = 16;
			indeces[28] = 17;
			indeces[29] = 21;

			indeces[30] = 18;
			indeces[31] = 19;
			indeces[32] = 23;
			indeces[33] = 18;
			indeces[34] = 23;
			indeces[35] = 22;

			MeshInfo mio = new MeshInfo
			       	{
			       		Positions = positions,
			       		TriangleIndices = indeces,
			       		TextureCoordinates = new Point[kv]
			       	};
			return mio;
		}
	}
}
