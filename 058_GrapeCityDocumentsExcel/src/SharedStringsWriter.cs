/*
 * Writes the shared-string table xl/sharedStrings.xml with one si item per entry of the workbook's
 * FormulaTable, plus helpers for rich-text runs and phonetic data. For each index, formatted runs
 * come from CellFormats.GetRuns and a phonetic entry from DataTable.Get. The plain string from
 * FormulaTable.GetString is used only when neither exists. Every text ends up in WriteText, which
 * cleans it with StringCleaner, truncates it and marks edge whitespace with xml:space="preserve".
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GrapeCity.Documents.Excel;

#nullable disable
internal static class SharedStringsWriter
{
  internal static void WriteSharedStrings(IPackageArchive archive, WorkbookDocument workbook)
  {
    // An empty table means the shared-strings part is not written at all.
    if (workbook.FormulaTable.Count == 0)
      return;
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    using (Stream stream = archive.GetEntry("xl/sharedStrings.xml").OpenStream())
    using (XmlWriter w = XmlWriter.Create(stream, settings))
    {
      w.WriteStartDocument(true);
      w.WriteStartElement("sst", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
      // count and uniqueCount are given the same value, the table size.
      int p = workbook.FormulaTable.Count;
      string str = p.ToString(InvariantFormats.Provider);
      w.WriteAttributeString("count", str);
      w.WriteAttributeString("uniqueCount", str);
      for (int index = 0; index < p; ++index)
      {
        // flag stays true only if neither runs nor a phonetic entry exist. A non-null run list
        // clears it even when every run has empty text, and that si is then left without text.
        bool flag = true;
        w.WriteStartElement("si");
        List<RichTextRun> runsInternal = workbook.CellFormats.GetRuns(index);
        if (runsInternal != null)
        {
          flag = false;
          foreach (RichTextRun run in runsInternal)
          {
            if (!string.IsNullOrEmpty(run.Text))
              SharedStringsWriter.WriteTextRun(w, run);
          }
        }
        // Runs and a phonetic entry can both go into the same si, with the runs first and then the
        // entry's t, rPh and phoneticPr.
        PhoneticEntry rubyInternal = workbook.DataTable.Get(index);
        if (rubyInternal != null)
        {
          flag = false;
          SharedStringsWriter.WriteSharedStringItem(w, rubyInternal);
        }
        if (flag)
        {
          string text = workbook.FormulaTable.GetString(index);
          SharedStringsWriter.WriteText(w, text);
        }
        w.WriteEndElement();
      }
      w.WriteEndDocument();
    }
  }

  /// <summary>
  /// Entries that are null or have null Text are skipped, so gaps in the list produce no r element.
  /// </summary>
  internal static void WriteFormattedRuns(XmlWriter writer, IList<DefaultRichTextFormat> runs)
  {
    for (int index = 0; index < runs.Count; ++index)
    {
      if (runs[index] != null && runs[index].Text != null)
        SharedStringsWriter.WriteFormattedRun(writer, runs[index]);
    }
  }

  public static void WriteText(XmlWriter writer, string text)
  {
    // A null text writes nothing, not even an empty t element.
    if (text == null)
      return;
    string str = StringCleaner.Clean(text);
    string truncated = SharedStringsWriter.Truncate(str);
    // Leading or trailing whitespace needs xml:space="preserve" or XML readers may drop it.
    if (StringHelper.HasEdgeWhitespace(truncated))
    {
      writer.WriteStartElement("t");
      writer.WriteAttributeString("xml", "space", null, "preserve");
      writer.WriteString(truncated);
      writer.WriteEndElement();
    }
    else
      writer.WriteElementString("t", truncated);
  }

  private static string Truncate(string text)
  {
    // The cap is short.MaxValue, 32767 characters, so a 40000-character string keeps only its
    // first 32767.
    if (text.Length > (int) short.MaxValue)
      text = text.Substring(0, (int) short.MaxValue);
    return text;
  }

  public static void WriteFormattedRun(XmlWriter writer, DefaultRichTextFormat run)
  {
    writer.WriteStartElement("r");
    SharedStringsWriter.WriteRunProperties(writer, run.Font);
    SharedStringsWriter.WriteText(writer, run.Text);
    writer.WriteEndElement();
  }

  public static void WriteTextRun(XmlWriter writer, RichTextRun run)
  {
    writer.WriteStartElement("r");
    SharedStringsWriter.WriteRunProperties(writer, run.Font);
    SharedStringsWriter.WriteText(writer, run.Text);
    writer.WriteEndElement();
  }

  public static void WriteSharedStringItem(XmlWriter writer, PhoneticEntry entry)
  {
    // The child order is base text, then phonetic runs, then phonetic properties. An entry with no
    // Settings gets no phoneticPr.
    if (!string.IsNullOrEmpty(entry.Text))
      SharedStringsWriter.WriteText(writer, entry.Text);
    if (entry.Segments != null && entry.Segments.Count > 0)
    {
      foreach (PhoneticSegment rph in entry.Segments)
        SharedStringsWriter.WritePhoneticRun(writer, rph);
    }
    if (entry.Settings == null)
      return;
    SharedStringsWriter.WritePhoneticProperties(writer, entry.Settings);
  }

  public static void WriteRunProperties(XmlWriter writer, FontStyle2 font)
  {
    // A null font writes no rPr, leaving the run with text only.
    if (font == null)
      return;
    writer.WriteStartElement("rPr");
    if (font.Bold)
      writer.WriteElementString("b", "");
    if (font.Italic)
      writer.WriteElementString("i", "");
    if (font.Underline != GrapeCity.Documents.Excel.UnderlineType.None)
    {
      // Single underline is written as a bare u element. Any other style carries its enum name,
      // passed through StringHelper.ToCamelCase, in val.
      if (font.Underline == GrapeCity.Documents.Excel.UnderlineType.Single)
      {
        writer.WriteElementString("u", "");
      }
      else
      {
        writer.WriteStartElement("u");
        writer.WriteAttributeString("val", StringHelper.ToCamelCase(font.Underline.ToString()));
        writer.WriteEndElement();
      }
    }
    if (font.VertAlign != ScriptPosition.Baseline)
    {
      writer.WriteStartElement("vertAlign");
      writer.WriteAttributeString("val", StringHelper.ToCamelCase(font.VertAlign.ToString()));
      writer.WriteEndElement();
    }
    // A size of zero or below is omitted rather than written.
    if (font.Size > 0.0)
    {
      writer.WriteStartElement("sz");
      writer.WriteAttributeString("val", font.Size.ToString(InvariantFormats.Provider));
      writer.WriteEndElement();
    }
    // The rPr children are written in the sequence of these checks, with color between sz and
    // rFont.
    StyleSheetWriter.WriteColor(writer, font.Color, "color", false);
    if (!string.IsNullOrEmpty(font.Name))
    {
      writer.WriteStartElement("rFont");
      writer.WriteAttributeString("val", font.Name);
      writer.WriteEndElement();
    }
    if (font.Family > 0)
    {
      writer.WriteStartElement("family");
      writer.WriteAttributeString("val", font.Family.ToString(InvariantFormats.Provider));
      writer.WriteEndElement();
    }
    if (font.CharSet > 0)
    {
      writer.WriteStartElement("charset");
      writer.WriteAttributeString("val", font.CharSet.ToString(InvariantFormats.Provider));
      writer.WriteEndElement();
    }
    if (font.Scheme > ThemeFont.None)
    {
      writer.WriteStartElement("scheme");
      writer.WriteAttributeString("val", StringHelper.ToCamelCase(font.Scheme.ToString()));
      writer.WriteEndElement();
    }
    if (font.Shadow)
      writer.WriteElementString("shadow", "");
    if (font.Outline)
      writer.WriteElementString("outline", "");
    if (font.Condense)
      writer.WriteElementString("condense", "");
    if (font.Extend)
      writer.WriteElementString("extend", "");
    if (font.Strike)
      writer.WriteElementString("strike", "");
    writer.WriteEndElement();
  }

  public static void WritePhoneticRun(XmlWriter writer, PhoneticSegment segment)
  {
    writer.WriteStartElement("rPh");
    // sb and eb carry the segment's start and end indices.
    writer.WriteAttributeString("sb", segment.StartIndex.ToString());
    writer.WriteAttributeString("eb", segment.EndIndex.ToString());
    if (segment.Text != null)
      SharedStringsWriter.WriteText(writer, segment.Text);
    writer.WriteEndElement();
  }

  public static void WritePhoneticProperties(XmlWriter writer, PhoneticSettings settings)
  {
    writer.WriteStartElement("phoneticPr");
    // fontId is taken from settings.Offset. type and alignment are written only when they differ
    // from fullwidthKatakana and left, as raw enum names without camel-casing.
    writer.WriteAttributeString("fontId", settings.Offset.ToString());
    if (settings.Type != KanaConversionType.fullwidthKatakana)
      writer.WriteAttributeString("type", settings.Type.ToString());
    if (settings.Alignment != HorizontalJustifyMode.left)
      writer.WriteAttributeString("alignment", settings.Alignment.ToString());
    writer.WriteEndElement();
  }
}
