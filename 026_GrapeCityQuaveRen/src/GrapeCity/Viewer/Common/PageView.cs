using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
    /// <summary> Defines an abstract base class for viewer pages. </summary>
    public abstract class PageView
    {
        /// <summary> Gets device kind. </summary>
        public DeviceKind Device
        {
            get;
            private set;
        }

        /// <summary> Gets page size. </summary>
        public abstract Size Size { get; }

        /// <summary> Use default device. </summary>
        protected PageView() : this(DeviceKind.Screen) { }

        /// <summary> Initializes member fields. </summary>
        protected PageView(DeviceKind device)
        {
            // Device is fixed at construction; the private setter keeps later code from changing
            // it.
            this.Device = device;
        }

        /// <summary> Converts this view into cachable representation. </summary>
        public abstract CachedPageView AsCachable(CacheFormat format);
    }
}
