/*
 * Loads a package's control-related parts into a WorkbookDocument as raw bytes so they can be
 * written back later. WriteControlParts reads the content-type list once and passes it to each
 * step that needs it. The steps record extension-to-content-type mappings, copy ActiveX XML parts
 * with their .bin and .rels companions, copy the VBA project and signature parts when readVba is
 * set, copy every entry under xl/embeddings/, and keep the first attached-toolbars part. Each step
 * reads whole entries through ReadPartBytes. PackagePartWriter.WriteParts later writes them out
 * under the stored names.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Documents.Excel
{
  internal class ControlPartWriter : PartNameBase
  {
    public static void WriteControlParts(IPackageArchive package, WorkbookDocument workbook, bool readVba)
    {
      IReadOnlyList<ContentTypeEntry> contentTypes = ContentTypesReader.ReadContentTypes(package);
      ReadEmbeddingTypes(workbook, contentTypes);
      ReadActiveXParts(package, workbook, contentTypes);
      // When readVba is false the VBA step is skipped, and the workbook's VBA byte properties are
      // left as they were.
      if (readVba)
        ReadVbaProject(package, workbook);
      ReadEmbeddings(package, workbook);
      ReadAttachedToolbars(contentTypes, package, workbook);
    }

    private static void ReadAttachedToolbars(IReadOnlyList<ContentTypeEntry> contentTypes, IPackageArchive package, WorkbookDocument workbook)
    {
      foreach (ContentTypeEntry entry in contentTypes)
      {
        if (entry.ContentType == "application/vnd.ms-excel.attachedToolbars")
        {
          string partName = entry.PartName;
          // Content-type part names may start with '/', so NormalizePartName strips it to get the
          // archive entry name; the stored PartName keeps the original form.
          workbook.AttachedToolbars = new AttachedToolbarsPart(entry.PartName, ReadPartBytes(package.OpenEntry(NormalizePartName(partName))));
          // Only the first entry with this content type is kept; returning here stops the search.
          return;
        }
      }
    }

    private static void ReadEmbeddingTypes(WorkbookDocument workbook, IReadOnlyList<ContentTypeEntry> contentTypes)
    {
      // Records are keyed by extension and merged into the existing dictionary; a known extension
      // keeps its record and only has ContentType replaced, so a later duplicate wins.
      Dictionary<string, EmbeddingInfo> embeddings = workbook.NamedStyles;
      foreach (ContentTypeEntry entry in contentTypes)
      {
        // Entries with a null or empty Extension carry no extension mapping and are skipped.
        if (string.IsNullOrEmpty(entry.Extension))
          continue;

        EmbeddingInfo info;
        if (!embeddings.TryGetValue(entry.Extension, out info))
        {
          info = new EmbeddingInfo();
          info.Extension = entry.Extension;
          embeddings.Add(entry.Extension, info);
        }
        info.ContentType = entry.ContentType;
      }
    }

    private static void ReadActiveXParts(IPackageArchive package, WorkbookDocument workbook, IReadOnlyList<ContentTypeEntry> contentTypes)
    {
      // The three collections are replaced on every call, which drops anything read before;
      // PackagePartWriter.WriteParts skips them only when they are null.
      workbook.ExtraParts = new List<KeyValuePair<string, byte[]>>();
      workbook.ChildLists = new Dictionary<string, byte[]>();
      workbook.Descendants = new List<KeyValuePair<string, byte[]>>();

      foreach (ContentTypeEntry entry in contentTypes)
      {
        // Only Override entries with the ActiveX XML content type are taken; entries of any other
        // kind or type are ignored.
        if (entry.Kind != "Override" || entry.ContentType != "application/vnd.ms-office.activeX+xml")
          continue;

        string partName = NormalizePartName(entry.PartName);
        IPackageEntry part = package.OpenEntry(partName);
        // Dictionary.Add throws if the same normalized name appears twice.
        workbook.ChildLists.Add(partName, ReadPartBytes(part));

        // For example, "xl/activeX/activeX1.xml" gives "xl/activeX/activeX1.bin"; if that entry is
        // null, nothing is added.
        string binName = Path.ChangeExtension(partName, ".bin");
        IPackageEntry binPart = package.OpenEntry(binName);
        if (binPart != null)
          workbook.ExtraParts.Add(new KeyValuePair<string, byte[]>(binName, ReadPartBytes(binPart)));

        string relsName = GetRelsPath(partName);
        IPackageEntry relsPart = package.OpenEntry(relsName);
        if (relsPart != null)
          workbook.Descendants.Add(new KeyValuePair<string, byte[]>(relsName, ReadPartBytes(relsPart)));
      }
    }

    internal static string GetRelsPath(string partName)
    {
      // Example: for "xl/activeX/activeX1.xml" the last '/' is at 10, so index is 11, folder is
      // "xl/activeX/" and the result is "xl/activeX/_rels/activeX1.xml.rels"; a name with no '/'
      // gives index 0 and "_rels/name.rels".
      int index = partName.LastIndexOf('/') + 1;
      string folder = partName.Substring(0, index);
      string fileName = partName.Substring(index) + ".rels";
      return folder + "_rels/" + fileName;
    }

    private static void ReadVbaProject(IPackageArchive package, WorkbookDocument workbook)
    {
      // Each VBA part sits at a fixed path and is optional; a null entry leaves its property
      // unchanged, and PackagePartWriter writes each property back to the same path.
      IPackageEntry project = package.OpenEntry("xl/vbaProject.bin");
      if (project != null)
        workbook.ContentBytes = ReadPartBytes(project);

      IPackageEntry projectRels = package.OpenEntry("xl/_rels/vbaProject.bin.rels");
      if (projectRels != null)
        workbook.CustomBytes = ReadPartBytes(projectRels);

      IPackageEntry signature = package.OpenEntry("xl/vbaProjectSignature.bin");
      if (signature != null)
        workbook.ThumbnailBytes = ReadPartBytes(signature);

      IPackageEntry signatureAgile = package.OpenEntry("xl/vbaProjectSignatureAgile.bin");
      if (signatureAgile != null)
        workbook.PreviewBytes = ReadPartBytes(signatureAgile);

      IPackageEntry signatureV3 = package.OpenEntry("xl/vbaProjectSignatureV3.bin");
      if (signatureV3 != null)
        workbook.AuxiliaryBytes = ReadPartBytes(signatureV3);
    }

    private static void ReadEmbeddings(IPackageArchive package, WorkbookDocument workbook)
    {
      // Entries are stored under their archive names, in the order the archive enumerates them.
      workbook.ExtraParts2 = new List<KeyValuePair<string, byte[]>>();
      foreach (IPackageEntry entry in EnumeratePartsWithPrefix(package, "xl/embeddings/"))
      {
        workbook.ExtraParts2.Add(new KeyValuePair<string, byte[]>(entry.Name, ReadPartBytes(entry)));
      }
    }

    public static byte[] ReadPartBytes(IPackageEntry entry)
    {
      using (Stream stream = entry.OpenStream())
      {
        using (BinaryReader reader = new BinaryReader(stream))
        {
          // The read asks for exactly entry.Size bytes; Convert.ToInt32 throws OverflowException
          // for a size above int.MaxValue, and ReadBytes returns fewer bytes if the stream ends
          // early.
          return reader.ReadBytes(Convert.ToInt32(entry.Size));
        }
      }
    }

    private static IEnumerable<IPackageEntry> EnumeratePartsWithPrefix(IPackageArchive package, string prefix)
    {
      foreach (IPackageEntry entry in package.GetEntries())
      {
        // This is a lazy, ordinal and case-sensitive prefix filter, so "XL/embeddings/" would not
        // match "xl/embeddings/".
        if (!entry.Name.StartsWith(prefix, StringComparison.Ordinal))
          continue;
        yield return entry;
      }
    }
  }
}
