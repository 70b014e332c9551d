/*
 * Holds process-wide values that are created on first use and shared by section rendering. These
 * are the resolution and page scale of a reference device, measured once from the Graphics of a
 * 1x1 bitmap, and two export assemblies loaded by name the first time they are asked for. Each
 * device property calls EnsureReferenceDeviceInitialized before reading the cached struct, so
 * callers never need a separate initialization step.
 */
using System.Drawing;
using System.Reflection;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
    internal static class Globals
    {
        private static Assembly _assemblyRTFExport;
        private static Assembly _assemblyTextExport;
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

        /// <summary>
        /// The nullable field doubles as the "already measured" marker. Once it has a value, the
        /// early return skips creating another bitmap.
        /// </summary>
        private static void EnsureReferenceDeviceInitialized()
        {
            if (_deviceInfo.HasValue)
            {
                return;
            }
            // The bitmap and its Graphics live only long enough to read DpiX, DpiY and PageScale,
            // and both are disposed before any property returns.
            using (var bitmap = new Bitmap(1, 1))
            {
                using (var graphics1 = Graphics.FromImage(bitmap))
                {
                    _deviceInfo = new DeviceInfo(graphics1.DpiX, graphics1.DpiY, graphics1.PageScale);
                }
            }
        }

        /// <summary>
        /// The assembly is loaded on first access and cached in a static field. If Assembly.Load
        /// throws, the exception reaches the caller and the field stays null, so the next access
        /// tries to load again.
        /// </summary>
        public static Assembly ExportRTF
        {
            get
            {
                if (null == _assemblyRTFExport)
                {
                    _assemblyRTFExport =
                        Assembly.Load(
                            AssemblyNames4.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Word"));
                }
                return _assemblyRTFExport;
            }
        }

        /// <summary>
        /// Uses the same load-once-and-cache pattern as ExportRTF, with a different assembly name.
        /// </summary>
        public static Assembly ExportText
        {
            get
            {
                if (null == _assemblyTextExport)
                {
                    _assemblyTextExport =
                        Assembly.Load(
                            AssemblyNames4.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Xml"));
                }
                return _assemblyTextExport;
            }
        }
    }
}
