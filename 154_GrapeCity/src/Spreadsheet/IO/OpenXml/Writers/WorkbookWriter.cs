using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Writes the workbook part (xl/workbook.xml), the twin of WorkbookReader: its worksheets each into a part of its
  /// own through the registered worksheet writer, the styles part through the registered styles writer, then the
  /// sheets list and the active sheet.
  /// </summary>
  internal class WorkbookWriter : PackagePartWriter<Workbook>
  {
    internal const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
    internal const string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    private const string WorksheetRelationshipType = RelationshipNamespace + "/worksheet";
    private const string WorksheetContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
    private const string StylesRelationshipType = RelationshipNamespace + "/styles";
    private const string StylesContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";

    /// <summary>The number of the first worksheet relationship's id (rId1, rId2 ... one a sheet).</summary>
    internal virtual int GetStartRelationshipIndex(Workbook workbook)
    {
      return 1;
    }

    /// <summary>
    /// One sheet element a worksheet (name, sheetId, state as WorkbookReader reads them; r:id of its part
    /// xl/worksheets/sheetN.xml), and bookViews' activeTab. Defined names and the other workbook settings are not
    /// written.
    /// </summary>
    public override void Save(Workbook workbook, PackagePart packagePart, ExportContext context)
    {
      PackagePartWriter<Worksheet> worksheetWriter = context.ExcelPackageWriter.GetPackagePartWriter<Worksheet>();
      var worksheets = workbook._worksheets;
      var ids = new string[worksheets.Count];
      int start = GetStartRelationshipIndex(workbook);
      for (int i = 0; i < ids.Length; i++)
      {
        string name = "worksheets/sheet" + (i + 1).ToString(CultureInfo.InvariantCulture) + ".xml";
        PackagePart sheetPart = context._package.CreatePart(new Uri("/xl/" + name, UriKind.Relative), WorksheetContentType, CompressionOption.Normal);
        ids[i] = packagePart.CreateRelationship(name, TargetMode.Internal, WorksheetRelationshipType, "rId" + (start + i).ToString(CultureInfo.InvariantCulture)).Id;
        context._worksheet = worksheets[i];
        context._contextPackagePart = sheetPart;
        worksheetWriter.Save(worksheets[i], sheetPart, context);
      }
      context._worksheet = null;
      PackagePart stylesPart = context._package.CreatePart(new Uri("/xl/styles.xml", UriKind.Relative), StylesContentType, CompressionOption.Normal);
      packagePart.CreateRelationship("styles.xml", TargetMode.Internal, StylesRelationshipType, null);
      context._contextPackagePart = stylesPart;
      context.ExcelPackageWriter.GetPackagePartWriter<WorkbookStyleStorage>().Save(workbook._styles._workbookStyleStorage, stylesPart, context);
      context._contextPackagePart = packagePart;

      using (XmlWriter writer = GetWriter(packagePart))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("workbook", MainNamespace);
        writer.WriteAttributeString("xmlns", "r", null, RelationshipNamespace);
        writer.WriteStartElement("bookViews");
        writer.WriteStartElement("workbookView");
        writer.WriteAttributeString("activeTab", Math.Max(0, workbook.ActiveSheetIndex).ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement("sheets");
        for (int i = 0; i < ids.Length; i++)
        {
          Worksheet worksheet = worksheets[i];
          writer.WriteStartElement("sheet");
          writer.WriteAttributeString("name", worksheet.Name);
          writer.WriteAttributeString("sheetId", worksheet._sheetId.ToString(CultureInfo.InvariantCulture));
          if (worksheet._visible == SheetVisibility.Hidden)
            writer.WriteAttributeString("state", "hidden");
          else if (worksheet._visible == SheetVisibility.VeryHidden)
            writer.WriteAttributeString("state", "veryHidden");
          writer.WriteAttributeString("id", RelationshipNamespace, ids[i]);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    /// <summary>
    /// The order the defined names are written in: by name without case (names are case-insensitive), then by
    /// scope as DefinedName orders them (the workbook's names before the sheets' ones, sheets by id).
    /// </summary>
    internal sealed class DefinedNameExportComparer : IComparer<DefinedName>
    {
      public int Compare(DefinedName x, DefinedName y)
      {
        if (ReferenceEquals(x, y))
          return 0;
        if (x == null)
          return -1;
        if (y == null)
          return 1;
        int result = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
        return result != 0 ? result : ((IComparable)x).CompareTo(y);
      }
    }
  }
}
