/*
 * Reads an external link part into an ExternalLink. The link's target path and relationship type
 * are first taken from the part's external relationship, and then the externalBook element fills
 * the linked workbook's sheets, defined names and cached cell values. ReadExternalBook tracks the
 * current sheet (from sheetData) and row (from row) and passes them to ReadExternalCell, which
 * stores the cell's value in that sheet's column storage and marks the cell read.
 */
using GrapeCity.IO.Packaging;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
  internal sealed partial class ExternalLinkReader : PackagePartReader<ExternalLink>
  {
    [SecuritySafeCritical]
    public override ExternalLink Load(PackagePart packagePart, ImportContext context, ExternalLink defaultInstance = default)
    {
      // The path and relationship type are set from the part's relationships before any XML is
      // read. This reader ignores whitespace, so the loop below sees only elements and end tags.
      UpdateExternalLinkFromPhysicalPath(packagePart, context, ref defaultInstance);

      using XmlReader reader = GetReader(packagePart, true);
      // The loop ends at the first node that is not an element, such as the root's end tag once
      // its children have been consumed.
      while(reader.Read())
      {
        if(reader.NodeType != XmlNodeType.Element)
          break;

        // Children are told apart by their fifth character: 'r' matches externalBook, and any
        // other child is skipped.
        switch(reader.LocalName[4])
        {
          case 'r':
            ReadExternalBook(reader, context.Workbook, ref defaultInstance.Workbook);
            break;
          default:
            OpenXmlHelper.IgnoreReadingElement(reader);
            break;
        }
      }

      return defaultInstance;
    }

    /// <summary>
    /// Only the first external relationship is used. Its target is unescaped, so "My%20Book.xlsx"
    /// becomes "My Book.xlsx". A bare file name with no directory part is tried against the
    /// workbook's _path and then its _lastSavedPath, and a combined path is kept only if that file
    /// exists.
    /// </summary>
    internal static void UpdateExternalLinkFromPhysicalPath(PackagePart packagePart, ImportContext context, ref ExternalLink defaultInstance)
    {
      foreach(PackageRelationship relationship in packagePart.GetRelationships())
      {
        if(relationship.TargetMode == TargetMode.External)
        {
          string path = Uri.UnescapeDataString(relationship.TargetUri);

          // Any exception from path probing, such as one for invalid path characters, is
          // swallowed, and the unescaped target is kept as the name.
          try
          {
            if(string.IsNullOrEmpty(Path.GetDirectoryName(path)))
            {
              string workbookPath = context.Workbook._path;

              if(!string.IsNullOrEmpty(workbookPath))
              {
                string combinedPath = Path.Combine(workbookPath, path);
                if(File.Exists(combinedPath))
                  path = combinedPath;
                else if(!string.IsNullOrEmpty(workbookPath = context.Workbook._lastSavedPath))
                {
                  combinedPath = Path.Combine(workbookPath, path);
                  if(File.Exists(combinedPath))
                    path = combinedPath;
                }
              }
            }
          }
          catch
          {
          }

          defaultInstance.FullName = path;

          // The relationship type is stored, and the external workbook is flagged missing when
          // that type is the xlPathMissing relationship.
          defaultInstance.Workbook.IsMissing = (defaultInstance.RelationshipType = relationship.RelationshipType) == "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing";

          break;
        }
      }
    }

    /// <summary>
    /// The externalBook element, as the binary reader reads the supporting book: each sheetName
    /// makes an external worksheet, each sheetData (sheetId = the sheet's index) gives its cached
    /// cells (numbers, booleans, errors, texts; a cell without value is only marked read) and
    /// refreshError, each definedName is added under its sheet (sheetId) or the book. A name's
    /// refersTo text is kept as the name's text; the expression the binary reader parses from
    /// BrtSupNameFmla has no text parser for an external book shown here.
    /// </summary>
    private static void ReadExternalBook(XmlReader reader, Workbook workbook, ref ExternalWorkbook externalWorkbook)
    {
      if(reader.IsEmptyElement)
        return;
      // The depth of externalBook is recorded because the loop must end at that element's own end
      // tag, not at the end tags of nested sheetNames, row or sheetData elements.
      int depth = reader.Depth;
      ExternalWorksheet sheet = null;
      int row = 0;
      while(reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
      {
        if(reader.NodeType != XmlNodeType.Element)
          continue;
        switch(reader.LocalName)
        {
          case "sheetName":
            externalWorkbook.CreateExternalWorksheet(externalWorkbook._ownerWorkbook._workbookSet.SharedWorkbook, null, reader.GetAttribute("val"));
            break;
          case "definedName":
          {
            var name = new ExternalDefinedName();
            name.Name = reader.GetAttribute("name");
            name._refersTo = reader.GetAttribute("refersTo");
            var sheetId = reader.GetAttribute("sheetId");
            var scope = sheetId == null ? null : (ExternalWorksheet)externalWorkbook.GetWorksheetBase(int.Parse(sheetId, System.Globalization.CultureInfo.InvariantCulture));
            externalWorkbook._names.AddDefinedName(scope, name);
            break;
          }
          case "sheetData":
            // The sheet chosen here receives the cells that follow, until the next sheetData.
            sheet = externalWorkbook._externalWorksheets[int.Parse(reader.GetAttribute("sheetId"), System.Globalization.CultureInfo.InvariantCulture)];
            sheet._refreshError = OpenXmlHelper.ParseBoolean(reader.GetAttribute("refreshError"));
            break;
          case "row":
            // Row numbers are 1-based in the file and kept 0-based here, so r="3" becomes 2.
            row = int.Parse(reader.GetAttribute("r"), System.Globalization.CultureInfo.InvariantCulture) - 1;
            break;
          case "cell":
            ReadExternalCell(reader, sheet, row);
            break;
        }
      }
    }

    /// <summary>
    /// Reads one cell element. The column comes from the cell's A1 reference, and so does the row,
    /// unless the parsed row is negative; in that case the enclosing row element's row is used.
    /// </summary>
    private static void ReadExternalCell(XmlReader reader, ExternalWorksheet sheet, int row)
    {
      var reference = new GrapeCity.CalcEngine.RangeReference();
      string r = reader.GetAttribute("r");
      // A cell is skipped whole when there is no current sheet, no r attribute or a reference that
      // cannot be parsed.
      if(sheet == null || r == null || !GrapeCity.CalcEngine.FormulaEngine.TryParseA1ReferenceInternal(r, 0, 0, ref reference))
      {
        reader.IgnoreReadingElement();
        return;
      }
      int column = reference._topLeft._column;
      row = reference._topLeft._row >= 0 ? reference._topLeft._row : row;
      string type = reader.GetAttribute("t");
      string value = null;
      if(!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while(reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
        {
          // An empty v gives an empty string, and when a cell holds several v elements the last
          // one wins.
          if(reader.NodeType == XmlNodeType.Element && reader.LocalName == "v")
            value = reader.IsEmptyElement ? string.Empty : OpenXmlHelper.UnescapeXml(reader.ReadString());
        }
      }
      if(value != null)
      {
        var columnData = sheet._dataStorage.GetColumn(column);
        // t picks the value type: b is a boolean, e is an error, a missing t or n is a number
        // parsed with the invariant culture (for example "1.5"), and anything else is stored as
        // text.
        switch(type)
        {
          case "b":
            columnData.SetValue(row, OpenXmlHelper.ParseBoolean(value));
            break;
          case "e":
            columnData.SetValue(row, GrapeCity.CalcEngine.FormulaEngine.ParseCalcError(value));
            break;
          case null:
          case "n":
            columnData.SetValue(row, double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            break;
          default:
            columnData.SetValue(row, value);
            break;
        }
      }
      // The cell is marked read even when it had no value.
      sheet.MarkRead(row, column);
    }
  }
}
