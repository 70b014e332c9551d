/*
 * Writes a ThemeDefinition as a DrawingML theme document into the archive entry
 * "xl/theme/theme1.xml". WriteThemePart opens that entry's stream and writes the root theme
 * element with the theme's name. Inside themeElements it calls the color, font and format scheme
 * writers in that order, then writes objectDefaults, an empty extraClrSchemeLst and extLst. All
 * helpers share one XmlWriter and pass null namespaces, so they depend on the "a" prefix that the
 * root element binds. Raw XML held by the theme is copied into the output verbatim.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
  internal static class ThemeXmlWriter
  {
    #region fields

    /// <summary>
    /// The root element binds this prefix to the DrawingML main namespace, and every later element
    /// written with it and a null namespace resolves to that binding.
    /// </summary>
    internal const string DrawingPrefix = "a";
    /// <summary>
    /// This prefix is not bound at the root; the writer declares it on each themeFamily element
    /// that uses it.
    /// </summary>
    internal const string ThemeFamilyPrefix = "thm15";
    internal const string XmlnsName = "xmlns";

    #endregion

    #region methods

    internal static void WriteThemePart(IPackageArchive archive, ThemeDefinition theme)
    {
        IPackageEntry fileHandle = archive.GetEntry("xl/theme/theme1.xml");
        var xmlWriterSettings = new System.Xml.XmlWriterSettings();
        // The parameterless UTF8Encoding writes no byte order mark, and the XML declaration names
        // utf-8.
        xmlWriterSettings.Encoding = new System.Text.UTF8Encoding();
        using (var content = fileHandle.OpenStream())
        using (var writer = System.Xml.XmlWriter.Create(content, xmlWriterSettings))
        {
            // Passing true adds standalone="yes" to the declaration.
            writer.WriteStartDocument(true);

            writer.WriteStartElement("a", "theme", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // The explicit xmlns:a matches the namespace the element was just started in; a
            // different value for the same prefix would make XmlWriter throw.
            writer.WriteAttributeString(XmlnsName, DrawingPrefix, null, "http://schemas.openxmlformats.org/drawingml/2006/main");
            writer.WriteAttributeString("name", theme.Name);

            // With a null namespace, XmlWriter looks up the "a" prefix in scope, so this element
            // lands in the drawing namespace bound just above.
            writer.WriteStartElement(DrawingPrefix, "themeElements", null);
            // The schema fixes the order of these three children as clrScheme, fontScheme,
            // fmtScheme, so the calls must not be reordered.
            WriteColorScheme(writer, theme);
            WriteFontScheme(writer, theme);
            WriteFormatScheme(writer, theme);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "objectDefaults", null);
            // ObjectDefaults is inserted unescaped, so it must already be well-formed XML; when it
            // is null or empty, an empty objectDefaults element is written.
            if (!string.IsNullOrEmpty(theme.ObjectDefaults))
            {
                writer.WriteRaw(theme.ObjectDefaults);
            }
            writer.WriteEndElement();

            // extraClrSchemeLst and extLst are always emitted, even when they are empty.
            writer.WriteStartElement(DrawingPrefix, "extraClrSchemeLst", null);
            writer.WriteEndElement();
            writer.WriteStartElement(DrawingPrefix, "extLst", null);
            WriteExtensionList(writer, theme);
            writer.WriteEndElement();
            writer.WriteEndElement();
            // WriteEndDocument would also close any element still open, but every start above is
            // matched explicitly.
            writer.WriteEndDocument();
        }
    }

    private static void WriteExtensionList(XmlWriter writer, ThemeDefinition theme)
    {
      var extensionList = theme.Extensions;
      // A null theme.Extensions, a null inner list or an empty list writes no ext children,
      // leaving the extLst element empty.
      if (extensionList != null && extensionList.Extensions != null && extensionList.Extensions.Count > 0)
      {
          for (var i = 0; i < extensionList.Extensions.Count; i++)
          {
              var ext = extensionList.Extensions[i];
              writer.WriteStartElement(DrawingPrefix, "ext", null);
              writer.WriteAttributeString("uri", ext.ExtensionId);
              if (ext.Relation != null)
              {
                  // Because thm15 is not in scope, the writer adds an xmlns:thm15 declaration for
                  // ext.Relation.ThemeNamespace on this element.
                  writer.WriteStartElement(ThemeFamilyPrefix, "themeFamily", ext.Relation.ThemeNamespace);
                  writer.WriteAttributeString("name", ext.Relation.RelationId);
                  writer.WriteAttributeString("id", ext.Relation.ThemeName);
                  writer.WriteAttributeString("vid", ext.Relation.Version);
                  writer.WriteEndElement();
              }
              writer.WriteEndElement();
          }
      }
    }
    
    private static void WriteFormatScheme(XmlWriter writer, ThemeDefinition theme)
    {
        writer.WriteStartElement(DrawingPrefix, "fmtScheme", null);
        var formatScheme = theme.FormatScheme;
        if (formatScheme != null)
        {
            // The name attribute is written only when a format scheme exists; the raw lists below
            // are written either way.
            writer.WriteAttributeString("name", formatScheme.Name);
        }
        // Identifier is raw XML written verbatim, so it must already be a well-formed fragment in
        // the drawing namespace. Without one (no format scheme, as the built-in themes), the
        // default lists are written: the schema wants each list.
        writer.WriteRaw(string.IsNullOrEmpty(formatScheme?.Identifier) ? ThemeDefinition.CreateDefaultIdentifier() : formatScheme.Identifier);

        writer.WriteEndElement();
    }

    private static void WriteFontScheme(XmlWriter writer, ThemeDefinition theme)
    {
        writer.WriteStartElement(DrawingPrefix, "fontScheme", null);
        // theme.FontScheme is dereferenced without a null check here, so the null-conditional checks below
        // only guard qe and qf.
        writer.WriteAttributeString("name", theme.FontScheme.Name);

        // majorFont and minorFont are always emitted, and each stays empty when its FontSet is
        // null.
        writer.WriteStartElement(DrawingPrefix, "majorFont", null);
        if (theme.FontScheme?.MajorFont != null)
        {
            WriteFontSet(writer, theme.FontScheme.MajorFont);
        }
        writer.WriteEndElement();
        
        writer.WriteStartElement(DrawingPrefix, "minorFont", null);
        if (theme.FontScheme?.MinorFont != null)
        {
            WriteFontSet(writer, theme.FontScheme.MinorFont);
        }
        writer.WriteEndElement();
                
        writer.WriteEndElement();
    }

    /// <summary>
    /// Latin, EastAsian and ComplexScript are read without checks, so the caller must supply all
    /// three; the schema wants latin, ea and cs first, in this order.
    /// </summary>
    private static void WriteFontSet(XmlWriter writer, FontSet fontSet)
    {
        writer.WriteStartElement(DrawingPrefix, "latin", null);
        writer.WriteAttributeString("typeface", fontSet.Latin.Typeface);
        // panose is optional in the output: a null or empty value omits the attribute rather than
        // writing an empty one.
        if (!string.IsNullOrEmpty(fontSet.Latin.Panose))
        {
            writer.WriteAttributeString("panose", fontSet.Latin.Panose);
        }
        writer.WriteEndElement();

        writer.WriteStartElement(DrawingPrefix, "ea", null);
        writer.WriteAttributeString("typeface", fontSet.EastAsian.Typeface);
        writer.WriteEndElement();

        writer.WriteStartElement(DrawingPrefix, "cs", null);
        writer.WriteAttributeString("typeface", fontSet.ComplexScript.Typeface);
        writer.WriteEndElement();

        // A null Supplements list is treated as empty, so no font elements follow cs; otherwise
        // each entry becomes one font element in list order.
        foreach (var name in fontSet.Supplements ?? new System.Collections.Generic.List<ScriptFont>())
        {
            writer.WriteStartElement(DrawingPrefix, "font", null);
            writer.WriteAttributeString("script", name.Script);
            writer.WriteAttributeString("typeface", name.Typeface);
            writer.WriteEndElement();
        }
    }

    private static void WriteColorScheme(XmlWriter writer, ThemeDefinition theme)
    {
        writer.WriteStartElement(DrawingPrefix, "clrScheme", null);
        // theme.ColorScheme is dereferenced before any check, so a null color scheme throws here.
        writer.WriteAttributeString("name", theme.ColorScheme.Name);
        ColorScheme2 clrScheme = theme.ColorScheme;
        // The twelve slots are written only when the array holds exactly 12 colors; any other
        // length leaves clrScheme empty, with just its name attribute.
        if (clrScheme.colors.Length != 0 && clrScheme.colors.Length == 12)
        {
            // The slots are emitted in the fixed schema order dk1, lt1, dk2, lt2, accent1 to
            // accent6, hlink and folHlink, each read through the ThemeColor indexer.
            writer.WriteStartElement(DrawingPrefix, "dk1", null);
            WriteColor(writer, clrScheme[ThemeColor.Dark1]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "lt1", null);
            WriteColor(writer, clrScheme[ThemeColor.Light1]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "dk2", null);
            WriteColor(writer, clrScheme[ThemeColor.Dark2]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "lt2", null);
            WriteColor(writer, clrScheme[ThemeColor.Light2]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "accent1", null);
            WriteColor(writer, clrScheme[ThemeColor.Accent1]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "accent2", null);
            WriteColor(writer, clrScheme[ThemeColor.Accent2]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "accent3", null);
            WriteColor(writer, clrScheme[ThemeColor.Accent3]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "accent4", null);
            WriteColor(writer, clrScheme[ThemeColor.Accent4]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "accent5", null);
            WriteColor(writer, clrScheme[ThemeColor.Accent5]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix,"accent6", null);
            WriteColor(writer, clrScheme[ThemeColor.Accent6]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "hlink", null);
            WriteColor(writer, clrScheme[ThemeColor.Hyperlink]);
            writer.WriteEndElement();

            writer.WriteStartElement(DrawingPrefix, "folHlink", null);
            WriteColor(writer, clrScheme[ThemeColor.FollowedHyperlink]);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private static void WriteColor(XmlWriter writer, Color2 color)
    {
        // fj alone selects the element name: false starts srgbClr and true starts sysClr, while
        // the attributes below depend only on fk.
        if (!color.fj)
        {
            writer.WriteStartElement(DrawingPrefix, "srgbClr", null);
        }
        else
        {
            writer.WriteStartElement(DrawingPrefix, "sysClr", null);
        }
        // fk is matched without regard to case, but val is written in this exact casing, each with
        // a fixed lastClr.
        if (color.fk.Equals("windowText", StringComparison.OrdinalIgnoreCase))
        {
            writer.WriteAttributeString("val", "windowText");
            writer.WriteAttributeString("lastClr", "000000");
        }
        else if (color.fk.Equals("window", StringComparison.OrdinalIgnoreCase))
        {
            writer.WriteAttributeString("val", "window");
            writer.WriteAttributeString("lastClr", "FFFFFF");
        }
        else
        {
            // Two leading characters of the hex string are dropped and the rest is lowercased; if
            // ToHexString returned "FF1F497D", val would be "1f497d".
            writer.WriteAttributeString("val", (ExcelColor.ToHexString(color.fl)).Substring(2).ToLowerInvariant());
        }
        writer.WriteEndElement();
    }
    #endregion
  }
}
