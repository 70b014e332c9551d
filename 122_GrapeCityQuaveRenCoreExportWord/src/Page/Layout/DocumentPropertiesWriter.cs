/*
 * Copies the title, category, author and company name from the export settings into the package's
 * core properties and a new extended-properties part.
 */
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
  internal static class DocumentPropertiesWriter
  {
    public static void Write(WordprocessingDocument wordDocument, WordExportSettings wordSettings)
    {
      // A null or whitespace-only title or category leaves the existing package property
      // unchanged.
      if (!string.IsNullOrWhiteSpace(wordSettings.Title))
      {
        wordDocument.PackageProperties.Title = wordSettings.Title;
      }
      if (!string.IsNullOrWhiteSpace(wordSettings.Categories))
      {
        wordDocument.PackageProperties.Category = wordSettings.Categories;
      }
      // The author is always assigned, even when it is null or empty.
      wordDocument.PackageProperties.Creator = wordSettings.Author;

      // Each call adds the extended-properties part under this fixed relationship id. The company
      // text is written even when it is empty.
      ExtendedFilePropertiesPart extendedPropertiesPart = wordDocument.AddNewPart<ExtendedFilePropertiesPart>("rIdExtendedFilePropertiesPart");
      DocumentFormat.OpenXml.ExtendedProperties.Properties properties = new DocumentFormat.OpenXml.ExtendedProperties.Properties();
      properties.Company = new DocumentFormat.OpenXml.ExtendedProperties.Company() { Text = wordSettings.CompanyName };
      extendedPropertiesPart.Properties = properties;
    }
  }
}
