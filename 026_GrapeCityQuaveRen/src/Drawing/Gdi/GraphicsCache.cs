using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Drawing.Gdi
{
	/// <summary>
	/// Wrapper for <see cref="Graphics"/> and some heavy objects, which are able to produce from one source.
	/// </summary>
	public class GraphicsCache : IDisposable
	{
		/// <summary>
		/// Gets reference to the <see cref="Graphics"/> instance, placed to this wrapper.
		/// </summary>
		public readonly Graphics Graphics;
		/// <summary>
		/// Gets graphics DpiX.
		/// </summary>
		public readonly float DpiX;
		/// <summary>
		/// Gets graphics DpiY.
		/// </summary>
		public readonly float DpiY;
		/// <summary>
		/// Gets reference to the <see cref="StringFormat"/> instance, corresponding to the corresponding placed instance of <see cref="Graphics"/>.
		/// </summary>
		public readonly StringFormat StringFormat;

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsCache"/> class.
		/// </summary>
		/// <param name="gRef">
		/// The instance of <see cref="Graphics"/>.
		/// </param>
		public GraphicsCache(Graphics gRef)
		{
			// A null reference is rejected here, before the DPI values are read from it.
			if (gRef == null)
			{
				throw new ArgumentNullException(nameof(gRef));
			}
			this.Graphics = gRef;
			// DPI is read once at construction, so later changes to the graphics are not reflected
			// in these fields.
			this.DpiX = gRef.DpiX;
			this.DpiY = gRef.DpiY;
			this.StringFormat = StringFormatProvider.GetGenericTypographic();
		}

		/// <summary>
		/// Utilizes the <see cref="StringFormat"/> object.
		/// </summary>
		public void Dispose()
		{
			this.StringFormat.Dispose();
		}
	}
}
