/*
 * Reads the package's xl/metadata.xml into a MetadataBuilder and stores it in workbook.Parent.
 * ParseMetadata walks the document with one XmlReader and hands each section to its own parser:
 * metadata types, metadata strings, MDX metadata, future metadata blocks, and the cell and value
 * metadata record lists. Most section parsers finish on or inside the element they read, so the
 * main loop's next Read continues from there. ParseXDA uses ReadOuterXml, which leaves the reader
 * already on the following node, and the localEnd flag tells the main loop to skip one Read so
 * that node is not passed over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Excel.Core.Style;

namespace GrapeCity.Documents.Excel
{
  internal static class MetadataReader
  {
    internal const string MetadataPartPath = "xl/metadata.xml";

    /// <summary>
    /// When the part is absent, workbook.Parent is left as it was.
    /// </summary>
    public static void LoadMetadata(IPackageArchive package, WorkbookDocument workbook)
    {
      var part = package.OpenEntry(MetadataPartPath);
      if (part != null)
      {
        using (var xmlReader = XmlReader.Create(part.OpenStream()))
        {
          workbook.Parent = ParseMetadata(xmlReader);
        }
      }
    }

    /// <summary>
    /// The loop ends on EOF, not on Read's return value. localEnd lasts one pass: when it is true,
    /// the reader already sits on an unread node, so Read is skipped once. Elements that no section
    /// parser consumes, the root among them, are stepped into, so a matching element name is
    /// handled at any depth.
    /// </summary>
    private static MetadataBuilder ParseMetadata(XmlReader xmlReader)
    {
      MetadataBuilder model = new MetadataBuilder();
      bool localEnd = false;

      while (true)
      {
        if (!localEnd)
        {
          xmlReader.Read();
        }

        if (xmlReader.EOF)
        {
          break;
        }
        localEnd = false;
        if (xmlReader.NodeType != XmlNodeType.Element)
        {
          continue;
        }

        switch (xmlReader.LocalName)
        {
          case "metadataTypes":
            model.FeatureProperties = ParseMetadataTypes(xmlReader);
            break;
          case "metadataStrings":
            model.Styles = ParseMetadataStrings(xmlReader);
            break;
          case "mdxMetadata":
            model.CellMetadata = ParseMdxMetaData(xmlReader);
            break;
          case "futureMetadata":
            // future is null when futureMetadata has no name attribute. In that case localEnd
            // stays false and the normal Read follows.
            var future = ParseFutureMetaData(xmlReader, out localEnd);
            if ( future != null )
            {
              model.Parts.Add( future );
            }
            break;
          case "cellMetadata":
            model.PartLinks = ParseCellMetaData(xmlReader);
            break;
          case "valueMetadata":
            // cellMetadata and valueMetadata have the same rc record layout, so one parser fills
            // both lists.
            model.ValueLinks = ParseCellMetaData(xmlReader);
            break;
        }
      }

      return model;
    }

    /// <summary>
    /// Follows the shape shared by ParseMdx, ParseTupleModel, ParseMsModel and
    /// ParseMetadataStrings. It reads the attributes, moves back to the element, and returns there
    /// if the element is self-closing. Otherwise it reads forward, parses each matching child, and
    /// stops once the reader's depth drops to the block's own. A self-closing block keeps only its
    /// count, and a block with no count leaves Count at its default.
    /// </summary>
    private static CellMetadataBlock ParseMdxMetaData(XmlReader xmlReader)
    {
      var mdxMetaData = new CellMetadataBlock();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return mdxMetaData;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        if (xmlReader.LocalName == "count")
        {
          mdxMetaData.Count = xmlReader.ReadContentAsInt();
        }
      }

      // Attribute navigation leaves the reader on an attribute, so IsEmptyElement and Depth must
      // be read from the element itself.
      xmlReader.MoveToElement();
      if (xmlReader.IsEmptyElement)
      {
        return mdxMetaData;
      }

      var endDepth = xmlReader.Depth;
      while (xmlReader.Read())
      {
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }

        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "mdx")
        {
          mdxMetaData.Items.Add(ParseMdx(xmlReader));
        }
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }
      }

      xmlReader.MoveToElement();
      return mdxMetaData;
    }

    /// <summary>
    /// Fills one mdx entry from its n and f attributes and its t, ms, p and k children. A child
    /// that appears more than once overwrites the earlier value.
    /// </summary>
    private static MetadataEntry ParseMdx(XmlReader xmlReader)
    {
      var mdx = new MetadataEntry();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return mdx;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        switch (xmlReader.LocalName)
        {
          case "n":
            mdx.Index = xmlReader.ReadContentAsInt();
            break;
          case "f":
            // Enum.Parse is case-sensitive and throws when the text matches no ValueKind3 member
            // name or number.
            mdx.Reference = (ValueKind3)Enum.Parse(typeof(ValueKind3), xmlReader.ReadContentAsString());
            break;
        }
      }

      xmlReader.MoveToElement();
      if (xmlReader.IsEmptyElement)
      {
        return mdx;
      }

      var endDepth = xmlReader.Depth;
      while (xmlReader.Read())
      {
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }

        if (xmlReader.NodeType == XmlNodeType.Element)
        {
          switch (xmlReader.LocalName)
          {
            case "t":
              mdx.Header = ParseTupleModel(xmlReader);
              break;
            case "ms":
              mdx.Body = ParseMsModel(xmlReader);
              break;
            case "p":
              mdx.Extent = ParseMdxPoint(xmlReader);
              break;
            case "k":
              mdx.Anchor = ParseMdxKPIModel(xmlReader);
              break;
          }
        }

        if (xmlReader.Depth <= endDepth)
        {
          break;
        }
      }

      xmlReader.MoveToElement();
      return mdx;
    }

    /// <summary>
    /// The bc and fc attributes are kept as the UTF-8 bytes of their text, not decoded any further.
    /// Each n child adds one EntryLink, in document order.
    /// </summary>
    private static ImageRecord ParseTupleModel(XmlReader xmlReader)
    {
      var tuple = new ImageRecord();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return tuple;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        switch (xmlReader.LocalName)
        {
          case "c":
            tuple.Id = xmlReader.ReadContentAsInt();
            break;
          case "ct":
            tuple.Name = xmlReader.ReadContentAsString();
            break;
          case "si":
            tuple.Offset = xmlReader.ReadContentAsInt();
            break;
          case "fi":
            tuple.Length = xmlReader.ReadContentAsInt();
            break;
          case "bc":
            tuple.Data = Encoding.UTF8.GetBytes(xmlReader.ReadContentAsString());
            break;
          case "fc":
            tuple.Thumbnail = Encoding.UTF8.GetBytes(xmlReader.ReadContentAsString());
            break;
          case "i":
            tuple.HasData = xmlReader.ReadContentAsBoolean();
            break;
          case "u":
            tuple.HasThumbnail = xmlReader.ReadContentAsBoolean();
            break;
          case "st":
            tuple.IsHidden = xmlReader.ReadContentAsBoolean();
            break;
          case "b":
            tuple.IsLocked = xmlReader.ReadContentAsBoolean();
            break;
        }
      }

      xmlReader.MoveToElement();
      if (xmlReader.IsEmptyElement)
      {
        return tuple;
      }

      var endDepth = xmlReader.Depth;
      while (xmlReader.Read())
      {
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }

        if (xmlReader.NodeType == XmlNodeType.Element)
        {
          if (xmlReader.LocalName == "n")
          {
            tuple.Entries.Add(ParseMdxNUnit(xmlReader));
          }
        }

        if (xmlReader.Depth <= endDepth)
        {
          break;
        }
      }

      xmlReader.MoveToElement();
      return tuple;
    }

    /// <summary>
    /// Reads the ns, c and o attributes of an ms element, with o parsed by name into
    /// ComparisonKind. Each n child adds one item.
    /// </summary>
    private static EntryGroup ParseMsModel(XmlReader xmlReader)
    {
      var set = new EntryGroup();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return set;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        switch (xmlReader.LocalName)
        {
          case "ns":
            set.Id = xmlReader.ReadContentAsInt();
            break;
          case "c":
            set.Level = xmlReader.ReadContentAsInt();
            break;
          case "o":
            set.Parent = (ComparisonKind)Enum.Parse(typeof(ComparisonKind), xmlReader.ReadContentAsString());
            break;
        }
      }

      xmlReader.MoveToElement();
      if (xmlReader.IsEmptyElement)
      {
        return set;
      }

      var endDepth = xmlReader.Depth;
      while (xmlReader.Read())
      {
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }

        if (xmlReader.NodeType == XmlNodeType.Element)
        {
          if (xmlReader.LocalName == "n")
          {
            set.Items.Add(ParseMdxNUnit(xmlReader));
          }
        }

        if (xmlReader.Depth <= endDepth)
        {
          break;
        }
      }

      xmlReader.MoveToElement();
      return set;
    }

    /// <summary>
    /// Reads attributes only. Any children stay unread and are met by the caller's loop, which
    /// ignores names it does not match.
    /// </summary>
    private static EntrySize ParseMdxPoint(XmlReader xmlReader)
    {
      var point = new EntrySize();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return point;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        switch (xmlReader.LocalName)
        {
          case "n":
            point.Width = xmlReader.ReadContentAsInt();
            break;
          case "np":
            point.Height = xmlReader.ReadContentAsInt();
            break;
        }
      }

      xmlReader.MoveToElement();
      return point;
    }

    /// <summary>
    /// Reads the n, np and p attributes, with p parsed by name into SeriesKind. Like ParseMdxPoint,
    /// it leaves any children to the caller.
    /// </summary>
    private static EntryPosition ParseMdxKPIModel(XmlReader xmlReader)
    {
      var mdxKpi = new EntryPosition();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return mdxKpi;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        switch (xmlReader.LocalName)
        {
          case "n":
            mdxKpi.X = xmlReader.ReadContentAsInt();
            break;
          case "np":
            mdxKpi.Y = xmlReader.ReadContentAsInt();
            break;
          case "p":
            mdxKpi.Detail = (SeriesKind)Enum.Parse(typeof(SeriesKind), xmlReader.ReadContentAsString());
            break;
        }
      }

      xmlReader.MoveToElement();
      return mdxKpi;
    }

    private static EntryLink ParseMdxNUnit(XmlReader xmlReader)
    {
      var nUnit = new EntryLink();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return nUnit;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        switch (xmlReader.LocalName)
        {
          case "x":
            nUnit.Target = xmlReader.ReadContentAsInt();
            break;
          case "s":
            nUnit.IsActive = xmlReader.ReadContentAsBoolean();
            break;
        }
      }

      xmlReader.MoveToElement();
      return nUnit;
    }

    /// <summary>
    /// Adds one StyleName per s child and takes Count from the count attribute. The list is not
    /// checked against that count.
    /// </summary>
    private static StyleTable2 ParseMetadataStrings(XmlReader xmlReader)
    {
      var strings = new StyleTable2();
      if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
      {
        return strings;
      }

      while (xmlReader.MoveToNextAttribute())
      {
        if (xmlReader.LocalName == "count")
        {
          strings.Count = xmlReader.ReadContentAsInt();
        }
      }

      xmlReader.MoveToElement();
      if (xmlReader.IsEmptyElement)
      {
        return strings;
      }

      var endDepth = xmlReader.Depth;
      while (xmlReader.Read())
      {
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }

        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "s")
        {
          strings.Styles.Add(ParseMdsStr(xmlReader));
        }
        if (xmlReader.Depth <= endDepth)
        {
          break;
        }
      }

      xmlReader.MoveToElement();
      return strings;
    }

    static Core.Style.StyleName ParseMdsStr(XmlReader reader)
    {
      Core.Style.StyleName metadataString = new Core.Style.StyleName();

      if (reader.IsEmptyElement && !reader.HasAttributes)
      {
        return metadataString;
      }
      while (reader.MoveToNextAttribute())
      {
        switch (reader.LocalName)
        {
          case "v":
            metadataString.Name = reader.ReadContentAsString();
            break;
        }
      }

      reader.MoveToElement();
      return metadataString;
    }

    /// <summary>
    /// Reads until the reader climbs back to the metadataTypes depth and adds one FeatureProperty
    /// per metadataType element. Each known attribute is copied into its FeatureProperty member as
    /// listed below, and unknown attributes are ignored.
    /// </summary>
    private static List<FeatureProperty> ParseMetadataTypes(XmlReader xmlReader)
    {
      var tps = new List<FeatureProperty>();
      var endDepth = xmlReader.Depth;
      while (xmlReader.Read() && xmlReader.Depth > endDepth)
      {
        if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "metadataType")
        {
          var metadataType = new FeatureProperty();

          while (xmlReader.MoveToNextAttribute())
          {
            switch (xmlReader.LocalName)
            {
              case "name":
                metadataType.Name = xmlReader.ReadContentAsString();
                break;
              case "minSupportedVersion":
                metadataType.Version = xmlReader.ReadContentAsInt();
                break;
              case "copy":
                metadataType.IsEnabled = xmlReader.ReadContentAsBoolean();
                break;
              case "pasteAll":
                metadataType.IsRequired = xmlReader.ReadContentAsBoolean();
                break;
              case "pasteValues":
                metadataType.IsHidden = xmlReader.ReadContentAsBoolean();
                break;
              case "merge":
                metadataType.IsReadOnly = xmlReader.ReadContentAsBoolean();
                break;
              case "splitFirst":
                metadataType.IsRecalculated = xmlReader.ReadContentAsBoolean();
                break;
              case "rowColShift":
                metadataType.IsSaved = xmlReader.ReadContentAsBoolean();
                break;
              case "clearFormats":
                metadataType.IsSupported = xmlReader.ReadContentAsBoolean();
                break;
              case "clearComments":
                metadataType.IsExported = xmlReader.ReadContentAsBoolean();
                break;
              case "assign":
                metadataType.IsDefault = xmlReader.ReadContentAsBoolean();
                break;
              case "coerce":
                metadataType.IsInternal = xmlReader.ReadContentAsBoolean();
                break;
              case "cellMeta":
                metadataType.IsLegacy = xmlReader.ReadContentAsBoolean();
                break;
            }
          }

          tps.Add(metadataType);
        }
      }

      return tps;
    }

    /// <summary>
    /// Decides the part type from the first name attribute. XLDAPR and XLRICHVALUE get typed
    /// parsers, and any other name is stored as raw XML. Returns null when no name attribute
    /// exists.
    /// </summary>
    private static MetadataPart ParseFutureMetaData(XmlReader xmlReader, out bool localEnd)
    {
      localEnd = false;

      while ( xmlReader.MoveToNextAttribute() )
      {
        if ( xmlReader.LocalName == "name" )
        {
          string name = xmlReader.ReadContentAsString();
          if ( name == "XLDAPR" )
          {
            return ParseXLDAPR( xmlReader );
          }
          else if ( name == "XLRICHVALUE" )
          {
            return ParseXLRICHVALUE( xmlReader );
          }

          localEnd = true;

          // otherwise it's xda.
          return ParseXDA( xmlReader );
        }
      }

      return null;
    }

    /// <summary>
    /// The reader arrives on the name attribute, so it moves back to the element before taking the
    /// depth. Each dynamicArrayProperties element adds one DynamicArrayFlags, in document order,
    /// until the reader leaves the futureMetadata element.
    /// </summary>
    private static DynamicArrayPart ParseXLDAPR( XmlReader xmlReader )
    {
      DynamicArrayPart xldarr = new DynamicArrayPart();
      xmlReader.MoveToElement();
      var endDepth = xmlReader.Depth;

      while ( xmlReader.Read() && xmlReader.Depth > endDepth )
      {
        if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "dynamicArrayProperties" )
        {
          DynamicArrayFlags prop = new DynamicArrayFlags();

          while ( xmlReader.MoveToNextAttribute() )
          {
            switch ( xmlReader.LocalName )
            {
              case "fDynamic":
                prop.IsDynamic = xmlReader.ReadContentAsBoolean();
                break;
              case "fCollapsed":
                prop.IsAnchor = xmlReader.ReadContentAsBoolean();
                break;
            }
          }
          xldarr.Entries.Add( prop );
        }
      }
      return xldarr;
    }

    /// <summary>
    /// Moves back from the name attribute to the element, then adds one RichValueEntry per rvb
    /// element, with Index taken from its i attribute.
    /// </summary>
    private static RichValuePart ParseXLRICHVALUE( XmlReader xmlReader )
    {
      var rvb = new RichValuePart();

      xmlReader.MoveToElement();

      var endDepth = xmlReader.Depth;

      while ( xmlReader.Read() && xmlReader.Depth > endDepth )
      {
        if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "rvb" )
        {
          var rv = new RichValueEntry();

          while ( xmlReader.MoveToNextAttribute() )
          {
            if ( xmlReader.LocalName == "i" )
            {
              rv.Index = xmlReader.ReadContentAsInt();
            }
          }

          rvb.Entries.Add( rv );
        }
      }

      return rvb;
    }

    /// <summary>
    /// ReadOuterXml returns the whole element with its children as markup and moves the reader past
    /// its end, which is why the caller sets localEnd.
    /// </summary>
    private static MetadataPart ParseXDA(System.Xml.XmlReader xmlReader)
    {
      var metadataRef = new MetadataPart();
      xmlReader.MoveToElement();

      metadataRef.PartName = xmlReader.ReadOuterXml();

      return metadataRef;
    }

    /// <summary>
    /// Reads until the reader climbs back to the section's depth. Each rc element at any depth
    /// below adds one PartLink, with t stored as PartIndex and v as Position.
    /// </summary>
    private static List<PartLink> ParseCellMetaData( XmlReader xmlReader )
    {
      var cellMetadata = new List<PartLink>();
      var endDepth = xmlReader.Depth;
      while ( xmlReader.Read() && xmlReader.Depth > endDepth )
      {
        if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "rc" )
        {
          PartLink rc = new PartLink();
          while ( xmlReader.MoveToNextAttribute() )
          {
            switch ( xmlReader.LocalName )
            {
              case "t":
                rc.PartIndex = xmlReader.ReadContentAsInt();
                break;
              case "v":
                rc.Position = xmlReader.ReadContentAsInt();
                break;
            }
          }

          cellMetadata.Add( rc );
        }
      }

      return cellMetadata;
    }
  }
}
