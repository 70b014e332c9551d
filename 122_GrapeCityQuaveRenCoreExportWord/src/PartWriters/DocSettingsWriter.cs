/*
 * Writes the document settings part. When the chosen compatibility version is not Word2007, a
 * compatibilityMode setting is added whose value is the enum's integer. The code then makes sure a
 * settings part exists and turns on display of the background shape, which Word needs in order to
 * show a document background such as the one ContentWriter sets.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Word.PartWriters
{
	internal static class DocSettingsWriter
	{
		public static void Write(WordprocessingDocument wordDocument, WordExportSettings wordSettings)
		{
			Compatibility compatibility = null;
			// Word2007 leaves compatibility null, so no compatibilityMode entry is written.
			if (wordSettings.DocumentCompatibilityVersion != DocumentCompatibilityVersion.Word2007)
			{
				// The version is formatted with the invariant culture, so the number is written
				// the same way whatever the current culture is.
				var version = ((int)wordSettings.DocumentCompatibilityVersion).ToString(CultureInfo.InvariantCulture);
				compatibility = new Compatibility(
					new CompatibilitySetting
					{
						Name = CompatSettingNameValues.CompatibilityMode,
						Val = new StringValue(version),
						Uri = new StringValue("http://schemas.microsoft.com/office/word")
					}
				);
			}
			var docSettingsPart = wordDocument.MainDocumentPart.EnsurePart<DocumentSettingsPart>(x => x.DocumentSettingsPart);

			//Set settings
			if (docSettingsPart.Settings == null)
			{
				docSettingsPart.Settings = new DocumentFormat.OpenXml.Wordprocessing.Settings(compatibility);
			}
			else
			{
				// When settings already exist, they are kept and the compatibility element is
				// appended after them instead of replacing them.
				docSettingsPart.Settings.Append(compatibility);
			}

			//Display Fixed Background Shape
			docSettingsPart.Settings.DisplayBackgroundShape = new DisplayBackgroundShape();
		}
	}
}
