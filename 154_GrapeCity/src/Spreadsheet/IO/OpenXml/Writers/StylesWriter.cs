using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Writes the styles part and holds steps of the styles part's writing that other writers share.
  /// </summary>
  internal class StylesWriter : PackagePartWriter<WorkbookStyleStorage>
  {
    /// <summary>
    /// The normal style only (what StylesReader needs to read the sheets): its font, the two fills the format
    /// reserves (none, gray125), an empty border, one cell style format and one cell format on them, the Normal cell
    /// style. The workbook's other formats are not written.
    /// </summary>
    public override void Save(WorkbookStyleStorage styles, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context)
    {
      using (XmlWriter writer = GetWriter(packagePart))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("styleSheet", WorkbookWriter.MainNamespace);
        writer.WriteStartElement("fonts");
        writer.WriteAttributeString("count", "1");
        OpenXmlHelper.WriteFontData(writer, context, "font", "name", ref styles._normalStyleFormat._font);
        writer.WriteEndElement();
        writer.WriteStartElement("fills");
        writer.WriteAttributeString("count", "2");
        foreach (string pattern in new[] { "none", "gray125" })
        {
          writer.WriteStartElement("fill");
          writer.WriteStartElement("patternFill");
          writer.WriteAttributeString("patternType", pattern);
          writer.WriteEndElement();
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteStartElement("borders");
        writer.WriteAttributeString("count", "1");
        writer.WriteStartElement("border");
        foreach (string side in new[] { "left", "right", "top", "bottom", "diagonal" })
          writer.WriteElementString(side, string.Empty);
        writer.WriteEndElement();
        writer.WriteEndElement();
        foreach (string formats in new[] { "cellStyleXfs", "cellXfs" })
        {
          writer.WriteStartElement(formats);
          writer.WriteAttributeString("count", "1");
          writer.WriteStartElement("xf");
          writer.WriteAttributeString("numFmtId", "0");
          writer.WriteAttributeString("fontId", "0");
          writer.WriteAttributeString("fillId", "0");
          writer.WriteAttributeString("borderId", "0");
          if (formats == "cellXfs")
            writer.WriteAttributeString("xfId", "0");
          writer.WriteEndElement();
          writer.WriteEndElement();
        }
        writer.WriteStartElement("cellStyles");
        writer.WriteAttributeString("count", "1");
        writer.WriteStartElement("cellStyle");
        writer.WriteAttributeString("name", "Normal");
        writer.WriteAttributeString("xfId", "0");
        writer.WriteAttributeString("builtinId", "0");
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    private static readonly string[] BorderStyleNames =
    {
      "none", "thin", "medium", "dashed", "dotted", "thick", "double", "hair", "mediumDashed",
      "dashDot", "mediumDashDot", "dashDotDot", "mediumDashDotDot", "slantDashDot",
    };

    /// <summary>
    /// The parts a dxf sets, inside the dxf element the caller writes, in CT_Dxf's order (font, numFmt, fill,
    /// alignment, protection, border): what OpenXmlHelper.ReadDxf reads back. A number format with no id of the
    /// workbook (a built-in code) takes the built-in id of its code, and is left out when no built-in has it.
    /// </summary>
    internal static void WriteDxf(XmlWriter writer, WorkbookStyleStorage styleStorage, DifferentialFormatStorage differentialFormats, ExportContext context, int dxfId)
    {
      StyleData styleData = differentialFormats.Get(dxfId);
      var format = new StyleFormat(styleStorage, ref styleData);
      int attributes = format._attributes;
      var culture = CultureInfo.InvariantCulture;

      if ((attributes & StyleFormat.ATTR_FONT) != 0)
        OpenXmlHelper.WriteFontData(writer, context, "font", "name", ref format._font);

      if ((attributes & StyleFormat.ATTR_NUMBER_FORMAT) != 0)
      {
        int id = format._numFmt._id;
        string code = format._numFmt._formatString;
        if (id < 0 && code != null)
        {
          var builtIns = BuiltInNumberFormats._builtInNumberFormats;
          for (int i = 0; i < builtIns.Length; i++)
          {
            if (builtIns[i]._formatString == code)
            {
              id = i;
              break;
            }
          }
        }
        if (id >= 0)
        {
          writer.WriteStartElement("numFmt");
          writer.WriteAttributeString("numFmtId", id.ToString(culture));
          writer.WriteAttributeString("formatCode", code ?? BuiltInNumberFormats.GetBuiltInNumberFormatRef(id)._formatString ?? "General");
          writer.WriteEndElement();
        }
      }

      if ((attributes & StyleFormat.ATTR_FILL) != 0)
        WriteDxfFill(writer, context, ref format);

      if ((attributes & StyleFormat.ATTR_ALIGNMENT) != 0)
        WriteAlignment(writer, ref format._alignment);

      if ((attributes & StyleFormat.ATTR_PROTECTION) != 0)
      {
        var protection = format._protection;
        writer.WriteStartElement("protection");
        if ((protection._flags & CellProtectionAttributes.Locked) != 0)
          writer.WriteAttributeString("locked", protection.Locked ? "1" : "0");
        if ((protection._flags & CellProtectionAttributes.FormulaHidden) != 0)
          writer.WriteAttributeString("hidden", protection.FormulaHidden ? "1" : "0");
        writer.WriteEndElement();
      }

      if ((attributes & StyleFormat.ATTR_BORDER) != 0)
        WriteBorder(writer, context, ref format._border);
    }

    // A patternFill (fgColor the pattern colour, bgColor the background) or, for the gradient kinds, a gradientFill.
    private static void WriteDxfFill(XmlWriter writer, ExportContext context, ref StyleFormat format)
    {
      var culture = CultureInfo.InvariantCulture;
      var fill = format._fill;
      writer.WriteStartElement("fill");
      if (fill._patternType == PatternType.LinearGradient || fill._patternType == PatternType.RectangularGradient)
      {
        var gradient = format._gradientFillEffect;
        writer.WriteStartElement("gradientFill");
        if (gradient._gradientType == GradientType.Rectangular)
        {
          writer.WriteAttributeString("type", "path");
          writer.WriteAttributeString("left", gradient._left.ToString("R", culture));
          writer.WriteAttributeString("right", gradient._right.ToString("R", culture));
          writer.WriteAttributeString("top", gradient._top.ToString("R", culture));
          writer.WriteAttributeString("bottom", gradient._bottom.ToString("R", culture));
        }
        else if (gradient._degree != 0)
        {
          writer.WriteAttributeString("degree", gradient._degree.ToString("R", culture));
        }
        for (int i = 0, count = gradient._stops.Length; i < count; i++)
        {
          var stop = gradient._stops._innerArray[i];
          writer.WriteStartElement("stop");
          writer.WriteAttributeString("position", stop._position.ToString("R", culture));
          writer.WriteCT_Color(context, "color", stop._color);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
      else
      {
        writer.WriteStartElement("patternFill");
        if (fill._patternType >= PatternType.None && fill._patternType <= PatternType.Gray0625)
        {
          string name = fill._patternType.ToString();
          writer.WriteAttributeString("patternType", char.ToLowerInvariant(name[0]) + name.Substring(1));
        }
        writer.WriteCT_Color(context, "fgColor", fill._patternColor);
        writer.WriteCT_Color(context, "bgColor", fill._backgroundColor);
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }

    // The alignment parts the format sets (textRotation below 0 as 90 - value, as ReadAlignment reads it back).
    private static void WriteAlignment(XmlWriter writer, ref Alignment alignment)
    {
      var culture = CultureInfo.InvariantCulture;
      var flags = alignment._flags;
      writer.WriteStartElement("alignment");
      if ((flags & AlignmentAttributes.HAlignment) != 0)
        writer.WriteAttributeString("horizontal", UnparseHorizontalAlignment(alignment.HAlignment));
      if ((flags & AlignmentAttributes.VAlignment) != 0)
        writer.WriteAttributeString("vertical", UnparseVerticalAlignment(alignment.VAlignment));
      if ((flags & AlignmentAttributes.TextRotation) != 0)
      {
        int rotation = alignment.TextRotation;
        writer.WriteAttributeString("textRotation", (rotation >= 0 ? rotation : 90 - rotation).ToString(culture));
      }
      if ((flags & AlignmentAttributes.WrapText) != 0)
        writer.WriteAttributeString("wrapText", alignment.WrapText ? "1" : "0");
      if ((flags & AlignmentAttributes.Indent) != 0)
        writer.WriteAttributeString("indent", alignment.Indent.ToString(culture));
      if ((flags & AlignmentAttributes.RelativeIndent) != 0)
        writer.WriteAttributeString("relativeIndent", alignment.RelativeIndent.ToString(culture));
      if ((flags & AlignmentAttributes.JustifyLastLine) != 0)
        writer.WriteAttributeString("justifyLastLine", alignment.JustifyLastLine ? "1" : "0");
      if ((flags & AlignmentAttributes.ShrinkToFit) != 0)
        writer.WriteAttributeString("shrinkToFit", alignment.ShrinkToFit ? "1" : "0");
      if ((flags & AlignmentAttributes.ReadingOrder) != 0)
        writer.WriteAttributeString("readingOrder", ((int)alignment.ReadingOrder).ToString(culture));
      writer.WriteEndElement();
    }

    private static string UnparseHorizontalAlignment(HorizontalAlignment value)
    {
      switch (value)
      {
        case HorizontalAlignment.Left: return "left";
        case HorizontalAlignment.Center: return "center";
        case HorizontalAlignment.Right: return "right";
        case HorizontalAlignment.Fill: return "fill";
        case HorizontalAlignment.Justify: return "justify";
        case HorizontalAlignment.CenterAcrossSelection: return "centerContinuous";
        case HorizontalAlignment.Distributed: return "distributed";
        default: return "general";
      }
    }

    private static string UnparseVerticalAlignment(VerticalAlignment value)
    {
      switch (value)
      {
        case VerticalAlignment.Top: return "top";
        case VerticalAlignment.Center: return "center";
        case VerticalAlignment.Justify: return "justify";
        case VerticalAlignment.Distributed: return "distributed";
        default: return "bottom";
      }
    }

    // The border's flags and the sides it sets in CT_Border's order; a side set to no line is an element with no style.
    private static void WriteBorder(XmlWriter writer, ExportContext context, ref Border border)
    {
      writer.WriteStartElement("border");
      if (border.DiagonalUp)
        writer.WriteAttributeString("diagonalUp", "1");
      if (border.DiagonalDown)
        writer.WriteAttributeString("diagonalDown", "1");
      if (border.Outline)
        writer.WriteAttributeString("outline", "1");
      WriteBorderLine(writer, context, "left", border._left);
      WriteBorderLine(writer, context, "right", border._right);
      WriteBorderLine(writer, context, "top", border._top);
      WriteBorderLine(writer, context, "bottom", border._bottom);
      WriteBorderLine(writer, context, "diagonal", border._diagonal);
      WriteBorderLine(writer, context, "vertical", border._vertical);
      WriteBorderLine(writer, context, "horizontal", border._horizontal);
      writer.WriteEndElement();
    }

    private static void WriteBorderLine(XmlWriter writer, ExportContext context, string side, BorderLine line)
    {
      if (line.IsEmpty())
        return;
      writer.WriteStartElement(side);
      int style = (int)line._style;
      if (style > 0 && style < BorderStyleNames.Length)
      {
        writer.WriteAttributeString("style", BorderStyleNames[style]);
        writer.WriteCT_Color(context, "color", line._color);
      }
      writer.WriteEndElement();
    }
  }
}
