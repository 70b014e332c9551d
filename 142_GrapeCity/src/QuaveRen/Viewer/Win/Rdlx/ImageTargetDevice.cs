/*
 * A target device whose indexer answers every feature query with the same capabilities value,
 * built from false and null.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal class ImageTargetDevice : ITargetDevice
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
