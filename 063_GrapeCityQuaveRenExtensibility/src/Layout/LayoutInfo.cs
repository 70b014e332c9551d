using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct LayoutInfo
	{
		public LayoutInfo(IReport report, ITargetDevice targetDevice)
			: this(report, targetDevice, null)
		{
		}

		/// <summary>
		/// The two-argument form passes a null callback, so code raising notifications must allow
		/// for null.
		/// </summary>
		public LayoutInfo(IReport report, ITargetDevice targetDevice, LayoutNotificationCallback notificationCallback)
			: this()
		{
			TargetDevice = targetDevice;
			Report = report;
			NotificationCallback = notificationCallback;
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
