/*
 * Writes the raw parts captured by ControlPartWriter back into an output package and generates one
 * ctrlProp XML part per form-control link. WriteParts copies the ActiveX .bin, XML and
 * relationship parts, then the optional VBA project and signature parts, then the embeddings and
 * the attached-toolbars part, each under its stored entry name. WriteVbaRelationships writes the
 * VBA project's relationship part separately, under the same includeVba switch. Collections left
 * null are skipped.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel
{
  internal class PackagePartWriter : PartNameBase
  {
    public static void WriteParts(IPackageArchive package, WorkbookDocument workbook, bool includeVba)
    {
      if (workbook.ExtraParts != null)
      {
        foreach (KeyValuePair<string, byte[]> pair in workbook.ExtraParts)
        {
          WritePart(package, pair.Key, pair.Value);
        }
      }

      if (workbook.ChildLists != null)
      {
        foreach (KeyValuePair<string, byte[]> pair in workbook.ChildLists)
        {
          WritePart(package, pair.Key, pair.Value);
        }
      }

      if (workbook.Descendants != null)
      {
        foreach (KeyValuePair<string, byte[]> pair in workbook.Descendants)
        {
          WritePart(package, pair.Key, pair.Value);
        }
      }

      // Numbering starts at 1 and continues across sheets; for example, one control on the first
      // sheet and two on the second produce ctrlProp1.xml, ctrlProp2.xml and ctrlProp3.xml.
      int ctrlCount = 1;
      foreach (Worksheet3 sheet in workbook.Sheets)
      {
        foreach (ShapeBinding ctrl in sheet.Events.ControlLinks)
        {
          string entryName = "xl/ctrlProps/ctrlProp" + ctrlCount++ + ".xml";
          using (var stream = package.GetEntry(entryName).OpenStream())
          {
            FormControlXmlWriter.WriteFormControl(ctrl.ControlState, stream);
          }
        }
      }

      // VBA parts are written only when includeVba is set, and each one only when the workbook
      // reports having it.
      if (includeVba)
      {
        if (workbook.HasContentBytes)
          WritePart(package, "xl/vbaProject.bin", workbook.ContentBytes);
        if (workbook.HasThumbnailBytes)
          WritePart(package, "xl/vbaProjectSignature.bin", workbook.ThumbnailBytes);
        if (workbook.HasPreviewBytes)
          WritePart(package, "xl/vbaProjectSignatureAgile.bin", workbook.PreviewBytes);
        if (workbook.HasAuxiliaryBytes)
          WritePart(package, "xl/vbaProjectSignatureV3.bin", workbook.AuxiliaryBytes);
      }

      if (workbook.ExtraParts2 != null)
      {
        foreach (KeyValuePair<string, byte[]> pair in workbook.ExtraParts2)
        {
          WritePart(package, pair.Key, pair.Value);
        }
      }

      AttachedToolbarsPart toolbars = workbook.AttachedToolbars;
      if (toolbars != null)
        WritePart(package, NormalizePartName(toolbars.PartName), toolbars.Data);
    }

    public static void WriteVbaRelationships(IPackageArchive package, WorkbookDocument workbook, bool includeVba)
    {
      if (!includeVba || !workbook.HasCustomBytes)
        return;
      WritePart(package, "xl/_rels/vbaProject.bin.rels", workbook.CustomBytes);
    }

    private static void WritePart(IPackageArchive package, string name, byte[] data)
    {
      // The whole array goes to the stream returned by GetEntry, and the stream is disposed when
      // done.
      using (Stream stream = package.GetEntry(name).OpenStream())
      {
        stream.Write(data, 0, data.Length);
      }
    }
  }
}
