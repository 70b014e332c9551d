/*
 * Reads the external workbook link parts of a package into the workbook's list of linked books.
 * ReadExternalLinks resolves each part path to a package entry name. ParseFromStream creates an
 * ExternalLinkContext over a new WorkbookDocument, adds it to workbook.ExternalLinks, and walks
 * the part's XML in document order: it keeps the externalBook r:id, builds the sheets from
 * sheetNames, collects definedNames and loads sheetData cells. PostProcessSheetData then registers
 * the collected names at workbook or sheet scope. Last, ParseFromXml opens the part's .rels file
 * and fills the book's path, file name and missing flag from the relationship whose Id equals the
 * saved r:id.
 */
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Loads every external workbook link of the package into workbook.ExternalLinks, one
  /// ExternalLinkContext per link part.
  /// </summary>
  internal static class ExternalLinkReader
  {
    internal static void ReadExternalLinks( IPackageArchive package, WorkbookDocument workbook, List<string> externalLinkPath)
    {
      foreach ( var path in externalLinkPath )
      {
        string relPath = path;
        string filePath = null;
        ExternalLinkContext externalBookOfWorkbook = null;
        // A leading slash marks a package-absolute name, which is used without the slash. Any
        // other path is taken as relative to the xl folder, so externalLinks/externalLink1.xml
        // becomes xl/externalLinks/externalLink1.xml.
        if ( relPath.StartsWith( "/" ) )
        {
          relPath = relPath.Substring( 1 );
        }
        else
        {
          relPath = "xl/" + relPath;
        }

        var p = package.OpenEntry( relPath );
        if ( p == null )
        {
          // Returning rather than continuing ends the whole loop, so once one entry is absent no
          // later path in externalLinkPath is read.
          return;
        }

        // The book is already added to workbook.ExternalLinks at this point, so an early return
        // further on still keeps it, only without a path or file name.
        externalBookOfWorkbook = ExternalLinkReader.ParseFromStream( workbook, ref filePath, p );

        // The relationships file sits in a _rels folder beside the part and has .rels appended to
        // the part's file name. Only the file name of relPath is kept, so this always looks in
        // xl/externalLinks/_rels.
        var linkRelEntry = package.OpenEntry( "xl/externalLinks/_rels/" + Path.GetFileName( relPath ) + ".rels" );
        if ( linkRelEntry == null )
          return;

        // filePath now holds the r:id value read from the externalBook element, or null when that
        // attribute was absent, and ParseFromXml matches it against relationship Ids.
        ParseFromXml( filePath, externalBookOfWorkbook, linkRelEntry );
      }
    }

    /// <summary>
    /// Scans the link part element by element and passes each known section to its reader. filePath
    /// receives the externalBook r:id. Sections are handled in the order they appear, so
    /// ParseSheetData can look up names by index only because sheetNames comes before sheetData and
    /// ReadSheetNames has already filled the list and added the sheets.
    /// </summary>
    private static ExternalLinkContext ParseFromStream( WorkbookDocument workbook, ref string filePath, IPackageEntry p )
    {
      ExternalLinkContext book = null;
      
      List<ExternalDefinedName> externalNames = new List<ExternalDefinedName>();
      // The linked book gets its own WorkbookDocument built from the host workbook's HostInfo and
      // Culture, so its sheets and names stay apart from the host's own.
      book = new ExternalLinkContext( new WorkbookDocument( workbook.HostInfo, workbook.Culture ) );
      
      workbook.ExternalLinks.Add( book );

      // Lookups ignore case, so sheet names that differ only in case count as duplicates and make
      // ReadSheetNames throw. The 4 is only the starting capacity.
      UniqueList<string> sheetNames = new UniqueList<string>( 4, StringComparer.OrdinalIgnoreCase );  
      using ( Stream stream = p.OpenStream() )
      {
        using ( var reader = new XmlChunkReader( new StreamReader( stream ) ) )
        {
          while ( reader.Read() )
          {
            if ( reader.NodeType == XmlNodeType.Element )
            {
              if ( reader.Value == "externalBook" )
              {
                while ( reader.ReadAttribute() )
                {
                  if ( reader.AttributeName() == "r:id" )
                  {
                    filePath = reader.AttributeValue();
                  }
                }
              }
              else if ( reader.Value == "sheetNames" )
              {
                ReadSheetNames( book, reader, sheetNames );
              }
              else if ( reader.Value == "definedNames" )
              {
                ReadDefinedNames( reader, externalNames );
              }
              else if ( reader.Value == "sheetData" )
              {
                ParseSheetData( book, reader, sheetNames );
              }
            }
          }
        }
      }

      // This runs after the stream is closed and all sheets exist, so sheet-scoped names can find
      // their sheet.
      PostProcessSheetData( book, externalNames, sheetNames );

      return book;
    }

    /// <summary>
    /// Stores the raw list on the book, then wraps each name as a ViewState2 that holds the name
    /// and its formula text. A negative SheetIndex sends the name to the book's calculation engine
    /// workbook, and any other index sends it to that sheet's calculation options. If a name is
    /// already present, it is removed and added again, so the last duplicate in the part wins. When
    /// GetSheet returns null, the name is not registered anywhere, but it stays in DefinedNames.
    /// </summary>
    private static void PostProcessSheetData( ExternalLinkContext book, List<ExternalDefinedName> externalNames, UniqueList<string> sheetNames )
    {
      book.DefinedNames = externalNames;

      // add names to sheets or workbook
      foreach ( var name in externalNames )
      {
        ViewState2 newName = new ViewState2();

        newName.Caption = name.Name;
        newName.Text = name.RefersTo;

        if ( name.SheetIndex < 0 )
        {
          if ( !book.Workbook.CalculationEngine.Workbook.Contains( newName.Caption ) )
          {
            book.Workbook.CalculationEngine.Workbook.Add( newName );
          }
          else
          {
            book.Workbook.CalculationEngine.Workbook.RemoveByName( newName.Caption );
            book.Workbook.CalculationEngine.Workbook.Add( newName );
          }
        }
        else
        {
          var sheet = book.GetSheet( name.SheetIndex );

          if ( sheet != null )
          {
            if ( !sheet.CalculationOptions.Workbook.Contains( newName.Caption ) )
            {
              sheet.CalculationOptions.Workbook.Add( newName );
            }
            else
            {
              sheet.CalculationOptions.Workbook.RemoveByName( newName.Caption );
              sheet.CalculationOptions.Workbook.Add( newName );
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the sheetId and refreshError attributes of one sheetData element. sheetId is used as
    /// an index into both book.Sheets and sheetNames, so sheetId 0 means the first sheetName. Cells
    /// are read only when the sheet has no refresh error. Data-only import flags load values
    /// without styles or other sheet parts.
    /// </summary>
    private static void ParseSheetData( ExternalLinkContext book, XmlChunkReader reader, UniqueList<string> sheetNames )
    {
      SheetInfo sheet = null;
      bool refreshError = false;
      int index = -1;
      while ( reader.ReadAttribute() )
      {
        var name = reader.AttributeName();
        if ( name == "sheetId" )
        {
          index = reader.ParseIntValue();
          sheet = book.Sheets[ index ];
        }
        else if ( name == "refreshError" )
        {
          refreshError = reader.AttributeAsBool();
        }
      }

      if ( sheet != null )
      {
        sheet.HasRefreshError = refreshError;
        if ( !sheet.HasRefreshError )
        {
          ImportOptions sheetModel = new ImportOptions()
          {
            Flags = ImportFlags.Data
          };

          string sheetName = sheetNames[ index ];
          var xlsSheet = book.GetWorksheetFor( index, sheetName );
          WorksheetReader2.ReadSheetData( xlsSheet, xlsSheet.Workbook2, reader, sheetModel );
        }
      }
    }

    /// <summary>
    /// Scans Relationship elements and collects Id, Type and Target from each one. Only the first
    /// relationship whose Id equals filePath is applied, and the break then stops reading the file.
    /// </summary>
    private static void ParseFromXml( string filePath, ExternalLinkContext externalBookOfWorkbook, IPackageEntry linkRelEntry )
    {
      using ( Stream stream = linkRelEntry.OpenStream() )
      {
        using ( var reader = new XmlChunkReader( new StreamReader( stream ) ) )
        {
          while ( reader.Read() )
          {
            if ( reader.NodeType == XmlNodeType.Element )
            {
              if ( reader.Value == "Relationship" )
              {
                string id = null, target = null, type = null;

                while ( reader.ReadAttribute() )
                {
                  string name = reader.AttributeName();
                  if ( name == "Id" )
                  {
                    id = reader.AttributeValue();
                  }
                  else if ( name == "Type" )
                  {
                    type = reader.AttributeValue();
                  }
                  else if ( name == "Target" )
                  {
                    target = HttpUtility.UrlDecode( WorksheetReader2.UnescapeText( reader.AttributeValue() ) );
                    if (target.StartsWith("file:///", System.StringComparison.Ordinal))
                    {
                      target = target.Substring(8);
                    }

                    // Targets that are not http addresses are treated as file paths, and their
                    // separators are switched to FileSystemPaths.PathSeparator. For example, C:/My
                    // Data/a.xlsx becomes C:\My Data\a.xlsx where the separator is a backslash.
                    if (!target.StartsWith("http", System.StringComparison.Ordinal))
                    {
                      if (FileSystemPaths.PathSeparator == '/')
                      {
                        target = target.Replace("\\", "/");
                      }
                      else if (FileSystemPaths.PathSeparator == '\\')
                      {
                        target = target.Replace("/", "\\");
                      }
                    }
                  }
                }

                if ( id == filePath )
                {
                  externalBookOfWorkbook.Path = FileSystemPaths.GetPathFromPathFileName(target);
                  externalBookOfWorkbook.FileName = FileSystemPaths.GetFileName(target);

                  // The path and file name are set from Target even when this relationship type
                  // marks the linked book as missing.
                  if (type == "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing")
                  {
                    externalBookOfWorkbook.IsMissing = true;
                  }

                  break; 
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds one ExternalDefinedName for each definedName child and stops when the reader climbs
    /// back to the definedNames depth. A definedName with no attributes still adds an entry, with
    /// null Name and RefersTo and SheetIndex -1. A leading '=' is removed, so =Sheet1!$A$1 is
    /// stored as Sheet1!$A$1. ParseSignedInt also accepts negative sheetId values, which then mean
    /// workbook scope.
    /// </summary>
    private static void ReadDefinedNames( XmlChunkReader reader, List<ExternalDefinedName> names )
    {
      if ( reader.IsEmptyElement )
      {
        return;
      }

      int endDepth = reader.depth;
      while ( reader.Read() )
      {
        if ( reader.depth <= endDepth )
        {
          break;
        }
        else if ( reader.NodeType == XmlNodeType.Element && reader.Value == "definedName" )
        {
          ExternalDefinedName dn = new ExternalDefinedName();
          if ( reader.MoveToNextAttribute() )
          {
            do
            {
              string name = reader.AttributeName();
              if ( name == "name" )
              {
                dn.Name = reader.AttributeValue();
              }
              else if ( name == "refersTo" )
              {
                dn.RefersTo = reader.AttributeValue();
                if ( dn.RefersTo.StartsWith( "=" ) )
                {
                  dn.RefersTo = dn.RefersTo.Substring( 1 );
                }
              }
              else if ( name == "sheetId" )
              {
                dn.SheetIndex = reader.ParseSignedInt();
              }
            } while ( reader.ReadAttribute() );
          }
          names.Add( dn );
        }
      }
    }

    /// <summary>
    /// Adds each unescaped sheetName val to sheetNames, and a duplicate (ignoring case) throws
    /// FormatException. Sheets are added to the book only when the matching sheetNames end tag is
    /// reached, in list order, so their positions match the sheetId indexes used by ParseSheetData.
    /// A self-closing sheetNames element adds no sheets.
    /// </summary>
    private static void ReadSheetNames( ExternalLinkContext book, XmlChunkReader reader, UniqueList<string> sheetNames )
    {
      if ( reader.IsEmptyElement )
      {
        return;
      }

      var endElementName = reader.Value;
      while ( reader.Read() )
      {
        if ( reader.NodeType == XmlNodeType.Element )
        {
          if ( reader.Value == "sheetName" )
          {
            while ( reader.ReadAttribute() )
            {
              var name = reader.AttributeName();
              if ( name == "val" )
              {
                var sheetName = WorksheetReader2.UnescapeText(reader.AttributeValue());
                if ( !sheetNames.TryAdd(sheetName))
                {
                  throw new FormatException(Resources.ResourceStrings.ExceptionInvalidArgumentDuplicateName2);
                }
              }
            }
          }
        }
        else if ( reader.NodeType == XmlNodeType.EndElement && reader.Value == endElementName )
        {
          foreach ( var name in sheetNames )
          {
            book.AddSheet( name );
          }

          break;
        }
      }
    }
  }

  /// <summary>
  /// One definedName of an external link part as ExternalLinkReader reads it (DefinedName is the
  /// public wrapper of a name of this workbook instead). A negative SheetIndex, the value when
  /// sheetId is absent, means workbook scope.
  /// </summary>
  internal class ExternalDefinedName
  {
    public string Name;
    public string RefersTo;
    public int SheetIndex = -1;
  }
}
