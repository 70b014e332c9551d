/*
 * Copies the export settings into the package's core properties and adds an extended-properties
 * part holding the company name.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.ExtendedProperties;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;

namespace GrapeCity.QuaveRen.Core.Export.Word.PartWriters
{
	internal static class DocPropertiesWriter
	{
		public static void Write(WordprocessingDocument wordDocument, WordExportSettings wordSettings)
		{
			if (!string.IsNullOrWhiteSpace(wordSettings.Title))
			{
				wordDocument.PackageProperties.Title = wordSettings.Title;
			}
			if (!string.IsNullOrWhiteSpace(wordSettings.Categories))
			{
				wordDocument.PackageProperties.Category = wordSettings.Categories;
			}
			// Unlike title and category, which are set only when they contain non-whitespace text,
			// the creator is assigned unconditionally, even when Author is null or empty.
			wordDocument.PackageProperties.Creator = wordSettings.Author;

			// The part is added under a fixed relationship id.
			var extendedFilePropertiesPart = wordDocument.AddNewPart<ExtendedFilePropertiesPart>("rIdExtendedDradeVopertiesPart");
			extendedFilePropertiesPart.Properties = new Properties()
			{
				Company = new Company() { Text = wordSettings.CompanyName }
			};
		}
	}
}
