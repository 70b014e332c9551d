/*
 * Serializes a workbook theme into a DrawingML theme part under the "a" prefix. Save writes the
 * themeElements child (colour scheme, then font scheme, then format scheme) and then the optional
 * raw extra colour scheme list and extension list. One relationship counter starts at 1 and is
 * passed by ref through the format scheme and extension data, so each writer goes on from the ids
 * the one before it took. The public helpers also serve callers that already have an open writer,
 * and they assume the "a" prefix is bound to the DrawingML namespace on some ancestor element.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Drawing;
using GrapeCity.Core;
using System.Xml;
namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  internal class ThemeWriter : PackagePartWriter<Theme>
  {
    internal const string prefix = "a";

    public override void Save(Theme theme, PackagePart packagePart, ExportContext context)
    {
      using (XmlWriter writer = GetWriter(packagePart))
      {
        // Counter shared by ref with the writers below; each one that issues an id advances it for
        // the next.
        int rId = 1;

        writer.WriteStartDocument(true);
        writer.WriteStartElement(prefix, "theme", "http://schemas.openxmlformats.org/drawingml/2006/main");
        writer.WriteAttributeString("xmlns", prefix, null, "http://schemas.openxmlformats.org/drawingml/2006/main");
        // The extra namespace declaration is only added for Exchangeable export, where extension
        // content may need it.
        if ((context.Options & ExportOptions.Exchangeable) != 0)
        {
          writer.WriteAttributeString("xmlns", "gc", null, "http://schemas.grapecity.com/office/spreadsheet/2018/main");
        }

        writer.WriteAttributeString("name", theme.Name);
        writer.WriteStartElement(prefix, "themeElements", null);

        // Colour, font and format schemes must appear in this order inside themeElements.
        WriteColorScheme(writer, theme.ColorScheme);
        WriteFontScheme(writer, theme.FontScheme);
        WriteFormatScheme(writer, theme.EffectScheme, packagePart, context, false, ref rId);
     
        writer.WriteEndElement();

        if (theme.extensionData != null)
        {
          theme.extensionData.ExportXml(writer, packagePart, context, ref rId);
        }
        // When set, sourceUri is written raw inside extraClrSchemeLst, after themeElements and any
        // extension data.
        if (theme.sourceUri != null)
        {
          WriteExtraColorSchemeList(writer, theme.sourceUri);
        }
        // The counter is passed by value here, so any change made inside does not come back to
        // Save.
        ExportExtensionList<Theme>(writer, context, packagePart, theme, rId);
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    /// <summary>
    /// The object's extensions that ask to be written (IsRequiredExport), as a:extLst with one a:ext each (uri = the
    /// extension's key, as OpenXmlHelper.ReadExtensionList reads it back); nothing when none asks. The part and the
    /// next relationship id are those the list's extensions would relate from; IExtension's export writes no
    /// relationship, so they are not read here.
    /// </summary>
    private static void ExportExtensionList<T>(XmlWriter writer, ExportContext context, PackagePart packagePart, T extensibleObject, int rId)
      where T : GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<T>
    {
      var extensions = extensibleObject.Extensions;
      if (extensions == null)
        return;
      bool started = false;
      // The cast lets the pairs be enumerated with their Guid keys; entries whose value is null
      // are skipped rather than written.
      foreach (var pair in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Guid, GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<T>>>)extensions)
      {
        if (pair.Value == null || !pair.Value.IsRequiredExport(context, pair.Key))
          continue;
        if (!started)
        {
          writer.WriteStartElement(prefix, "extLst", null);
          started = true;
        }
        writer.WriteStartElement(prefix, "ext", null);
        // The key is formatted with braces and hyphens and upper-cased, the same form the matching
        // reader parses back.
        writer.WriteAttributeString("uri", pair.Key.ToString("B").ToUpperInvariant());
        pair.Value.ExportExtensionData(writer, context, extensibleObject, pair.Key);
        writer.WriteEndElement();
      }
      if (started)
        writer.WriteEndElement();
    }

    /// <summary>
    /// A null style list (the default scheme holds none) is written in the plainest form the schema takes: three
    /// entries of a solid fill or line in the placeholder colour, or of an empty effect style.
    /// </summary>
    private const string PlainFill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";

    /// <summary>
    /// Writes fmtScheme with its four style lists in schema order: fill, line, effect, background
    /// fill. Each list falls back to three raw placeholder entries when its source array is null.
    /// isUserShape only reaches the fill list; the background fills always pass false.
    /// </summary>
    public void WriteFormatScheme(XmlWriter writer, ThemeEffectScheme formatScheme, PackagePart packagePart, ExportContext context, bool isUserShape, ref int rImageId)
    {
      writer.WriteStartElement(prefix, "fmtScheme", null);
      writer.WriteAttributeString("name", formatScheme.Name);
      writer.WriteStartElement(prefix, "fillStyleLst", null);
      // The raw placeholders hard-code the "a:" prefix and bypass the writer's namespace handling,
      // so they are only valid where "a" is already bound to the DrawingML namespace.
      if (formatScheme._d == null)
        writer.WriteRaw(PlainFill + PlainFill + PlainFill);
      // The empty-array fallback keeps the loop from throwing after the raw placeholder path was
      // taken.
      foreach (Brush brush in formatScheme._d ?? new Brush[0])
      {
        brush.WriteXml(writer, packagePart, context, isUserShape, ref rImageId, prefix, false);
      }
      writer.WriteEndElement();
      writer.WriteStartElement(prefix, "lnStyleLst", null);
      if (formatScheme._c == null)
        writer.WriteRaw("<a:ln>" + PlainFill + "</a:ln><a:ln>" + PlainFill + "</a:ln><a:ln>" + PlainFill + "</a:ln>");
      foreach (Pen pen in formatScheme._c ?? new Pen[0])
      {
        pen.Export(writer, packagePart, context, false, ref rImageId, prefix, "ln", false, null);
      }
      writer.WriteEndElement();
      writer.WriteStartElement(prefix, "effectStyleLst", null);
      if (formatScheme._b == null)
        writer.WriteRaw("<a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle>");
      for (int i = 0, j = formatScheme._b?.Length ?? 0; i < j; i++)
      {
        formatScheme._b[i].WriteEffectStyle(writer, packagePart, context, ref rImageId);
      }
      writer.WriteEndElement();
      writer.WriteStartElement(prefix, "bgFillStyleLst", null);
      if (formatScheme._a != null)
      {
        foreach (Brush brush in formatScheme._a)
        {
          brush.WriteXml(writer, packagePart, context, false, ref rImageId, prefix, false);
        }
      }
      else
        writer.WriteRaw(PlainFill + PlainFill + PlainFill);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    /// <summary>
    /// The twelve clrScheme child names, in the order the schema requires; WriteColorScheme indexes
    /// this array by position.
    /// </summary>
    public static string[] ColorIndexTexts = new string[] { "dk1", "lt1", "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };

    public void WriteColorScheme(XmlWriter writer, ThemeColorScheme themeColorScheme)
    {
      writer.WriteStartElement(prefix, "clrScheme", null);
      writer.WriteAttributeString("name", themeColorScheme.Name);
      // Exactly twelve slots are written, so the scheme's stored entries must have at least twelve
      // elements; the body of each element comes from the entry at the same index.
      for (int i = 0; i < 12; i++)
      {
        writer.WriteStartElement(prefix, ColorIndexTexts[i], null);
        themeColorScheme._c[i].m_l(writer, null, prefix);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    public void WriteFonts(XmlWriter writer, ThemeFonts FontCollection, string name)
    {
      writer.WriteStartElement(prefix, name, null);
      OpenXmlHelper.WriteCT_TextFont(writer, ref FontCollection._d, "latin");
      OpenXmlHelper.WriteCT_TextFont(writer, ref FontCollection._c, "ea");
      OpenXmlHelper.WriteCT_TextFont(writer, ref FontCollection._b, "cs");
      // Count and backing array are read straight from the collection, so only the first nCount
      // slots are written, in stored order, after the latin, ea and cs fonts.
      int nCount = FontCollection._a._size;
      if (nCount != 0)
      {
        SupplementalFont[] font = FontCollection._a._innerArray;

        for (int i = 0; i < nCount; ++i)
        {
          var fontScript = font[i];
          writer.WriteStartElement(prefix, "font", null);
          writer.WriteAttributeString("script", fontScript._script);
          writer.WriteAttributeString("typeface", fontScript._typeface);
          writer.WriteEndElement();
        }
      }
      writer.WriteEndElement();
    }

    public void WriteFontScheme(XmlWriter writer, ThemeFontScheme fontScheme)
    {
      writer.WriteStartElement(prefix, "fontScheme", null);
      writer.WriteAttributeString("name", fontScheme.Name);
      WriteFonts(writer, fontScheme.Major, "majorFont");
      WriteFonts(writer, fontScheme.Minor, "minorFont");
      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when the text is null; an empty string gives an empty element, and any other
    /// text is written raw inside it. The prefix parameter shadows the class constant, and the
    /// element name defaults to objectDefaults.
    /// </summary>
    public void WriteObjectDefault(XmlWriter writer, string objectDefaults, string prefix, string name)
    {
      if (objectDefaults != null)
      {
        writer.WriteStartElement(prefix, name?? "objectDefaults", null);
        if (objectDefaults.Length != 0)
        {
          writer.WriteRaw(objectDefaults);
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// The element is always written, and it stays empty for a null or empty string.
    /// </summary>
    public void WriteExtraColorSchemeList(XmlWriter writer, string extraColorSchemeLst)
    {
      writer.WriteStartElement(prefix, "extraClrSchemeLst", null);
      if (!string.IsNullOrEmpty(extraColorSchemeLst))
      {
        writer.WriteRaw(extraColorSchemeLst);
      }
      writer.WriteEndElement();
    }
  }
}
