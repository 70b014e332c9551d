/*
 * Reads parts of a spreadsheet package into a WorkbookDocument: embedded image bytes, the
 * shared-string table, worksheet cell values, rich-value tables with web images, and slicer caches
 * and slicers. LoadWorkbook opens the archive, verifies signatures and reads shared strings before
 * LoadSheets builds sheets from workbook.xml, because sheet cells of type "s" store only an index
 * into that table. ReadSheetXml and ReadRows stream a sheet's sheetData through an XmlChunkReader
 * and write values into the sheet's Calculator, limited to a CellRange4 window. The other readers
 * use XmlReader and rely on cursor position: attribute helpers expect to start on the element, and
 * most end with MoveToElement so the caller's loop can keep reading.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Copies image parts named in a map into the workbook's binary part list and records where each
  /// one landed.
  /// </summary>
  internal static class EmbeddedImageLoader
  {
    /// <summary>
    /// Load images
    /// </summary>
    internal static void ImportImages(IPackageArchive package, WorkbookDocument xlsx, Dictionary<object, string> images)
    {
      // Each key is cast to PageSetup and each value is a package entry path. A key whose entry
      // cannot be opened is skipped, and its maxPages is left unchanged.
      foreach (object key in images.Keys)
      {
        IPackageEntry entry = package.OpenEntry(images[key]);
        if (entry != null)
        {
          using (Stream stream = entry.OpenStream())
          {
            // The bytes are appended first so that Count - 1 is the new item's index. For example,
            // if BinaryParts3 held 2 items, the add makes 3 and maxPages becomes 2.
            xlsx.BinaryParts3.Add(XmlHelper.ReadAllBytes(stream));
          }
          ((PageSetup)key).maxPages = xlsx.BinaryParts3.Count - 1;
        }
      }
    }
  }
  /// <summary>
  /// Loads sheet structure and cell values with a forward-only chunked reader, skipping cells
  /// outside the requested range.
  /// </summary>
  internal class WorksheetReader
  {
    #region 属性

    /// <summary>
    /// The factory is cast with "as", so this yields null when the registered PackageFactory does
    /// not implement IStreamOpener.
    /// </summary>
    public static IStreamOpener ActiveContext
    {
      get { return ApplicationContext.Services.PackageFactory as IStreamOpener; }
    }

    #endregion

    #region load

    /// <summary>
    /// Loads data from stream
    /// </summary>
    internal static void LoadWorkbook(WorkbookDocument xlsx, System.IO.Stream stream, string password, CellRange4 parserOptions)
    {
      // The archive is disposed when loading ends, so every entry stream must be consumed inside
      // this block.
      using (IPackageArchive package = ActiveContext.Open(stream, StreamAccessMode.Read, true))
      {
        // When the row limit is reported as reached, this returns before anything is read and
        // leaves xlsx unchanged.
        if (LicenseChecker.Instance.IsRowLimitReached)
          return;
#pragma warning disable 618
	      XmlSignatureReader.VerifySignatures(package, stream, xlsx);

        // FormulaTable receives plain strings, CellFormats receives rich-text runs and DataTable
        // receives phonetic data, each keyed by the string's position in the table.
        SharedStringsReader.ReadSharedStrings(package, xlsx.FormulaTable, xlsx.CellFormats, xlsx.DataTable);

	      LoadSheets(package, xlsx, password, parserOptions);

#pragma warning restore 618
      }
    }

    #endregion

    #region sheets

    /// <summary>
    /// Loads sheets
    /// </summary>
    internal static void LoadSheets(IPackageArchive package, WorkbookDocument xlsx, string password, CellRange4 parserOptions)
    {
      // 关系文件
      var rels = RelationshipReader.ReadRelationships(package.OpenEntry("xl/_rels/workbook.xml.rels"));

      // Sheet entries are collected in document order, and ReadSheet resolves each one against the
      // workbook relationships. If workbook.xml is absent the list stays empty, and CreateSheets
      // then only clears the existing sheets.
      var sheets = new List<WorkbookLoader.SheetInfo>();
      var workbookEntry = package.OpenEntry("xl/workbook.xml");
      if (workbookEntry != null)
      {
        using (XmlReader reader = XmlReader.Create(workbookEntry.OpenStream()))
        {
          while (reader.Read())
          {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "sheet")
            {
              sheets.Add(WorkbookLoader.ReadSheet(reader, rels));
            }
          }
        }
      }

      CreateSheets(package, xlsx, sheets, password, parserOptions);
    }

    /// <summary>
    /// Loads sheets
    /// </summary>
    private static void CreateSheets(IPackageArchive package, WorkbookDocument xlsx, IList<WorkbookLoader.SheetInfo> sheets, string sheetName, CellRange4 range)
    {
      // Existing sheets and the active sheet are cleared first, so a load replaces the workbook's
      // sheets rather than appending to them.
      xlsx.Sheets.Clear();
      xlsx.ActiveSheet2 = null;
      int index=0;
      Worksheet5 previous = null;
      // The index counts only the sheets that are created, but it is compared with the size of the
      // full list. When every entry matches, three sheets give index 0 and 1 a clone and index 2
      // none.
      foreach (WorkbookLoader.SheetInfo item in sheets)
      {
        // A sheet is created only when its SheetName equals the string passed in as sheetName. All
        // other entries are skipped entirely.
        if (!(item.SheetName != sheetName))
        {
          Worksheet3 wss = new Worksheet3();
          xlsx.Sheets.Add(wss);
          // From the second created sheet on, the Calculator cloned from the previous sheet has
          // its formulas cleared and becomes the new sheet's Calculator. This happens before the
          // sheet XML is read into it.
          if (previous != null)
          {
            previous.ClearFormulas();
            wss.Calculator=previous;
          }
          wss.SetSheetName(item.SheetName, true);
          wss.Scale=1;
          wss.Visible=item.State;
          // A sheet with a target part is parsed into its Calculator. A sheet without one reads no
          // part and is only marked IsVisible.
          if (!string.IsNullOrEmpty(item.Target))
          {
            ReadSheetXml(package.OpenEntry(item.Target), wss, xlsx, range);
          }
          else
          {
            wss.IsVisible=true;
          }
          if (index < sheets.Count - 1)
          {
            // The clone is taken after this sheet's data has been read, and it seeds the next
            // created sheet.
            previous=wss.Calculator.CloneSheet();
          }
          wss.InvalidateLayout();
          index++;
        }
      }
    }

    /// <summary>
    /// Scans the sheet part only as far as sheetData and hands that element to ReadRows. A root
    /// element with a namespace prefix, such as "x:worksheet", ends the first pass. The whole part
    /// is then re-read into memory with that prefix removed from tag names, and parsed a second
    /// time from the string.
    /// </summary>
    internal static void ReadSheetXml(IPackageEntry entry, Worksheet3 ws, WorkbookDocument xlsx, CellRange4 range)
    {
      string prefix= null;
      bool stripPrefix= false;
      bool prefixStripped= false;
      bool done= false;
      // At most two passes are made: prefixStripped stops the prefix check from firing again on
      // the rewritten text.
      while (!done)
      {
	      TextReader textReader;
	      if (stripPrefix)
        {
	        string str = null;
          StreamReader streamReader = new StreamReader(entry.OpenStream());
          textReader = streamReader;
          using (streamReader)
          {
            StringBuilder stringBuilder = ReadToEnd(textReader);
            // Only opening and closing tag names lose the prefix; prefixed attribute names are
            // left as they are.
            stringBuilder.Replace("<" + prefix + ":", "<");
            stringBuilder.Replace("</" + prefix + ":", "</");
            str = stringBuilder.ToString();
          }

          textReader = new StringReader(str);
          prefixStripped = true;
          stripPrefix = false;
        }
        else
          textReader = new StreamReader(entry.OpenStream());
        using (XmlChunkReader reader = new XmlChunkReader(textReader))
        {
          while (!done && reader.Read())
          {
            string name = reader.Value;
            // At root depth a "chartsheet" element marks the sheet as a chart sheet, and a
            // prefixed "worksheet" triggers the rewrite pass.
            if (reader.depth == 0 && reader.nodeKind == TagPosition.Start)
            {
              if (!prefixStripped && name.EndsWith(":worksheet", StringComparison.Ordinal))
              {
                prefix = name.Substring(0, name.IndexOf(":", StringComparison.Ordinal));
                // A root named ":worksheet" yields an empty prefix, so scanning continues without
                // a rewrite.
                if (string.IsNullOrEmpty(prefix)) continue;
                stripPrefix = true;
                // Leaving the inner loop disposes the current reader. Because stripPrefix is now
                // set, the outer loop runs again on the rewritten text.
                break;
              }

              if (name == "chartsheet")
              {
                ws.IsChartSheet= true;
              }
            }
            else if (reader.depth == 1 && reader.nodeKind != TagPosition.End)
            {
              if (name == "sheetData")
              {
                ReadRows(ws, xlsx, reader, range);
                done= true;
              }
            }
          }
        }
        // When no rewrite is pending, the scan ends here, even if sheetData was never found.
        if (!stripPrefix) break;
      }
    }

    /// <summary>
    /// Drains the reader in 4096-character chunks until Read returns 0, appending each chunk to a
    /// single builder.
    /// </summary>
    private static StringBuilder ReadToEnd(TextReader reader)
    {
      char[] buffer = new char[4096];
      int count;
      StringBuilder builder = new StringBuilder(4096);
      while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
      {
        builder.Append(buffer, 0, count);
      }
      return builder;
    }

    /// <summary>
    /// Walks row and cell nodes under sheetData, keeping a zero-based row and column cursor. Each
    /// new node advances the cursor by one unless an r attribute sets it. For example, &lt;row
    /// r="5"&gt; gives row 4, and a following row without r gives row 5. The reader must be on the
    /// sheetData start tag when this is called.
    /// </summary>
    internal static void ReadRows(Worksheet3 ws, WorkbookDocument xlsx, XmlChunkReader reader, CellRange4 range)
    {
      if (reader.nodeKind == TagPosition.StartEnd)
      {
        return;
      }
      int sheetDataDepth = reader.depth;
      // Starts at -1 so that the first increment yields row 0 when the first row has no r
      // attribute.
      int row = -1;
      int column = -1;
      do
      {
        column = -1;
        row++;
        reader.SkipToNextNode();
        // Returning to sheetData depth or shallower means the sheetData end tag was reached.
        if (reader.depth <= sheetDataDepth)
        {
          break;
        }

        // Only single-character attribute names are checked. An "r" value is 1-based and is
        // converted to a zero-based row.
        while (reader.ReadAttribute())
        {
          if (reader.attributeNameLength == 1)
          {
            char c = reader.buffer[reader.attributeNameStart];
            if (c == 'r')
            {
              row = reader.ParseIntValue() - 1;
            }
          }
        }
        // EndRow is exclusive. The first row at or past it stops the whole read, so any later rows
        // in the part are not visited.
        if (row >= range.EndRow)
        {
          return;
        }
        // A self-closing row has no cells, so it adds nothing and does not grow RowCount.
        if (reader.nodeKind != TagPosition.StartEnd)
        {
          int rowDepth = reader.depth;
          // Rows above FirstRow are skipped by advancing until the reader returns to row depth,
          // which consumes all of that row's descendants.
          if (row < range.FirstRow)
          {
            do
            {
              reader.SkipToNextNode();
            }
            while (reader.depth > rowDepth);
          }
          else
          {
            do
            {
              column++;
              reader.SkipToNextNode();
              if (reader.depth <= rowDepth)
                break;

              // EndColumn is also exclusive. Once a cell reaches it, the rest of the row is
              // skipped and reading moves on to the next row.
              if (column >= range.EndColumn)
              {
                do
                {
                  reader.SkipToNextNode();
                }
                while (reader.depth > rowDepth);
                break;
              }
              // A cell without a t attribute is treated as a number.
              WorksheetReader2.CellValueType valueType = WorksheetReader2.CellValueType.Number;
              while (reader.ReadAttribute())
              {
                if (reader.attributeNameLength != 1) continue;
                switch (reader.buffer[reader.attributeNameStart])
                {
                  // The type is told apart by its length and first character only. A 1-character
                  // value of s, e or b selects shared string, error or boolean. A 3-character
                  // value starting with s, such as "str", selects a formula string, and a
                  // 9-character value starting with i, such as "inlineStr", selects an inline
                  // string. Any other value keeps Number.
                  case 't':
                    if (reader.attributeValueEnd - reader.attributeValueStart == 1)
                    {
                      if (reader.buffer[reader.attributeValueStart] == 's')
                      {
                        valueType = WorksheetReader2.CellValueType.SharedString;
                      }
                      else if (reader.buffer[reader.attributeValueStart] == 'e')
                      {
                        valueType = WorksheetReader2.CellValueType.Error;
                      }
                      else if (reader.buffer[reader.attributeValueStart] == 'b')
                      {
                        valueType = WorksheetReader2.CellValueType.Boolean;
                      }
                    }
                    else if (reader.attributeValueEnd - reader.attributeValueStart == 3)
                    {
                      if (reader.buffer[reader.attributeValueStart] == 's')
                      {
                        valueType = WorksheetReader2.CellValueType.FormulaString;
                      }
                    }
                    else if (reader.attributeValueEnd - reader.attributeValueStart == 9)
                    {
                      if (reader.buffer[reader.attributeValueStart] == 'i')
                      {
                        valueType = WorksheetReader2.CellValueType.InlineString;
                      }
                    }

                    break;
                  case 'r':
                    // The column is taken from the letters of the cell reference. It is treated as
                    // zero-based here, since ColumnCount becomes column + 1.
                    column = CellAddressing.GetColumnIndexFromChars(reader.buffer, reader.attributeValueStart, reader.attributeValueEnd);
                    break;
                }
              }

              // The Calculator is grown to cover the cell before any value is read. This also
              // happens for self-closing cells and for cells left of FirstColumn, so those still
              // extend the sheet size.
              if (column >= ws.Calculator.Columns.Count)
              {
                ws.Calculator.ColumnCount=column + 1;
              }
              if (row >= ws.Calculator.RowCount)
              {
                ws.Calculator.RowCount=row + 1;
              }
              if (reader.nodeKind == TagPosition.StartEnd)
              {
                continue;
              }
              int cellDepth = reader.depth;
              // Cells left of FirstColumn are skipped by consuming their children without storing
              // a value.
              if (column < range.FirstColumn)
              {
                do
                {
                  reader.SkipToNextNode();
                }
                while (reader.depth > cellDepth);
              }
              else
              {
                do
                {
                  reader.SkipToNextNode();
                  if (reader.depth <= cellDepth)
                    break;

                  // Only the first character of the child's name is compared. The child must be a
                  // plain start tag with text, so an empty or self-closing value element is
                  // ignored. Other children of the cell are passed over, such as a formula
                  // element, whose name begins with f.
                  char c = reader.buffer[reader.tokenStart];
                  if ((reader.nodeKind & TagPosition.Start) == TagPosition.Start && c == 'v' && reader.nodeKind == TagPosition.Start && reader.HasText)
                  {
                    if (valueType == WorksheetReader2.CellValueType.Number)
                    {
                      double number = reader.ParseTextDouble();
                      ws.Calculator.SetDoubleCell(row, column, number, ws.Calculator.RowCount);
                    }
                    else if (valueType == WorksheetReader2.CellValueType.SharedString)
                    {
                      // The text is the index into the shared-string table loaded earlier, and it
                      // is stored unchanged.
                      int stringIndex = reader.ParseTextInt();
                      ws.Calculator.SetTextCell(row, column, stringIndex, ws.Calculator.RowCount);
                    }
                    else if (valueType == WorksheetReader2.CellValueType.FormulaString)
                    {
                      // The text is read with preserved spaces if the value element carries a
                      // "preserve" attribute. It is then unescaped, cleaned and interned in the
                      // calculation engine, and the returned id is stored in place of a
                      // shared-string index.
                      int value = xlsx.CalculationEngine.GetStringId(StringCleaner.Clean(WorksheetReader2.UnescapeText(reader.ReadText(IsPreserveSpace(reader)))));
                      ws.Calculator.SetTextCell(row, column, value, ws.Calculator.RowCount);
                    }
                    else if (valueType == WorksheetReader2.CellValueType.Boolean)
                    {
                      bool value2 = reader.IsZeroText();
                      ws.Calculator.SetBoolCell(row, column, value2, ws.Calculator.RowCount);
                    }
                    else if (valueType == WorksheetReader2.CellValueType.Error)
                    {
                      // The success flag of the parse is not checked, so whatever value the parse
                      // leaves in value3 is stored.
                      CalcErrorHelpers.TryParseErrorText(reader.ReadText(false), out CalcError value3);
                      ws.Calculator.SetErrorCell(row, column, value3, ws.Calculator.RowCount);
                    }
                  }
                }
                while (reader.depth > cellDepth);
              }
            }
            while (reader.depth > rowDepth);
          }
        }
      }
      while (reader.depth > sheetDataDepth);
    }

    /// <summary>
    /// Consumes the current element's remaining attributes and reports whether any of them has a
    /// 9-character name and the exact value "preserve". The name's characters are not compared,
    /// only its length.
    /// </summary>
    private static bool IsPreserveSpace(XmlChunkReader reader)
    {
      while (reader.ReadAttribute())
      {
        if (reader.attributeNameLength != 9 || reader.attributeValueEnd - reader.attributeValueStart != 8 || reader.buffer[reader.attributeValueStart] != 'p' || reader.buffer[reader.attributeValueStart + 1] != 'r' || reader.buffer[reader.attributeValueStart + 2] != 'e' || reader.buffer[reader.attributeValueStart + 3] != 's' || reader.buffer[reader.attributeValueStart + 4] != 'e' || reader.buffer[reader.attributeValueStart + 5] != 'r' || reader.buffer[reader.attributeValueStart + 6] != 'v' || reader.buffer[reader.attributeValueStart + 7] != 'e')
        {
          continue;
        }
        return true;
      }
      return false;
    }

    #endregion
  }
  /// <summary>
  /// Loads the rich value records, their structures and the web image payloads those records can
  /// point to.
  /// </summary>
  internal class RichValueReader
  {
    #region Rich values

    internal static void LoadRichValues(IPackageArchive package, WorkbookDocument xlsx)
    {
      // The rich value table (Options) is cleared first, so a package missing either rich data
      // part leaves it null, never stale.
      xlsx.SheetModel.Options = null;

      // Records are read first and structures second. If either part is missing, loading stops and
      // web images are never read.
      ValueTable table = new ValueTable();
      table.Records = ReadRichValues(package);
      if (table.Records == null)
        return;

      table.Types = ReadRichValueStructures(package);
      if (table.Types == null)
        return;

      ReadWebImages(package, xlsx);

      xlsx.SheetModel.Options = table;
    }

    /// <summary>
    /// Builds one ValueRecord per rv element in document order. The s attribute becomes Index, so a
    /// missing or non-numeric s makes int.Parse throw.
    /// </summary>
    private static List<ValueRecord> ReadRichValues(IPackageArchive package)
    {
      var te = package.OpenEntry("xl/richData/rdrichvalue.xml");
      if (te == null) return null;

      List<ValueRecord> result = new List<ValueRecord>();

      using (XmlReader reader = XmlReader.Create(te.OpenStream()))
      {
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "rv")
          {
            ValueRecord rdArrayValue = new ValueRecord();
            rdArrayValue.Index = int.Parse(reader.GetAttribute("s"));

            var depth = reader.Depth;

            // Reading continues until the depth drops back to the rv element's level. A v element
            // with no text node directly after it adds no field.
            while (reader.Read() && reader.Depth > depth)
            {
              if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "v")
              {
                reader.Read();
                if (reader.NodeType == System.Xml.XmlNodeType.Text)
                {
                  rdArrayValue.Fields.Add(reader.Value);
                }
              }
            }

            result.Add(rdArrayValue);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Builds one RecordType per s element: t becomes the name, and each k child adds a field with
    /// its n and t attributes.
    /// </summary>
    private static List<RecordType> ReadRichValueStructures(IPackageArchive package)
    {
      var te = package.OpenEntry("xl/richData/rdrichvaluestructure.xml");
      if (te == null) return null;

      List<RecordType> result = new List<RecordType>();

      using (XmlReader reader = XmlReader.Create(te.OpenStream()))
      {
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "s")
          {
            RecordType richValueStructure = new RecordType();
            richValueStructure.name = reader.GetAttribute("t");

            var depth = reader.Depth;

            while (reader.Read() && reader.Depth > depth)
            {
              if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "k")
              {
                FieldDefinition key = new FieldDefinition();
                key.Name = reader.GetAttribute("n");
                key.Kind = reader.GetAttribute("t");
                richValueStructure.Fields.Add(key);
              }
            }

            result.Add(richValueStructure);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Collects, for each webImageSrd element, the relationship ids of its address and blip
    /// children, with an empty NamedBlob at the same position. It then resolves this part's
    /// relationships to fill each blob's Name and Data before registering all blobs.
    /// </summary>
    private static void ReadWebImages(IPackageArchive package, WorkbookDocument xlsx)
    {
      var te = package.OpenEntry("xl/richData/rdRichValueWebImage.xml");
      if (te == null) return;

      List<Tuple<string, string>> processIds = new List<Tuple<string, string>>();
      List<NamedBlob> values= new List<NamedBlob>();
      using (XmlReader reader = XmlReader.Create(te.OpenStream()))
      {
        while (reader.Read())
        {
          if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "webImageSrd")
          {
            string addressId = null;
            string blipId = null;
            var depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
              if (reader.NodeType == System.Xml.XmlNodeType.Element)
              {
                if (reader.LocalName == "address")
                {
                  // The attributes are looked up by the qualified name "r:id", so the relationship
                  // prefix must be spelled exactly "r".
                  addressId = reader.GetAttribute("r:id");
                }
                if (reader.LocalName == "blip")
                {
                  blipId = reader.GetAttribute("r:id");
                }
              }
            }

            Tuple<string, string> item = new Tuple<string, string>(addressId, blipId);
            processIds.Add(item);
            values.Add(new NamedBlob());
          }
        }
      }

      if (processIds != null)
      {
        IList<Relationship> rels = XmlHelper.GetRelationships(package, te);
        if (rels == null)
          return;

        string name = te.Name;
        string width;
        // The part name is cut at the index that FindLastSeparator returns, giving the folder that
        // relative targets are resolved from. If no separator is found, nothing is registered.
        int at = XmlHelper.FindLastSeparator(name, out width);
        if (at == -1)
          return;
        string path = name.Remove(at);
        foreach (var relItem in rels)
        {
          string entryFullName = XmlHelper.ResolveRelativePath(path, relItem.Target);
          // Hyperlink relationships, and any relationship whose target does not resolve, are
          // matched by address id and set the blob's Name to the raw target.
          if (relItem.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink" || entryFullName==null)
          {
            // FindIndex returns the first match, so when two entries share an id only the first
            // one gets the value.
            int id=processIds.FindIndex(x => string.Equals(x.Item1, relItem.Id));
            if (id != -1)
            {
              values[id].Name=relItem.Target;
            }
          }
          else if (relItem.Type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image")
          {
            // Image relationships are matched by blip id, and the part's bytes become the blob's
            // Data.
            int id=processIds.FindIndex(x => string.Equals(x.Item2, relItem.Id));
            if (id != -1)
            {
              var xx = package.OpenEntry(entryFullName);
              values[id].Data = XmlHelper.GetPartBytes(xx, package);
            }
          }
        }
      }

      // Every blob is registered in input order, including blobs that no relationship filled.
      foreach (var v in values)
        xlsx.SheetModel.LazyObjectTable.Add(v, 1);

    }

    #endregion
  }
  /// <summary>
  /// Parses the shared-string part into three stores, keyed by each string's position.
  /// </summary>
  internal static class SharedStringsReader
  {
    #region Shared string

    /// <summary>
    /// BeginLoad and EndLoad are called even when no part exists. Either spelling of the part name
    /// is accepted. The index advances once per si element, so it matches the index that cells
    /// store. A plain string goes to SetString, while a string with runs or phonetic data goes only
    /// to those stores. For example, &lt;si&gt;&lt;t&gt;A&lt;/t&gt;&lt;/si&gt; at position 0
    /// becomes SetString(0, "A").
    /// </summary>
    internal static void ReadSharedStrings(IPackageArchive package, SharedStringSink xml, RichTextStore runs, PhoneticStore phonetic)
    {
      xml.BeginLoad();

      int index = 0;

      var sharedStringEntry = package.OpenEntry("xl/sharedStrings.xml");
      if (sharedStringEntry == null)
      {
        sharedStringEntry = package.OpenEntry("xl/sharedstrings.xml");
      }

      if (sharedStringEntry == null)
      {
        xml.EndLoad();
        return;
      }

      using (XmlReader reader = XmlReader.Create(sharedStringEntry.OpenStream()))
      {
        while (reader.Read())
        {
          int depth = reader.Depth;

          if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "si")
          {
            string text = string.Empty;
            List<RichTextRun> list = new List<RichTextRun>();
            List<PhoneticSegment> segments = null;
            PhoneticSettings settings = null;

            if (!reader.IsEmptyElement)
            {
              bool read = false;
              // ReadElementContentAsString already moves the reader past the t end tag. The read
              // flag skips the next Read so that the following sibling is not lost.
              while (read || reader.Read())
              {
                read = false;
                if (reader.Depth <= depth)
                {
                  break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                  switch (reader.LocalName)
                  {
                    case "t":
                      {
                        // Several t children are concatenated, and the text is cleaned again after
                        // each one is added.
                        text += reader.ReadElementContentAsString();
                        text = StringCleaner.Clean(text);
                        read = true;
                        continue;
                      }
                    // ReadRichTextRun returns on the run's end tag, so the normal Read then moves
                    // past it.
                    case "r":
                      {
                        RichTextRun run = SharedStringsReader.ReadRichTextRun(reader);
                        run.Text = StringCleaner.Clean(run.Text);
                        list.Add(run);
                        continue;
                      }
                    case "rPh":
                      if (segments == null)
                      {
                        segments = new List<PhoneticSegment>();
                      }
                      segments.Add(SharedStringsReader.ReadPhoneticRun(reader));
                      continue;
                    case "phoneticPr":
                      settings = SharedStringsReader.ReadFontInfo(reader);
                      continue;
                  }
                }
              }
            }
            if (list.Count > 0 || segments != null || settings != null)
            {
              if (list.Count > 0)
              {
                runs.Add(index, list);
              }
              if (segments != null || settings != null)
              {
                phonetic.Add(index, new PhoneticEntry
                {
                  Text = text,
                  Segments = segments,
                  Settings = settings
                });
              }
            }
            else
            {
              xml.SetString(index, text);
            }

            index++;
          }
        }
      }

      xml.EndLoad();
    }

    /// <summary>
    /// Reads an r-style element into a DefaultRichTextFormat. It works like ReadRichTextRun, but
    /// literal "_x000D_" escapes are removed from the text.
    /// </summary>
    public static DefaultRichTextFormat ReadTextRun(XmlReader reader)
    {
      DefaultRichTextFormat phoneticRun = new DefaultRichTextFormat();

      if (reader.IsEmptyElement)
      {
        return phoneticRun;
      }

      int depth = reader.Depth;
      bool read = false;

      // The same read-flag pattern is used as in ReadSharedStrings, which keeps the node after a t
      // element from being skipped.
      while (read || reader.Read())
      {
        read = false;

        if (reader.Depth <= depth)
        {
          break;
        }

        if (reader.NodeType == System.Xml.XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case "rPr":
              phoneticRun.Font = SharedStringsReader.ReadRunProperties(reader);
              break;
            case "t":
              phoneticRun.Text = reader.ReadElementContentAsString();
              phoneticRun.Text = phoneticRun.Text.Replace("_x000D_", string.Empty);

              read = true;
              break;
          }
        }

        if (reader.Depth <= depth)
        {
          break;
        }
      }

      reader.MoveToElement();
      return phoneticRun;
    }

    /// <summary>
    /// Reads one r element: rPr supplies the font and t supplies the raw text, which the caller
    /// cleans. An empty r returns a default run. Otherwise the reader is left at the element's end
    /// tag.
    /// </summary>
    public static RichTextRun ReadRichTextRun(XmlReader reader)
    {
      RichTextRun run = new RichTextRun();

      if (reader.IsEmptyElement)
      {
        return run;
      }

      int depth = reader.Depth;
      bool read = false;

      while (read || reader.Read())
      {
        read = false;

        if (reader.Depth <= depth)
        {
          break;
        }

        if (reader.NodeType == System.Xml.XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case "rPr":
              run.Font = SharedStringsReader.ReadRunProperties(reader);
              break;
            case "t":
              run.Text = reader.ReadElementContentAsString();

              read = true;
              break;
          }
        }

        if (reader.Depth <= depth)
        {
          break;
        }
      }

      reader.MoveToElement();
      return run;
    }

    public static FontStyle2 ReadRunProperties(XmlReader reader)
    {
      return StylesheetReader.ReadFont(reader);
    }

    /// <summary>
    /// Reads attributes of the current element, usually phoneticPr. The first pass looks at the
    /// element itself, which matches no case, and then moves through the attributes. fontId is
    /// parsed with uint.Parse. type and alignment are parsed with case-sensitive Enum.Parse, so an
    /// unknown value throws. Child nodes are not read.
    /// </summary>
    public static PhoneticSettings ReadFontInfo(XmlReader reader)
    {
      PhoneticSettings pr = new PhoneticSettings();
      if (reader.IsEmptyElement && !reader.HasAttributes)
      {
        return pr;
      }

      while (true)
      {
        switch (reader.LocalName)
        {
          case "fontId":
            pr.Offset = uint.Parse(reader.ReadContentAsString());
            break;
          case "type":
            pr.Type = (KanaConversionType)Enum.Parse(typeof(KanaConversionType), reader.ReadContentAsString());
            break;
          case "alignment":
            pr.Alignment = (HorizontalJustifyMode)Enum.Parse(typeof(HorizontalJustifyMode), reader.ReadContentAsString());
            break;
        }

        if (!reader.MoveToNextAttribute())
        {
          break;
        }
      }

      reader.MoveToElement();
      return pr;
    }

    /// <summary>
    /// Reads the sb and eb attributes as start and end indices in the same way as ReadFontInfo,
    /// then returns to the element to read the text of any t child.
    /// </summary>
    public static PhoneticSegment ReadPhoneticRun(XmlReader reader)
    {
      PhoneticSegment sp = new PhoneticSegment();
      if (reader.IsEmptyElement && !reader.HasAttributes)
      {
        return sp;
      }

      while (true)
      {
        switch (reader.LocalName)
        {
          case "sb":
            sp.StartIndex = uint.Parse(reader.ReadContentAsString());
            break;
          case "eb":
            sp.EndIndex = uint.Parse(reader.ReadContentAsString());
            break;
        }

        if (!reader.MoveToNextAttribute())
        {
          break;
        }
      }

      reader.MoveToElement();

      // IsEmptyElement is checked only after MoveToElement, because it is meaningful on the
      // element node, not on an attribute.
      if (reader.IsEmptyElement)
      {
        return sp;
      }

      var depth = reader.Depth;
      var read = false;

      while (read || reader.Read())
      {
        read = false;

        if (reader.Depth <= depth)
        {
          break;
        }

        if (reader.NodeType == XmlNodeType.Element &&
          reader.LocalName == "t")
        {
          sp.Text = reader.ReadElementContentAsString();
          read = true;
        }

        if (reader.Depth <= depth)
        {
          break;
        }
      }

      reader.MoveToElement();

      return sp;
    }

    #endregion
  }
    /// <summary>
    /// Builds slicer caches from cache parts and slicers from sheet slicer parts.
    /// </summary>
    internal static class SlicerReader
  {
    /// <summary>
    /// Reads each attribute with local name "id" on the current element and looks up its
    /// relationship target, which is opened relative to "xl/". Every cache found is added to the
    /// drawing objects. The name of the last one read is returned, or an empty string if none was
    /// read.
    /// </summary>
    public static string ReadSlicerCacheReference(IPackageArchive package, XmlReader r, Dictionary<string,string> relations, WorkbookDocument xlsx)
    {
      string name = string.Empty;
      string fullName = string.Empty;
      
      while (r.MoveToNextAttribute())
      {
        if (r.LocalName == "id" && relations.TryGetValue(r.ReadContentAsString(), out fullName))
        {
          var cacheEntry = package.OpenEntry("xl/" + fullName);
          if (cacheEntry != null)
          {
            using (XmlReader reader = XmlReader.Create(cacheEntry.OpenStream()))
            {
              var cache = ReadSlicerCache(reader, xlsx);
              name = cache.Name;
              xlsx.DrawingObjects.Shapes.Add(cache);
            }
          }
        }
      }
      r.MoveToElement();

      return name;
    }

    #region Slicer Cache
    /// <summary>
    /// Reads an entire slicer cache part. The root gives name and sourceName, each pivotTable adds
    /// a source with its name and tabId, and tabular, olap and extLst are handed to their own
    /// readers.
    /// </summary>
    internal static SlicerCache3 ReadSlicerCache(XmlReader reader, WorkbookDocument xlsx)
    {
      var cache = new SlicerCache3(xlsx);

      while (reader.Read())
      {
        if (reader.NodeType == System.Xml.XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case "slicerCacheDefinition":
              // A do-while is used so the first pass runs on the element itself, which matches no
              // attribute case, and later passes run on each attribute.
              do
              {
                switch (reader.LocalName)
                {
                  case "name":
                    cache.Name = reader.ReadContentAsString();
                    break;
                  case "sourceName":
                    cache.SourceName = reader.ReadContentAsString();
                    break;
                }
              }
              while (reader.MoveToNextAttribute());

              reader.MoveToElement();
              break;
            case "pivotTable":
              var pivot = new SlicerSourceRef();
              do
              {
                switch (reader.LocalName)
                {
                  case "name":
                    pivot.TableName = reader.ReadContentAsString();
                    break;
                  case "tabId":
                    pivot.SheetIndex = reader.ReadContentAsInt();
                    break;
                }
              }
              while (reader.MoveToNextAttribute());

              reader.MoveToElement();

              cache.Sources.Add(pivot);
              break;
            case "tabular":
              cache.sortState = ReadTabularCache(reader);
              break;
            case "olap":
              cache.pivotFilters = ReadOlapCache(reader);
              break;
            case "extLst":
              ReadCacheExtensions(reader, cache);
              break;
          }
        }
      }

      return cache;
    }


    /// <summary>
    /// Walks the ext children of extLst. Any node named slicerCacheHideItemsWithNoData marks the
    /// cache as customized, and a tableSlicerCache start tag supplies the table state.
    /// </summary>
    private static void ReadCacheExtensions(XmlReader reader, SlicerCache3 cache)
    {
      int depth = reader.Depth;
      while (reader.Read())
      {
        if (reader.Depth <= depth)
        {
          break;
        }
        if (reader.LocalName != "ext")
        {
          continue;
        }

        int extDepth = reader.Depth;
        while (reader.Read() && reader.Depth > extDepth)
        {
          if (reader.LocalName == "slicerCacheHideItemsWithNoData")
          {
            cache.isCustomized = true;
            continue;
          }
          if (reader.IsStartElement() && reader.LocalName == "tableSlicerCache")
          {
            cache.tableState = ReadTableSlicerCache(reader);
          }
        }

      }
    }

    /// <summary>
    /// Reads the tabular element's attributes into a SlicerSortState. The enums are parsed
    /// case-insensitively. Each i child adds an item state, and extLst is kept as raw XML.
    /// </summary>
    private static SlicerSortState ReadTabularCache(XmlReader reader)
    {
      var item = new SlicerSortState();

      do
      {
        switch (reader.LocalName)
        {
          case "pivotCacheId":
            item.CacheId = reader.ReadContentAsInt();
            break;
          case "sortOrder":
            item.SortOrder = (SlicerSortOrder)Enum.Parse(typeof(SlicerSortOrder), reader.ReadContentAsString(), true);
            break;
          case "customListSort":
            item.ShowAllItems = reader.ReadContentAsBoolean();
            break;
          case "showMissing":
            item.ShowSelectedOnly = reader.ReadContentAsBoolean();
            break;
          case "crossFilter":
            item.NoDataMode = (PivotEmptyItemMode)Enum.Parse(typeof(PivotEmptyItemMode), reader.ReadContentAsString(), true);
            break;
        }
      }
      while (reader.MoveToNextAttribute());

      reader.MoveToElement();

      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;

        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == System.Xml.XmlNodeType.Element)
          {
            switch (reader.LocalName)
            {
              case "i":
                var i = new SlicerItemState();
                do
                {
                  switch (reader.LocalName)
                  {
                    case "x":
                      i.ItemIndex = reader.ReadContentAsInt();
                      break;
                    case "s":
                      i.Selected = reader.ReadContentAsBoolean();
                      break;
                    case "nd":
                      i.HasNoData = reader.ReadContentAsBoolean();
                      break;
                  }
                }
                while (reader.MoveToNextAttribute());

                reader.MoveToElement();

                item.ItemStates.Add(i);
                break;
              case "extLst":
                item.ExtensionXml = reader.ReadOuterXml();
                break;
            }
          }

          // ReadOuterXml leaves the reader on the node after extLst, which may be the tabular end
          // tag. This check stops there before the next Read goes past the element.
          if (reader.Depth <= depth)
          {
            break;
          }
        }

        reader.MoveToElement();
      }

      return item;
    }

    /// <summary>
    /// Reads only the attributes of tableSlicerCache. Its children are left for the caller's loop
    /// in ReadCacheExtensions.
    /// </summary>
    private static SlicerTableState ReadTableSlicerCache(XmlReader reader)
    {
      var item = new SlicerTableState();

      do
      {
        switch (reader.LocalName)
        {
          case "tableId":
            item.TableId = reader.ReadContentAsInt();
            break;
          case "column":
            item.ColumnIndex = reader.ReadContentAsInt();
            break;
          case "crossFilter":
            item.Filter = reader.ReadContentAsString();
            break;
          case "sortOrder":
            item.SortOrder = (SlicerSortOrder)Enum.Parse(typeof(SlicerSortOrder), reader.ReadContentAsString(), true);
            break;
          case "customListSort":
            item.Caption = reader.ReadContentAsString();
            break;
        }
      }
      while (reader.MoveToNextAttribute());

      reader.MoveToElement();

      return item;
    }

    /// <summary>
    /// pivotCacheId becomes FieldIndex. level children are added to Groups.Levels, selection
    /// children to RangeFilters, and extLst is stored as raw XML in Name.
    /// </summary>
    private static SlicerPivotFilters ReadOlapCache(XmlReader reader)
    {
      SlicerPivotFilters filters = new SlicerPivotFilters();
      if (reader.MoveToAttribute("pivotCacheId"))
      {
        filters.FieldIndex = reader.ReadContentAsInt();
        reader.MoveToElement();
      }
      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            switch (reader.LocalName)
            {
              case "level":
                filters.Groups.Levels.Add(ReadLevel(reader));
                break;
              case "selection":
                filters.RangeFilters.Add(ReadSelection(reader));
                break;
              case "extLst":
                filters.Name = reader.ReadOuterXml();
                break;
            }
          }
          if (reader.Depth <= depth)
          {
            break;
          }
        }
        reader.MoveToElement();
      }
      return filters;
    }

    /// <summary>
    /// Reads a level element's attributes, with the enums parsed case-insensitively, and adds a
    /// filter item for each range child.
    /// </summary>
    private static SlicerFilterColumn ReadLevel(XmlReader reader)
    {
      var column = new SlicerFilterColumn();
      do
      {
        switch (reader.LocalName)
        {
          case "uniqueName":
            column.FieldName = reader.ReadContentAsString();
            break;
          case "sourceCaption":
            column.Caption = reader.ReadContentAsString();
            break;
          case "count":
            column.Operator = reader.ReadContentAsInt();
            break;
          case "sortOrder":
            column.Condition = (PivotSortOrder)Enum.Parse(typeof(PivotSortOrder), reader.ReadContentAsString(), true);
            break;
          case "crossFilter":
            column.Mode = (PivotEmptyItemMode)Enum.Parse(typeof(PivotEmptyItemMode), reader.ReadContentAsString(), true);
            break;
        }
      }
      while (reader.MoveToNextAttribute());

      reader.MoveToElement();

      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "range")
          {
            column.Items.Add(ReadRange(reader));
          }
        }
        reader.MoveToElement();
      }

      return column;
    }

    /// <summary>
    /// The n attribute gives the selection text, and each p child that has an n attribute adds one
    /// value.
    /// </summary>
    private static SlicerRangeFilter ReadSelection(XmlReader reader)
    {
      var selection = new SlicerRangeFilter();
      if (reader.MoveToAttribute("n"))
      {
        selection.Text = reader.ReadContentAsString();
        reader.MoveToElement();
      }
      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "p" && reader.MoveToAttribute("n"))
          {
            selection.Values.Add(reader.ReadContentAsString());
            reader.MoveToElement();
          }
        }
        reader.MoveToElement();
      }
      return selection;
    }

    /// <summary>
    /// startItem becomes GroupIndex, and each i child is read by ReadItem into Groups.
    /// </summary>
    private static SlicerFilterItem ReadRange(XmlReader reader)
    {
      var range = new SlicerFilterItem();
      if (reader.MoveToAttribute("startItem"))
      {
        range.GroupIndex = reader.ReadContentAsInt();
        reader.MoveToElement();
      }
      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "i")
          {
            range.Groups.Add(ReadItem(reader));
          }
        }
        reader.MoveToElement();
      }
      return range;
    }

    /// <summary>
    /// Reads the n, c and nd attributes of an i element. Each p child with an n attribute adds a
    /// tag.
    /// </summary>
    private static SlicerFilterValue ReadItem(XmlReader reader)
    {
      var value = new SlicerFilterValue();
      do
      {
        switch (reader.LocalName)
        {
          case "n":
            value.ValueKey = reader.ReadContentAsString();
            break;
          case "c":
            value.Display = reader.ReadContentAsString();
            break;
          case "nd":
            value.Hidden = reader.ReadContentAsBoolean();
            break;
        }
      }
      while (reader.MoveToNextAttribute());

      reader.MoveToElement();

      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "p" && reader.MoveToAttribute("n"))
          {
            value.Tags.Add(reader.ReadContentAsString());
            reader.MoveToElement();
          }
        }
        reader.MoveToElement();
      }

      return value;
    }

    
    #endregion

    #region Slicers
    /// <summary>
    /// The first two characters of path are dropped and "xl" is put in front. For example,
    /// "../slicers/slicer1.xml" becomes "xl/slicers/slicer1.xml". Each slicer element in the part
    /// is added to the worksheet's list.
    /// </summary>
    public static void LoadSlicers(IPackageArchive package, Worksheet3 worksheet, string path, Dictionary<string, int> cacheIds)
    {
      var entry = package.OpenEntry("xl" + path.Substring(2));
      if (entry != null)
      {
        using (XmlReader reader = XmlReader.Create(entry.OpenStream()))
        {
          while (reader.Read())
          {
            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "slicer")
            {
              SlicerCache4 slicerItem = ReadSlicer(reader, worksheet);
              worksheet.SlicerCache.SlicerList.Add(slicerItem);
            }
          }
        }
      }
    }

    public static SlicerCache4 ReadSlicer(XmlReader reader, Worksheet3 worksheet)
    {
      var item = new SlicerCache4();

      while (reader.MoveToNextAttribute())
      {
        switch (reader.LocalName)
        {
          case "name":
            // Literal "_x000a_" escapes in the name are turned into newlines.
            item.Name = reader.ReadContentAsString().Replace("_x000a_", "\n");
            break;
          case "cache":
            item.CacheName = reader.ReadContentAsString();
            break;
          case "caption":
            item.Caption = reader.ReadContentAsString();
            break;
          case "startItem":
            item.Index = reader.ReadContentAsInt();
            break;
          case "columnCount":
            item.Scale = reader.ReadContentAsInt();
            break;
          case "showCaption":
            item.IsEnabled = reader.ReadContentAsBoolean();
            break;
          case "level":
            item.Version = reader.ReadContentAsInt();
            break;
          case "style":
            item.StyleName = reader.ReadContentAsString();
            break;
          case "lockedPosition":
            item.IsHidden = reader.ReadContentAsBoolean();
            break;
          case "rowHeight":
            item.Id = reader.ReadContentAsInt();
            break;
        }
      }
      reader.MoveToElement();

      if (!reader.IsEmptyElement)
      {
        int depth = reader.Depth;
        while (reader.Read() && reader.Depth > depth)
        {
          if (reader.NodeType == System.Xml.XmlNodeType.Element)
          {
            if (reader.LocalName == "extLst")
            {
              // extLst is kept as raw XML. ReadOuterXml advances the reader, so the depth check
              // below stops at the slicer's end tag.
              item.Description = reader.ReadOuterXml();
            }
          }
          if (reader.Depth <= depth)
            break;
        }
      }


      // A slicer without a style attribute takes its style name from the workbook's name style
      // table.
      if (item.StyleName == null)
      {
        item.StyleName = worksheet.Workbook2.RenderContext.Layout.NameStyleTable.NameFormula;
      }

      return item;
    }
    #endregion

  }
}
