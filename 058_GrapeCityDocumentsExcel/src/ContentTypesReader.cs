/*
 * Reads the package's [Content_Types].xml part and turns each Default and Override element into a
 * ContentTypeEntry, in document order. ReadContentTypes finds the part, opens one XmlReader over
 * it and passes a shared list to ReadEntries. ReadEntries sends each matching element to
 * ReadDefault or ReadOverride, which append to that list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
  internal static class ContentTypesReader
  {
    private static readonly string ContentTypesPartName = "[Content_Types].xml";

    public static IReadOnlyList<ContentTypeEntry> ReadContentTypes(IPackageArchive archive)
    {
      // The list is fully built inside both using blocks. The stream and the reader are disposed
      // only after parsing ends, and the returned list holds no reference to either.
      using (Stream stream = ContentTypesReader.FindPart(archive, ContentTypesReader.ContentTypesPartName).OpenStream())
      {
        using (XmlReader reader = XmlReader.Create(stream))
        {
          List<ContentTypeEntry> itemList = new List<ContentTypeEntry>();
          ContentTypesReader.ReadEntries(reader, itemList);
          return itemList;
        }
      }
    }

    private static IPackageEntry FindPart(IPackageArchive archive, string name)
    {
      IPackageEntry entry = archive.OpenEntry(ContentTypesReader.ContentTypesPartName);
      if (entry != null)
        return entry;
      // Falls back to a case-insensitive scan of all entries, so a part stored with different
      // letter case is still found.
      foreach (IPackageEntry part in archive.GetEntries())
      {
        if (string.Equals(name, part.Name, StringComparison.OrdinalIgnoreCase))
          return part;
      }
      return null;
    }

    private static void ReadEntries(XmlReader reader, List<ContentTypeEntry> entries)
    {
      int depth = reader.Depth;
      bool flag = false;
      while (reader.Read())
      {
        // Once a Default or Override element has been seen, the first node at or above the
        // reader's starting depth ends the scan. Elements with any other name are skipped.
        if (flag && reader.Depth <= depth)
          break;
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.LocalName == "Default")
          {
            flag = true;
            ContentTypesReader.ReadDefault(reader, entries);
          }
          else if (reader.LocalName == "Override")
          {
            flag = true;
            ContentTypesReader.ReadOverride(reader, entries);
          }
        }
      }
    }

    private static void ReadOverride(XmlReader reader, List<ContentTypeEntry> entries)
    {
      // An element without attributes adds nothing. Otherwise an entry is always added, with null
      // for any attribute that is missing.
      if (!reader.HasAttributes)
        return;
      string str1 = null;
      string str2 = null;
      while (reader.MoveToNextAttribute())
      {
        if (reader.Name == "PartName")
          str1 = reader.Value;
        else if (reader.Name == "ContentType")
          str2 = reader.Value;
      }
      ContentTypeEntry entry = ContentTypeEntry.CreateOverride(str1, str2);
      entries.Add(entry);
    }

    private static void ReadDefault(XmlReader reader, List<ContentTypeEntry> entries)
    {
      if (!reader.HasAttributes)
        return;
      string str1 = null;
      string str2 = null;
      while (reader.MoveToNextAttribute())
      {
        if (reader.Name == "Extension")
          str1 = reader.Value;
        else if (reader.Name == "ContentType")
          str2 = reader.Value;
      }
      ContentTypeEntry entry = ContentTypeEntry.CreateDefault(str1, str2);
      entries.Add(entry);
    }
  }
}
