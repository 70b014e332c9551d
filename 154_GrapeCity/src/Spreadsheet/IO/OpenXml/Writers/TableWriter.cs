/*
 * Writes one worksheet table as a SpreadsheetML table part. The root element gets the table's
 * range, its header and totals settings and its table-wide style attributes, then any auto-filter
 * and sort state. After those come one tableColumn per column and finally tableStyleInfo. Export
 * options shift every cell address past exported headers, and they decide whether column formulas
 * and totals functions are written or replaced by plain labels. The sheet's formula engine is
 * entered in sheet context once around the column loop, and each column moves its context cell
 * before any formula is unparsed, so references come out relative to the right cell.
 */
using GrapeCity.CalcEngine;
using System;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.CalcEngine;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Saves a Table into its own package part; the worksheet part that references this table is
  /// written elsewhere.
  /// </summary>
  internal class TableWriter : PackagePartWriter<Table>
  {
    /// <summary>
    /// Writes the whole table part in one pass through a single XmlWriter, so attributes must be
    /// written before any child element of the same start tag.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    public override void Save(Table table, PackagePart packagePart, ExportContext context)
    {
      Worksheet sheet = table.Worksheet;
      var options = context.Options;
      // colOffset counts exported column-header rows and is added to row indices; rowOffset counts
      // row-header columns and is added to column indices. With ColumnHeader set and one header
      // row, a table on rows 0..4 is written as rows 1..5.
      int colOffset = (options & ExportOptions.ColumnHeader) == 0 ? 0 : sheet.ColumnHeader.RowCount;
      int rowOffset = (options & ExportOptions.RowHeader) == 0 ? 0 : sheet.RowHeader.ColumnCount;
      // NoFormulas swaps totals functions and column formulas for text labels, and DataOnly then
      // takes that text from the sheet's text rather than from the raw cell value.
      bool noFormulas = (options & ExportOptions.NoFormulas) != 0;
      bool dataOnly = (options & ExportOptions.DataOnly) != 0;

      using (XmlWriter writer = GetWriter(packagePart))
      {
        var invariantCulture = SpreadsheetHelper.InvariantCultureInfo;
        writer.WriteStartDocument(true);
        // The SpreadsheetML main namespace is the default namespace here, so every later element
        // without a prefix lands in it.
        writer.WriteStartElement("table", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteAttributeString("id", table._id.ToString(invariantCulture));
        // Both name and displayName take the same stored display name.
        writer.WriteAttributeString("name", table._displayName);
        writer.WriteAttributeString("displayName", table._displayName);
        if (!string.IsNullOrEmpty(table._comment))
        {
          writer.WriteAttributeString("comment", table._comment);
        }

        {
          // The range is shifted by the header offsets on both corners; with rowOffset 1, columns
          // 2..4 are written as columns 3..5.
          writer.WriteAttributeString("ref", FormulaEngine.UnparseA1Reference(table.Range.Row + colOffset, table.Range.Column + rowOffset, table.Range.Row2 + colOffset, table.Range.Column2 + rowOffset));
          // One header row is the schema default, so the attribute is only written when it
          // differs, including 0 for a table with no header.
          if (table._headerRowCount != 1)
          {
            writer.WriteAttributeString("headerRowCount", table._headerRowCount.ToString(invariantCulture));
          }


          if (table._insertRowShowing)
          {
            writer.WriteAttributeString("insertRow", "1");
          }

          // A nonzero totals row count is written as is; with none, totalsRowShown is written as 0
          // only when it was turned off, since shown is the default.
          if (table._totalsRowCount != 0)
          {
            writer.WriteAttributeString("totalsRowCount", table._totalsRowCount.ToString(invariantCulture));
          }
          else if (!table._totalsRowShown)
          {
            writer.WriteAttributeString("totalsRowShown", "0");
          }

          if (table._published)
          {
            writer.WriteAttributeString("published", "1");
          }

          // The table-level style values are formatted once here and reused for each column below
          // that has no style of its own.
          bool HasHeaderRowDxfId;
          bool HasDataRowDxfId;
          bool HasTotalsRowDxfId;
          bool HasHeaderRowCellStyle;
          bool HasDataRowCellStyle;
          bool HasTotalsRowCellStyle;

          string headerRowDxfId;
          string dataDxfId;
          string totalsRowDxfId;
          string headerRowCellStyle;
          string dataRowCellStyle;
          string totalsRowCellStyle;

          // int.MinValue marks a dxf id that is not set, and then no attribute is written.
          if (HasHeaderRowDxfId = table.HeaderRowDxfId != int.MinValue)
          {
            writer.WriteAttributeString("headerRowDxfId", headerRowDxfId = table.HeaderRowDxfId.ToString(invariantCulture));
          }
          else
          {
            headerRowDxfId = null;
          }
          if (HasDataRowDxfId = table.DataRowDxfId != int.MinValue)
          {
            writer.WriteAttributeString("dataDxfId", dataDxfId = table.DataRowDxfId.ToString(invariantCulture));
          }
          else
          {
            dataDxfId = null;
          }
          if (HasTotalsRowDxfId = table.TotalsRowDxfId != int.MinValue)
          {
            writer.WriteAttributeString("totalsRowDxfId", totalsRowDxfId = table.TotalsRowDxfId.ToString(invariantCulture));
          }
          else
          {
            totalsRowDxfId = null;
          }
          // The three border dxf ids exist only at table level and are not passed on to columns.
          if (table.HeaderRowBorderDxfId != int.MinValue)
          {
            writer.WriteAttributeString("headerRowBorderDxfId", table.HeaderRowBorderDxfId.ToString(invariantCulture));
          }
          if (table.TableBorderDxfId != int.MinValue)
          {
            writer.WriteAttributeString("tableBorderDxfId", table.TableBorderDxfId.ToString(invariantCulture));
          }
          if (table.TotalsRowBorderDxfId != int.MinValue)
          {
            writer.WriteAttributeString("totalsRowBorderDxfId", table.TotalsRowBorderDxfId.ToString(invariantCulture));
          }
          if (HasHeaderRowCellStyle = !string.IsNullOrEmpty(table._headerRowCellStyle))
          {
            writer.WriteAttributeString("headerRowCellStyle", headerRowCellStyle = table._headerRowCellStyle);
          }
          else
          {
            headerRowCellStyle = null;
          }
          if (HasDataRowCellStyle = !string.IsNullOrEmpty(table._dataRowCellStyle))
          {
            writer.WriteAttributeString("dataCellStyle", dataRowCellStyle = table._dataRowCellStyle);
          }
          else
          {
            dataRowCellStyle = null;
          }
          if (HasTotalsRowCellStyle = !string.IsNullOrEmpty(table._totalsRowCellStyle))
          {
            writer.WriteAttributeString("totalsRowCellStyle", totalsRowCellStyle = table._totalsRowCellStyle);
          }
          else
          {
            totalsRowCellStyle = null;
          }

          if (table._connectionId != 0)
          {
            writer.WriteAttributeString("connectionId", table._connectionId.ToString(invariantCulture));
          }

          // An auto-filter is only written for a table with at least one header row.
          if (table._autoFilter != null && table._headerRowCount != 0)
          {
            OpenXmlHelper.WriteAutoFilter(writer, table._autoFilter, context);
          }

          // An empty sort description writes no sortState element.
          if (table._sort != null && !table._sort.IsEmpty())
          {
            OpenXmlHelper.WriteSortState(writer, context, table._sort);
          }
          // Scratch buffer for attribute escaping, passed by ref so the helper can reuse it across
          // every column.
          var chars = new char[128];
          TableColumn[] tableColumns = table._tableColumns;
          writer.WriteStartElement("tableColumns");
          int tableColumnCount = table.ColumnCount;
          int dxfIdOfColumn;
          // showHeaders is true when the table shows headers, and that value gates the per-column
          // header style attributes below.
          bool showHeaders = table.ShowHeaders;
          bool showTotals = table.ShowTotals;
          // totalsRow and firstColumn are sheet coordinates without header offsets, because
          // GetText and GetValue below read the worksheet itself; column i of the table is sheet
          // column firstColumn + i.
          int totalsRow = table.TotalsRow;
          int firstColumn = table._rangeRef.Column;
          var workbook = sheet._workbook;
          var formulaEngine = workbook._formulaEngine;
          // The formula engine stays in this sheet's context for the whole column loop and leaves
          // it at ExitContext after the loop; ContextRow and ContextColumn are moved per column
          // before each Unparse.
          formulaEngine.EnterContext(sheet, 0, 0, true);
          for (int i = 0; i < tableColumnCount; ++i)
          {
            writer.WriteStartElement("tableColumn");
            writer.WriteAttributeString("id", tableColumns[i]._id.ToString(invariantCulture));
            // Column names are escaped, so a name with characters that are not allowed in XML can
            // still be written as an attribute.
            OpenXmlHelper.WriteEscapeXmlAttribute(writer, "name", tableColumns[i]._name, true, ref chars);
            if (tableColumns[i]._isAutoGeneratedName && (context.Options & ExportOptions.Lossless) != 0)
            {
              // save if the table column name was generated by Excel.
              writer.WriteAttributeString("autoGeneratedName", "1");
            }
            // Each named totals function writes its schema keyword as totalsRowFunction when
            // formulas are exported. Under NoFormulas, and only while the totals row is shown, it
            // writes instead the current contents of that column's totals cell as totalsRowLabel.
            switch (tableColumns[i]._totalsRowFunction)
            {
              // Example under NoFormulas with totals shown: without DataOnly a totals cell holding
              // 42 gives totalsRowLabel "42"; a null value or an empty string writes no label.
              case TotalsCalculation.Custom:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "custom");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.Max:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "max");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.Min:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "min");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.StdDev:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "stdDev");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.Sum:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "sum");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.Var:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "var");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.Average:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "average");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.Count:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "count");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              case TotalsCalculation.CountNumbers:
                if (!noFormulas)
                {
                  writer.WriteAttributeString("totalsRowFunction", "countNums");
                }
                else if (showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
              // Columns with no named function keep their stored label first; only when that is
              // empty, and NoFormulas is set with totals shown, is the label read from the sheet
              // as in the cases above.
              default:
                if (!string.IsNullOrEmpty(tableColumns[i]._totalsRowLabel))
                {
                  OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", tableColumns[i]._totalsRowLabel, true, ref chars);
                }
                else if (noFormulas && showTotals)
                {
                  string totalsRowLabel;
                  if (dataOnly)
                  {
                    totalsRowLabel = sheet.GetText(totalsRow, i + firstColumn);
                  }
                  else
                  {
                    var val = sheet.GetValue(totalsRow, i + firstColumn);
                    totalsRowLabel = val == null ? null : val.ToString();
                  }
                  if (!string.IsNullOrEmpty(totalsRowLabel))
                  {
                    OpenXmlHelper.WriteEscapeXmlAttribute(writer, "totalsRowLabel", totalsRowLabel, true, ref chars);
                  }
                }
                break;
            }
            // Per-column header style precedence: the column's own dxf id, plus its own cell style
            // if it has one; else the column's cell style alone; else both table-level values.
            // Example: a column with no header style in a table with headerRowDxfId 3 gets
            // headerRowDxfId="3". With headers hidden, none of these attributes are written.
            if (showHeaders)
            {
              if ((dxfIdOfColumn = tableColumns[i].HeaderRowDxfId) != int.MinValue)
              {
                writer.WriteAttributeString("headerRowDxfId", dxfIdOfColumn.ToString(invariantCulture));
                if (!string.IsNullOrEmpty(tableColumns[i]._headerRowCellStyle))
                {
                  writer.WriteAttributeString("headerRowCellStyle", tableColumns[i]._headerRowCellStyle);
                }
              }
              else if (!string.IsNullOrEmpty(tableColumns[i]._headerRowCellStyle))
              {
                writer.WriteAttributeString("headerRowCellStyle", tableColumns[i]._headerRowCellStyle);
              }
              else
              {
                if (HasHeaderRowDxfId)
                {
                  writer.WriteAttributeString("headerRowDxfId", headerRowDxfId);
                }
                if (HasHeaderRowCellStyle)
                {
                  writer.WriteAttributeString("headerRowCellStyle", headerRowCellStyle);
                }
              }
            }
            // Data styles follow the same three-step precedence as header styles, but they are
            // written whether headers or totals are shown or not.
            if ((dxfIdOfColumn = tableColumns[i].DataRowDxfId) != int.MinValue)
            {
              writer.WriteAttributeString("dataDxfId", dxfIdOfColumn.ToString(invariantCulture));
              if (!string.IsNullOrEmpty(tableColumns[i]._dataRowCellStyle))
              {
                writer.WriteAttributeString("dataCellStyle", tableColumns[i]._dataRowCellStyle);
              }
            }
            else if (!string.IsNullOrEmpty(tableColumns[i]._dataRowCellStyle))
            {
              writer.WriteAttributeString("dataCellStyle", tableColumns[i]._dataRowCellStyle);
            }
            else
            {
              if (HasDataRowDxfId)
              {
                writer.WriteAttributeString("dataDxfId", dataDxfId);
              }
              if (HasDataRowCellStyle)
              {
                writer.WriteAttributeString("dataCellStyle", dataRowCellStyle);
              }
            }
            // Totals styles use the same precedence and are not gated by showTotals.
            if ((dxfIdOfColumn = tableColumns[i].TotalsRowDxfId) != int.MinValue)
            {
              writer.WriteAttributeString("totalsRowDxfId", dxfIdOfColumn.ToString(invariantCulture));
              if (!string.IsNullOrEmpty(tableColumns[i]._totalsRowCellStyle))
              {
                writer.WriteAttributeString("totalsRowCellStyle", tableColumns[i]._totalsRowCellStyle);
              }
            }
            else if (!string.IsNullOrEmpty(tableColumns[i]._totalsRowCellStyle))
            {
              writer.WriteAttributeString("totalsRowCellStyle", tableColumns[i]._totalsRowCellStyle);
            }
            else
            {
              if (HasTotalsRowDxfId)
              {
                writer.WriteAttributeString("totalsRowDxfId", totalsRowDxfId);
              }
              if (HasTotalsRowCellStyle)
              {
                writer.WriteAttributeString("totalsRowCellStyle", totalsRowCellStyle);
              }
            }
            // Column and totals formulas are left out entirely under NoFormulas; the labels
            // written above stand in for them.
            if (!noFormulas)
            {
              bool isArrayFormula;
              string formulaText;
              var expr = tableColumns[i]._expression;
              if (expr != null)
              {
                // Formulas are unparsed relative to the first data row of this column, shifted by
                // the header offsets, so relative references match the cell addresses written in
                // ref.
                formulaEngine.ContextRow = table.DataRow + colOffset;
                formulaEngine.ContextColumn = i + firstColumn + rowOffset;
                if (((long)expr._exprFlags & 0x1000L) != 0L) // expression is a table object expression
                {
                  expr = CalculationEngine.MapIdToTableObject(expr, table.Worksheet.Workbook, true); // need to unparse it using Name
                }
                // Unparse runs on the mapped expression when the flag is set, so the text uses the
                // name-based form the trailing note describes rather than the internal id form.
                formulaText = formulaEngine.Unparse(expr);
                isArrayFormula = expr is ArrayFormulaExpression;
              }
              else
              {
                // Without a parsed expression, the formula text and its array flag stored on the
                // column are written unchanged.
                formulaText = tableColumns[i]._formula;
                isArrayFormula = tableColumns[i]._isArrayStyleFormula;
              }

              // A null or empty formula writes no calculatedColumnFormula element.
              if (!string.IsNullOrEmpty(formulaText))
              {
                writer.WriteStartElement("calculatedColumnFormula");
                if (isArrayFormula)
                {
                  writer.WriteAttributeString("array", "1");
                }
                writer.WriteString(formulaText);
                writer.WriteEndElement();
              }

              // A totals formula belongs only to Custom totals; the named functions above are
              // written as keywords and have no formula text.
              if (tableColumns[i]._totalsRowFunction == TotalsCalculation.Custom)
              {
                expr = tableColumns[i]._totalsRowExpression;
                if (expr != null)
                {
                  // The totals formula's context cell is the totals row of this column, shifted
                  // like the data formula.
                  formulaEngine.ContextRow = totalsRow + colOffset;
                  formulaEngine.ContextColumn = i + firstColumn + rowOffset;
                  if (((long)expr._exprFlags & 0x1000L) != 0L) // expression is a table object expression
                  {
                    expr = CalculationEngine.MapIdToTableObject(expr, table.Worksheet.Workbook, true); // need to unparse it using Name
                  }
                  formulaText = formulaEngine.Unparse(expr);
                  isArrayFormula = expr is ArrayFormulaExpression;
                }
                else
                {
                  formulaText = tableColumns[i]._totalsRowFormula;
                  isArrayFormula = tableColumns[i]._isTotalsRowArrayFormula;
                }

                if (!string.IsNullOrEmpty(formulaText))
                {
                  writer.WriteStartElement("totalsRowFormula");
                  if (isArrayFormula)
                  {
                    writer.WriteAttributeString("array", "1");
                  }
                  writer.WriteString(formulaText);
                  writer.WriteEndElement();
                }
              }
            }
            // Closes this tableColumn; every attribute above has to be written before the formula
            // child elements, because XmlWriter cannot add attributes once content has started.
            writer.WriteEndElement();
          }
          // Leaves the context entered before the loop, returning the formula engine to its prior
          // state.
          formulaEngine.ExitContext();
          writer.WriteEndElement();

          // tableStyleInfo comes after tableColumns, which is the order the table schema requires
          // after autoFilter and sortState.
          WriteTableStyleInfo(writer, table);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }

    /// <summary>
    /// Writes the table's style name and its four display flags as a tableStyleInfo element.
    /// </summary>
    private void WriteTableStyleInfo(XmlWriter writer, Table table)
    {
      writer.WriteStartElement("tableStyleInfo");
      TableStyle tableStyle = table.TableStyle;
      // A live style's name wins; otherwise the name kept from import is used, and if both are
      // null the name attribute is left out.
      string name = tableStyle != null ? tableStyle._name : table._importTableStyleName;
      if (name != null)
      {
        writer.WriteAttributeString("name", name);
      }
      // All four flags are always written explicitly as "1" or "0" from the bits of the table's
      // style settings, so each one is present even when it is off.
      writer.WriteAttributeString("showColumnStripes", ((table._tableStyleSetting & TableStyleSettings.ColumnStripes) != 0) ? "1" : "0");
      writer.WriteAttributeString("showLastColumn", ((table._tableStyleSetting & TableStyleSettings.LastColumn) != 0) ? "1" : "0");
      writer.WriteAttributeString("showRowStripes", ((table._tableStyleSetting & TableStyleSettings.RowStripes) != 0) ? "1" : "0");
      writer.WriteAttributeString("showFirstColumn", ((table._tableStyleSetting & TableStyleSettings.FirstColumn) != 0) ? "1" : "0");
      writer.WriteEndElement();
    }
  }
}
