using System;
using GrapeCity.QuaveRen.Rendering.Pagination;
using GrapeCity.QuaveRen.Viewer.Win.Viewer;
using GrapeCity.Enterprise.Data.Expression;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Rendering.Tokens;
using GrapeCity.QuaveRen.Rendering.Resources;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// This is a base class for a viewable page that caches provided page data for rendering
	/// directly to the device.
	/// </summary>
	public abstract class CachedPageView : PageView, IDisposable
	{
		/// <summary>
		/// Performs application-defined tasks associated with freeing,
		/// releasing, or resetting unmanaged resources.
		/// </summary>
		public abstract void Dispose();

		/// <summary>
		/// Initializes a new instance of the <see cref="CachedPageView"/> class.
		/// </summary>
		protected CachedPageView() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CachedPageView"/> class.
		/// </summary>
		/// <param name="device">The kind of device to load the page view for.</param>
		protected CachedPageView(DeviceKind device) : base(device)
		{
		}
	}
}
