/*
 * Abstract base for rendered pages: subclasses report a size and a cachable form, and the target
 * device is fixed at construction, defaulting to the screen.
 */
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
    /// Используются для рендеринга в приложении.
    /// </summary>
	public abstract class PageView 
    {
        public abstract Size Size { get; }
        public abstract CachedPageView AsCachable(CacheFormat format);

        protected PageView() : this(DeviceKind.Screen)
        {
        }

        protected PageView(DeviceKind device)
        {
            Device = device;
        }

        public DeviceKind Device { get; private set; }
    }
}
