using System;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Core
{
  /// <summary>
  /// Contains font table and numbering part specific code.
  /// </summary>
  internal partial class BuiltInEquationBuilder
  {

    /// <summary>
    /// Converts the specified source font to target font.
    /// </summary>
    /// <param name="source">The source font.</param>
    /// <param name="fontTablePart">The target font part.</param>
    /// <returns>Target font.</returns>
    private DocumentFormat.OpenXml.Wordprocessing.Font CreateFont(GrapeCity.Documents.Word.FontInfo source,
      DocumentFormat.OpenXml.Packaging.FontTablePart fontTablePart)
    {

      var font = new DocumentFormat.OpenXml.Wordprocessing.Font()
      {
        Name = source.Name
      };
      if (source.HasFamily)
        font.FontFamily = new DocumentFormat.OpenXml.Wordprocessing.FontFamily() { Val = (DocumentFormat.OpenXml.Wordprocessing.FontFamilyValues)(source.Family) };
      if (source.HasTrueTypeSetting)
        font.NotTrueType = new DocumentFormat.OpenXml.Wordprocessing.NotTrueType() { Val = !source.TrueType };
      if (source.HasPitch)
        font.Pitch = new DocumentFormat.OpenXml.Wordprocessing.Pitch() { Val = (DocumentFormat.OpenXml.Wordprocessing.FontPitchValues)(source.Pitch) };

      // One charset element carries both the code and the strict name. It is emitted if either is
      // set, and each attribute is written only when its own setting is present.
      if (source.IsCharSetExplicit || source.HasCharSetCode)
      {
        font.FontCharSet = CreateFontCharSet(source);
      }

      if (source.AlternateNames.Count > 0)
        font.AltName = new DocumentFormat.OpenXml.Wordprocessing.AltName() { Val = string.Join(",", source.AlternateNames) };

      if (source.IsPanoseFixed)
        font.Panose1Number = new DocumentFormat.OpenXml.Wordprocessing.Panose1Number() { Val = ToHexString(source.Panose) };
      if (source.Signature.HasChanges)
      {
        font.FontSignature = CreateFontSignature(source.Signature);
      }

      GrapeCity.Documents.Word.EmbeddedFont regular;
      if (source.Embedded.TryGetValue(Word.EmbeddedFontType.Regular, out regular))
        font.EmbedRegularFont = EmbedFont<DocumentFormat.OpenXml.Wordprocessing.EmbedRegularFont>(regular, fontTablePart);

      GrapeCity.Documents.Word.EmbeddedFont bold;
      if (source.Embedded.TryGetValue(Word.EmbeddedFontType.Bold, out bold))
        font.EmbedBoldFont = EmbedFont<DocumentFormat.OpenXml.Wordprocessing.EmbedBoldFont>(bold, fontTablePart);

      GrapeCity.Documents.Word.EmbeddedFont italic;
      if (source.Embedded.TryGetValue(Word.EmbeddedFontType.Italic, out italic))
        font.EmbedItalicFont = EmbedFont<DocumentFormat.OpenXml.Wordprocessing.EmbedItalicFont>(italic, fontTablePart);

      GrapeCity.Documents.Word.EmbeddedFont boldItalic;
      if (source.Embedded.TryGetValue(Word.EmbeddedFontType.BoldItalic, out boldItalic))
        font.EmbedBoldItalicFont = EmbedFont<DocumentFormat.OpenXml.Wordprocessing.EmbedBoldItalicFont>(boldItalic, fontTablePart);

      return font;
    }

    private void ReadAlternateNames(DocumentFormat.OpenXml.Wordprocessing.AltName source, System.Collections.Generic.IList<string> target)
    {
      var value = source?.Val?.Value;
      if (string.IsNullOrWhiteSpace(value))
        return;

      // A count of int.MaxValue means no limit. Entries are not trimmed, so " Arial" keeps its
      // leading space. Entries that are only whitespace are dropped.
      foreach (var name in value.Split(new char[1] { ',' }, int.MaxValue, StringSplitOptions.RemoveEmptyEntries))
      {

        if (!string.IsNullOrWhiteSpace(name))
          target.Add(name);
      }
    }

    private void ReadFontCharSet(DocumentFormat.OpenXml.Wordprocessing.FontCharSet source, GrapeCity.Documents.Word.FontInfo target)
    {
      var value = source?.Val?.Value;
      byte code;
      // The code is hex, so "A1" gives 161. A value that is not hex, or is above FF, leaves
      // CharSetCode unchanged.
      if (!string.IsNullOrWhiteSpace(value) && byte.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
        target.CharSetCode = code;
      // The strict charset is read independently, so either attribute can be present without the
      // other.
      if (source?.StrictCharacterSet?.HasValue == true)
        target.CharSet = (GrapeCity.Documents.Word.FontCharSet)(source.StrictCharacterSet.Value);
    }

    private DocumentFormat.OpenXml.Wordprocessing.FontCharSet CreateFontCharSet(GrapeCity.Documents.Word.FontInfo source)
    {
      var charSet = new DocumentFormat.OpenXml.Wordprocessing.FontCharSet();

      if (source.HasCharSetCode)
        charSet.Val = source.CharSetCode.ToString("X2");
      if (source.IsCharSetExplicit)
        charSet.StrictCharacterSet = (DocumentFormat.OpenXml.Wordprocessing.StrictCharacterSet)(source.CharSet);

      return charSet;
    }

    private void ReadPanose(string value, System.Collections.Generic.IList<byte> target)
    {
      // Panose must be exactly 10 bytes, written as 20 hex digits. Any other length, or a bad
      // digit, leaves the target untouched.
      var bytes = ParseHexBytes(value, 10);

      if (bytes == null)
        return;

      // Writes through the indexer rather than Add, so target must already hold at least 10 items.
      for (int i = 0; i < 10; i++)
        target[i] = bytes[i];
    }

    private void ReadFontSignature(DocumentFormat.OpenXml.Wordprocessing.FontSignature source, GrapeCity.Documents.Word.FontSignature target)
    {
      if (source == null)
        return;

      uint range;
      // Each signature field is parsed on its own. A field that is missing or bad keeps whatever
      // value the target already had.
      if (TryParseHexUInt(source.UnicodeSignature0, out range))
        target.UnicodeRange1 = range;
      if (TryParseHexUInt(source.UnicodeSignature1, out range))
        target.UnicodeRange2 = range;

      if (TryParseHexUInt(source.UnicodeSignature2, out range))
        target.UnicodeRange3 = range;

      if (TryParseHexUInt(source.UnicodeSignature3, out range))
        target.UnicodeRange4 = range;

      if (TryParseHexUInt(source.CodePageSignature0, out range))
        target.CodePageRange1 = range;

      if (TryParseHexUInt(source.CodePageSignature1, out range))
        target.CodePageRange2 = range;
    }

    private DocumentFormat.OpenXml.Wordprocessing.FontSignature CreateFontSignature(GrapeCity.Documents.Word.FontSignature source)
    {
      // All six fields are always written as eight uppercase digits, so 1 becomes "00000001", even
      // when only some of them changed.
      return new DocumentFormat.OpenXml.Wordprocessing.FontSignature()
      {
        UnicodeSignature0 = source.UnicodeRange1.ToString("X8"),
        UnicodeSignature1 = source.UnicodeRange2.ToString("X8"),
        UnicodeSignature2 = source.UnicodeRange3.ToString("X8"),
        UnicodeSignature3 = source.UnicodeRange4.ToString("X8"),
        CodePageSignature0 = source.CodePageRange1.ToString("X8"),
        CodePageSignature1 = source.CodePageRange2.ToString("X8")
      };
    }

    /// <summary>
    /// Parses the specified hex binary value.
    /// </summary>
    /// <param name="value">The source value.</param>
    /// <param name="result">When this function returns, contains the integer value equivalent
    /// to the hex binary value.</param>
    /// <returns><see langword="true" /> if the value was parsed successfully;
    /// otherwise <see langword="false" />.</returns>
    private bool TryParseHexUInt(DocumentFormat.OpenXml.HexBinaryValue value, out uint result)
    {
      result = 0;
      // On any failure the result is 0 and the method returns false. More than eight hex digits
      // overflows uint and also fails.
      if (string.IsNullOrWhiteSpace(value?.Value))
        return false;

      return uint.TryParse(value.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    /// Parses the specified font relationship and adds proper font data to
    /// font collection.
    /// </summary>
    /// <param name="source">The relationship to be parsed.</param>
    /// <param name="target">The target collection.</param>
    /// <param name="fontType">Font type.</param>
    /// <param name="fontTablePart">Font table part.</param>
    private void ImportEmbeddedFont(DocumentFormat.OpenXml.Wordprocessing.FontRelationshipType source,
      GrapeCity.Documents.Word.EmbeddedFontCollection target, GrapeCity.Documents.Word.EmbeddedFontType fontType,
      DocumentFormat.OpenXml.Packaging.FontTablePart fontTablePart)
    {
      if (source == null)
        return;

      var id = source?.Id?.Value;
      if (string.IsNullOrWhiteSpace(id))
        return;

      DocumentFormat.OpenXml.Packaging.OpenXmlPart part;
      // The relationship id is resolved against the font table part. If the id points to nothing,
      // or to a part that is not a font part, no font is imported.
      if (!fontTablePart.TryGetPartById(id, out part))
        return;

      var fontPart = part as DocumentFormat.OpenXml.Packaging.FontPart;
      if (fontPart == null)
        return;

      byte[] data = null;
      using (System.IO.Stream stream = fontPart.GetStream(System.IO.FileMode.Open, System.IO.FileAccess.Read))
      {
        // The whole stream is read into one array, so the length must fit in an int.
        int length = (int)stream.Length;
        data = GrapeCity.Documents.Core.ByteReader.ReadBytes(stream, ref length);
        // A short read drops the font. The part then stays in pendingParts because the removal
        // below is never reached.
        if (length != (int)stream.Length)
          return;
      }

      // Guid.Empty stands for "no key". TryParse also leaves Empty on bad text, so EmbedFont omits
      // the key on write.
      Guid fontKey = Guid.Empty;

      if (!string.IsNullOrWhiteSpace(source.FontKey?.Value))
        Guid.TryParse(source.FontKey.Value, out fontKey);

      GrapeCity.Documents.Word.EmbeddedFont font = target.AddWithKey(fontType, GetFontDataType(fontPart), data, fontKey);

      // The relationship id is kept as the label so EmbedFont can recreate the part under the same
      // id.
      font.Label = id;
      if (source.Subsetted != null)
        font.Subsetted = source.Subsetted;

      pendingParts.Remove(fontPart);
    }

    /// <summary>
    /// Converts specified font description into font reference.
    /// </summary>
    /// <typeparam name="F">Specifies font reference type.</typeparam>
    /// <param name="source">The source font description.</param>
    /// <param name="fontTablePart">Font table part, to whom font file will be added.</param>
    /// <returns>The converted font reference.</returns>
    private F EmbedFont<F>(GrapeCity.Documents.Word.EmbeddedFont source, DocumentFormat.OpenXml.Packaging.FontTablePart fontTablePart)
      where F : DocumentFormat.OpenXml.Wordprocessing.FontRelationshipType, new()
    {

      // A null label lets the package assign a new id. That id is read back below and stored in
      // the label, so later saves reuse it.
      var fontPart = fontTablePart.AddFontPart((DocumentFormat.OpenXml.Packaging.FontPartType)source.DataType, source.Label);
      using (var stream = new System.IO.MemoryStream(source.ProcessedData))
        fontPart.FeedData(stream);

      if (source.Label == null)
        source.Label = fontTablePart.GetIdOfPart(fontPart);

      var reference = new F() { Id = source.Label };

      if (source.FontKey != Guid.Empty)
        reference.FontKey = source.FontKey.ToString("B", CultureInfo.InvariantCulture).ToUpper(CultureInfo.InvariantCulture);
      if (source.HasSubsetSetting)
        reference.Subsetted = source.Subsetted;

      return reference;
    }

    /// <summary>
    /// Parses a hexadecimal value into a byte array.
    /// </summary>
    /// <param name="value">The hexadecimal value to be parsed.</param>
    /// <param name="size">The size of the required byte array.</param>
    /// <returns>The parsed byte array or <see langword="null"/> if the source value
    /// is badly formatted.</returns>
    private byte[] ParseHexBytes(string value, int size)
    {
      value = value?.Trim();
      if (string.IsNullOrEmpty(value))
        return null;

      // The length must be exactly two digits per byte after trimming, so a "0x" prefix or any
      // separators are rejected.
      if (value.Length != size * 2)
        return null;

      byte[] result = new byte[size];
      for (int i = 0; i < size; i++)
      {
        // Character i<<1 is the high digit and (i<<1)+1 is the low digit. The accepted ranges are
        // '0'-'9', 'A'-'F' and 'a'-'f'. For example, "A1" gives 10 and 1, so (10<<4)+1 = 161.
        int high = value[i << 1], low = value[(i << 1) + 1];
        if (high >= 48 && high < 58)
        {
          high -= 48;
        }
        else if (high >= 65 && high < 71)
        {
          high -= 55;
        }
        else if (high >= 97 && high < 103)
        {
          high -= 87;
        }
        else
        {
          // One bad digit discards the whole array, so the caller gets null and never a partly
          // filled result.
          result = null;
          break;
        }

        if (low >= 48 && low < 58)
        {
          low -= 48;
        }
        else if (low >= 65 && low < 71)
        {
          low -= 55;
        }
        else if (low >= 97 && low < 103)
        {
          low -= 87;
        }
        else
        {
          result = null;
          break;
        }

        result[i] = (byte)((high << 4) + low);
      }

      return result;
    }

    /// <summary>
    /// Converts the specified byte array to a hexadecimal value.
    /// </summary>
    /// <param name="bytes">The byte array to be converted.</param>
    /// <returns>The corresponding hexadecimal value.</returns>
    private string ToHexString(System.Collections.Generic.IList<byte> bytes)
    {
      // The output uses uppercase digits with no separators, two per byte. Ten panose bytes give
      // 20 characters, which matches what ParseHexBytes expects. An empty list gives an empty
      // string.
      System.Text.StringBuilder builder = new System.Text.StringBuilder();
      for (int i = 0; i < bytes.Count; i++)
        builder.Append(bytes[i].ToString("X2"));

      return builder.ToString();
    }

    private GrapeCity.Documents.Word.FontDataType GetFontDataType(DocumentFormat.OpenXml.Packaging.FontPart fontPart)
    {
      switch (fontPart.ContentType)
      {
        case "application/x-fontdata":
          return GrapeCity.Documents.Word.FontDataType.FontData;

        case "application/x-font-ttf":
          return GrapeCity.Documents.Word.FontDataType.TrueTypeFont;

        case "application/vnd.openxmlformats-officedocument.obfuscatedFont":
        default:
          return GrapeCity.Documents.Word.FontDataType.ObfuscatedTrueTypeFont;
      }
    }

    /// <summary>
    /// Parses the numbering part of main document, and load it into templates
    /// collection of the specified document object.
    /// </summary>
    /// <param name="mainPart">The main document part.</param>
    /// <param name="document">The target document.</param>
    /// <param name="isDocument">True if reading the document; false if reading the document template.</param>
    private void WriteMainNumbering(DocumentFormat.OpenXml.Packaging.MainDocumentPart mainPart, GrapeCity.Documents.Word.BrabeVelDocument document,
      bool isDocument)
    {
      if (mainPart.NumberingDefinitionsPart == null)
        return;

      // When reading a document the tag stays null, so EnsureNumberingPart takes the id from
      // whichever part it writes to.
      string id = isDocument ? null : mainPart.GetIdOfPart(mainPart.NumberingDefinitionsPart);
      WriteNumbering(mainPart.NumberingDefinitionsPart, id, document, isDocument);
    }

    /// <summary>
    /// Parses the numbering part of glossary document, and load it into templates
    /// collection of the specified document object.
    /// </summary>
    /// <param name="glossaryPart">The glossary document part.</param>
    /// <param name="document">The target document.</param>
    private void WriteGlossaryNumbering(DocumentFormat.OpenXml.Packaging.GlossaryDocumentPart glossaryPart,
      GrapeCity.Documents.Word.GlossaryDocument document)
    {
      if (glossaryPart.NumberingDefinitionsPart == null)
        return;

      string id = glossaryPart.GetIdOfPart(glossaryPart.NumberingDefinitionsPart);
      WriteNumbering(glossaryPart.NumberingDefinitionsPart, id, document, false);
    }

    /// <summary>
    /// Parses the specified numbering definition part, and load it into templates
    /// collection of the specified document object.
    /// </summary>
    /// <param name="numberingPart">The numbering definition part.</param>
    /// <param name="relationshipId">The relationship id of numbering definition part.</param>
    /// <param name="document">The target document.</param>
    /// <param name="isDocument">True if reading the document; false if reading the document template.</param>
    private void WriteNumbering(DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart numberingPart, string relationshipId,
      GrapeCity.Documents.Word.DocumentBase document, bool isDocument)
    {
      // The current part and the export tag are set before the null check. An empty numbering part
      // therefore still updates them, but is not removed from pendingParts.
      this.currentPart = numberingPart;
      var templates = document.ListTemplates;
      templates.ExportTag = relationshipId;

      var numbering = numberingPart.Numbering;
      if (numbering == null)
        return;

      var elements = numbering.Elements();
      foreach (var element in elements)
      {
        ReadNumberingElement(element, templates, isDocument);
      }

      // Built-in templates are initialised only for documents, and only after every definition and
      // instance has been read.
      if (isDocument)
      {
        templates.InitializeBuiltIns();
      }

      pendingParts.Remove(numberingPart);
    }

    /// <summary>
    /// Parses the specified numbering definition element, and load it into templates
    /// collection of the specified document object.
    /// </summary>
    /// <param name="element">The numbering definition element.</param>
    /// <param name="templates">The target templates collection.</param>
    /// <param name="isDocument">True if reading the document; false if reading the document template.</param>
    private void ReadNumberingElement(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.ListTemplateCollection templates,
      bool isDocument)
    {
      // Children are handled in document order. Names not listed here are ignored.
      switch (element.LocalName)
      {
        case "abstractNum":
          ReadAbstractNum(element as DocumentFormat.OpenXml.Wordprocessing.AbstractNum, templates, isDocument);
          break;

        case "num":
          ApplyNumberingInstance(element as DocumentFormat.OpenXml.Wordprocessing.NumberingInstance, templates, isDocument);
          break;

        case "numPicBullet":
          ImportPictureBullet(element as DocumentFormat.OpenXml.Wordprocessing.NumberingPictureBullet, templates, isDocument);
          break;

        case "numIdMacAtCleanup":
          var cleanup = element as DocumentFormat.OpenXml.Wordprocessing.NumberingIdMacAtCleanup;
          if (cleanup != null && cleanup.Val != null)
            templates.ExportIndex = cleanup.Val;
          break;
      }
    }

    /// <summary>
    /// Converts the specified source lists template into numbering definition part.
    /// </summary>
    /// <param name="parentPart">The main document part.</param>
    /// <param name="document">The source document.</param>
    /// <returns>Numbering definition part.</returns>
    private DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart EnsureNumberingPart(DocumentFormat.OpenXml.Packaging.OpenXmlPart parentPart,
      GrapeCity.Documents.Word.DocumentBase document)
    {
      var templates = document.ListTemplates;
      // When there are no templates and no picture data that is not excluded, no numbering part is
      // created and null is returned.
      if (templates.Count == 0 && document.ListTemplates.ImageDataByName.Values.FirstOrDefault(DelegateCache.IsNotExcluded ??= DelegateCache.Instance.TestNotExcluded) == null)
        return null;

      // An existing accepted numbering part is reused. Otherwise a new one is added under
      // ExportTag, and a null tag lets the package pick the id.
      var numberingPart = parentPart.GetPartsOfType<DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart>()
        .FirstOrDefault(DelegateCache.AcceptNumberingPart ??= DelegateCache.Instance.TestAcceptNumberingPart) ?? parentPart.AddNewPart<DocumentFormat.OpenXml.Packaging.NumberingDefinitionsPart>(templates.ExportTag);
      this.currentPart = numberingPart;
      if (templates.ExportTag == null)
        templates.ExportTag = parentPart.GetIdOfPart(numberingPart);

      // The root is replaced, so any content the part held before is discarded.
      var numbering = numberingPart.Numbering = new DocumentFormat.OpenXml.Wordprocessing.Numbering();
      AddRootNamespaces(numbering);

      // Picture parts are written before the bullets that reference them. Children are then
      // appended in the order numPicBullet, abstractNum, num, numIdMacAtCleanup, which is the
      // order the schema requires.
      WriteImageParts(numberingPart, templates.ImageDataByName.Where(DelegateCache.IsNotExcludedEntry ??= DelegateCache.Instance.TestNotExcludedEntry).ToDictionary(DelegateCache.EntryKey ??= DelegateCache.Instance.GetEntryKey, DelegateCache.EntryValue ??= DelegateCache.Instance.GetEntryValue));
      AppendPictureBullets(numbering, templates);

      System.Collections.Generic.HashSet<GrapeCity.Documents.Word.ListTemplate> replaced = CollectListTemplates(numbering, templates);
      AppendNumberingInstances(numbering, replaced, templates);

      if (templates.ExportIndex != 0)
      {
        numbering.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.NumberingIdMacAtCleanup()
        {
          Val = templates.ExportIndex
        });
      }

      // Saves the rebuilt tree to the part stream. Without this call the part keeps its old
      // content.
      numbering.Save();

      return numberingPart;
    }

    /// <summary>
    /// Parses the specified abstract number, and saves it to the specified
    /// lists template collection.
    /// </summary>
    /// <param name="abstractNum">The abstract number element.</param>
    /// <param name="templates">The target lists template collection.</param>
    /// <param name="isDocument">True if reading the document; false if reading the document template.</param>
    private void ReadAbstractNum(DocumentFormat.OpenXml.Wordprocessing.AbstractNum abstractNum, GrapeCity.Documents.Word.ListTemplateCollection templates,
      bool isDocument)
    {
      if (abstractNum == null)
        return;

      // An abstractNum that has no id cannot be referenced, so it is skipped.
      if (abstractNum.AbstractNumberId == null)
        return;

      var template = new GrapeCity.Documents.Word.ListTemplate(templates.Document);
      template.ListIndex = abstractNum.AbstractNumberId.Value;

      var elements = abstractNum.Elements();

      foreach (var element in elements)
      {
        ReadAbstractNumProperty(element, template);
      }

      if (isDocument)
        templates.RegisterTemplate(template);
      else
        templates.AddDefinition(template);
    }

    /// <summary>
    /// Parses the specified abstract number element, and load it into list template.
    /// </summary>
    /// <param name="element">The abstract number element.</param>
    /// <param name="template">The target list template.</param>
    private void ReadAbstractNumProperty(DocumentFormat.OpenXml.OpenXmlElement element, GrapeCity.Documents.Word.ListTemplate template)
    {
      switch (element.LocalName)
      {
        case "lvl":
          ApplyLevel(element as DocumentFormat.OpenXml.Wordprocessing.Level, template);
          break;

        case "name":
          var name = element as DocumentFormat.OpenXml.Wordprocessing.AbstractNumDefinitionName;
          if (name?.Val != null)
            template.SetNameRaw(name.Val.Value);
          break;

        case "tmpl":
          var templateCode = element as DocumentFormat.OpenXml.Wordprocessing.TemplateCode;
          int templateCodeValue;
          // The template code is hex. "1A2B" gives 6699, and "FFFFFFFF" parses as -1 because the
          // result is an int.
          if (templateCode != null && templateCode.Val != null && int.TryParse(templateCode.Val.Value, NumberStyles.HexNumber,
            CultureInfo.InvariantCulture, out templateCodeValue))
          {
            template.TemplateCode = templateCodeValue;
          }
          break;

        case "nsid":
          var nsid = element as DocumentFormat.OpenXml.Wordprocessing.Nsid;
          int nsidValue;
          if (nsid != null && nsid.Val != null && int.TryParse(nsid.Val.Value, NumberStyles.HexNumber,
            CultureInfo.InvariantCulture, out nsidValue))
          {
            // Parsed like tmpl, so an nsid with the high bit set is stored as a negative number.
            template.Code = nsidValue;
          }
          break;

        case "numStyleLink":
          var numStyleLink = element as DocumentFormat.OpenXml.Wordprocessing.NumberingStyleLink;
          if (numStyleLink?.Val != null)
            template.StyleReferenceId = numStyleLink.Val.Value;
          break;

        case "styleLink":
          var styleLink = element as DocumentFormat.OpenXml.Wordprocessing.StyleLink;
          if (styleLink?.Val != null)
            template.StyleDefinitionId = styleLink.Val.Value;
          break;

        case "multiLevelType":
          var multiLevelType = element as DocumentFormat.OpenXml.Wordprocessing.MultiLevelType;
          // Only hybridMultilevel sets the flag. Any other value clears it.
          if (multiLevelType != null && multiLevelType.Val != null)
            template.IsHybrid = multiLevelType.Val.Value == DocumentFormat.OpenXml.Wordprocessing.MultiLevelValues.HybridMultilevel;
          break;
      }
    }

    /// <summary>
    /// Converts all list templates in the specified collection into abstract numbers,
    /// and appends them to numbering definition element.
    /// </summary>
    /// <param name="numbering">The target numbering definition element.</param>
    /// <param name="templates">The source lists template collection.</param>
    /// <returns>The set of templates that were written in place of their definitions.</returns>
    private System.Collections.Generic.HashSet<GrapeCity.Documents.Word.ListTemplate> CollectListTemplates(
      DocumentFormat.OpenXml.Wordprocessing.Numbering numbering, GrapeCity.Documents.Word.ListTemplateCollection templates)
    {
      foreach (var template in templates)
      {
        // A ListIndex of -1 marks a template with no key yet. It receives the next free key, and a
        // clone of it is added as that key's definition.
        if (template.ListIndex == -1)
        {
          template.ListIndex = templates.NextDefinitionKey();
          templates.AddDefinition(template.Clone());
        }
      }

      // Compares by reference, so equal but distinct templates are tracked separately.
      var replaced = new System.Collections.Generic.HashSet<GrapeCity.Documents.Word.ListTemplate>(GrapeCity.Documents.Core.ReferenceComparer.Instance);

      foreach (var definition in templates.DefinitionTemplates)
      {
        var matches = templates.FindTemplatesByKey(definition.ListIndex);
        // When exactly one template uses the key, that template is written in place of its
        // definition and recorded as replaced. With zero or several matches, the definition itself
        // is written.
        var source = matches.Length == 1 ? matches[0] : definition;
        numbering.AppendChild(CreateAbstractNum(source));
        if (source != definition)
          replaced.Add(source);
      }

      return replaced;
    }
  }
}
