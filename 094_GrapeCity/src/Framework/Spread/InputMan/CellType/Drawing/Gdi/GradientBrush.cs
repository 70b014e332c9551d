/*
 * Gives gradient brushes shared helpers for building colour lists and a banded triangle fill.
 * FillTriangle splits a triangle into strips, one strip for each adjacent pair of colours, and
 * fills each piece through the device context's per-vertex triangle fill.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	internal abstract class GradientBrush : Brush
	{
		protected GradientBrush()
		{

		}

		public static Color[] ReverseColors(Color[] colors)
		{
			// A null array is passed through as null.
			if (colors == null)
				return null;

			// The caller's array is cloned before it is reversed, so it is left unchanged.
			colors = (Color[])colors.Clone();
			Array.Reverse(colors);

			return colors;
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "2")]
		public static Color[] CombineColors(params Color[][] colorsList)
		{
			// Null inner arrays are skipped when counting and copying. An empty argument list
			// gives an empty array.
			if (colorsList == null)
				return null;

			int count = 0;

			for (int i = 0; i < colorsList.Length; i++)
			{
				if (colorsList[i] != null)
					count += colorsList[i].Length;
			}

			Color[] colors = new Color[count];
			int index = 0;

			for (int i = 0; i < colorsList.Length; i++)
			{
				if (colorsList[i] != null)
				{
					Array.Copy(colorsList[i], 0, colors, index, colorsList[i].Length);
					index += colorsList[i].Length;
				}
			}

			return colors;
		}

		public static void FillTriangle(DeviceContext deviceContext, Point vertex1, Point vertex2, Point vertex3,
			Color[] colors)
		{
			if (colors == null || colors.Length == 0)
				return;

			// One colour fills flat. Two colours shade from the first vertex to the opposite edge
			// as a single triangle.
			if (colors.Length == 1)
				deviceContext.FillTriangle(colors[0], colors[0], colors[0], vertex1, vertex2, vertex3);
			else if (colors.Length == 2)
				deviceContext.FillTriangle(colors[0], colors[1], colors[1], vertex1, vertex2, vertex3);
			else
			{
				// These points sit 1/(n-1) of the way along the edges from vertex1 to vertex2 and
				// to vertex3, with integer truncation. For example, with 3 colours, vertex1 (0,0),
				// vertex2 (10,0) and vertex3 (0,10), vertex1A is (5,0) and vertex2A is (0,5).
				Point vertex1A = new Point(vertex1.X + ((vertex2.X - vertex1.X) / (colors.Length - 1)),
					vertex1.Y + ((vertex2.Y - vertex1.Y) / (colors.Length - 1)));
				Point vertex2A = new Point(vertex1.X + ((vertex3.X - vertex1.X) / (colors.Length - 1)),
					vertex1.Y + ((vertex3.Y - vertex1.Y) / (colors.Length - 1)));

				deviceContext.FillTriangle(colors[0], colors[1], colors[1], vertex1, vertex1A, vertex2A);

				// Each pass covers the quadrilateral between two neighbouring cut lines as two
				// triangles, going from colors[i] to colors[i+1]. With 3 colours the loop does not
				// run, and only the tip triangle and the final band are drawn.
				for (int i = 1; i < colors.Length - 2; i++)
				{
					Point vertex1NewA = new Point(vertex1.X + ((vertex2.X - vertex1.X) * (i + 1) / (colors.Length - 1)),
						vertex1.Y + ((vertex2.Y - vertex1.Y) * (i + 1) / (colors.Length - 1)));
					Point vertex2NewA = new Point(vertex1.X + ((vertex3.X - vertex1.X) * (i + 1) / (colors.Length - 1)),
						vertex1.Y + ((vertex3.Y - vertex1.Y) * (i + 1) / (colors.Length - 1)));

					deviceContext.FillTriangle(colors[i], colors[i + 1], colors[i + 1], vertex1A, vertex1NewA, vertex2NewA);
					deviceContext.FillTriangle(colors[i], colors[i], colors[i + 1], vertex2A, vertex1A, vertex2NewA);
					vertex1A = vertex1NewA;
					vertex2A = vertex2NewA;
				}

				// The last band always ends exactly at vertex2 and vertex3, so truncation in the
				// cut points cannot leave a gap at the far edge.
				deviceContext.FillTriangle(colors[colors.Length - 2], colors[colors.Length - 1], colors[colors.Length - 1],
					vertex1A, vertex2, vertex3);
				deviceContext.FillTriangle(colors[colors.Length - 2], colors[colors.Length - 2], colors[colors.Length - 1],
					vertex2A, vertex1A, vertex3);
			}
		}
	}
}
