/*
 * Finds the EUDC font file for a face name in the registry. The subkey is chosen by the system's
 * active ANSI code page, a name match is preferred over the default entry, and bare file names are
 * placed in the Windows Fonts folder.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	internal static class EudcHelper
	{
		private const string EudcDefaultName = "SystemDefaultEUDCFont";
		
		[SuppressUnmanagedCodeSecurity]
		[DllImport("kernel32.dll", EntryPoint = "GetACP", ExactSpelling = true)]
		private static extern int GetACP();
		public static string GetFilenameFromRegistry(string fontName)
		{
			var codePage = GetACP();
			string found = null;

			// The machine key is tried first and the per-user EUDC key is used only if it is
			// missing; with neither, null is returned.
			var key =
				Registry.LocalMachine.OpenSubKey("Software\\Data Dynamics\\EUDC\\" + codePage)
				?? Registry.CurrentUser.OpenSubKey("EUDC\\" + codePage);
			if (key == null)
			{
				return null;
			}
			string defaultResult = null;
			foreach (var registryName in key.GetValueNames())
			{
				var fileName = key.GetValue(registryName) as string;
				if (fileName != null)
				{
					var isDefault = String.Equals(registryName, EudcDefaultName, StringComparison.InvariantCultureIgnoreCase);
					if (isDefault && fontName == "")
					{
						found = fileName;
						break;
					}
					if (registryName == fontName)
					{
						found = fileName;
						break;
					}
					// The default entry is remembered but the search goes on, so a later name
					// match still wins.
					if (isDefault)
						defaultResult = fileName;
					if (registryName == fontName || GdiFontFactory.NormalizeFontName(registryName) == fontName)
					{
						found = fileName;
					}
					if (found != null)
						break; 
				}
			}
			found = found ?? defaultResult;
			if (found != null && found.IndexOf('\\') == -1)
			{
				// For example, a system directory of C:\Windows\System32 turns x.tte into
				// C:\Windows\Fonts\x.tte.
				found = Path.Combine(Path.Combine(Path.GetDirectoryName(Environment.SystemDirectory), "Fonts"), found);
			}
			return found;
		}
	}
}
