/*
 * Loads, once per process in the static constructor and only on Windows NT, the font files listed
 * under the current user's EUDC registry key for the active ANSI code page. UpdateEudcLinks then
 * attaches them to fonts of a collection. The value named SystemDefaultEUDCFont becomes a default
 * added to every font in the collection. Other values are keyed by family name and go only to
 * fonts of that family. Any exception while reading stops the scan and keeps what was loaded so
 * far.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using GrapeCity.Documents.Text;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	internal class EudcFontLinkHelper
	{
		private static readonly Font DefaultEudcFont;
		private static readonly IDictionary<string, Font> EudcFonts;

		[DllImport("kernel32.dll", EntryPoint = "GetACP"), SuppressUnmanagedCodeSecurity]
		private static extern int GetACP();

		static EudcFontLinkHelper()
		{
			EudcFonts = new Dictionary<string, Font>();
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;

			RegistryKey registry = null;
			try
			{
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
					registry = Registry.CurrentUser.OpenSubKey(String.Format("EUDC\\{0}", GetACP()));

				if (registry == null) return;

				var fontsPath = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
				foreach (var name in registry.GetValueNames())
				{
					var path = registry.GetValue(name) as string;
					if (string.IsNullOrEmpty(path)) continue;

					// Relative entries are resolved against the system Fonts folder, so a bare
					// file name is looked up there.
					if (!System.IO.Path.IsPathRooted(path))
						path = System.IO.Path.Combine(fontsPath, path);

					if (!System.IO.File.Exists(path)) continue;

					var filePath = path;
					// An entry whose file matches the default is skipped only if the default was
					// enumerated before it.
					if (name == "SystemDefaultEUDCFont")
					{
						DefaultEudcFont = Font.FromFile(filePath, true);
					}
					else if (filePath != DefaultEudcFont?.FontPath)
					{
						EudcFonts[name] = Font.FromFile(filePath, true);
					}
				}
			}
			catch (Exception)
			{
				/* parse error - no Eudc font link */
			}
			finally
			{
				registry?.Dispose();
			}
		}

		/// <summary>
		/// Each font is registered with the collection before it is linked. A family-specific font
		/// is added only when SelectByFamilyName finds at least one font of that family.
		/// </summary>
		public static void UpdateEudcLinks(FontCollection fontCollection)
		{
			if (DefaultEudcFont != null)
			{
				fontCollection.AppendEudcFonts(DefaultEudcFont);
				foreach (var font in fontCollection)
				{
					font.AddEudcFont(DefaultEudcFont);
				}
			}

			foreach (var eudcFont in EudcFonts)
			{
				var families = new List<Font>();
				fontCollection.SelectByFamilyName(eudcFont.Key, families);
				if (families.Count > 0)
				{
					fontCollection.AppendEudcFonts(eudcFont.Value);
					families.ForEach(f => f.AddEudcFont(eudcFont.Value));
				}
			}
		}
	}
}
