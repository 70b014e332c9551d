/*
 * Opens a workbook package and rebuilds the sheet list of a WorkbookDocument from xl/workbook.xml,
 * loading only each worksheet's table parts. LoadWorkbook opens the stream through the package
 * factory and calls ReadWorkbook. ReadWorkbook reads the workbook relationships, collects one
 * SheetInfo per sheet element in document order, and passes the list to ParseNameOrders.
 * ParseNameOrders clears the existing sheets, creates a Worksheet3 for each entry, and gives each
 * sheet after the first a calculator cloned from the sheet before it. ReadWorksheet scans a sheet
 * part up to its tableParts element, whose r:id entries are resolved through the sheet's
 * relationships and loaded by TableXmlLoader.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel
{
  internal class WorkbookReader
  {
    /// <summary>
    /// Because of the as cast, this is null when the registered factory does not implement
    /// IStreamOpener.
    /// </summary>
    public static IStreamOpener CurrentPackage => ApplicationContext.Services.PackageFactory as IStreamOpener;

    internal static void LoadWorkbook( WorkbookDocument book, Stream p )
    {
      using ( IPackageArchive package = CurrentPackage.Open( p, StreamAccessMode.Read, true ) )
      {
        // Once the row limit is reached, nothing is read, and the package is still disposed by the
        // using block.
        if ( LicenseChecker.Instance.IsRowLimitReached )
        {
          return;
        }

        ReadWorkbook( package, book );
      }
    }

    internal static void ReadWorkbook( IPackageArchive package, WorkbookDocument workbook )
    {
      Dictionary<string, string> rel = RelationshipReader.ReadRelationships( package.OpenEntry( "xl/_rels/workbook.xml.rels" ) );
      List<WorkbookLoader.SheetInfo> nameOrder = new List<WorkbookLoader.SheetInfo>();
      IPackageEntry excelWorkbook = package.OpenEntry( "xl/workbook.xml" );

      if ( excelWorkbook != null )
      {
        using ( var reader = XmlReader.Create( excelWorkbook.OpenStream() ) )
        {
          while ( reader.Read() )
          {
            if ( reader.NodeType == XmlNodeType.Element && reader.LocalName == "sheet" )
            {
              nameOrder.Add( WorkbookLoader.ReadSheet( reader, rel ) );
            }
          }
        }
      }

      ParseNameOrders( package, workbook, nameOrder );
    }

    /// <summary>
    /// Starts from an empty sheet list with no active sheet. A calculator is cloned only while more
    /// entries remain, and the next sheet takes it after its formulas are cleared. With three
    /// sheets, clones are made after sheets one and two, and sheets two and three receive them.
    /// </summary>
    private static void ParseNameOrders(IPackageArchive package, WorkbookDocument xBook, IList<WorkbookLoader.SheetInfo> nameOrder)
    {
      xBook.Sheets.Clear();
      xBook.ActiveSheet2 = null;

      int index = 0;
      Worksheet5 defaultCell = null;

      foreach (var entry in nameOrder)
      {
        var xSheet = new Worksheet3( );
        xBook.Sheets.Add(xSheet);
        if (defaultCell != null)
        {
          defaultCell.ClearFormulas();
          xSheet.Calculator = defaultCell;
        }
        xSheet.SetSheetName(entry.SheetName, true);
        xSheet.Scale = 1;
        xSheet.Visible = entry.State;

        if (!string.IsNullOrEmpty(entry.Target))
        {
          var relName = entry.Target;
          // Builds the relationships path by inserting /_rels before the last slash, so
          // xl/worksheets/sheet1.xml becomes xl/worksheets/_rels/sheet1.xml.rels. The target must
          // contain a slash, because Insert throws for index -1.
          var relRelName = relName.Insert(relName.LastIndexOf("/", System.StringComparison.Ordinal), "/_rels") + ".rels";
          var relPart = package.OpenEntry(relRelName);
          Dictionary<string, string> Hyperlinks = new Dictionary<string, string>();

          if (relPart != null)
          {
            Hyperlinks = RelationshipReader.ReadRelationships(relPart);
          }

          ReadWorksheet( package.OpenEntry( entry.Target ), xSheet, xBook, Hyperlinks, package );
        }
        else
        {
          // A sheet with no part target is only marked visible and is not read.
          xSheet.IsVisible = true;
        }

        if (index < nameOrder.Count - 1)
        {
          defaultCell = xSheet.Calculator.CloneSheet();
        }

        xSheet.InvalidateLayout();

        index++;
      }
    }

    /// <summary>
    /// Scans the sheet part. If the root element has a namespace prefix, as in x:worksheet, the
    /// part is opened again, read fully into memory with that prefix removed from start and end
    /// tags (&lt;x:row&gt; becomes &lt;row&gt;), and scanned a second time with hasNS set so the
    /// prefix check is skipped. Attribute prefixes are left as they are. Only a chartsheet root and
    /// a depth-1 tableParts element are acted on, and reading ends after tableParts.
    /// </summary>
    internal static void ReadWorksheet(IPackageEntry part, Worksheet3 xSheet, WorkbookDocument xBook, Dictionary<string, string> Hyperlinks, IPackageArchive package)
    {
      string rName = null;
      bool regen = false;
      bool hasNS = false;
      bool end = false;

      while (!end)
      {
        TextReader textReader = null;
        if (regen)
        {
          textReader = new StreamReader(part.OpenStream());
          textReader = new StringReader(textReader.ReadToEnd().Replace("<" + rName + ":", "<").Replace("</" + rName + ":", "</"));
          hasNS = true;
          regen = false;
        }
        else
        {
          textReader = new StreamReader(part.OpenStream());
        }
        using (XmlChunkReader xmlReader = new XmlChunkReader(textReader))
        {
          while (!end && xmlReader.Read())
          {
            var localName = xmlReader.Value;
            if (xmlReader.depth == 0 && (xmlReader.nodeKind == TagPosition.Start))
            {
              if (!hasNS && localName.EndsWith(":worksheet", System.StringComparison.Ordinal))
              {
                rName = localName.Substring(0, localName.IndexOf(":", System.StringComparison.Ordinal));
                if (string.IsNullOrEmpty(rName))
                {
                  // A root named exactly :worksheet has an empty prefix, so there is nothing to
                  // strip and scanning goes on without a second pass.
                  continue;
                }
                else
                {
                  regen = true;
                  break;
                }
              }
              else if (localName == "chartsheet")
              {
                xSheet.IsChartSheet = true;
              }
            }
            else if (xmlReader.depth == 1 && xmlReader.nodeKind != TagPosition.End)
            {
              switch (localName)
              {
                case "tableParts":
                  ParseTableParts(xSheet, Hyperlinks, xmlReader, package);
                  end = true;
                  break;
              }
            }
          }
        }

        if (!regen)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Loads each tablePart whose r:id is found in the sheet's relationship map, with fresh default
    /// import options. An r:id missing from a non-empty map makes the dictionary indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private static void ParseTableParts(Worksheet3 xSheet, Dictionary<string, string> Hyperlinks, XmlChunkReader xmlReader, IPackageArchive package)
    {
      int startDepth = xmlReader.depth;

      while (xmlReader.Read())
      {
        if (xmlReader.depth <= startDepth)
        {
          break;
        }

        if (xmlReader.nodeKind != TagPosition.End)
        {
          if (xmlReader.Value == "tablePart")
          {
            while (xmlReader.ReadAttribute())
            {
              if (xmlReader.AttributeName() == "r:id" && Hyperlinks != null && Hyperlinks.Count > 0)
              {
                var rid = xmlReader.AttributeValue();

                var partName = Hyperlinks[rid];
                // Normalizes the target to a package entry name: ../tables/table1.xml becomes
                // xl/tables/table1.xml, /xl/tables/table1.xml loses its leading slash, and
                // tables/table1.xml gets xl/ added in front.
                partName = partName.Replace("..", "xl");

                if (partName.StartsWith("/", System.StringComparison.Ordinal))
                {
                  partName = partName.Substring(1);
                }
                else if (!partName.StartsWith("xl/", System.StringComparison.Ordinal))
                {
                  partName = "xl/" + partName;
                }

                TableXmlLoader.ReadTablePart(partName, xSheet, package, new ImportOptions());
              }
            }
          }
        }
      }
    }

    public WorkbookReader()
    {
    }
  }
}
