/*
 * Base for rendered pages that records the target device, which is Screen unless given, and hashes
 * the device together with the size.
 */
namespace GrapeCity.Viewer.Common
{
	public abstract class PageView
	{
		protected PageView():this(DeviceKind.Screen) {}
		protected PageView(DeviceKind device)
		{
			Device = device;
		}

		public abstract Size Size { get; }
		public DeviceKind Device { get; private set; }
		public abstract CachedPageView AsCachable(Implementation.CacheFormat format);

		public override int GetHashCode()
		{
			return (int)Device ^ Size.GetHashCode();
		}
	}
}
