/*
 * Reads the system font link table from the local-machine registry and wires each listed base font
 * to its fallback fonts in a font collection. The static constructor resolves the Fonts folder,
 * falling back to Windows\Fonts. If that path stays null, as on non-Windows platforms or after an
 * exception, UpdateFontLinks returns at once. When loadMissingFonts is set, UpdateFontLinks first
 * registers linked font files that are not yet in the collection. It then clears and rebuilds the
 * linked-font list of each base font found by full name, optionally with a scale factor.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Drawing.Core
{
	internal static class FontLinkHelper
	{
		private static readonly string _fontsPath;

		static FontLinkHelper()
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
			try
			{
				_fontsPath = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
				if (string.IsNullOrEmpty(_fontsPath))
				{
					_fontsPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "Fonts");
				}
			}
			catch (Exception)
			{
			}
		}

		public static void UpdateFontLinks(FontCollection fontCollection, bool loadMissingFonts)
		{
			RegistryKey registry = null;
			if (_fontsPath != null)
				registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\FontLink\SystemLink");
			if (registry == null) return;
			try
			{
				var fontNameArray = registry.GetValueNames();
				if (loadMissingFonts && fontCollection != null)
				{
					for (var i = 0; i < fontNameArray.Length; i++)
					{
						var fontName = fontNameArray[i];
						string[] linkedFontArray = null;
						try
						{
							linkedFontArray = registry.GetValue(fontName) as string[];
						}
						catch (Exception)
						{
							// bad format font link info
						}
						if (linkedFontArray == null) continue;

						for (var j = 0; j < linkedFontArray.Length; j++)
						{
							var linkedFont = linkedFontArray[j].Split(new[] { ',' });
							// Skips entries that are not "file,face" or "file,face,actual,setting",
							// or whose file is already loaded.
							if ((linkedFont.Length != 2 && linkedFont.Length != 4) || fontCollection.FindFileName(linkedFont[0]) != null) continue;

							// Entry file names are taken relative to the Fonts folder, and files
							// that do not exist there are skipped.
							var fontFilePath = System.IO.Path.Combine(_fontsPath, linkedFont[0]);
							if (System.IO.File.Exists(fontFilePath))
								fontCollection.RegisterFont(fontFilePath, false);
						}
					}
				}

				// Without a collection, the links are applied to the shared system font
				// collection.
				IFontCollection c = fontCollection ?? (IFontCollection)FontCollection.SystemFonts;
				var fontFamilies = new List<Font>();
				for (var i = 0; i < fontNameArray.Length; i++)
				{
					var key = fontNameArray[i];
					c.SelectByFullName(key, fontFamilies);
					var len = fontFamilies.Count;
					if (len == 0) continue;
						
					// Existing links are dropped first, so each call rebuilds the list from the
					// registry instead of appending to it.
					for (var k = 0; k < len; k++)
						fontFamilies[k].ClearLinkedFonts();

					string[] linkedFontArray = null;
					try
					{
						linkedFontArray = registry.GetValue(key) as string[];
					}
					catch (Exception)
					{
						// bad format font link info
					}
					if (linkedFontArray == null) continue;

					for (var m = 0; m < linkedFontArray.Length; m++)
					{
						var splitedFontLink = linkedFontArray[m].Split(new[] { ',' });
						Font f = null;
						float? scale = null;
						if (splitedFontLink.Length == 2)
						{
							// The lookup uses the face name from the second field and the file
							// name from the first field.
							f = c.FindFullName(splitedFontLink[1], splitedFontLink[0]);
						}
						else if (splitedFontLink.Length == 4)
						{
							f = c.FindFullName(splitedFontLink[1], splitedFontLink[0]);
							if (int.TryParse(splitedFontLink[2], out var width) &&
								int.TryParse(splitedFontLink[3], out var height) &&
								width > 0 && height > 0)
							{
								// Example: width 90 and height 96 give 96*90/(128*96) = 0.703,
								// while 128 and 96 give 1.0. Unparsable or non-positive values
								// leave scale null.
								scale = 96f * width / (128f * height);
							}
						}

						if (f == null) continue;

						// Every matched base font gets the same linked font, in registry order.
						for (var n = 0; n < len; n++)
							fontFamilies[n].AddLinkedFont(f, scale);
					}
				}
			}
			finally
			{
				// The key is disposed even when an exception other than a caught GetValue failure
				// escapes the loop.
				registry.Dispose();
			}
		}
	}
}
