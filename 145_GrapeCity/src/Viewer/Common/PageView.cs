/*
 * Abstract page contract: a page exposes its Size and can produce a disposable cached form in a
 * given CacheFormat.
 */
using System;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.Viewer.Common
{
	public abstract class PageView
	{
		public abstract Size Size { get; }
		public abstract CachedPageView AsCachable(GrapeCity.Viewer.Common.Implementation.CacheFormat format);
	}

	public abstract class CachedPageView : PageView, IDisposable
	{
		public abstract void Dispose();
	}
}
