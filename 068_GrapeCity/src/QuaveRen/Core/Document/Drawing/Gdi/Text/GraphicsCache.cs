/*
 * Wraps a caller's Graphics together with its DPI, read once at construction, and a typographic
 * StringFormat copy that this object owns. Dispose frees only that StringFormat and leaves the
 * Graphics to its owner.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text
{
	public class GraphicsCache : IDisposable
	{
		public readonly Graphics Graphics;
		public readonly float DpiX;
		public readonly float DpiY;
		public readonly StringFormat StringFormat;

		public GraphicsCache(Graphics gRef)
		{
			if (gRef == null)
			{
				throw new ArgumentNullException(StringResources.GetString(16515));
			}
			Graphics = gRef;
			DpiX = gRef.DpiX;
			DpiY = gRef.DpiY;
			StringFormat = StringFormats.GetTypographicFormat();
		}

		public void Dispose()
		{
			StringFormat.Dispose();
		}
	}
}
