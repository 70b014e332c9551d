/*
 * Answers every feature query with a capability of false and a null value.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class DefaultTargetDevice : ITargetDevice
	{
		public DeviceCapabilities this[Features feature]
		{
			get
			{
				return new DeviceCapabilities(false, null);
			}
		}
	}
}
