/*
 * Keeps a list of hit-test areas and finds the one under a point. Areas are checked from the most
 * recently added back, so a later area wins where several overlap.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	using System.Collections;
	using System.Drawing;

	public sealed class ImageMap
	{
		const int InitialCapacity = 1024;
		
		private ArrayList areas = new ArrayList(InitialCapacity);

		public void Clear()
		{
			areas.Clear();
		}

		public void AddArea(ShapeArea area)
		{
			areas.Add(area);
		}

		public ShapeArea FindArea(float x, float y)
		{
			ShapeArea b = null;

			for (int i = areas.Count; --i >= 0; )
			{
				ShapeArea a = (ShapeArea)areas[i];

				if (!a.Bounds.Contains(x, y))
					continue;

				if (a.Region.IsVisible(x, y))
				{
					b = a;
					break;
				}
			}

			return b;
		}
	}
}
