/*
 * Notifies the Windows shell through SHChangeNotify that file associations changed, prompting it
 * to refresh cached icons.
 */
using System.Runtime.InteropServices;

namespace ReportDesigner.Switcher
{
	internal static class ShellUpdater
	{
		private const int SHCNE_ASSOCCHANGED = 0x08000000;
		[DllImport("Shell32.dll", EntryPoint = "SHChangeNotify")]
		private static extern int SHChangeNotify(int eventId, int flags, System.IntPtr item1, System.IntPtr item2);

		public static void RefreshIconsCache()
		{
			// Both item pointers are zero because the association-changed event names no specific
			// item.
			SHChangeNotify(SHCNE_ASSOCCHANGED, 0, System.IntPtr.Zero, System.IntPtr.Zero);
		}
	}
}
