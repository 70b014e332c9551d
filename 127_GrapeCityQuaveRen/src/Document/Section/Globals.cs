/*
 * Holds lazily created, process-wide values: two export assemblies loaded by full name on first
 * access, and reference device metrics. The metrics are measured once and shared by the
 * device-info, DPI and page-scale getters.
 */
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	internal static class Globals
	{
		private static System.Reflection.Assembly _assemblyRTFExport = null;
		public static System.Reflection.Assembly ExportRTF
		{
			get
			{
				if(null == _assemblyRTFExport)
				{
					// Cached after the first successful load. If Assembly.Load throws, the field
					// stays null, so the next access tries again.
					_assemblyRTFExport = System.Reflection.Assembly.Load(AssemblyNames.GetAssemblyFullName(AssemblyNames.WordAssemblyName));
				}
				return _assemblyRTFExport;
			}
		}
		private static System.Reflection.Assembly _assemblyTextExport = null;
		public static System.Reflection.Assembly ExportText
		{
			get
			{
				if(null == _assemblyTextExport)
				{
					// The text export is loaded under the Xml export assembly name.
					_assemblyTextExport = System.Reflection.Assembly.Load(AssemblyNames.GetAssemblyFullName(AssemblyNames.XmlAssemblyName));
				}
				return _assemblyTextExport;
			}
		}
		private static DeviceInfo? _deviceInfo;
		public static DeviceInfo ReferenceDeviceInfo
		{
			get
			{
				EnsureReferenceDeviceInitialized();
				return _deviceInfo.Value;
			}
		}
		public static float DotsPerInchX
		{
			get
			{
				EnsureReferenceDeviceInitialized();
				return _deviceInfo.Value.DpiX;
			}
		}
		public static float DotsPerInchY
		{
			get
			{
				EnsureReferenceDeviceInitialized();
				return _deviceInfo.Value.DpiY;
			}
		}
		public static float PageScale
		{
			get
			{
				EnsureReferenceDeviceInitialized();
				return _deviceInfo.Value.PageScale;
			}
		}
		private static void EnsureReferenceDeviceInitialized()
		{
			// There is no lock here: concurrent first callers may each measure a bitmap, and the
			// last assignment wins.
			if (!_deviceInfo.HasValue)
			{
				// A 1×1 bitmap supplies a Graphics object whose DpiX, DpiY and PageScale act as
				// the reference device. Both objects are disposed after reading.
				using (var bitmap = new System.Drawing.Bitmap(1, 1))
				using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
					_deviceInfo = new DeviceInfo(graphics.DpiX, graphics.DpiY, (float)graphics.PageScale);
			}
		}
	}
}
