using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// This class encapsulates common information about the rendering target (graphics surface),
	/// such as DPI and others, that don't change between renderings. This way, the renderer
	/// would avoid fetching it repeatedly and would avoid allocating unneeded temporary objects.
	/// </summary>
	/// <remarks>
	/// Use this class to carefully dispose of such containted objects if you don't need them.
	/// </remarks>
	public class GraphicsCache : IDisposable
	{
		/// <summary>
		/// Rendering-target graphics surface.
		/// </summary>
		public readonly Graphics Graphics;

		/// <summary>
		/// Horizontal DPI.
		/// </summary>
		public readonly float DpiX;

		/// <summary>
		/// Vertical DPI.
		/// </summary>
		public readonly float DpiY;

		/// <summary>
		/// Reusable StringFormat object.
		/// </summary>
		public readonly System.Drawing.StringFormat StringFormat;

		/// <summary>
		/// Initializes a new wrapper.
		/// </summary>
		public GraphicsCache(Graphics gRef)
		{
			// A null surface is rejected before any field is set.
			if (gRef == null) throw new ArgumentNullException("gRef");

			this.Graphics = gRef;
			// DPI is read once here, so later changes to the surface's resolution are not
			// reflected in DpiX or DpiY.
			this.DpiX = gRef.DpiX;
			this.DpiY = gRef.DpiY;
			this.StringFormat = StringFormatProvider.GetGenericTypographic();
		}

		/// <summary>
		/// Disposes the resources that the wrapper uses.
		/// </summary>
		public void Dispose()
		{
			// Only the StringFormat is released here; the Graphics passed to the constructor is
			// left open and stays owned by the caller. A second Dispose call disposes the same
			// StringFormat again.
			StringFormat.Dispose();
		}
	}
}
