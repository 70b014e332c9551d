using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;

namespace GrapeCity.QuaveRen.Core.Drawing.Gdi.Canvases
{
	/// <summary>
	/// The GDI+ fonts of the canvases and the text measurer, made once per FontInfo and owned by the
	/// cache: Dispose releases them, so callers do not dispose the fonts they get.
	/// </summary>
	internal sealed class FontCache2 : IDisposable
	{
		private readonly ConcurrentDictionary<FontInfo, Font> _cache = new ConcurrentDictionary<FontInfo, Font>();
		private bool _disposed;

		public Font GetFont(FontInfo fontInfo)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(FontCache2));
			return _cache.GetOrAdd(fontInfo, descriptor => descriptor.ToNative());
		}

		public void Dispose()
		{
			_disposed = true;
			foreach (var fontInfo in _cache.Keys.ToArray())
			{
				if (_cache.TryRemove(fontInfo, out Font font))
					font?.Dispose();
			}
		}
	}
}
