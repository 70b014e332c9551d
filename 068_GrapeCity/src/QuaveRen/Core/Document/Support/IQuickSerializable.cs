using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	/// <summary>
	/// Binary persistence of the document's table parts: QuickLoad reads back what QuickSave wrote,
	/// using the device information for unit conversions.
	/// </summary>
	public interface IQuickSerializable
	{
		void QuickSave(BinaryWriter writer);

		void QuickLoad(DeviceInfo deviceInfo, BinaryReader reader);
	}
}
