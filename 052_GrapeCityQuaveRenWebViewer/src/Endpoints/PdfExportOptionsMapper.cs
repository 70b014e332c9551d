/*
 * Translates PDF export settings into the names the rendering engine takes, copying other keys
 * unchanged.
 */
using System;
using System.Collections.Specialized;
using GrapeCity.QuaveRen.Export.Pdf.Settings;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class PdfExportOptionsMapper
	{
		public static NameValueCollection MapPdfExportOptionsForRE(this NameValueCollection settings)
		{
			var res = new NameValueCollection();
			foreach (string key in settings)
			{
				switch (key)
				{
					case "NeverEmbedFonts":
						var value = settings[key];
						string newKey;
						string newValue;
						// "*" becomes EmbedFonts=None; any other value is passed on under
						// NeverEmbedFonts.
						if (value == "*")
						{
							newKey = "EmbedFonts";
							newValue = "None";
						}
						else
						{
							newKey = "NeverEmbedFonts";
							newValue = value;
						}
						res.Add(newKey, newValue);
						break;
					// These four keys are dropped from the result.
					case "ExportBookmarks":
						break;
					case "ImageQuality":
						break;
					case "ImageResolution":
						break;
					case "ConvertMetaToPng":
						break;
					case "Version":
						// Parsing ignores case. A failed parse writes the enum's default value
						// instead.
						Enum.TryParse(settings[key], true, out PdfVersion version);
						res.Add(key, version.ToString());
						break;
					case "OnlyForPrint":
						res.Add("PrintOnOpen", settings[key]);
						break;
					default:
						res.Add(key, settings[key]);
						break;
				}
			}

			return res;
		}
	}
}
