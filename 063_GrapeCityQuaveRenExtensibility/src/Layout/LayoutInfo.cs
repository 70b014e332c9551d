/*
 * Bundles what a layout pass needs: the report, the target device, an optional text metrics
 * provider and an optional notification callback. The four constructors chain so that each part
 * not given stays null.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct LayoutInfo
	{
		/// <summary>
		/// The cast picks the callback overload, since a bare null would match both the callback
		/// and the text metrics provider forms.
		/// </summary>
		public LayoutInfo(IReport report, ITargetDevice targetDevice)
			: this(report, targetDevice, (LayoutNotificationCallback)null)
		{
		}

		public LayoutInfo(IReport report, ITargetDevice targetDevice, LayoutNotificationCallback notificationCallback)
			: this()
		{
			TargetDevice = targetDevice;
			Report = report;
			NotificationCallback = notificationCallback;
		}

		public LayoutInfo(IReport report, ITargetDevice targetDevice, ITextMetricsProvider textMetricsProvider)
			: this(report, targetDevice, textMetricsProvider, null)
		{
		}

		public LayoutInfo(IReport report, ITargetDevice targetDevice, ITextMetricsProvider textMetricsProvider, LayoutNotificationCallback notificationCallback)
			: this(report, targetDevice, notificationCallback)
		{
			// Set after the chained constructor has filled report, device and callback.
			TextMetricsProvider = textMetricsProvider;
		}

		/// <summary>
		/// Measures text for the layout; null when the caller gave none.
		/// </summary>
		public ITextMetricsProvider TextMetricsProvider
		{
			get;
			set;
		}

		public ITargetDevice TargetDevice
		{
			get;
			set;
		}

		public IReport Report
		{
			get;
			set;
		}

		public LayoutNotificationCallback NotificationCallback
		{
			get;
			set;
		}
	}
}
