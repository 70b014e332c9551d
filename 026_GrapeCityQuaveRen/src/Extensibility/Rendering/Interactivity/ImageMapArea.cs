using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity
{
	/// <summary>
	/// Represents a drawable area of image map .
	/// </summary>
	public class ImageMapArea
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageMapArea"/> class.
		/// </summary>
		/// <param name="coordinates">The area coordinates.</param>
		/// <param name="shape">The shape of an area.</param>
		/// <param name="id">The identity of an area.</param>
		public ImageMapArea(float[] coordinates, ImageMapShape shape, string id = null)
		{
			// The coordinates array is stored by reference, so changing it later changes the area.
			Coordinates = coordinates;
			Shape = shape;
			Id = id;
		}

		/// <summary>
		/// The area coordinates.
		/// </summary>
		public float[] Coordinates { get; }
		/// <summary>
		/// The identity of an area.
		/// </summary>
		public string Id { get; }
		/// <summary>
		/// The shape of an area.
		/// </summary>
		public ImageMapShape Shape { get; }
		/// <summary>
		/// Creates a rectangle area with the specified rectangle coordinates.
		/// </summary>
		public static ImageMapArea Rect(RectangleF rect)
		{
			// Stored as left, top, right, bottom, so a 10x20 rect at (5,5) gives 5,5,15,25.
			return new ImageMapArea(new float[]
			{
				rect.Left, rect.Top,
				rect.Right, rect.Bottom
			}, ImageMapShape.Rectangle);
		}
		/// <summary>
		/// Creates a polygon area with the specified points.
		/// </summary>
		public static ImageMapArea Polygon(IList<PointF> points)
		{
			// Coordinates are stored as x,y pairs, so three points give six values; an empty list
			// gives an empty array.
			var coords = new float[points.Count * 2];
			for (int i = 0; i < points.Count; ++i)
			{
				coords[i * 2] = points[i].X;
				coords[i * 2 + 1] = points[i].Y;
			}
			return new ImageMapArea(coords, ImageMapShape.Polygon);
		}
	}
}
