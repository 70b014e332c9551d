/*
 * Adds entries to the Word document's settings part. Any target version other than Word2007 gets a
 * compatibility-mode setting. Every run also sets the flag that lets Word display the page
 * background written by MainDocumentWriter.
 */
using System;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using DocumentSettingsPart = DocumentFormat.OpenXml.Packaging.DocumentSettingsPart;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using Settings = DocumentFormat.OpenXml.Wordprocessing.Settings;
  internal static class CompatibilityWriter
  {
    /// <summary>
    /// Composes document settings for the Word document.
    /// </summary>
    /// <param name="wordDocument">Document to write</param>
    /// <param name="wordSettings">User settings</param>
    public static void Write(WordprocessingDocument wordDocument, WordExportSettings wordSettings)
    {
      Compatibility compatibility = null;
      // Word2007 leaves compatibility null, so no compatibility-mode setting is built for that
      // version.
      if (wordSettings.DocumentCompatibilityVersion != DocumentCompatibilityVersion.Word2007)
      {
        // The mode string is the enum's numeric value, formatted with the invariant culture so the
        // current locale cannot change the digits.
        string compatibilityMode = ((int)wordSettings.DocumentCompatibilityVersion).ToString(CultureInfo.InvariantCulture);

        compatibility = new Compatibility(
          new CompatibilitySetting
          {
            Name = new EnumValue<CompatSettingNameValues>(CompatSettingNameValues.CompatibilityMode),
            Val = new StringValue(compatibilityMode),
            Uri = new StringValue("http://schemas.microsoft.com/office/word")
          });
      }

      var documentSettingsPart = wordDocument.MainDocumentPart.EnsurePart(mainDocumentPart => mainDocumentPart.DocumentSettingsPart);
      // A settings part without a Settings root gets a new one. An existing root keeps its
      // children, and the compatibility element is appended after them.
      if (documentSettingsPart.Settings == null)
        documentSettingsPart.Settings = new Settings(compatibility);
      else
        documentSettingsPart.Settings.Append(compatibility);

      // Without this flag Word does not show the document background that MainDocumentWriter sets.
      documentSettingsPart.Settings.DisplayBackgroundShape = new DisplayBackgroundShape();
    }
  }
}
