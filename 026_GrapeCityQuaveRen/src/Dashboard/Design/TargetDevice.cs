/*
 * Answers every feature lookup with a new DeviceCapabilities built from false and null.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Dashboard.Design
{
	internal sealed class TargetDevice : ITargetDevice
	{
		public DeviceCapabilities this[Features feature]
		{
			get { return new DeviceCapabilities(false, null); }
		}
	}
}
