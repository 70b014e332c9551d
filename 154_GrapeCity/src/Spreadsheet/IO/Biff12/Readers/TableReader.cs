/*
 * Reads one table part from a BIFF12 record stream into an existing Table, then later resolves the
 * formulas that part defers. LoadCore walks the records and, on BrtBeginList, fills the range,
 * type, id, row counts, flags, differential format ids, names and cell styles, then descends into
 * the nested autofilter, sort, column and style records. Calculated-column and totals-row formula
 * records are not parsed there: each is cloned into context.Biff12Data, keyed by table id and
 * column index. LoadTableFormulas runs afterwards, parses every stored record into its column
 * through workbook.GetTable, and then clears both dictionaries.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    internal sealed class TableReader : PackagePartReaderBase<Table>
    {
        #region ... LoadCore ...
        /// <summary>
        /// Fills and returns the same table instance it was given. Only BrtBeginList is interpreted
        /// at the top level, AC blocks are skipped with IgnoreACRecord, and every other record type
        /// is passed over. The loop ends when MoveNextRecord reports no more records.
        /// </summary>
        private protected override Table LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, Table table)
        {
            // Maps differential format indexes as stored in the file to indexes in the workbook's
            // own differential format storage, which are the ones assigned to the table.
            var idMapper = context.DifferentialFormatIDMapper;
            var book = table.Worksheet._workbook;
            var styles = book._styles;
            var formats = styles._workbookStyleStorage._differentialFormats;
            var columnNames = table._columnNamesToIDs;
            var parser = new ParsedFormula(ParsedFormula.ParsedType.List, context.Workbook, null, context.Biff12Data);
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtBeginList:
                        {
                            #region ... BrtBeginList ...
                            // The fields below are read strictly in record order, so each read
                            // depends on the ones before it having advanced the cursor.
                            Reference range = new Reference();
                            range.ImportBiff12(record);
                            table.Range = range;
                            table._type = (TableType)record.ReadInt32();
                            table._id = record.ReadUInt32();
                            table._headerRowCount = record.ReadInt32();
                            table._totalsRowCount = record.ReadInt32();
                            // Only bit 0x01 (totals row shown) and bit 0x10 (published) are used;
                            // for example flags 0x11 sets both and 0x01 sets only the first.
                            uint flags = record.ReadUInt32();
                            table._totalsRowShown = (flags & 0x01) != 0;
                            table._published = (flags & 0x10) != 0;
                            // Each of the six format slots uses -1 for no format. Any other value
                            // is remapped, assigned, and counted once in the format storage so the
                            // shared entry is known to be in use by this table; for example a file
                            // index 3 becomes idMapper[3].
                            int idx = record.ReadInt32();
                            if (idx != -1)
                            {
                                idx = idMapper[idx];
                                table.HeaderRowDxfId = idx;
                                formats.IncreaseRefCount(idx);
                            }

                            idx = record.ReadInt32();
                            if (idx != -1)
                            {
                                idx = idMapper[idx];
                                table.DataRowDxfId = idx;
                                formats.IncreaseRefCount(idx);
                            }

                            idx = record.ReadInt32();
                            if (idx != -1)
                            {
                                idx = idMapper[idx];
                                table.TotalsRowDxfId = idx;
                                formats.IncreaseRefCount(idx);
                            }

                            idx = record.ReadInt32();
                            if (idx != -1)
                            {
                                idx = idMapper[idx];
                                table.TableBorderDxfId = idx;
                                formats.IncreaseRefCount(idx);
                            }

                            idx = record.ReadInt32();
                            if (idx != -1)
                            {
                                idx = idMapper[idx];
                                table.HeaderRowBorderDxfId = idx;
                                formats.IncreaseRefCount(idx);
                            }

                            idx = record.ReadInt32();
                            if (idx != -1)
                            {
                                idx = idMapper[idx];
                                table.TotalsRowBorderDxfId = idx;
                                formats.IncreaseRefCount(idx);
                            }

                            // Read only to move the cursor past this field before the strings that
                            // follow.
                            uint connectionId = record.ReadUInt32();
                            string name = record.ReadXLNullableWideString();
                            string displayName = record.ReadXLNullableWideString();
                            // When the record has no display name, the table name is used instead.
                            table._displayName = displayName == null ? name : displayName;
                            table._comment = record.ReadXLNullableWideString();
                            table._headerRowCellStyle = record.ReadXLNullableWideString();
                            table._dataRowCellStyle = record.ReadXLNullableWideString();
                            table._totalsRowCellStyle = record.ReadXLNullableWideString();
                            // Reads the records nested in the table until BrtEndList, where the
                            // goto leaves both this switch and this loop.
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndList:
                                        goto end;
                                    case RecordType.BrtBeginAFilter:
                                        {
                                            Worksheet sheet = table.Worksheet;
                                            // The autofilter is created with an empty reference
                                            // and the sheet's row hidden bitmap, filled from the
                                            // record, and then handed to the table.
                                            AutoFilter autoFilter = sheet._workbookSet._factory.GetAutoFilter(table, Reference.Empty, sheet._layoutManager._rowAxis._axisHiddenBitmap);
                                            autoFilter.ImportBiff12(context, record);
                                            table.ImportAutoFilter(autoFilter);
                                        }
                                        break;
                                    case RecordType.BrtBeginSortState:
                                        {
                                            var sort = table.Worksheet._workbookSet._factory.GetSort(table);
                                            sort.ImportBiff12(context, record);
                                            table._sort = sort;
                                        }
                                        break;
                                    case RecordType.BrtBeginListCols:
                                        {
                                            // Column records are matched to the table's column
                                            // array by position: the n-th BrtBeginListCol fills
                                            // columns[n], counted by index.
                                            var index = 0;
                                            var columns = table._tableColumns;
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndListCols:
                                                        goto _continue;
                                                    case RecordType.BrtACBegin:
                                                        record.IgnoreACRecord();
                                                        break;
                                                    case RecordType.BrtBeginListCol:
                                                        {
                                                            // The ref local targets the array slot itself, so
                                                            // the import and the array-formula flags below write
                                                            // into the stored column.
                                                            ref TableColumn col = ref columns[index];
                                                            col.ImportBiff12(context, record);
                                                            while (record.MoveNextRecord())
                                                            {
                                                                switch (record.Type)
                                                                {
                                                                    case RecordType.BrtEndListCol:
                                                                        goto _continue0;
                                                                    // The first byte holds flags; bit 0x02 marks an
                                                                    // array-style calculated formula.
                                                                    case RecordType.BrtListCCFmla:
                                                                        uint formulaFlags = record.ReadByte();
                                                                        if ((formulaFlags & 0x02u) != 0)
                                                                        {
                                                                            col._isArrayStyleFormula = true;
                                                                        }
                                                                        {
                                                                            // The formula is not parsed here. The record is
                                                                            // cloned and kept under table id, then column index,
                                                                            // for LoadTableFormulas; a second record for the
                                                                            // same column of the same table makes Dictionary.Add
                                                                            // throw.
                                                                            var calculatedColumnFormulas = context.Biff12Data.TableCalculatedColumnFormulas;
                                                                            if (calculatedColumnFormulas == null)
                                                                            {
                                                                                // Created on first use, so a null dictionary means
                                                                                // no table loaded so far had a calculated column
                                                                                // formula.
                                                                                context.Biff12Data.TableCalculatedColumnFormulas = calculatedColumnFormulas = new Dictionary<uint, Dictionary<int, Biff12RecordVisitor>>();
                                                                            }
                                                                            Dictionary<int, Biff12RecordVisitor> dictionary;
                                                                            if (!calculatedColumnFormulas.TryGetValue(table._id, out dictionary))
                                                                            {
                                                                                dictionary = new Dictionary<int, Biff12RecordVisitor>();
                                                                                calculatedColumnFormulas.Add(table._id, dictionary);
                                                                            }
                                                                            dictionary.Add(index, record.Clone());
                                                                        }
                                                                        break;
                                                                    // Same deferral as for calculated columns, but for
                                                                    // the totals row formula and its own dictionary; bit
                                                                    // 0x02 marks an array formula.
                                                                    case RecordType.BrtListTrFmla:
                                                                        uint trFlags = record.ReadByte();
                                                                        if ((trFlags & 0x02u) != 0)
                                                                        {
                                                                            col._isTotalsRowArrayFormula = true;
                                                                        }
                                                                        {
                                                                            var totalFormulas = context.Biff12Data.TableTotalFormulas;
                                                                            if (totalFormulas == null)
                                                                            {
                                                                                context.Biff12Data.TableTotalFormulas = totalFormulas = new Dictionary<uint, Dictionary<int, Biff12RecordVisitor>>();
                                                                            }
                                                                            Dictionary<int, Biff12RecordVisitor> dictionary;
                                                                            if (!totalFormulas.TryGetValue(table._id, out dictionary))
                                                                            {
                                                                                dictionary = new Dictionary<int, Biff12RecordVisitor>();
                                                                                totalFormulas.Add(table._id, dictionary);
                                                                            }
                                                                            dictionary.Add(index, record.Clone());
                                                                        }
                                                                        break;
                                                                    // XML column properties are skipped up to
                                                                    // BrtEndListXmlCPr, along with any future-record
                                                                    // blocks nested inside them.
                                                                    case RecordType.BrtBeginListXmlCPr:
                                                                        while (record.MoveNextRecord())
                                                                        {
                                                                            if (record.Type == RecordType.BrtEndListXmlCPr)
                                                                            {
                                                                                break;
                                                                            }
                                                                            if (record.Type == RecordType.BrtFRTBegin)
                                                                            {
                                                                                while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd) ;
                                                                            }
                                                                        }
                                                                        break;
                                                                    // Future-record blocks are skipped up to their
                                                                    // matching BrtFRTEnd.
                                                                    case RecordType.BrtFRTBegin:
                                                                        while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd) ;
                                                                        break;
                                                                    default:
                                                                        break;
                                                                }
                                                            }
                                                        // Reached on BrtEndListCol: the column's name and id
                                                        // are registered with the table before index moves
                                                        // on to the next column slot.
                                                        _continue0:

                                                            columnNames.Add(columns[index]._name, columns[index]._id);
                                                            index++;
                                                            break;
                                                        }
                                                    default:
                                                        break;
                                                }
                                            }
                                        // Reached on BrtEndListCols; the break returns control to
                                        // the table-level record loop.
                                        _continue:
                                            break;
                                        }
                                    case RecordType.BrtTableStyleClient:
                                        // Only the low four bits of the style flags become
                                        // TableStyleSettings; the style name that follows is
                                        // applied to the table.
                                        table._tableStyleSetting = (TableStyleSettings)(record.ReadUInt16() & 0x000F);
                                        table.ApplyTableStyle(record.ReadXLNullableWideString());
                                        break;
                                    case RecordType.BrtFRTBegin:
                                        while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd) ;
                                        break;
                                    case RecordType.BrtACBegin:
                                        record.IgnoreACRecord();
                                        break;
                                    default:
                                        break;
                                }
                            }
                            #endregion
                        // Reached on BrtEndList; the break returns to the top-level loop, which
                        // keeps reading, so a later BrtBeginList would overwrite these fields.
                        end:
                            break;
                        }
                    case RecordType.BrtACBegin:
                        record.IgnoreACRecord();
                        break;
                    default:
                        break;
                }
            }

            return table;
        }
        #endregion ... LoadCore ...

        /// <summary>
        /// Resolves formulas that LoadCore deferred. Each stored record is parsed and written to
        /// the column at its saved index in the table found by its saved id. Does nothing when
        /// neither dictionary exists.
        /// </summary>
        internal static void LoadTableFormulas(Workbook workbook, ImportContextData contextData)
        {
            var calculatedColumnFormulas = contextData.TableCalculatedColumnFormulas;
            var totalFormulas = contextData.TableTotalFormulas;
            if (totalFormulas != null || calculatedColumnFormulas != null)
            {
                // One parser is reused for every stored record, so Expression is read immediately
                // after each ReadParsedFormula, before the next parse replaces it.
                ParsedFormula parser = new ParsedFormula(ParsedFormula.ParsedType.List, workbook, null, contextData);
                if (calculatedColumnFormulas != null)
                {
                    foreach (var pair0 in calculatedColumnFormulas)
                    {
                        Table table = workbook.GetTable(pair0.Key);
                        foreach (var pair1 in pair0.Value)
                        {
                            pair1.Value.ReadParsedFormula(0, 0, ref parser);
                            var expr = parser.Expression;
                            // Calculated column expressions go through
                            // CalculationEngine.MapTableObjectToId before being stored, while
                            // totals row expressions below are stored as parsed.
                            table._tableColumns[pair1.Key]._expression = CalculationEngine.MapTableObjectToId(expr, workbook);
                        }
                    }
                    // Cleared after use, so a later call finds nothing to parse again.
                    contextData.TableCalculatedColumnFormulas = null;
                }
                if (totalFormulas != null)
                {
                    foreach (var pair0 in totalFormulas)
                    {
                        Table table = workbook.GetTable(pair0.Key);
                        foreach (var pair1 in pair0.Value)
                        {
                            pair1.Value.ReadParsedFormula(0, 0, ref parser);
                            table._tableColumns[pair1.Key]._totalsRowExpression = parser.Expression;
                        }
                    }
                    // Cleared after use, as with the calculated column formulas.
                    contextData.TableTotalFormulas = null;
                }
            }
        }
    }
}
