using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	/// <summary>
	/// Target device that reports no capabilities for any feature.
	/// </summary>
	internal class ImageTargetDevice : ITargetDevice
	{
		public DeviceCapabilities this[Features feature]
		{
			get
			{
				return new DeviceCapabilities(false);
			}
		}
	}
}
