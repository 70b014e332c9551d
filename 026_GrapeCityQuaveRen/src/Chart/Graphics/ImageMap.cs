/*
 * Hit-test store for drawn shapes. Areas are appended in drawing order, and FindArea scans them
 * from last to first, so the topmost shape at a point wins. Each area pairs a rectangle bound with
 * an exact Region.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	internal sealed class ShapeArea
	{
		public RectangleF Bounds;
		public Region Region;
		public IMouseHandler Handler;
		public DrawParams DrawParams;
		public Matrix InvertedTransform;
	}

	internal sealed class ImageMap
	{
    private const int INITIAL_SHAPEBUFFER_SIZE = 1024;
#region Operations
		public void Clear()
		{
			shapeBuffer.Clear();
		}

		public void AddArea(ShapeArea area)
		{
			shapeBuffer.Add(area);
		}

		public ShapeArea FindArea(float x, float y)
		{
			ShapeArea result = null;
			int k = shapeBuffer.Count;
			// The rectangle is tested first, so the costlier Region test runs only for points
			// inside it. The method returns null when no area matches.
			while (--k >= 0 )
			{
				ShapeArea area = (ShapeArea)shapeBuffer[k];

				if (area.Bounds.Contains(x, y) && area.Region.IsVisible(x, y))
				{
					result = area;
					break;
				}
			}

			return result;
		}
#endregion

#region Fields

		private ArrayList shapeBuffer = new ArrayList(INITIAL_SHAPEBUFFER_SIZE);
#endregion
	}

	internal sealed class DrawParams
	{
		public readonly int ItemIndex;
		public readonly IDrawCoordReverser CoordReverser;

		public DrawParams(int itemIndex, IDrawCoordReverser coordReverser)
		{
			ItemIndex = itemIndex;
			CoordReverser = coordReverser;
		}
  }
}
