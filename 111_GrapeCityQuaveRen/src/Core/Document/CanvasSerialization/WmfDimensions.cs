/*
 * Holds the width, height and DPI pair returned by WmfReader.GetWmfDimensions; the fields are
 * readonly and set only by the constructor.
 */
namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
#pragma warning disable 1591

	internal struct WmfDimensions
	{
		public readonly int Width;
		public readonly int Height;
		public readonly float DpiX;
		public readonly float DpiY;

		public WmfDimensions(int width, int height, float dpiX, float dpiY)
		{
			Width = width;
			Height = height;
			DpiX = dpiX;
			DpiY = dpiY;
		}
	}

#pragma warning restore 1591
}
