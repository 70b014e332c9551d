/*
 * Reads one table part of a spreadsheet package into an existing Table, using the workbook's
 * styles and the import context shared with other readers. Load first copies the root element's
 * attributes into the table's fields, then walks the child elements in order: auto filter, sort
 * state, style settings and columns. ReadTableColumns fills the table's column array in document
 * order and records the highest column id it sees. Format ids from the file go through the
 * context's mapper before use, and each id stored on the table or a column adds one reference to
 * the workbook's differential formats.
 */
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
	class TableReader : PackagePartReader<Table>
	{
		public override Table Load(PackagePart packagePart, ImportContext context, Table table = null)
		{
			using (XmlReader reader = GetReader(packagePart)) {

				// DataOnly skips the auto filter, sort state and style-info elements, but column
				// definitions are still read.
				bool dataOnly = (context._options & ImportOptions.DataOnly) != 0;

				// Maps format indices as numbered in this file to indices in the workbook's own
				// differential format storage.
				var dxfMapper = context.DifferentialFormatIDMapper;
				var styles = table.Worksheet._workbook._styles;
				var dxfs = styles._workbookStyleStorage._differentialFormats;
				// When IsFlattenStyles is false, each mapped format id is swapped for the one
				// returned by GetReversedColorsDxf, and the tracker behind it must exist first, so
				// it is created before any attribute is read.
				var flatten = !styles.IsFlattenStyles;
				if (flatten)
					context.EnsureReversedColorsDxfTracker();

				if (reader.MoveToFirstAttribute()) {
					var attributes = context.GetTableAttributeMap();
					// Set to true before the attribute loop so the table keeps it unless a
					// totalsRowShown attribute says otherwise.
					table._totalsRowShown = true;
					do {
						// Names missing from the map leave switchIndex at 0, which matches no
						// case, so unknown attributes are ignored.
						attributes.TryGetValue(reader.LocalName, out var switchIndex);
						switch (switchIndex) {
							case 22: //comment
								table._comment = reader.Value;
								break;
							case 1: //connectionId
								table._connectionId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
								break;
							case 2: //dataCellStyle
								table._dataRowCellStyle = reader.Value;
								break;
							case 3: //dataDxfId
								// The file's index is mapped, then possibly swapped, and the
								// resulting id is stored on the table and counted once in the
								// workbook's formats. For example, file index 2 mapped to workbook
								// index 7 stores 7 and adds one reference to format 7.
								dxfs.IncreaseRefCount(table.DataRowDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
								break;
							case 4: //displayName
								string displayName = reader.Value;
								// An empty displayName is ignored, so a name read earlier is kept.
								if (!string.IsNullOrEmpty(displayName))
									table._displayName = displayName;
								break;
							case 5: //headerRowBorderDxfId
								dxfs.IncreaseRefCount(table.HeaderRowBorderDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
								break;
							case 6: //headerRowCellStyle
								table._headerRowCellStyle = reader.Value;
								break;
							case 7: //headerRowCount
								table._headerRowCount = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
								break;
							case 8: //headerRowDxfId
								dxfs.IncreaseRefCount(table.HeaderRowDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
								break;
							case 9: //id
								table._id = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
								break;
							case 10: //insertRow
								table._insertRowShowing = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								break;
							case 11: //insertRowShift
								table._insertRowShift = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								break;
							case 12: //name
								// name is used only as a fallback. With name="Table1" and
								// displayName="Sales" in either order, the table ends up named
								// Sales.
								if (string.IsNullOrEmpty(table._displayName))
									table._displayName = reader.Value;
								break;
							case 13: //published
								table._published = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								break;
							case 14: //ref
								RangeReference rangeRef = default;
								// The reference is parsed relative to row 0, column 0. If it fails
								// to parse, Range stays as it was.
								if (FormulaEngine.TryParseA1ReferenceInternal(reader.Value, 0, 0, ref rangeRef))
									table.Range = (Reference)rangeRef;
								break;
							case 15: //tableBorderDxfId
								dxfs.IncreaseRefCount(table.TableBorderDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
								break;
							case 16: //tableType
								// Only the first character decides. Values starting with 'q' or
								// 'x' set the type, and any other value leaves the current type in
								// place.
								switch (reader.Value[0]) {
									case 'q':
										table._type = TableType.QueryTable;
										break;
									case 'x':
										table._type = TableType.Xml;
										break;
								}
								break;
							case 17: //totalsRowBorderDxfId
								dxfs.IncreaseRefCount(table.TotalsRowBorderDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
								break;
							case 18: //totalsRowCellStyle
								table._totalsRowCellStyle = reader.Value;
								break;
							case 19: //totalsRowCount
								table._totalsRowCount = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
								break;
							case 20: //totalsRowDxfId
								dxfs.IncreaseRefCount(table.TotalsRowDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
								break;
							case 21: //totalsRowShown
								table._totalsRowShown = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								break;
						}
					} while (reader.MoveToNextAttribute());
				}

				// Reads the direct children of the table element. It stops at the table's end tag
				// or when the stream ends.
				while (reader.Read() && reader.NodeType != XmlNodeType.EndElement) {
					// Elements are told apart by their first letter. Anything not starting with
					// 'a', 's' or 't' goes to ResolveElement.
					switch (reader.LocalName[0])
              {
						case 'a':
							if (dataOnly)
								OpenXmlHelper.IgnoreReadingElement(reader);
							else
								table.ImportAutoFilter(OpenXmlHelper.ReadAutoFilter(reader, table, context, table.Worksheet._layoutManager._rowAxis._axisHiddenBitmap));
							break;
						case 's':
							if (dataOnly)
								OpenXmlHelper.IgnoreReadingElement(reader);
							else
								OpenXmlHelper.ReadSortState(reader, context, table);
							break;
                  case 't':
                     // A 12-character name marks the column list. Other 't' elements are treated
                     // as style info and read through their attributes.
                     if (reader.LocalName.Length == 12)
                        ReadTableColumns(packagePart, context, reader, table, dxfMapper);
                     else if (dataOnly)
                        OpenXmlHelper.IgnoreReadingElement(reader);
                     else if (reader.MoveToFirstAttribute()) {
								do {
									switch (reader.LocalName)
                           {
										case "name":
											// Applies the named table style to the table; it is
											// called with true as its second argument.
											table.ApplyTableStyle(reader.Value, true);
											break;
										case "showColumnStripes":
											// Flags are only ever ORed in, so a false value leaves
											// any flag that is already set in place.
											if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
												table._tableStyleSetting |= TableStyleSettings.ColumnStripes;
											break;
										case "showFirstColumn":
											if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
												table._tableStyleSetting |= TableStyleSettings.FirstColumn;
											break;
										case "showLastColumn":
											if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
												table._tableStyleSetting |= TableStyleSettings.LastColumn;
											break;
										case "showRowStripes":
											if (OpenXmlHelper.ReadAttributeAsBoolean(reader))
												table._tableStyleSetting |= TableStyleSettings.RowStripes;
											break;
									}
								} while (reader.MoveToNextAttribute());
							}
							break;
						default:
							// Any other element, such as an extension list, is passed to the
							// shared resolver with the table as its target.
							ResolveElement(packagePart, context, table, reader);
							break;
					}
				}
			}

			return table;
		}

		/// <summary>
		/// Reads each column child of the column-list element. It fills the table's column array
		/// from index 0, adds each column's name and id to the name lookup, and sets the table's
		/// current column id to the largest id read.
		/// </summary>
		void ReadTableColumns(PackagePart packagePart, ImportContext context, XmlReader reader, Table table, int[] dxfMapper)
		{
			int columnIndex = 0;
			var attributes = context.GetTableColumnAttributesMap();
			var totalsRowFunctions = SwitchMapper.TotalsRowFunctionMap;
			var tableColumns = table._tableColumns;
			var columnNamesToIDs = table._columnNamesToIDs;
			var styles = table.Worksheet._workbook._styles;
			var dxfs = styles._workbookStyleStorage._differentialFormats;
			var flatten = !styles.IsFlattenStyles;
			// Tracks the highest column id. For ids 1, 3 and 2 the table's current column id ends
			// as 3, and it stays 0 if no id attribute appears.
			uint maxID = 0;

			while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
				var tableColumn = new TableColumn(table);
				// Starts as an empty string rather than null, so a column without this attribute
				// still has a value.
				tableColumn._totalsRowCellStyle = string.Empty;
				// Read before moving to the attributes, because once the reader sits on an
				// attribute node IsEmptyElement no longer describes the element.
				bool isSelfClosing = reader.IsEmptyElement;

				if (reader.MoveToFirstAttribute()) {
					do {
						if (attributes.TryGetValue(reader.LocalName, out int switchIndex)) {
							switch (switchIndex) {
								case 0: //dataCellStyle
									tableColumn._dataRowCellStyle = reader.Value;
									break;
								case 1: //dataDxfId
									dxfs.IncreaseRefCount(tableColumn.DataRowDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
									break;
								case 2: //headerRowCellStyle
									tableColumn._headerRowCellStyle = reader.Value;
									break;
								case 3: //headerRowDxfId
									dxfs.IncreaseRefCount(tableColumn.HeaderRowDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
									break;
								case 4: //id
                           uint id = uint.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                           tableColumn._id = id;
                           if (maxID < id)
                              maxID = id;
									break;
								case 5: //name
									tableColumn._name = OpenXmlHelper.UnescapeXml(reader.Value);
									break;
								case 6: //queryTableFieldId
									tableColumn._queryTableFieldId = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
									break;
								case 7: //totalsRowCellStyle
									tableColumn._totalsRowCellStyle = reader.Value;
									break;
								case 8: //totalsRowDxfId
									dxfs.IncreaseRefCount(tableColumn.TotalsRowDxfId = flatten ? context.GetReversedColorsDxf(dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]) : dxfMapper[int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo)]);
									break;
								case 9: //totalsRowFunction
									// Function names outside the map leave the column's totals
									// function at its default.
									if (totalsRowFunctions.TryGetValue(reader.Value, out switchIndex)) {
										switch (switchIndex) {
											case 0: //Average
												tableColumn._totalsRowFunction = TotalsCalculation.Average;
												break;
											case 1: //Count
												tableColumn._totalsRowFunction = TotalsCalculation.Count;
												break;
											case 2: //CountNumbers
												tableColumn._totalsRowFunction = TotalsCalculation.CountNumbers;
												break;
											case 3: //Max
												tableColumn._totalsRowFunction = TotalsCalculation.Max;
												break;
											case 4: //Min
												tableColumn._totalsRowFunction = TotalsCalculation.Min;
												break;
											case 5: //StdDev
												tableColumn._totalsRowFunction = TotalsCalculation.StdDev;
												break;
											case 6: //Sum
												tableColumn._totalsRowFunction = TotalsCalculation.Sum;
												break;
											case 7: //Var
												tableColumn._totalsRowFunction = TotalsCalculation.Var;
												break;
											case 8: //Custom
												tableColumn._totalsRowFunction = TotalsCalculation.Custom;
												break;
										}
									}
									break;
								case 10: //totalsRowLabel
									tableColumn._totalsRowLabel = reader.Value;
									break;
								case 11: //uniqueName
									// The value is read but not stored.
									break;
								case 12:
									tableColumn._isAutoGeneratedName = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo) == 1;
									break;
							}
						}
					} while (reader.MoveToNextAttribute());
				}

				// A self-closing column has no children, and reading further would consume the
				// next column.
				if (!isSelfClosing) {
					while (reader.Read() && reader.NodeType == XmlNodeType.Element) {
						// Children are told apart by their first letter. Formulas go to the
						// column's data or totals formula, 'x' elements are skipped, and anything
						// else goes to ResolveElement with the column as its target.
						switch (reader.LocalName[0]) {
							case 'c':
								if (reader.MoveToAttribute("array"))
									tableColumn._isArrayStyleFormula = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								tableColumn._formula = reader.ReadString();
								break;
							case 't':
								if (reader.MoveToAttribute("array"))
									tableColumn._isTotalsRowArrayFormula = OpenXmlHelper.ReadAttributeAsBoolean(reader);
								tableColumn._totalsRowFormula = reader.ReadString();
								break;
							case 'x':
								OpenXmlHelper.IgnoreReadingElement(reader);
								break;
							default:
								ResolveElement(packagePart, context, tableColumn, reader);
								break;
						}
					}
				}
				// Columns keep their document order, regardless of their ids.
				tableColumns[columnIndex++] = tableColumn;
            columnNamesToIDs.Add(tableColumn._name, tableColumn._id);
			}
			// Set after all columns are read, so it holds the largest id, not the last one read.
			table._currentColumnId = maxID;
		}
	}
}
