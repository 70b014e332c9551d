/*
 * Parses a BIFF8 workbook stream inside a compound file into the workbook held by the import
 * context. Load visits BOF records: the workbook substream goes to ReadWorkbook, which loads
 * styles, sheets, shared strings, links and names and returns the tab ids, and each worksheet
 * substream goes to ReadWorksheet, which passes cells, columns, tables, filters, conditional
 * formats and validations to their readers. The context carries the style, font, number format and
 * shared string mappers built in the first pass and used in the second. Readers of record runs
 * stop on the first foreign record, so callers dispatch it again without advancing.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Documents.Excel.Encryption;
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Storages;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using static GrapeCity.Spreadsheet.IO.OpenXml.Readers.WorksheetReader;

namespace GrapeCity.Spreadsheet.IO.Biff8
{
    /// <summary>
    /// Keeps no per-load state in fields, so one instance can read a whole stream; it needs an
    /// unsafe context because the record visitor reads record bodies through a raw pointer into a
    /// pinned working buffer.
    /// </summary>
    internal unsafe sealed class Reader
    {
        /// <summary>
        /// Substream kinds carried in the second UInt16 of a BOF record; Load switches on them to
        /// pick the workbook or worksheet reader, and uses the chart and macro kinds only to keep
        /// the sheet index aligned.
        /// </summary>
        const ushort SUB_STREAM_WORKBOOK = 0x0005;
        const ushort SUB_STREAM_WORKSHEET = 0x0010;
        const ushort SUB_STREAM_CHART_SHEET = 0x0020;
        const ushort SUB_STREAM_MACRO_SHEET = 0x0040;

        /// <summary>
        /// Sentinels returned by GetHorizontalAlignment and GetVerticalAlignment for codes outside
        /// their tables; callers compare against them and leave the alignment untouched instead of
        /// storing the sentinel.
        /// </summary>
        const HorizontalAlignment HorizontalAlignment_NotSet = (HorizontalAlignment)0xff;
        const VerticalAlignment VerticalAlignment_NotSet = (VerticalAlignment)0xff;

        /// <summary>
        /// Marker bits ORed into a criteria operator by ReadAFDOper: 0x80 marks a string operand,
        /// 0x40 a blank test and both bits together a non-blank test. Masking with 0xC0 and
        /// comparing to 0x80 picks out strings only, e.g. 0x82 &amp; 0xC0 = 0x80 is a string while
        /// 0xC2 &amp; 0xC0 = 0xC0 is non-blank.
        /// </summary>
        CriteriaOperatorType CRITERIA_STRING_OPERATOR = (CriteriaOperatorType)0x80;
        CriteriaOperatorType CRITERIA_BLANK_OPERATOR = (CriteriaOperatorType)0x40;
        CriteriaOperatorType CRITERIA_NON_BLANK_OPERATOR = (CriteriaOperatorType)0xC0;

        /// <summary>
        /// Returns false when the compound file has no stream named Workbook; otherwise parses it
        /// and returns true.
        /// </summary>
        internal bool Load(Stream stream, ImportContext context)
        {
            var biffReader = new CompoundFileReader(stream);
            var book = biffReader.FindStream("Workbook");
            if (book == null)
                return false;

            // worksheetIndex counts worksheet substreams as they arrive and selects the target
            // sheet; sheetIDs stays null until the workbook substream has been read and only
            // becomes non-null if it held an RRTabId record.
            int worksheetIndex = 0;
            ushort[] sheetIDs = null;
            var workbook = context.Workbook;
            CompoundStreamEnumerator enumerator = biffReader.GetStreamEnumerator(book);
            // Scratch buffer for record bodies; the fixed block pins it for the whole parse so the
            // visitor's raw pointer stays valid until the last record is read.
            byte[] workingBuffer = new byte[0x2020];
            fixed (byte* pWorkingBuffer = workingBuffer)
            {
                var reader = new Biff8RecordVisitor(enumerator, workingBuffer, pWorkingBuffer);
                // Only BOF records matter at this level; the workbook and worksheet readers
                // consume records up to their own EOF, so the next record seen here is normally
                // the following BOF.
                while (reader.MoveNextRecord())
                {
                    switch (reader.Type)
                    {
                        case RecordType.BOF:
                            var vers = reader.ReadUInt16();    // 0x0600 for BIFF8.
                            var substreamType = reader.ReadUInt16();
                            switch (substreamType)
                            {
                                // The workbook substream must be read before any worksheet
                                // substream, because sheets are located through the ids and
                                // worksheets it creates.
                                case SUB_STREAM_WORKBOOK:
                                    sheetIDs = ReadWorkbook(context, reader);
                                    break;

                                // With tab ids the sheet is looked up by the id at the current tab
                                // position, otherwise by position in the worksheet collection;
                                // both rely on worksheet substreams appearing in the same order as
                                // the BoundSheet8 records.
                                case SUB_STREAM_WORKSHEET:
                                    var worksheet = sheetIDs == null
                                        ? workbook._worksheets[worksheetIndex]
                                        : workbook.FindWorksheet(sheetIDs[worksheetIndex]);
                                    ReadWorksheet(context, reader, worksheet);
                                    worksheetIndex++;
                                    break;

                                // Other substreams are skipped. Tab ids cover every tab, so chart
                                // and macro substreams still advance the index to keep it aligned;
                                // without them the index walks the workbook's worksheet
                                // collection, which ReadWorksheets fills with worksheets only, so
                                // it must not move.
                                default:
                                    if (sheetIDs != null && (substreamType == SUB_STREAM_CHART_SHEET || substreamType == SUB_STREAM_MACRO_SHEET))
                                        worksheetIndex++;
                                    reader.IngoreSubStream();
                                    break;
                            }
                            break;
                    }
                }
            }

            // Runs after every sheet has been read, once the per-cell, per-row and per-column
            // reference count increments are all in place.
            WorkbookReader.UpdateStyleDatasReferenceCount(workbook);
            return true;
        }

        /// <summary>
        /// Dispatches the records of one worksheet substream until EOF or the end of the stream.
        /// Records that need several following records (rows and cells, column info, hyperlinks)
        /// are read by helpers that stop on the first record they don't handle, and the goto
        /// processRecord after them dispatches that record without calling MoveNextRecord again.
        /// Calculation settings go to the shared calculation engine, so the last sheet carrying
        /// them sets the final value.
        /// </summary>
        private void ReadWorksheet(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            var workbook = context.Workbook;
            var calcEngine = workbook._workbookSet._calcEngine;
            var pageSetup = worksheet.PageSetup;
            var layoutManager = worksheet._layoutManager;
            var view = worksheet._view;
            // One conditional-format formula context is created per sheet and passed by ref to
            // each CF reader; cfLookup and objLookup are allocated only when the first matching
            // record appears.
            ParsedFormula parsedFormulaCf = new ParsedFormula(ParsedFormula.ParsedType.CF, worksheet._workbook, worksheet, context.Biff12Data);
            Dictionary<int, ConditionalFormatting> cfLookup = null;
            Dictionary<int, Obj> objLookup = null;
            // Holds the table opened by the last Feature11/Feature12 record so later List12
            // records can add formats, style and name to it; it is reset to null by any feature
            // record whose isf value is not 1.
            Table currentTable = null;
            while (record.MoveNextRecord())
            {
            // Target of the goto statements below; entering here reuses the record a helper
            // already advanced to.
            processRecord:
                switch (record.Type)
                {
                    case RecordType.EOF:
                        goto done;

                    case RecordType.CalcMode:
                        // The raw Int16 is cast straight to the Calculation enum, so the enum
                        // values must match the record's codes.
                        calcEngine.Calculation = (Calculation)record.ReadInt16();
                        break;

                    case RecordType.CalcCount:
                        calcEngine.MaximumIterations = record.ReadInt16();
                        break;

                    case RecordType.CalcRefMode:
                        // Nonzero selects A1 references and zero selects R1C1.
                        calcEngine.ReferenceStyle = record.ReadInt16() != 0 ? ReferenceStyle.A1 : ReferenceStyle.R1C1;
                        break;

                    case RecordType.CalcIter:
                        calcEngine.Iterative = record.ReadInt16() != 0;
                        break;

                    case RecordType.CalcDelta:
                        calcEngine.MaximumChange = record.ReadXNum();
                        break;

                    case RecordType.CalcSaveRecalc:
                        calcEngine._calculateBeforeSave = record.ReadInt16() != 0;
                        break;

                    // wFlags bit 0x2 marks rows hidden by default, and in that case the height
                    // comes from the third field instead of the second. Bits 0x4 and 0x8 add thick
                    // top and bottom flags to the default row axis data. Heights are in twips and
                    // converted to pixels.
                    case RecordType.DefaultRowHeight:
                        {
                            var wFlags = record.ReadUInt16();
                            var miyRw = record.ReadUInt16();
                            var miyRwNotMpf = record.ReadUInt16();
                            if ((wFlags & 2) != 0)
                            {
                                layoutManager.DefaultRowHidden = true;
                                layoutManager.DefaultRowHeight = UnitConverter.TwipsToPixels(miyRwNotMpf);
                            }
                            else
                            {
                                layoutManager.DefaultRowHeight = UnitConverter.TwipsToPixels(miyRw);
                            }
                            if ((wFlags & 4) != 0)
                            {
                                layoutManager._rowAxis._defaultAxisData.Flags |= AxisDataFlags.ThickTop;
                            }
                            if ((wFlags & 8) != 0)
                            {
                                layoutManager._rowAxis._defaultAxisData.Flags |= AxisDataFlags.ThickBottom;
                            }
                        }
                        break;

                    // Window2 must come before Pane because Pane reads Split, _top and _left set
                    // here. A clear 0x0100 bit is stored as Split = true, and Pane then treats its
                    // sizes as twips instead of row and column counts.
                    case RecordType.Window2:
                        {
                            var flags = record.ReadUInt16();
                            view.DisplayFormulas = (flags & 0x0001) != 0;
                            view.DisplayGridlines = (flags & 0x0002) != 0;
                            view.DisplayHeadings = (flags & 0x0004) != 0;
                            view.FreezePanes = (flags & 0x0008) != 0;
                            view.DisplayZeros = (flags & 0x0010) != 0;
                            view.DefaultGridlineColor = (flags & 0x0020) != 0;
                            view.RightToLeft = (flags & 0x0040) != 0;
                            view.DisplayOutline = (flags & 0x0080) != 0;
                            view.Split = (flags & 0x0100) == 0;
                            if ((flags & 0x0200) != 0)    // fSelected
                            {
                                worksheet.Activate(false);
                            }
                            // Top row and left column of the visible window; the Pane case adds
                            // frozen pane sizes to them.
                            view._top = record.ReadUInt16();
                            view._left = record.ReadUInt16();
                            view.GridlineColorIndex = record.ReadUInt16();
                            // Two bytes between the gridline color index and the zoom values are
                            // skipped; the zooms are read as page-break preview first, then
                            // normal.
                            record.Skip(2);
                            view.ZoomScalePageBreakPreview = record.ReadUInt16();
                            view.ZoomScaleNormal = record.ReadUInt16();
                        }
                        break;

                    case RecordType.PLV:
                        {
                            // PLV starts with a future-record header that is consumed before the
                            // page-layout zoom.
                            record.ReadFrtHeader();
                            view.ZoomScalePageLayoutView = record.ReadUInt16();
                        }
                        break;

                    // ReadHLink reads one record ahead to look for a tooltip, so the visitor
                    // already sits on the next record and must be dispatched without advancing.
                    case RecordType.HLink:
                        ReadHLink(context, record, worksheet);
                        goto processRecord;

                    // The conditional format reader consumes the rule records following the header
                    // and registers the result in cfLookup under its id, so later CFEx records can
                    // reach it.
                    case RecordType.CondFmt:
                    case RecordType.CondFmt12:
                        {
                            if (cfLookup == null)
                                cfLookup = new Dictionary<int, ConditionalFormatting>();
                            ReadConditionalFormat(context, record, worksheet, ref parsedFormulaCf, cfLookup);
                        }
                        break;

                    // CFEx refers to a format registered by an earlier CondFmt or CondFmt12
                    // record, so it has to follow them in the stream.
                    case RecordType.CFEx:
                        ReadConditionalFormat(context, record, worksheet, ref parsedFormulaCf, cfLookup);
                        break;

                    case RecordType.DVal:
                        ReadDataValidations(context, record, worksheet);
                        break;

                    // After a 12-byte header, the low 7 bits of the color type select a palette
                    // index; only indexes 8 to 63 become a tab color, any other value moves on to
                    // the next record. For example 0x8A & 0x7F = 10 is accepted.
                    case RecordType.SheetExt:
                        {
                            record.Skip(12);
                            uint frtHeaderOld_flags = record.ReadUInt32();
                            int xclrType = record.ReadInt32();
                            var colorIndex = xclrType & 0x7f;
                            if (colorIndex < 8 || colorIndex > 63)
                                continue;
                            worksheet.TabColor = Color.FromIndexedColorInternal(colorIndex, 0);
                        }
                        break;

                    // ReadCells consumes this Row record and every following cell record up to the
                    // first other record, and returns with the visitor on that record.
                    case RecordType.Row:
                        ReadCells(context, record, worksheet);
                        goto processRecord;

                    case RecordType.FeatHdr11:
                        {
                            // A nonzero id is lowered by one before being stored as the latest
                            // table id; zero is kept as is so the unsigned subtraction can't wrap
                            // to uint.MaxValue.
                            record.ReadFrtHeader();
                            record.Skip(11);
                            var id = record.ReadUInt32();
                            workbook._latestTableId = id == 0 ? id : (id - 1);
                        }
                        break;

                    // Only isf == 1 is read as a table; any other value clears currentTable so the
                    // following List12 records are ignored.
                    case RecordType.Feature11:
                    case RecordType.Feature12:
                        {
                            record.ReadFrtHeader();
                            record.Skip(7);
                            var isf = record.ReadUInt16();
                            var cbs = record.ReadInt32();
                            // A zero cbs is replaced by a size derived from the record length and
                            // isf, e.g. DataSize 200 with isf 1 gives 200 - 8 - 27 = 165.
                            if (cbs == 0)
                                cbs = record.DataSize - isf * 8 - 27;
                            record.Skip(2);
                            if (isf == 1)
                            {
                                // A new table object comes from the factory, and its range, type,
                                // id and header and totals row counts are read in record order.
                                currentTable = worksheet._workbookSet._factory.GetTable();
                                currentTable._rangeRef = record.ReadRef8();
                                currentTable._type = (TableType)record.ReadUInt32();
                                currentTable._id = record.ReadUInt32();
                                currentTable._headerRowCount = record.ReadInt32();
                                currentTable._totalsRowCount = record.ReadInt32();
                                var currentFieldId = record.ReadUInt32();
                                // Same decrement as in FeatHdr11: a stored field id of 5 becomes
                                // current column id 4, while 0 stays 0.
                                currentTable._currentColumnId = currentFieldId == 0 ? 0 : currentFieldId - 1;
                                record.Skip(8);
                                {
                                    // Flag bit 0x2 creates the table's AutoFilter, 0x40 marks the
                                    // totals row as shown, and 0x200 means the per-column name
                                    // strings are not present, so they are not read below.
                                    var flags = record.ReadInt32();
                                    var autoFilter = (flags & 0x00000002) != 0 ? currentTable.CreateAutoFilter(worksheet) : null;
                                    currentTable._totalsRowShown = (flags & 0x00000040) != 0;

                                    var frecord = (flags & 0x00000200) != 0;
                                    record.Skip(32);
                                    // Whether this name is empty decides below if the table is
                                    // added now or later, when a List12 display-name record names
                                    // it.
                                    currentTable.Name = record.ReadXLUnicodeString();
                                    {
                                        // cch is the column count; the optional style and comment
                                        // strings sit between it and the column blocks, so they
                                        // must be read even though their values are not kept.
                                        var cch = record.ReadUInt16();
                                        if ((flags & 0x00004000) != 0)
                                            record.ReadXLUnicodeString();    // Table styles is not needed.
                                        if ((flags & 0x00100000) != 0)
                                            record.ReadXLUnicodeString();    // ListComment.
                                        {
                                            var tableColumns = new TableColumn[cch];
                                            currentTable._tableColumns = tableColumns;
                                            // Each column block is read in fixed order: id, totals
                                            // function, sizes of optional parts, name strings,
                                            // then the optional parts whose sizes were read
                                            // earlier. Function codes 1 to 9 map to totals
                                            // calculations; any other code leaves the default.
                                            for (var i = 0; i < cch; i++)
                                            {
                                                ref var tableColumn = ref tableColumns[i];
                                                tableColumn._id = record.ReadUInt32();
                                                record.Skip(8);
                                                var function = record.ReadUInt32();
                                                switch (function)
                                                {
                                                    case 1: tableColumn._totalsRowFunction = TotalsCalculation.Average; break;
                                                    case 2: tableColumn._totalsRowFunction = TotalsCalculation.Count; break;
                                                    case 3: tableColumn._totalsRowFunction = TotalsCalculation.CountNumbers; break;
                                                    case 4: tableColumn._totalsRowFunction = TotalsCalculation.Max; break;
                                                    case 5: tableColumn._totalsRowFunction = TotalsCalculation.Min; break;
                                                    case 6: tableColumn._totalsRowFunction = TotalsCalculation.Sum; break;
                                                    case 7: tableColumn._totalsRowFunction = TotalsCalculation.StdDev; break;
                                                    case 8: tableColumn._totalsRowFunction = TotalsCalculation.Var; break;
                                                    case 9: tableColumn._totalsRowFunction = TotalsCalculation.Custom; break;
                                                }
                                                var xmlSizeOfXFormula = record.ReadInt32();
                                                {
                                                    // An lbl of 0xffffffff means no differential format;
                                                    // other values are mapped through the style index
                                                    // mapper built in the workbook pass and stored on
                                                    // the table, so each later column with a value
                                                    // replaces the earlier one.
                                                    var lbl = record.ReadUInt32();
                                                    if (lbl != 0xffffffff)
                                                    {
                                                        currentTable.TotalsRowDxfId = context.StyleIndexMapper[(int)lbl];
                                                    }
                                                }
                                                var sizeOfCalculatedColumnFormula = record.ReadUInt32();
                                                var sizeOfDdc = record.ReadInt32();
                                                record.Skip(4);
                                                record.ReadXLUnicodeString();    // Name.
                                                if (!frecord)
                                                {
                                                    tableColumn._name = record.ReadXLUnicodeString();
                                                }
                                                // The XML formula and drop-down data are passed over
                                                // by advancing the offset by their byte sizes read
                                                // above.
                                                if (xmlSizeOfXFormula != 0)
                                                {
                                                    var offset = record.Offset;
                                                    record.Offset += xmlSizeOfXFormula;
                                                }
                                                if (sizeOfDdc != 0)
                                                {
                                                    var offset = record.Offset;
                                                    record.Offset += sizeOfDdc;
                                                }
                                                // Bit 0x1 means an AutoFilter entry follows; the
                                                // column position i is passed so the filter lands on
                                                // this column whatever column index the entry itself
                                                // stores.
                                                if ((sizeOfCalculatedColumnFormula & 0x00000001) != 0)
                                                {
                                                    var sizeOfFormula = record.ReadInt32();
                                                    record.Skip(2);
                                                    if (sizeOfFormula != 0)
                                                    {
                                                        ReadAutoFilter(context, record, autoFilter, i);
                                                    }
                                                }
                                                // Bit 0x200 means a totals row label string follows
                                                // the other column data.
                                                if ((sizeOfCalculatedColumnFormula & 0x00000200) != 0)
                                                {
                                                    tableColumn._totalsRowLabel = record.ReadXLUnicodeString();
                                                }
                                            }
                                        }
                                    }

                                    // A table without a name is held back; a later List12
                                    // display-name record can name it and add it then.
                                    if (!string.IsNullOrEmpty(currentTable.Name))
                                    {
                                        worksheet.Tables.AddTable(currentTable, Worksheet.CopyType.General);
                                    }
                                }
                            }
                            else
                            {
                                currentTable = null;
                            }
                        }
                        break;

                    case RecordType.List12:
                        {
                            // List12 data applies only to the table from the last feature record;
                            // with none open, the record is passed over.
                            if (currentTable == null)
                                continue;
                            record.ReadFrtHeader();
                            var listType = record.ReadUInt16();
                            record.Skip(4);
                            // After the header and four reserved bytes, type 0 carries block-level
                            // formats, 1 the style client info and 2 the display name; other types
                            // are ignored.
                            switch (listType)
                            {
                                case 0: ReadList12BlockLevel(context, record, worksheet, currentTable); break;
                                case 1: ReadList12TableStyleClientInfo(context, record, currentTable); break;
                                case 2: ReadList12DisplayName(context, record, currentTable); break;
                            }
                            // A table that is not yet on a sheet and now has a name is added here,
                            // so a name supplied by List12 still gets the table registered.
                            if (currentTable.Worksheet == null && !string.IsNullOrEmpty(currentTable.Name))
                            {
                                worksheet.Tables.AddTable(currentTable, Worksheet.CopyType.General);
                            }
                        }
                        break;

                    // AutoFilter12 may consume following records for its values and date groups,
                    // leaving the visitor on the last of them so the next MoveNextRecord continues
                    // after them.
                    case RecordType.AutoFilter12:
                        ReadAutoFilter12(context, record, worksheet);
                        break;

                    case RecordType.PrintRowCol:
                        pageSetup.PrintRowColumnHeaders(record.ReadInt16() != 0);
                        break;

                    case RecordType.PrintGrid:
                        pageSetup.PrintGridlines = (record.ReadUInt16() & 0x0001) != 0;
                        break;

                    // Bit 0x4 marks a dialog sheet and 0x40 fit-to-pages. Bits 0x10 and 0x20 both
                    // assign OutlineOptions, so when both are set the later 0x20 assignment wins.
                    case RecordType.WsBool:
                        {
                            var flags = record.ReadUInt16();
                            if ((flags & 0x0004) != 0)
                                worksheet.Type = _WorksheetType.DialogSheet;
                            if ((flags & 0x0010) != 0)
                                worksheet._layoutManager.OutlineOptions = OutlineOptions.SummaryBelow;
                            if ((flags & 0x0020) != 0)
                                worksheet._layoutManager.OutlineOptions = OutlineOptions.SummaryRight;
                            if ((flags & 0x0040) != 0)
                                pageSetup.FitToPages = true;
                        }
                        break;

                    case RecordType.Sync:
                        // The two UInt16 values are passed to the CellReference constructor in the
                        // order they appear in the record.
                        worksheet._view.TopLeftCell = new CellReference(record.ReadUInt16(), record.ReadUInt16());
                        break;

                    // Each break entry is 6 bytes: the row index is kept and the next 4 bytes are
                    // skipped.
                    case RecordType.HorizontalPageBreaks:
                        {
                            var breaks = layoutManager.RowBreaks;
                            var count = record.ReadUInt16();
                            for (int i = 0; i < count; i++)
                            {
                                var row = record.ReadUInt16();
                                record.Skip(4);
                                breaks.SetBreak(row, PageBreak.Manual);
                            }
                        }
                        break;

                    // Same 6-byte entry layout as horizontal breaks, keeping the column index.
                    case RecordType.VerticalPageBreaks:
                        {
                            var breaks = layoutManager.ColumnBreaks;
                            var count = record.ReadUInt16();
                            for (int i = 0; i < count; i++)
                            {
                                var column = record.ReadUInt16();
                                record.Skip(4);
                                breaks.SetBreak(column, PageBreak.Manual);
                            }
                        }
                        break;

                    case RecordType.Protect:
                        worksheet._protection._enabled = record.ReadUInt16() != 0;
                        break;

                    case RecordType.ScenarioProtect:
                        worksheet._protection.Locks = WorksheetLocks.Scenarios;
                        break;

                    case RecordType.ObjProtect:
                        worksheet._protection.Locks |= WorksheetLocks.DrawingObjects;
                        break;

                    // Only the 16-bit legacy password hash is kept.
                    case RecordType.Password:
                        worksheet._protection._protectionData._legacyHashValue = record.ReadUInt16();
                        break;

                    // The default width in characters is converted to pixels and 5 pixels are
                    // added, the same padding ReadColInfo applies; e.g. 8 characters become
                    // CharactersToPixels(8) + 5.
                    case RecordType.DefColWidth:
                        {
                            var defColWidth = record.ReadUInt16();
                            var columnAxis = layoutManager._columnAxis;
                            columnAxis.AutoSize = context.UnitConverter.CharactersToPixels(defColWidth) + 5;
                        }
                        break;

                    // ReadColInfo reads the whole run of ColInfo records and stops on the first
                    // other record.
                    case RecordType.ColInfo:
                        ReadColInfo(context, record, worksheet);
                        goto processRecord;

                    // For split panes the sizes are twips converted to pixels; for frozen panes
                    // they are column and row counts offset by the Window2 top-left, e.g. _left 2
                    // and paneWidth 3 give SplitColumn 5.
                    case RecordType.Pane:
                        {
                            var paneWidth = record.ReadUInt16();
                            var paneHeight = record.ReadUInt16();
                            if (view.Split)
                            {
                                view.SplitHorizontal = UnitConverter.TwipsToPixels(paneWidth);
                                view.SplitVertical = UnitConverter.TwipsToPixels(paneHeight);
                            }
                            else
                            {
                                view.SplitColumn = paneWidth + view._left;
                                view.SplitRow = paneHeight + view._top;
                            }
                            // Top row and left column of the second pane, then the active pane
                            // byte.
                            view._paneTop = record.ReadUInt16();
                            view._paneLeft = record.ReadUInt16();
                            view._activePane = record.ReadByte();
                        }
                        break;

                    // The pane byte indexes view._selections directly. The active cell, the index
                    // of the active range and cref ranges follow, and cref also becomes the
                    // selection length.
                    case RecordType.Selection:
                        {
                            int pane = record.ReadByte();
                            ref var selection = ref view._selections[pane];
                            selection._activeRow = record.ReadUInt16();
                            selection._activeColumn = record.ReadUInt16();
                            selection._activeCellIndex = record.ReadUInt16();
                            var cref = record.ReadUInt16();
                            var sqref = new Reference[cref];
                            for (int i = 0; i < cref; i++)
                            {
                                sqref[i] = record.ReadRef();
                            }
                            selection._sqref = sqref;
                            selection._selectionLength = cref;
                        }
                        break;

                    // Each entry is a range read by ReadRef8 and merged in record order.
                    case RecordType.MergeCells:
                        {
                            var mergedCells = layoutManager.MergedCells;
                            var count = record.ReadUInt16();
                            for (int i = 0; i < count; i++)
                            {
                                var range = record.ReadRef8();
                                mergedCells.Merge(ref range);
                            }
                        }
                        break;

                    // Obj records are keyed by their id; a duplicate id makes Dictionary.Add
                    // throw.
                    case RecordType.Obj:
                        if (objLookup == null)
                            objLookup = new Dictionary<int, Obj>();
                        var obj = record.ReadObj(context, worksheet);
                        objLookup.Add(obj._id, obj);
                        break;

                    // Rebuilds the sheet AutoFilter from the built-in _FilterDatabase name added
                    // during the workbook pass; AutoFilter records later add their criteria to
                    // worksheet.AutoFilter.
                    case RecordType.FilterMode:
                        if (workbook._names.TryGetDefinedName(worksheet, "_FilterDatabase", out var definedName))
                        {
                            var filterDatabase = (Reference)SpreadsheetHelper.GetDefinedNameRef(definedName, workbook, worksheet, out _);
                            worksheet.CreateAutoFilter(filterDatabase.Row, filterDatabase.Column, filterDatabase.Row2, filterDatabase.Column2);
                        }
                        break;

                    case RecordType.AutoFilterInfo:
                        var dropDownCount = record.ReadUInt16(); // Unused
                        break;

                    // Column -1 tells ReadAutoFilter to take the column from the record itself.
                    case RecordType.AutoFilter:
                        ReadAutoFilter(context, record, worksheet.AutoFilter, -1);
                        break;

                    // Only the maximum drawing object id is kept from these drawing records.
                    case RecordType.MsoDrawing:
                        ReadOfficeArtDgContainer(context, record, worksheet);
                        break;
                }
            }
        // Reached on EOF or when the stream runs out; the format conditions and validations
        // collected above are finished only if any were created.
        done:
            if (worksheet._formatConditions != null)
            {
                worksheet._formatConditions.BuildObjectGraphsAfterImport();
            }
            if (worksheet._dataValidations != null)
            {
                worksheet._dataValidations.BuildObjectGraphsAfterImport();
            }
        }

        /// <summary>
        /// Walks the child records of one drawing container. The outer header gives the byte
        /// length, and after each child the offset is set to that child's header end plus recLen,
        /// so payloads that aren't parsed, nested containers included, are passed over whole. The
        /// drawing record's maximum id is stored as the drawing's latest object id.
        /// </summary>
        private void ReadOfficeArtDgContainer(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            var drawing = worksheet.Drawing;
            var recordHeader = record.ReadOfficeArtRecordHeader();
            var offsetToEndOfRecord = record.Offset + recordHeader.recLen;
            while (record.Offset < offsetToEndOfRecord)
            {
                recordHeader = record.ReadOfficeArtRecordHeader();
                var offset = record.Offset + recordHeader.recLen;
                switch (recordHeader.recType)
                {
                    // These record kinds need nothing here; the offset reset at the bottom of the
                    // loop steps past them.
                    case 0xF004:
                    case 0xF005:
                    case 0xF006:
                    case 0xF007:
                        // goto next OfficeArtRecord.
                        break;

                    // The shape count is read only to reach the maximum id that follows it.
                    case 0xF008:    //OfficeArtFDG
                        {
                            var shapeCount = (int)record.ReadInt32();
                            var maxId = record.ReadUInt32();
                            drawing._lastestDrawingObjectId = maxId;
                        }
                        break;

                    case 0xF118:
                        for (var i = 0; i < recordHeader.recInstance; i++)
                        {
                            var col = record.ReadUInt16();
                            var row = record.ReadUInt16();
                        }
                        break;

                    case 0xF003:    //OfficeArtSpgrContainer
                        {
                            var shapeCount = recordHeader.recInstance;
                            var shapes = new GrapeCity.Spreadsheet.Drawing.Shape[shapeCount];
                            for (var i = 0; i < shapeCount; i++)
                            {
                                recordHeader = record.ReadOfficeArtRecordHeader();
                            }
                        }
                        break;
                }
                // Restoring the offset from the header keeps the walk aligned even when a case
                // reads fewer than recLen bytes.
                record.Offset = offset;
            }
        }

        /// <summary>
        /// Reads one AutoFilter criteria block and adds the resulting filter to autoFilter at the
        /// given column. Both operands are read first and their string bodies after both, because a
        /// string operand stores only its character count in the operand block. A top-10 filter
        /// skips the second operand; otherwise a custom filter is built when the first operator
        /// isn't None, and nothing is added when neither applies.
        /// </summary>
        private void ReadAutoFilter(ImportContext context, Biff8RecordVisitor record, AutoFilter autoFilter, int column)
        {
            var filterColumn = (int)record.ReadUInt16();
            if (column == -1)
                column = filterColumn;
            var flags = record.ReadUInt16();
            var expression1 = ReadAFDOper(record, true);
            Criteria expression2;
            // Flag 0x10 marks a top-10 filter; its second operand slot is skipped as 10 bytes.
            if ((flags & 0x0010) != 0)
            {
                record.Skip(10);
                expression2 = Criteria.None;
            }
            else
            {
                expression2 = ReadAFDOper(record, true);
            }
            // ReadAFDOper left the character count in _number for string operands, so the text is
            // read now with that length; the mask test is explained at CRITERIA_STRING_OPERATOR.
            if ((expression1.Operator & CRITERIA_NON_BLANK_OPERATOR) == CRITERIA_STRING_OPERATOR)
            {
                expression1.Value.SetValue(record.ReadXLUnicodeStringNoCch((int)expression1.Value._number));
            }
            if ((expression2.Operator & CRITERIA_NON_BLANK_OPERATOR) == CRITERIA_STRING_OPERATOR)
            {
                expression2.Value.SetValue(record.ReadXLUnicodeStringNoCch((int)expression2.Value._number));
            }

            Filter filter = null;
            if ((flags & 0x0010) != 0)
            {
                // Bit 0x20, the bits from 7 upward and bit 0x40 go to the top-10 filter; e.g.
                // flags 0x0530 give 0x0530 >> 7 = 10 with 0x20 set and 0x40 clear.
                filter = new Top10Filter((flags & 0x0020) != 0, flags >> 7, (flags & 0x0040) != 0);
            }
            else if (expression1.Operator != CriteriaOperatorType.None)
            {
                CustomFilterCriteria custom1 = new CustomFilterCriteria(expression1);
                CustomFilterCriteria custom2 = new CustomFilterCriteria(expression2);
                // The third argument is true when flag bit 0x1 is clear.
                filter = new CustomFilter(custom1, custom2, (flags & 0x0001) == 0);
            }

            if (filter != null)
            {
                autoFilter.AddFilterInternal(column, filter, false, false, true, false);
            }
        }

        /// <summary>
        /// Reads an AutoFilter12 record, which targets either the sheet filter or a table's filter
        /// and may be followed by extra records for each value and date group; those are consumed
        /// here with MoveNextRecord, so the caller resumes after them. Filter type 0 builds a
        /// multi-value filter, 1 and 2 read a differential format and build color filters, and 3
        /// builds an icon filter.
        /// </summary>
        private void ReadAutoFilter12(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            Filter filter = null;
            record.ReadFrtHeader();
            var iCol = record.ReadUInt16();
            var compare = record.ReadUInt32() == 1;
            var filterType = record.ReadUInt32();
            var dataType1 = record.ReadUInt32();
            var expCnt = record.ReadInt32();
            var str1Cnt = record.ReadInt32();
            var newBackground = (record.ReadUInt16() & 0x0008) != 0;
            record.Skip(4);
            var cf12DxfId = record.ReadUInt32();
            // uint.MaxValue selects the sheet AutoFilter; any other value is looked up as a table
            // id.
            AutoFilter af = cf12DxfId == uint.MaxValue ? worksheet.AutoFilter : worksheet._workbook.GetTable(cf12DxfId).AutoFilter;

            record.Skip(16);

            switch (filterType)
            {
                case 0: // FilterInfo::Values
                    var multiValuesFilter = new MultiValuesFilter();
                    filter = multiValuesFilter;

                    // Each value sits in its own following record: a future-record header, then an
                    // operand whose string body follows; only string operands are added. The loop
                    // runs only when the count is positive.
                    if (expCnt > 0)
                    {
                        var i = 0;
                        do
                        {
                            record.MoveNextRecord();
                            record.ReadFrtHeader();
                            var string1 = ReadAFDOper(record, false);
                            if ((string1.Operator & CRITERIA_STRING_OPERATOR) == CRITERIA_STRING_OPERATOR)
                            {
                                // biff8 data
                                var cch = (int)string1.Value._number;
                                var value = record.ReadXLUnicodeStringNoCch(cch);
                                multiValuesFilter.Add(value);
                            }
                        }
                        while (++i < expCnt);
                        filter = multiValuesFilter;
                    }
                    // Date groups also come one per record. An unknown grouping type reaches
                    // continue, which in a do/while jumps to the ++i test, so that record is
                    // passed over without adding an item.
                    if (str1Cnt > 0)
                    {
                        var i = 0;
                        do
                        {
                            record.MoveNextRecord();
                            record.ReadFrtHeader();
                            var yearNumber = record.ReadUInt16();
                            var monthNumber = record.ReadUInt16();
                            var dateNumber = record.ReadInt32();
                            var hourNumber = record.ReadUInt16();
                            var minuteNumber = record.ReadUInt16();
                            var secondNumber = record.ReadUInt16();
                            record.Skip(6);
                            var type = record.ReadInt32();
                            DateTimeGrouping grouping;
                            switch (type)
                            {
                                case 0:
                                    grouping = DateTimeGrouping.Year; break;
                                case 1:
                                    grouping = DateTimeGrouping.Month; break;
                                case 2:
                                    grouping = DateTimeGrouping.Day; break;
                                case 3:
                                    grouping = DateTimeGrouping.Hour; break;
                                case 4:
                                    grouping = DateTimeGrouping.Minute; break;
                                case 5:
                                    grouping = DateTimeGrouping.Second; break;
                                default:
                                    continue;
                            }
                            multiValuesFilter.Add(new DateGroupItem(grouping, yearNumber, monthNumber, dateNumber, hourNumber, minuteNumber, secondNumber));
                        }
                        while (++i < str1Cnt);
                    }
                    break;

                case 1: // FilterInfo::GreaterDxfN
                    // isCf12 true with cbDxf -1 makes ReadDxFn read the extension block without a
                    // size bound.
                    var styleFormat = ReadDxFn(context, record, true, -1);
                    filter = new ColorFilter((IWorkbook)worksheet._workbook, styleFormat._fill);
                    break;

                case 2: // FilterInfo::LessDxfN
                    styleFormat = ReadDxFn(context, record, true, -1);
                    filter = new ColorFilter(styleFormat._font._color, false);
                    break;

                case 3:
                    {
                        // 0xffffffff selects the no-icon filter; otherwise the stored set number
                        // is raised by one into IconSetType, e.g. 0 becomes 1, and the icon index
                        // follows.
                        var iIconSetType = record.ReadUInt32();
                        if (iIconSetType == 0xffffffff)
                        {
                            filter = new IconFilter(CfIcon.NoIconInternal);
                        }
                        else
                        {
                            var iconSet = (IconSetType)unchecked((byte)(iIconSetType + 1));
                            filter = new IconFilter(new CfIcon(iconSet, record.ReadInt32()));
                        }
                    }
                    break;
            }

            // A filter type outside 0 to 3 leaves filter null and nothing is added.
            if (filter != null)
            {
                af.AddFilterInternal(iCol, filter, false, false, true, false);
            }
        }

        /// <summary>
        /// Reads table-level differential formats. Three pairs give, for header, body and totals
        /// rows, an inline format size and a format index; indexes other than -1 are mapped at
        /// once. Three border sizes follow, then each inline format with a nonzero size is read and
        /// imported into differential storage, replacing any index set earlier.
        /// </summary>
        private void ReadList12BlockLevel(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet, Table table)
        {
            var headerRowInitialStyle = record.ReadInt32();
            var headerRowDxfId = record.ReadInt32();
            if (headerRowDxfId != -1)
            {
                table.HeaderRowDxfId = context.StyleIndexMapper[headerRowDxfId];
            }
            var bodyRowInitialStyle = record.ReadInt32();
            var bodyRowDxfId = record.ReadInt32();
            if (bodyRowDxfId != -1)
            {
                table.DataRowDxfId = context.StyleIndexMapper[bodyRowDxfId];
            }
            var totalInitialStyle = record.ReadInt32();
            var totalDxfId = record.ReadInt32();
            if (totalDxfId != -1)
            {
                table.TotalsRowDxfId = context.StyleIndexMapper[totalDxfId];
            }
            var dwBottomBorderDxfIdType = record.ReadInt32();
            var dwTopBorderDxfIdType = record.ReadInt32();
            var dwHeaderBorderDxfIdType = record.ReadInt32();

            // The inline blocks follow back to back, so they must be read in this fixed order,
            // skipping only those whose size is zero.
            if (headerRowInitialStyle != 0)
            {
                table.HeaderRowDxfId = ReadDXFN12List(context, record, worksheet, headerRowInitialStyle);
            }
            if (bodyRowInitialStyle != 0)
            {
                table.DataRowDxfId = ReadDXFN12List(context, record, worksheet, bodyRowInitialStyle);
            }
            if (totalInitialStyle != 0)
            {
                table.TotalsRowDxfId = ReadDXFN12List(context, record, worksheet, totalInitialStyle);
            }
            if (dwBottomBorderDxfIdType != 0)
            {
                table.TableBorderDxfId = ReadDXFN12List(context, record, worksheet, dwBottomBorderDxfIdType);
            }
            if (dwTopBorderDxfIdType != 0)
            {
                table.HeaderRowBorderDxfId = ReadDXFN12List(context, record, worksheet, dwTopBorderDxfIdType);
            }
            if (dwHeaderBorderDxfIdType != 0)
            {
                table.TotalsRowBorderDxfId = ReadDXFN12List(context, record, worksheet, dwHeaderBorderDxfIdType);
            }
        }

        /// <summary>
        /// The low 4 bits of grbit are the style settings; bit 0x20 selects the workbook default
        /// table style, otherwise a style name follows and is applied.
        /// </summary>
        private void ReadList12TableStyleClientInfo(ImportContext context, Biff8RecordVisitor record, Table table)
        {
            var grbit = record.ReadUInt16();
            table.TableStyleSetting = (TableStyleSettings)(grbit & 0x000F);
            if ((grbit & 0x0020) != 0)  // A_fDefaultStyle.
            {
                table._tableStyle = (TableStyle)context.Workbook.DefaultTableStyle;
            }
            else
            {
                table.ApplyTableStyle(record.ReadXLUnicodeString());
            }
        }

        /// <summary>
        /// A display name fills in the table name only when none came from the feature record; a
        /// non-empty comment is stored.
        /// </summary>
        private void ReadList12DisplayName(ImportContext context, Biff8RecordVisitor record, Table table)
        {
            var name = record.ReadXLUnicodeString();
            if (string.IsNullOrEmpty(table.Name) && !string.IsNullOrEmpty(name))
            {
                table.Name = name;
            }
            var comment = record.ReadXLUnicodeString();
            if (!string.IsNullOrEmpty(comment))
            {
                table._comment = comment;
            }
        }

        /// <summary>
        /// Reads one filter operand: a type byte, an operator byte, then a value laid out by type.
        /// String operands get the string marker bit and keep only their character count; the
        /// caller reads the text later. Blank and non-blank operands get their marker bits and no
        /// value. An unknown type skips 8 bytes and returns Criteria.None.
        /// </summary>
        private Criteria ReadAFDOper(Biff8RecordVisitor record, bool hasUnused1)
        {
            var result = Criteria.Filtering;
            var vt = record.ReadByte();
            result.Operator = (CriteriaOperatorType)record.ReadByte();
            switch (vt)
            {
                case 0x02:
                    result.Value = new PrimitiveValue(record.ReadRkNumber());
                    record.Skip(4);
                    break;

                case 0x04:
                    result.Value = new PrimitiveValue(record.ReadXNum());
                    break;

                case 0x06:
                    result.Operator |= CRITERIA_STRING_OPERATOR;
                    // hasUnused1 is true for AutoFilter records, which carry 4 extra bytes before
                    // the length; AutoFilter12 value records pass false.
                    if (hasUnused1)
                    {
                        record.Skip(4);
                    }
                    var cch = record.ReadInt32();
                    // The low byte is the character count and a clear high byte sets stringMode to
                    // 1; e.g. 0x0005 gives 5 characters and stringMode 1, while 0x0105 gives 5 and
                    // 0.
                    result.Value = new PrimitiveValue(cch & 0xFF);
                    result.stringMode = (cch & 0xFF00) == 0 ? 1 : 0;
                    record.Skip(4);
                    break;

                case 0x08:
                    CalcError error;
                    var boolean = record.ReadBes(out error);
                    // The error byte decides: zero keeps the boolean, any other value stores the
                    // error.
                    result.Value = (byte)error == 0 ? new PrimitiveValue(boolean) : new PrimitiveValue(error);
                    record.Skip(6);
                    break;

                case 0x0C:
                    result.Operator |= CRITERIA_BLANK_OPERATOR;
                    record.Skip(8);
                    break;

                case 0x0E:
                    result.Operator |= CRITERIA_NON_BLANK_OPERATOR;
                    record.Skip(8);
                    break;

                default:
                    record.Skip(8);
                    return Criteria.None;
            }
            return result;
        }

        /// <summary>
        /// Reads the DVal header and then the DV records that follow it, consuming them with
        /// MoveNextRecord; the header's cdv sets how many are read. Each DV record holds a flag
        /// word split into type, error style, operator and options, then four messages, two
        /// formulas and the target ranges, in that order.
        /// </summary>
        private void ReadDataValidations(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            record.Skip(10);
            var hdd = record.ReadInt32();
            var cdv = record.ReadInt32();
            var parsedFormula = new ParsedFormula(ParsedFormula.ParsedType.DV, worksheet._workbook, worksheet, context.Biff12Data);
            var dataValidations = worksheet.DataValidations;
            do
            {
                record.MoveNextRecord();
                var flag = record.ReadUInt32();
                // Bits 0-3 give the type, 4-6 the error style and 20-23 the operator; 0x100
                // ignores blanks, a clear 0x200 shows the in-cell dropdown, bits 10-17 give the
                // IME mode, and 0x40000 and 0x80000 show input and error.
                var type = (DataValidationType)unchecked((byte)(flag & 0xF));
                var errorStyle = (DataValidationErrorStyle)unchecked((byte)((flag >> 4) & 0x7));
                var op = (DataValidationOperator)unchecked((byte)((flag >> 20) & 0xF));
                // Object initializer members run in textual order, so the four messages are read
                // as prompt title, error title, prompt message, error message, matching their
                // order in the record.
                var dataValidation = new BuiltInDataValidation(dataValidations, type, errorStyle, op)
                {
                    IgnoreBlank = (flag & 0x100) != 0,
                    InCellDropdown = (flag & 0x200) == 0,
                    IMEMode = (ImeMode)unchecked((byte)((flag >> 10) & 0xFF)),
                    ShowInput = (flag & 0x40000) != 0,
                    ShowError = (flag & 0x80000) != 0,
                    _promptTitle = ReadDvMessage(record),
                    _errorTitle = ReadDvMessage(record),
                    _promptMessage = ReadDvMessage(record),
                    _errorMessage = ReadDvMessage(record),
                };

                // Both formulas reuse one ParsedFormula; each Expression is taken before the next
                // parse replaces it.
                var expression1 = ReadDVParsedFormula(record, ref parsedFormula);
                var expression2 = ReadDVParsedFormula(record, ref parsedFormula);

                // A literal list stores its items separated by NUL characters, which become
                // commas, so items a and b joined by NUL turn into "a,b".
                if (type == DataValidationType.List && expression1 != null && expression1._exprType == ExpressionTypes.StringConstant)
                {
                    var stringLiteral = ((ConstantExpression<string>)(StringExpression)expression1).ConstantValue;
                    if (stringLiteral.IndexOf('\0') != -1)
                    {
                        stringLiteral = stringLiteral.Replace('\0', ',');
                    }
                    dataValidation.Formula1 = stringLiteral;
                }
                else
                {
                    // Constant formulas are stored as primitive values; only non-constant ones
                    // keep their expression.
                    if (expression1 != null && (dataValidation._value1 = GetDvPrimitiveValue(expression1)) == null)
                    {
                        dataValidation._expression1 = expression1;
                    }
                    if (expression2 != null)
                    {
                        if ((dataValidation._value2 = GetDvPrimitiveValue(expression2)) == null)
                        {
                            dataValidation._expression2 = expression2;
                        }
                    }
                }

                // The target ranges come after both formulas in the record, so they are read last.
                var sqref = record.ReadSqRef();
                dataValidations.AddInternal(sqref, dataValidation, false);
            }
            while (--cdv > 0);
        }

        /// <summary>
        /// Unwraps a constant expression into a PrimitiveValue and returns null for anything other
        /// than the five constant kinds, which callers take as a sign to keep the expression
        /// itself.
        /// </summary>
        private PrimitiveValue GetDvPrimitiveValue(Expression expression1)
        {
            switch (expression1._exprType)
            {
                case ExpressionTypes.StringConstant:
                    return new PrimitiveValue(((ConstantExpression<string>)(StringExpression)expression1).ConstantValue);
                case ExpressionTypes.IntegerConstant:
                    return new PrimitiveValue(((ConstantExpression<int>)(IntegerExpression)expression1).ConstantValue);
                case ExpressionTypes.DoubleConstant:
                    return new PrimitiveValue(((ConstantExpression<double>)(DoubleExpression)expression1).ConstantValue);
                case ExpressionTypes.ErrorConstant:
                    return new PrimitiveValue(((ConstantExpression<CalcError>)(ErrorExpression)expression1).ConstantValue);
                case ExpressionTypes.BooleanConstant:
                    return new PrimitiveValue(((ConstantExpression<bool>)(BooleanExpression)expression1).ConstantValue);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads a length-prefixed validation string: a UInt16 character count, an option byte
        /// whose bit 0x1 selects UTF-16, then the characters. UTF-16 doubles the byte count, e.g. 4
        /// characters span 8 bytes. A single 8-bit NUL returns null, and the offset advances past
        /// the bytes in every branch, including that NUL.
        /// </summary>
        private string ReadDvMessage(Biff8RecordVisitor record)
        {
            string value;

            var cch = record.ReadUInt16();
            if ((record.ReadByte() & 0x01) != 0)
            {
                cch <<= 1;
                value = Encoding.Unicode.GetString(record.Data, record.Offset, cch);
            }
            else if (cch == 1 && record.Data[record.Offset] == 0x00)
            {
                value = null;
            }
            else
            {
                value = Encoding.ASCII.GetString(record.Data, record.Offset, cch);
            }
            record.Offset += cch;
            return value;
        }

        /// <summary>
        /// Reads a formula size, skips two bytes and parses that many formula bytes into
        /// parsedFormula; a zero size returns null without parsing.
        /// </summary>
        private Expression ReadDVParsedFormula(Biff8RecordVisitor record, ref ParsedFormula parsedFormula)
        {
            var cce = record.ReadUInt16();
            record.Skip(2);

            if (cce != 0)
            {
                record.ReadRgce(cce, 0, 0, ref parsedFormula);
                return parsedFormula.Expression;
            }
            return null;
        }

        /// <summary>
        /// Handles CondFmt and CondFmt12, which read their own rule records, and CFEx, which
        /// updates a rule already read. Formulas are parsed relative to the top-left of the
        /// header's bounding range, and the finished ConditionalFormatting is added to the sheet
        /// and stored in cfLookup under its id.
        /// </summary>
        private void ReadConditionalFormat(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet, ref ParsedFormula parsedFormulaCf, Dictionary<int, ConditionalFormatting> cfLookup)
        {
            ushort cRule;
            int dependId;
            Reference refSqref;
            Reference[] rgSqrefs;
            FormatConditions formatConditions;
            ConditionalFormatting cf;
            Factory factory;
            bool xmlConditionalFormatting;
            switch (record.Type)
            {
                case RecordType.CondFmt:
                    cRule = record.ReadUInt16();
                    // The id is the UInt16 shifted right by one, e.g. 6 becomes 3; it keys
                    // cfLookup below, where a duplicate makes Dictionary.Add throw.
                    dependId = record.ReadUInt16() >> 1;
                    refSqref = record.ReadRef8();
                    rgSqrefs = record.ReadSqRef();
                    formatConditions = worksheet.FormatConditions;
                    cf = new ConditionalFormatting(formatConditions);
                    factory = worksheet._workbookSet._factory;
                    // Each of the cRule following records holds one rule; a record of another
                    // kind, or a rule with an unknown type, operator or template, is passed over
                    // through continue and still counts toward cRule.
                    for (int i = 0; i < cRule; i++)
                    {
                        record.MoveNextRecord();
                        switch (record.Type)
                        {
                            case RecordType.CF:
                                xmlConditionalFormatting = false;
                                break;
                            case RecordType.CF12:
                                // CF12 records carry a 12-byte header before the rule fields and
                                // use the size-prefixed differential format.
                                record.Skip(12);
                                xmlConditionalFormatting = true;
                                break;
                            default:
                                continue;
                        }
                        Expression formula1, formula2;
                        formula1 = formula2 = null;
                        StyleFormat format = StyleFormat.EmptyInternal;
                        Operator op = Operator.Equal;
                        var type = record.ReadUInt16();
                        BaseFormatConditionType bct;
                        // The low byte picks the rule family; for cell-value rules the high byte
                        // picks the operator, e.g. 0x0501 is a greater-than cell rule.
                        switch (type & 0xff)
                        {
                            case 0x01:
                                bct = BaseFormatConditionType.CellIs;
                                switch (type & 0xff00)
                                {
                                    case 0x0100: op = Operator.Between; break;
                                    case 0x0200: op = Operator.NotBetween; break;
                                    case 0x0300: op = Operator.Equal; break;
                                    case 0x0400: op = Operator.DoesNotEqual; break;
                                    case 0x0500: op = Operator.GreaterThan; break;
                                    case 0x0600: op = Operator.LessThan; break;
                                    case 0x0700: op = Operator.GreaterThanOrEqual; break;
                                    case 0x0800: op = Operator.LessThanOrEqual; break;
                                    default: continue;
                                }
                                break;

                            case 0x02:
                                bct = BaseFormatConditionType.Expression;
                                break;
                            case 0x03:
                                bct = BaseFormatConditionType.ColorScale;
                                break;
                            case 0x04:
                                bct = BaseFormatConditionType.Databar;
                                break;
                            case 0x05:
                                bct = BaseFormatConditionType.Top10;
                                break;
                            case 0x06:
                                bct = BaseFormatConditionType.IconSet;
                                break;
                            default:
                                continue;
                        }
                        var cce1 = record.ReadUInt16();
                        int cce2;
                        // Expression rules have a single formula, so the second size field is
                        // skipped.
                        if ((type & 0xff) == 0x02)
                        {
                            cce2 = 0;
                            record.Skip(2);
                        }
                        else
                        {
                            cce2 = record.ReadUInt16();
                        }

                        if (xmlConditionalFormatting)
                        {
                            // Biff12
                            format = ReadDxFn12(context, record);
                        }
                        else
                        {
                            // Biff8
                            format = ReadDxFn(context, record, false, 0);
                        }
                        // The second formula is read only when there is a first; both are parsed
                        // with the top-left of refSqref as base cell.
                        if (cce1 > 0)
                        {
                            record.ReadRgce(cce1, refSqref.Row, refSqref.Column, ref parsedFormulaCf);
                            formula1 = parsedFormulaCf.Expression;
                            if (cce2 > 0)
                            {
                                record.ReadRgce(cce2, refSqref.Row, refSqref.Column, ref parsedFormulaCf);
                                formula2 = parsedFormulaCf.Expression;
                            }
                        }
                        // Defaults used for plain CF records and for templates that set none of
                        // these values.
                        var timePeriods = TimePeriods.Today;
                        var isWeightedAverage = false;
                        var isEqualAverage = false;
                        var stdDev = 0;
                        var stopIfTrue = false;
                        var priority = 0;

                        // CF12 records extend the rule: a third formula that replaces formula1
                        // when present, flags with stop-if-true in 0x02, priority, a template id
                        // that refines the rule type, and a block of template-specific bytes. The
                        // offset is restored to the end of that block afterwards so reads inside
                        // it don't shift later fields.
                        if (xmlConditionalFormatting)
                        {
                            var cce3 = record.ReadUInt16();
                            if (cce3 > 0)
                            {
                                record.ReadRgce(cce3, refSqref.Row, refSqref.Column, ref parsedFormulaCf);
                                formula1 = parsedFormulaCf.Expression;
                            }
                            var frtFlags = record.ReadByte();
                            stopIfTrue = (frtFlags & 0x02) != 0;
                            priority = record.ReadUInt16();
                            var td_id = record.ReadUInt16();
                            var extFormattingLength = record.ReadByte();
                            var positionOfExtFormatting = record.Offset;

                            switch (td_id)
                            {
                                case 0x0000: bct = BaseFormatConditionType.CellIs; break;
                                case 0x0001: bct = BaseFormatConditionType.Expression; break;
                                case 0x0002: bct = BaseFormatConditionType.ColorScale; break;
                                case 0x0003: bct = BaseFormatConditionType.Databar; break;
                                case 0x0004: bct = BaseFormatConditionType.IconSet; break;
                                case 0x0005: bct = BaseFormatConditionType.Top10; break;
                                case 0x0007: bct = BaseFormatConditionType.UniqueValues; break;
                                // Text rules read a subtype from the template bytes; values other
                                // than 1 to 3 mean contains-text.
                                case 0x0008:
                                    switch (record.ReadUInt16())
                                    {
                                        case 0x0001: bct = BaseFormatConditionType.DoesNotContainsText; break;
                                        case 0x0002: bct = BaseFormatConditionType.BeginsWith; break;
                                        case 0x0003: bct = BaseFormatConditionType.EndsWith; break;
                                        default: bct = BaseFormatConditionType.ContainsText; break;
                                    }
                                    break;
                                case 0x0009: bct = BaseFormatConditionType.ContainsBlank; break;
                                case 0x000a: bct = BaseFormatConditionType.ContainsNoBlank; break;
                                case 0x000b: bct = BaseFormatConditionType.ContainsErrors; break;
                                case 0x000c: bct = BaseFormatConditionType.ContainsNoErrors; break;
                                case 0x000f: bct = BaseFormatConditionType.TimePeriod; break;
                                case 0x0010: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.Tomorrow; break;
                                case 0x0011: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.Yesterday; break;
                                case 0x0012: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.Last7Days; break;
                                case 0x0013: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.LastMonth; break;
                                case 0x0014: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.NextMonth; break;
                                case 0x0015: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.ThisWeek; break;
                                case 0x0016: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.NextWeek; break;
                                case 0x0017: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.LastWeek; break;
                                case 0x0018: bct = BaseFormatConditionType.TimePeriod; timePeriods = TimePeriods.ThisMonth; break;
                                case 0x0019: bct = BaseFormatConditionType.Average; isWeightedAverage = true; break;
                                case 0x001A: bct = BaseFormatConditionType.Average; break;
                                case 0x001b: bct = BaseFormatConditionType.DuplicateValues; break;
                                case 0x001d: bct = BaseFormatConditionType.Average; isWeightedAverage = isEqualAverage = true; break;
                                case 0x001e: bct = BaseFormatConditionType.Average; isEqualAverage = true; break;
                                // An unknown template passes over the whole rule.
                                default: continue;
                            }

                            // stdDev is read from the template bytes for every known template; the
                            // offset reset below then discards whatever is left of the block.
                            stdDev = record.ReadUInt16();

                            record.Offset = positionOfExtFormatting + extFormattingLength;
                        }

                        // The factory returns the rule object for the family, which is cast below
                        // to the family-specific type.
                        var rule = factory.GetRule(bct);

                        switch (bct)
                        {
                            case BaseFormatConditionType.CellIs:
                                rule._operator = op;
                                break;
                            case BaseFormatConditionType.Average:
                                {
                                    var avg = (ClassicCfRule)rule;
                                    avg.AboveAverage = isWeightedAverage;
                                    avg.EqualsIncluded = isEqualAverage;
                                    avg.StdDev = stdDev;
                                }
                                break;
                            // The Top10 parameters follow the rule block: a flag word whose bits
                            // 0x01000000 and 0x02000000, when clear, set Bottom and IsPercent,
                            // then the rank.
                            case BaseFormatConditionType.Top10:
                                {
                                    var top10 = (ClassicCfRule)rule;
                                    var frtRefFlags = record.ReadInt32();
                                    top10.Bottom = (frtRefFlags & 0x01000000) == 0;
                                    top10.IsPercent = (frtRefFlags & 0x02000000) == 0;
                                    top10.Rank = record.ReadUInt16();
                                }
                                break;
                            case BaseFormatConditionType.TimePeriod:
                                {
                                    var timePeriod = (ClassicCfRule)rule;
                                    timePeriod.DateOperator = timePeriods;
                                }
                                break;
                            // The scale count comes from the low byte of the flags; all values are
                            // read first, each followed by 8 skipped bytes, then all colors, each
                            // preceded by 8 skipped bytes, so a 3-color scale reads 3 values and
                            // then 3 colors.
                            case BaseFormatConditionType.ColorScale:
                                {
                                    var colorScale = (ColorScaleCfRule)rule;
                                    record.Skip(4);
                                    var flags = record.ReadUInt16();
                                    var scaleCount = flags & 0xff;
                                    colorScale.ChangeScales(scaleCount);

                                    for (int j = 0; j < scaleCount; j++)
                                    {
                                        var value = record.ReadCfValue(refSqref.Row, refSqref.Column, ref parsedFormulaCf);
                                        colorScale.SetValueDirect(j, value);
                                        record.Skip(8);
                                    }
                                    for (int j = 0; j < scaleCount; j++)
                                    {
                                        record.Skip(8);
                                        colorScale.SetColor(j, record.ReadCfColor());
                                    }
                                }
                                break;
                            // Direction and value display come from the top bits of the flag word,
                            // the minimum and maximum lengths from the two bytes of the next
                            // field, then the fill color and the two thresholds.
                            case BaseFormatConditionType.Databar:
                                {
                                    var databar = (DatabarCfRule)rule;
                                    var flags = record.ReadInt32();
                                    databar.Direction = (flags & 0x01000000) != 0 ? DatabarDirection.RightToLeft : DatabarDirection.LeftToRight;
                                    databar.ShowValue = (flags & 0x02000000) == 0;
                                    flags = record.ReadInt16();
                                    databar.MinLength = flags & 0xff;
                                    databar.MaxLength = (flags >> 8) & 0xff;
                                    databar.FillColor = record.ReadCfColor();
                                    databar._value1 = record.ReadCfValue(refSqref.Row, refSqref.Column, ref parsedFormulaCf);
                                    databar._value2 = record.ReadCfValue(refSqref.Row, refSqref.Column, ref parsedFormulaCf);

                                }
                                break;
                            // The set number in the low byte is raised by one into IconSetType and
                            // bit 0x0100 hides values; the rule's ValuesCount decides how many
                            // thresholds are read, each with a greater-or-equal byte and 4 skipped
                            // bytes.
                            case BaseFormatConditionType.IconSet:
                                {
                                    var iconSet = (IconSetCfRule)rule;
                                    record.Skip(4);
                                    var flags = record.ReadUInt16();
                                    iconSet.IconSet = (IconSetType)unchecked((byte)((flags & 0xff) + 1));
                                    iconSet.ShowIconOnly = (flags & 0x0100) != 0;
                                    for (int j = 0, count = iconSet.ValuesCount; j < count; j++)
                                    {
                                        var value = record.ReadCfValue(refSqref.Row, refSqref.Column, ref parsedFormulaCf);
                                        value._greaterThanOrEqual = record.ReadByte() != 0;
                                        iconSet.SetValueDirect(j, value);
                                        record.Skip(4);
                                    }
                                }
                                break;
                        }
                        rule.StopIfTrue = stopIfTrue;
                        rule._priority = priority;
                        // Only rule types ordered before ColorScale in the enum import the
                        // differential format.
                        if (bct < BaseFormatConditionType.ColorScale)
                        {
                            rule.Import(worksheet, ref format);
                        }
                        // formula1 becomes value 0 as a formula value and formula2 becomes
                        // expression 1.
                        if (formula1 != null)
                        {
                            var value = CfValue.FromExpression(formula1, CfValueType.Formula);
                            rule.SetValueDirect(0, value);
                            if (formula2 != null)
                            {
                                rule.SetExpression(1, formula2);
                            }
                        }
                        cf.AddNewItem(rule);
                    }
                    // The loop consumed the rule records, so the visitor sits on the last of them
                    // and the caller's next MoveNextRecord continues after it.
                    formatConditions.Add(rgSqrefs, cf, false, true, false);
                    cfLookup.Add(dependId, cf);
                    break;
                // CondFmt12 has a 12-byte future-record header and otherwise shares the CondFmt
                // layout.
                case RecordType.CondFmt12:
                    record.Skip(12);
                    goto case RecordType.CondFmt;

                // CFEx names a format by id and a rule by its index within it; when the id isn't
                // in cfLookup nothing more is read. Flag bit 0x01 enables the extension data: bit
                // 0x02 sets stop-if-true and a nonzero high byte means a size-prefixed
                // differential format follows.
                case RecordType.CFEx:
                    record.Skip(12);
                    var isNewCF = record.ReadUInt32() == 1;
                    if (cfLookup.TryGetValue(record.ReadUInt16(), out cf))
                    {
                        var cfRuleIndex = record.ReadUInt16();
                        // The rule index is used directly on the format's item list.
                        var cfRule = (BuiltInCfRule)cf._items[cfRuleIndex];
                        var ricFormatType = record.ReadByte();
                        var ricRuleTemplate = record.ReadByte();
                        cfRule._priority = record.ReadUInt16();
                        var dxfFlags = record.ReadUInt16();
                        if ((dxfFlags & 0x01) != 0)
                        {
                            cfRule.StopIfTrue = (dxfFlags & 0x02) != 0;
                            if ((dxfFlags & 0xFF00) != 0)
                            {
                                var format = ReadDxFn12(context, record);
                                cfRule.Import(worksheet, ref format);
                            }
                        }
                        // siIcon, dIconPercent, dIconValue, not needed.
                    }
                    break;
            }
        }

        /// <summary>
        /// A zero size still leaves two bytes to skip and yields an empty format; otherwise the
        /// size bounds the extension block in ReadDxFn.
        /// </summary>
        private StyleFormat ReadDxFn12(ImportContext context, Biff8RecordVisitor record)
        {
            var cbDxf = record.ReadInt32();
            if (cbDxf == 0)
            {
                record.Skip(2);
                return StyleFormat.EmptyInternal;
            }
            else
            {
                return ReadDxFn(context, record, true, cbDxf);
            }
        }

        /// <summary>
        /// Reads an inline differential format of known size, imports it into the workbook's
        /// differential formats and returns the storage index for the table to use.
        /// </summary>
        internal int ReadDXFN12List(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet, int cbDxf)
        {
            var format = ReadDxFn(context, record, true, cbDxf);
            return worksheet._workbook._styles._workbookStyleStorage._differentialFormats.Import(ref format);
        }

        /// <summary>
        /// Reads a differential format: a property mask, a flags word, then one block per set mask
        /// bit in the order number format, font, alignment, border, fill, protection. With isCf12
        /// an extension list of typed properties may follow; cbDxf bounds it, and -1 means the
        /// extension is always read.
        /// </summary>
        private StyleFormat ReadDxFn(ImportContext context, Biff8RecordVisitor record, bool isCf12, int cbDxf)
        {
            var offset = record.Offset; // For MoreOptions.
            var dxgxnNonPivotCellProps = record.ReadUInt32();
            var grbit = record.ReadUInt16();
            var result = StyleFormat.EmptyInternal;
            if ((dxgxnNonPivotCellProps & 0x02000000) != 0)
            {
                // A clear grbit bit 0x1 means a built-in format whose id is in the high byte of
                // the next UInt16, e.g. 0x0E00 gives id 14; otherwise two bytes are skipped and
                // the format string is read.
                if ((grbit & 0x0001) == 0)
                {
                    var ifmt = record.ReadUInt16() >> 8;
                    result.NumberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(ifmt, null);
                }
                else
                {
                    record.Skip(2);
                    var stFormat = record.ReadXLUnicodeString();
                    result.NumberFormat = new NumberFormat(stFormat);
                }
            }
            if ((dxgxnNonPivotCellProps & 0x04000000) != 0)
            {
                result.Font = record.ReadDXFFntD(context);
            }
            if ((dxgxnNonPivotCellProps & 0x08000000) != 0)
            {
                // The alignment int packs horizontal alignment in bits 0-2, wrap in 0x8, vertical
                // alignment in bits 4-6 (passed unshifted), justify-last-line in 0x80, rotation in
                // bits 8-15, indent in bits 16-19, shrink in 0x100000 and reading order in bits
                // 22-23. For example 0x21 gives Left and Bottom.
                var newAlignment = Alignment.EmptyInternal;
                var alc = record.ReadInt32();
                var halign = GetHorizontalAlignment((byte)(alc & 0x0007));
                if (halign != HorizontalAlignment_NotSet)
                {
                    newAlignment.HAlignment = halign;
                }
                newAlignment.WrapText = (alc & 0x0008) != 0;
                var valign = GetVerticalAlignment((byte)(alc & 0x0070));
                if (valign != VerticalAlignment_NotSet)
                {
                    newAlignment.VAlignment = valign;
                }
                newAlignment.JustifyLastLine = (alc & 0x0080) != 0;
                newAlignment.TextRotation = ToTextRotation((byte)(alc >> 8));
                newAlignment.Indent = (alc >> 16) & 0x0F;
                newAlignment.ShrinkToFit = (alc & 0x100000) != 0;
                newAlignment.ReadingOrder = (TextReadingOrder)unchecked((byte)((alc >> 22) & 0x03));
                newAlignment.RelativeIndent = record.ReadInt32();
                result.Alignment = newAlignment;
            }
            if ((dxgxnNonPivotCellProps & 0x10000000) != 0)
            {
                // Line styles and palette colors come from two ints decoded by GetBorder.
                result.Border = GetBorder(
                    record.ReadInt32(),
                    record.ReadInt32());
            }
            if ((dxgxnNonPivotCellProps & 0x20000000) != 0)
            {
                // The pattern type is the top 6 bits of the flags word, and the next UInt16 holds
                // the two palette color indexes.
                var flags = record.ReadUInt16();
                var patternType = (PatternType)unchecked((short)(flags >> 10));
                result.Fill = GetPatternFill(patternType,
                    record.ReadUInt16());
            }
            if ((dxgxnNonPivotCellProps & 0x40000000) != 0)
            {
                var flags = record.ReadUInt16();
                var newProtectioon = CellProtection.EmptyInternal;
                newProtectioon.Locked = (flags & 0x01) != 0;
                newProtectioon.FormulaHidden = (flags & 0x02) != 0;
                result.Protection = newProtectioon;
            }
            // Read MoreOptions.
            if (isCf12)
            {
                // The extension is read when no size was given, or when fewer than cbDxf bytes
                // have been consumed since the start; e.g. cbDxf 40 with 24 bytes consumed means
                // an extension follows.
                if (cbDxf == -1 || (record.Offset - offset) < cbDxf)
                {
                    record.Skip(6); // Unused in cf12.
                    // Each property starts with its type and byte size, and the offset is reset to
                    // its start plus that size afterwards, so types not listed here are passed
                    // over.
                    for (int count = record.ReadUInt16(), i = 0; i < count; i++)
                    {
                        offset = record.Offset;
                        var cxColorType = record.ReadUInt16();
                        var cbProp = record.ReadUInt16();
                        switch (cxColorType)
                        {
                            case 0x0004: result._fill._patternColor = record.ReadFullColorExt(); break;
                            case 0x0005: result._fill._backgroundColor = record.ReadFullColorExt(); break;
                            // A gradient property is followed by a stop count and that many stops.
                            case 0x0006:
                                result.GradientFillEffect = record.ReadXFPropGradient();
                                var cbGradCnt = record.ReadUInt32();
                                ref var gradientFillEffectStops = ref result._gradientFillEffect._stops;
                                for (var j = 0U; j < cbGradCnt; j++)
                                {
                                    gradientFillEffectStops.Add(record.ReadGradientStop());
                                }
                                break;
                            case 0x0007: result._border._top._color = record.ReadFullColorExt(); break;
                            case 0x0008: result._border._bottom._color = record.ReadFullColorExt(); break;
                            case 0x0009: result._border._left._color = record.ReadFullColorExt(); break;
                            case 0x000a: result._border._right._color = record.ReadFullColorExt(); break;
                            case 0x000b: result._border._diagonal._color = record.ReadFullColorExt(); break;
                            case 0x000d: result._font.Color = record.ReadFullColorExt(); break;
                            // Only theme font values up to 2 are accepted; larger values are
                            // ignored.
                            case 0x000e:
                                var themeFont = record.ReadUInt16();
                                if (themeFont <= 0x0002)
                                {
                                    result._font.ThemeFont = (ThemeFont)unchecked((byte)themeFont);
                                }
                                break;
                            case 0x000F: result._alignment.Indent = record.ReadUInt16(); break;
                        }
                        record.Offset = offset + cbProp;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a hyperlink record in the order the stream-version flags dictate: range, class
        /// id, optional description, target frame, address as string or moniker, location, an
        /// optional class id and 8 bytes. It then advances one record to look for a tooltip, which
        /// is why ReadWorksheet dispatches the current record again after the call.
        /// </summary>
        private void ReadHLink(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            var refRange = record.ReadRef8();
            var hlinkClsid = record.ReadGuid();
            var reserved1 = record.ReadInt32();
            var streamVersion = record.ReadUInt32();
            var description = (streamVersion & 0x00000010) != 0 ? record.ReadHyperlinkString() : null;
            var targetFrame = (streamVersion & 0x00000080) != 0 ? record.ReadHyperlinkString() : null;
            var address = default(string);
            if ((streamVersion & 0x00000001) != 0)
            {
                // Flag 0x100 means the address is a plain string; otherwise a moniker follows and
                // is stepped over.
                if ((streamVersion & 0x00000100) != 0)
                {
                    address = record.ReadHyperlinkString();
                }
                else
                {
                    ReadHyperlinkMoniker(context, record);
                }
            }
            var subAddress = (streamVersion & 0x00000008) != 0 ? record.ReadHyperlinkString() : null;
            if ((streamVersion & 0x00000020) != 0)
            {
                var oClsid = record.ReadGuid();
            }
            if ((streamVersion & 0x00000040) != 0)
            {
                record.Skip(8);
            }

            if (record.MoveNextRecord() && record.Type == RecordType.HLinkTooltip)
            {
                // The tooltip text follows 10 skipped bytes.
                record.Skip(10);
                var tooltip = record.ReadNullTerminatedUnicodeString(2);
            }
        }

        /// <summary>
        /// Steps over one serialized moniker. The first 4 bytes of the class id select the layout
        /// and the other 12 are skipped; the composite layout recurses once per contained moniker,
        /// and in the default branch only one specific id has a length-prefixed body to skip, while
        /// others read nothing more.
        /// </summary>
        private void ReadHyperlinkMoniker(ImportContext context, Biff8RecordVisitor record)
        {
            var clsid = record.ReadInt32();
            record.Skip(12);
            switch (clsid)
            {
                default:
                    if (clsid != 0x79EAC9E0)
                        break;
                    var cb = record.ReadInt32();
                    record.Skip(cb);
                    break;
                case 0x00000303:
                    var count = record.ReadUInt16();
                    var liFlags = record.ReadInt32();
                    record.Skip(liFlags);
                    var ansi = record.ReadUInt16();
                    record.Skip(22);
                    var szUTF8 = record.ReadInt32();
                    record.Skip(szUTF8);
                    break;
                case 0x00000309:
                    var anotherMonikerCount = record.ReadInt32();
                    for (int i = 0; i < anotherMonikerCount; i++)
                    {
                        ReadHyperlinkMoniker(context, record);
                    }
                    break;
                case 0x00000305:
                    var conntendLength = record.ReadInt32(); // Ignore the raw data for now.
                    break;
                case 0x00000304:
                    cb = record.ReadInt32();
                    record.Skip(cb);

                    cb = record.ReadInt32();
                    record.Skip(cb);
                    break;
            }
        }

        /// <summary>
        /// Reads a run of ColInfo records, each covering an inclusive column range with width,
        /// style, hidden, custom-width, best-fit, phonetic, outline level and collapsed flags, and
        /// stops on the first other record. Widths are in 1/256 characters; e.g. 2560 gives 10
        /// characters, converted to pixels plus 5. The outline collector gathers levels and
        /// collapsed heads and copies them to the sheet at the end.
        /// </summary>
        private void ReadColInfo(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            var format = context.Workbook._styles._workbookStyleStorage._styleDatas;
            var refCounts = format._refCounts;
            var layoutManager = worksheet._layoutManager;
            var columnAxis = layoutManager._columnAxis;
            var axisDatas = columnAxis.GetInternalAxisDataArray();
            var bits = columnAxis._layoutHiddenBitmap;
            var columnStyles = worksheet._styleStorage._columnStyles;
            var collector = new WorksheetReader.OutlineCollector(0);
            var styleIndexMapper = context.StyleIndexMapper;
            do
            {
                var columnFirst = record.ReadUInt16();
                var columnLast = record.ReadUInt16();
                var widthScaledNumberOfChars = record.ReadUInt16();
                var widthPixel = context.UnitConverter.CharactersToPixels(widthScaledNumberOfChars / 256.0) + 5;
                var styleXFIndex = record.ReadUInt16();
                var options = record.ReadInt32();
                // Both Size and Hidden flags are set for every range, visible ones included.
                var layoutData = new AxisData { Flags = AxisDataFlags.Size | AxisDataFlags.Hidden };
                var hidden = (options & 0x00000001) != 0;
                if (hidden)
                {
                    layoutData.BooleanProperties = AxisData.BooleanProps.Hidden;
                }
                if ((options & 0x00000002) != 0)
                {
                    layoutData.BooleanProperties |= AxisData.BooleanProps.CustomSize;
                }
                if ((options & 0x00000004) != 0)
                {
                    layoutData.BooleanProperties |= AxisData.BooleanProps.BestFit;
                }
                if ((options & 0x00000008) != 0)
                {
                    layoutData.BooleanProperties |= AxisData.BooleanProps.ShowPhonetic;
                }
                layoutData.Size = widthPixel;
                var outlineLevel = (options >> 8) & 0x0007;
                if ((options & 0x00001000) != 0)
                {
                    collector.outlineLevelCollapsedHead.Add(columnFirst);
                }
                // The range is inclusive, so columns 2 to 4 give a count of 3.
                var count = (columnLast - columnFirst) + 1;
                worksheet._layoutManager._columnAxis._axisDatas.Fill(columnFirst, count, layoutData);
                if (hidden)
                {
                    bits.Fill(columnFirst, columnLast);
                }
                collector.ProcessColumnRange(columnFirst, columnLast, outlineLevel, hidden);
                // XF index 0 adds no column style; any other index is mapped and its reference
                // count grows by one per column covered.
                if (styleXFIndex != 0)
                {
                    var styleIndex = styleIndexMapper[styleXFIndex];
                    columnStyles.Fill(columnFirst, count, styleIndex);
                    refCounts[styleIndex] += count;
                }
            }
            while (record.MoveNextRecord() && record.Type == RecordType.ColInfo);

            // When the layout bitmap is a separate object from the axis bitmap, the axis gets a
            // clone of it.
            if (bits != columnAxis._axisHiddenBitmap)
            {
                columnAxis._axisHiddenBitmap = bits.Clone();
            }

            collector.CopyToWorksheet(layoutManager, false);
        }

        /// <summary>
        /// Reads a Row record and the cell records that follow, ending on the first other record
        /// without consuming it. Values go into per-column ColumnData buffers, styles into
        /// rawCellStyles and row data into the row axis; array and data-table formulas are gathered
        /// in arrayCells, and shared formulas are kept by anchor cell in formulas so later cells
        /// can use them. After the loop the buffers are handed to the helpers that write them to
        /// the sheet's storages.
        /// </summary>
        private void ReadCells(ImportContext context, Biff8RecordVisitor record, Worksheet worksheet)
        {
            var layoutManager = worksheet._layoutManager;
            var styleIndexMapper = context.StyleIndexMapper;
            var workbook = worksheet._workbook;
            var sharedStrings = workbook._sharedStrings;
            var sstRefCounts = sharedStrings._stringStorage._refCounts;
            var serRefCounts = sharedStrings._richTextStorage._refCounts;
            var workbookStyleStorage = workbook._styles._workbookStyleStorage;
            var styleDataStorage = workbookStyleStorage._styleDatas;
            var refCounts = styleDataStorage._refCounts;
            var worksheetStyleStroage = worksheet._styleStorage;
            var dataStorage = worksheet._dataStorage;
            var rowStyles = worksheetStyleStroage._rowStyles;
            var rowAxis = layoutManager._rowAxis;
            var rowAxisDatas = rowAxis.GetInternalAxisDataArray();
            var rowAxisHiddenBits = rowAxis._layoutHiddenBitmap;
            var sharedStringIndexes = context.SharedStringIndexesMap;
            ParsedFormula parsedFormulaCell = new ParsedFormula(ParsedFormula.ParsedType.Cell, worksheet._workbook, worksheet, context.Biff12Data);

            var formulas = new Dictionary<long, Expression>(16);    // (col << 32 | row) to expression;

            CalculationEngine calcEngine = worksheet._workbookSet._calcEngine;
            // arrayCells grows by doubling, with arrayCellsLength counting the used slots.
            var arrayCells = EmptyArray<ArrayFormulaExpression>.Instance;
            var arrayCellsLength = 0;
            var arrayCellsCapacity = 0;

            IntervalArray<int>[] rawCellStyles = EmptyArray<IntervalArray<int>>.Instance;
            int rawCellStylesLength = 0;

            var collector = new WorksheetReader.OutlineCollector(0);

            // row, col and ixfe persist across records: a String record carries no position and
            // completes the cell of the Formula record before it.
            var row = 0;
            var col = 0;
            int ixfe;

            // One ColumnData per column index, 256 in all, created up front; cell records index
            // this array directly with their column.
            const int COLUMN_DATAS_CAPACITY = 0x100;
            var columnDatas = new ColumnData[COLUMN_DATAS_CAPACITY];
            for(int i = 0; i < COLUMN_DATAS_CAPACITY; i++)
            {
                columnDatas[i] = new ColumnData(worksheet, i);
            }

            do
            {
                switch (record.Type)
                {
                    case RecordType.Row:
                        {
                            // A Row record gives the height in twips, an outline level in bits
                            // 0-2, collapsed 0x10, hidden 0x20, custom height 0x40, an explicit
                            // style 0x80 with its XF index in bits 16-27, and thick border and
                            // phonetic flags in the top bits.
                            row = record.ReadUInt16();
                            record.Skip(4);
                            var height = UnitConverter.TwipsToPixels(record.ReadUInt16());
                            record.Skip(4);
                            var axis = new AxisData();
                            var flags = record.ReadInt32();
                            var outlineLevel = flags & 0x00000007;
                            if ((flags & 0x00000010) != 0)
                            {
                                collector.outlineLevelCollapsedHead.Add(row);
                            }
                            bool hidden = (flags & 0x00000020) != 0;
                            if (hidden)
                            {
                                rowAxisHiddenBits.Set(row);
                                axis.BooleanProperties |= AxisData.BooleanProps.Hidden;
                            }
                            axis.Size = height;
                            axis.Flags = AxisDataFlags.Size | AxisDataFlags.Hidden;
                            if ((flags & 0x10000000) != 0)
                            {
                                axis.Flags |= AxisDataFlags.ThickTop;
                            }
                            if ((flags & 0x20000000) != 0)
                            {
                                axis.Flags |= AxisDataFlags.ThickBottom;
                            }
                            if ((flags & 0x40000000) != 0)
                            {
                                axis.BooleanProperties |= AxisData.BooleanProps.ShowPhonetic;
                            }
                            if ((flags & 0x00000040) != 0)
                            {
                                axis.BooleanProperties |= AxisData.BooleanProps.CustomSize;
                            }

                            rowAxisDatas.Append(row, axis);
                            collector.ProcessRow(row, outlineLevel, hidden);
                            // For example flags 0x000F0080 give XF index 15, which is mapped,
                            // counted and appended as the row style.
                            if ((flags & 0x00000080) != 0)
                            {
                                var ixf = (flags >> 16) & 0x00000fff;
                                var styleIndex = styleIndexMapper[ixf];
                                refCounts[styleIndex]++;
                                rowStyles.Append(row, styleIndex);
                            }
                        }
                        break;

                    case RecordType.Blank:
                        record.ReadCell(out row, out col, out ixfe);
                        goto updateCell;

                    // The cell count is what is left after row and first column, minus the 2-byte
                    // trailing field; e.g. DataSize 14 at offset 4 gives (14 - 4 - 2) / 2 = 4
                    // cells. Styles are set inside the loop, so continue skips updateCell.
                    case RecordType.MulBlank:
                        // Blank ranges.
                        row = record.ReadUInt16();
                        col = record.ReadUInt16();
                        var lastCol = (record.DataSize - record.Offset - 2) / 2;    // 2 is the ixfe entry length.
                        for (int i = 0; i < lastCol; i++)
                        {
                            ixfe = record.ReadUInt16();
                            SetCellStyle(row, col, ixfe, styleIndexMapper, refCounts, ref rawCellStylesLength, ref rawCellStyles);
                            col++;
                        }
                        continue;

                    case RecordType.RK:
                        record.ReadCell(out row, out col, out ixfe);
                        var rkDouble = record.ReadRkNumber();
                        columnDatas[col].ImportValue(row, rkDouble);
                        goto updateCell;

                    // Same layout with 6-byte entries of style and RK value; e.g. DataSize 22
                    // gives (22 - 4 - 2) / 6 = 2 cells.
                    case RecordType.MulRk:
                        row = record.ReadUInt16();
                        col = record.ReadUInt16();
                        lastCol = (record.DataSize - record.Offset - 2) / 6;    // 6 is the mul record length.
                        for (int i = 0; i < lastCol; i++)
                        {
                            ixfe = record.ReadUInt16();
                            rkDouble = record.ReadRkNumber();
                            columnDatas[col].ImportValue(row, rkDouble);
                            SetCellStyle(row, col, ixfe, styleIndexMapper, refCounts, ref rawCellStylesLength, ref rawCellStyles);
                            col++;
                        }
                        continue;

                    case RecordType.BoolErr:
                        record.ReadCell(out row, out col, out ixfe);
                        bool boolean = record.ReadBes(out var error);
                        if ((byte)error == 0)
                        {
                            columnDatas[col].ImportValue(row, boolean);
                            goto updateCell;
                        }
                        columnDatas[col].ImportValue(row, error);
                        goto updateCell;

                    case RecordType.Number:
                        record.ReadCell(out row, out col, out ixfe);
                        var xnumDouble = record.ReadXNum();
                        columnDatas[col].ImportValue(row, xnumDouble);
                        goto updateCell;

                    // The SST index goes through the map built by ReadSharedStrings: non-negative
                    // entries are plain strings, negative ones are complemented rich-text ids,
                    // e.g. -3 selects rich text 2. The matching reference count is raised and the
                    // mapped index stored as the cell text.
                    case RecordType.LabelSst:
                        {
                            record.ReadCell(out row, out col, out ixfe);
                            var isst = record.ReadUInt32();
                            var sstIndex = sharedStringIndexes[(int)isst];
                            if (sstIndex >= 0)
                            {
                                sstRefCounts[sstIndex]++;
                            }
                            else
                            {
                                serRefCounts[~sstIndex]++;
                            }
                            columnDatas[col].ImportText(row, sstIndex);
                            goto updateCell;
                        }

                    // The cached result is read into CellValue before the formula itself; a string
                    // result is completed by the String record that follows.
                    case RecordType.Formula:
                        record.ReadCell(out row, out col, out ixfe);
                        record.ReadFormulaValue(ref parsedFormulaCell.CellValue);
                        var grbitFormulaOption = record.ReadUInt16();  // skipable.
                        record.Skip(4);    // calcChain is not needed.

                        record.ReadParsedFormula(row, col, ref parsedFormulaCell);
                        // An RgbExtra expression points at the anchor of a shared or array
                        // formula. When the anchor is this cell only the style is recorded, and
                        // the expression is left to the ShrFmla, Array or Table record for that
                        // range. Otherwise the anchor's stored expression is attached when found
                        // in formulas, and the cached value is stored either way.
                        if (parsedFormulaCell.Expression != null)
                        {
                            if (parsedFormulaCell.Expression._exprType == ExpressionTypes.RgbExtra)
                            {
                                var rgbExp = (RgbExtraExpression)parsedFormulaCell.Expression;
                                int rgrow = rgbExp._row;
                                int rgcol = rgbExp._column;
                                if (rgrow == row && rgcol == col)
                                {
                                    goto updateCell;
                                }
                                Expression rgexp;
                                if (formulas.TryGetValue(((long)rgcol << 32) | rgrow, out rgexp))
                                {
                                    columnDatas[col].SetExpressionDuringImport(row, rgexp);
                                }
                                columnDatas[col].ImportFormulaValue(row, ref parsedFormulaCell.CellValue, ref sstRefCounts);
                            }
                            else
                            {
                                columnDatas[col].SetExpressionDuringImport(row, calcEngine.Intern(parsedFormulaCell.Expression));
                                columnDatas[col].ImportFormulaValue(row, ref parsedFormulaCell.CellValue, ref sstRefCounts);
                            }
                        }
                        goto updateCell;

                    // Holds the text of the preceding formula's string result and stores it on
                    // that formula's cell.
                    case RecordType.String:
                        parsedFormulaCell.CellValue._text = record.ReadXLUnicodeString();
                        columnDatas[col].ImportFormulaValue(row, ref parsedFormulaCell.CellValue, ref sstRefCounts);
                        break;

                    // Array records give the full range and the formula. The expression is set
                    // over the anchor column's rows and also kept in arrayCells, which
                    // FillArrayFormulasToCells receives after the loop together with the column
                    // buffers.
                    case RecordType.Array:
                        {
                            var refRange = record.ReadRef();
                            row = refRange.Row;
                            col = refRange.Column;
                            var unused = record.ReadUInt32();
                            var cce3 = record.ReadUInt16();
                            record.ReadParsedFormula(row, col, ref parsedFormulaCell);

                            var expression1 = new ArrayFormulaExpression(worksheet, refRange, parsedFormulaCell.Expression);
                            if (arrayCellsLength == arrayCellsCapacity)
                            {
                                // Capacity doubles with a minimum of 1: 0 becomes 1, then 2, 4, 8.
                                Array.Resize(ref arrayCells, arrayCellsCapacity = Math.Max(1, arrayCellsCapacity << 1));
                            }
                            arrayCells[arrayCellsLength++] = expression1;
                            columnDatas[col].SetExpressionRangeDuringImport(row, refRange.Row2, calcEngine.Intern(expression1));
                            columnDatas[col].ImportFormulaValue(row, ref parsedFormulaCell.CellValue, ref sstRefCounts);
                        }
                        break;

                    // A data table: grbit 0x8 makes it two-dimensional with row input, 0x4 alone
                    // gives a row-input table, and 0x10 and 0x20 mark deleted input cells. The two
                    // input cells come from the four UInt16 fields.
                    case RecordType.Table:
                        {
                            var refRange = record.ReadRef();
                            var grbit = record.ReadUInt16();
                            var rw = record.ReadUInt16();
                            var col1 = record.ReadUInt16();
                            var rw1 = record.ReadUInt16();
                            var col1Deleted = record.ReadUInt16();
                            FormulaFlags formulaFlags;
                            if ((grbit & 0x0008) != 0)
                            {
                                formulaFlags = FormulaFlags.DataTable2D | FormulaFlags.DataTableRow;
                            }
                            else if((grbit & 0x0004) != 0)
                            {
                                formulaFlags = FormulaFlags.DataTableRow;
                            }
                            else
                            {
                                formulaFlags = FormulaFlags.None;
                            }
                            if ((grbit & 0x0010) != 0)
                            {
                                formulaFlags |= FormulaFlags.Input1Deleted;
                            }
                            if ((grbit & 0x0020) != 0)
                            {
                                formulaFlags |= FormulaFlags.Input2Deleted;
                            }
                            var tableFormulaExp = new TableFormulaExpression(
                                worksheet,
                                (RangeReference)refRange,
                                new CellReference(rw, col1),
                                new CellReference(rw1, col1Deleted),
                                formulaFlags);
                            if (arrayCellsLength == arrayCellsCapacity)
                            {
                                Array.Resize(ref arrayCells, arrayCellsCapacity = Math.Max(1, arrayCellsCapacity << 1));
                            }
                            arrayCells[arrayCellsLength++] = tableFormulaExp;
                            columnDatas[refRange.Column].SetExpressionRangeDuringImport(
                                refRange.Row, refRange.Row2, calcEngine.Intern(tableFormulaExp));
                        }
                        break;

                    case RecordType.ShrFmla:
                        // Share formula in non-first cell.
                        {
                            // The anchor's interned expression is stored under its (column << 32)
                            // | row key, e.g. row 5, column 2 gives 0x0000000200000005, so later
                            // RgbExtra formulas can find it.
                            var refRange = record.ReadRef();
                            row = refRange.Row;
                            col = refRange.Column;
                            var unused = record.ReadUInt32();
                            var cce2 = record.ReadUInt16();

                            record.ReadParsedFormula(row, col, ref parsedFormulaCell);
                            var sharedExpression = calcEngine.Intern(parsedFormulaCell.Expression);
                            formulas[((long)col << 32) | row] = sharedExpression;
                            columnDatas[refRange.Column].SetExpressionDuringImport(row, sharedExpression);
                            columnDatas[col].ImportFormulaValue(row, ref parsedFormulaCell.CellValue, ref sstRefCounts);
                        }
                        break;

                    case RecordType.DBCell:
                        // Skip Row pointers.
                        continue;

                    case RecordType.EntExU2:
                        // Skip future container.
                        continue;

                    // Any other record ends the run; jumping to done leaves the visitor on it for
                    // the caller.
                    default:
                        goto done;
                }
                continue;

            // Shared tail for single-cell records, recording the cell's style.
            updateCell:
                SetCellStyle(row, col, ixfe, styleIndexMapper, refCounts, ref rawCellStylesLength, ref rawCellStyles);
            }
            while (record.MoveNextRecord());

        // Also reached when the stream ends inside the run. Array formulas are given to the column
        // buffers before those buffers are copied to the storages.
        done:
            FillArrayFormulasToCells(worksheet, COLUMN_DATAS_CAPACITY, arrayCells, arrayCellsLength, columnDatas);

            collector.CopyToWorksheet(layoutManager, true);

            // When the layout bitmap is a separate object, its bits are copied into the axis
            // bitmap.
            if (rowAxis._axisHiddenBitmap != rowAxisHiddenBits)
            {
                rowAxisHiddenBits.CopyTo(rowAxis._axisHiddenBitmap);
            }

            CopyDataToStoragesAfterImport(
                COLUMN_DATAS_CAPACITY,
                dataStorage, worksheetStyleStroage, rawCellStyles, columnDatas);

            workbookStyleStorage.IncreaseVersion();
        }

        /// <summary>
        /// Records one cell style. XF index 0 means no style and is dropped; otherwise the index is
        /// mapped, its reference count raised and the row appended to that column's interval array.
        /// The array grows to the larger of column + 1 and double its length, so 0 slots and column
        /// 3 give 4, and 4 slots and column 5 give 8; each new slot gets an empty IntervalArray.
        /// </summary>
        private void SetCellStyle(int row, int column, int ixfe, int[] styleIndexMapper, long[] styleDataStorageRefCounts, ref int rawCellStylesLength, ref IntervalArray<int>[] rawCellStyles)
        {
            if (ixfe != 0)
            {
                var styleIndex = styleIndexMapper[ixfe];
                styleDataStorageRefCounts[styleIndex]++;
                if (column >= rawCellStylesLength)
                {
                    var capicity = rawCellStylesLength;
                    Array.Resize(ref rawCellStyles, rawCellStylesLength = Math.Max(column + 1, rawCellStylesLength << 1));
                    for (; capicity < rawCellStylesLength; capicity++)
                    {
                        rawCellStyles[capicity] = new IntervalArray<int>();
                    }
                }
                rawCellStyles[column].Append(row, styleIndex);
            }
        }

        /// <summary>
        /// Dispatches the workbook substream until EOF and returns the tab ids from RRTabId, or
        /// null when none appeared. XF records fill the arrays that XFExt and Style records update,
        /// Style builds the mappers used later by table styles and cells, BoundSheet8 must precede
        /// SupBook because the name formula context captures its sheet list, and Lbl records are
        /// parsed with that context. Readers of record runs end on the first foreign record, hence
        /// the goto processRecord after them.
        /// </summary>
        private unsafe ushort[] ReadWorkbook(ImportContext context, Biff8RecordVisitor record)
        {
            var workbook = context.Workbook;
            ushort[] sheetIDs = null;
            DynamicArray<Font> fontArray = new DynamicArray<Font>(0);
            Border[] borders = null;
            Fill[] fills = null;
            GradientFillEffect[] gradients = null;
            NamedStyleData[] styleDats = null;
            int styleDataLength = 0;
            // This default context is what Lbl records use when no SupBook record has been seen.
            ParsedFormula parsedFormulaName = new ParsedFormula();
            Worksheet[] worksheets = null;
            while (record.MoveNextRecord())
            {
            processRecord:
                switch (record.Type)
                {
                    case RecordType.EOF:
                        goto done;

                    case RecordType.InterfaceHdr:
                        {
                            // Everything from InterfaceHdr up to InterfaceEnd is passed over.
                            record.Ignore(RecordType.InterfaceEnd);
                        }
                        break;

                    case RecordType.RRTabId:
                        // Each tab id is 2 bytes, so the count is the record size halved; e.g. 6
                        // bytes give 3 ids.
                        var cSheets = record.DataSize / 2;
                        sheetIDs = new ushort[cSheets];
                        for (int i = 0; i < cSheets; i++)
                        {
                            sheetIDs[i] = record.ReadUInt16();
                            // NOTE: We can use rgidTab as the sheet id in biff 8.
                        }
                        break;

                    case RecordType.WinProtect:
                        if (record.Read2BytesBoolean())
                            workbook._protection._locks |= WorkbookLocks.Windows;
                        break;

                    case RecordType.Protect:
                        if (record.Read2BytesBoolean())
                            workbook._protection._locks |= WorkbookLocks.Structure;
                        break;

                    case RecordType.Password:
                        workbook._protection._protectionData._legacyHashValue = record.ReadUInt16();
                        break;

                    case RecordType.Date1904:
                        workbook.Date1904 = record.Read2BytesBoolean();
                        break;

                    case RecordType.Font:
                        // Reads consecutive Font records; if the stream ends during the run the
                        // method returns at once.
                        do
                        {
                            var font = record.ReadFont();
                            fontArray.Add(ref font);
                            if (!record.MoveNextRecord())
                                goto done;
                        }
                        while (record.Type == RecordType.Font);
                        goto processRecord;

                    case RecordType.Format:
                        {
                            // Each Format record may be rewritten by the optional format converter
                            // when its Parse succeeds. Ids of 164 and above are interned and
                            // mapped to their storage id the first time they appear, and later
                            // records with the same id are passed over; lower ids are interned
                            // without a mapping entry.
                            var formatter = context.CorrectFormatter;
                            var useFormatter = formatter != null;
                            var numberFormats = workbook._styles._workbookStyleStorage._numberFormats;
                            var numberFormatMapper = context.NumberFormatMapper;
                            do
                            {
                                var numberFormat = record.ReadNumberFormat();
                                if (useFormatter)
                                {
                                    if (formatter.Parse(numberFormat._formatString, NumberFormatConvertMode.Current))
                                    {
                                        numberFormat._formatString = formatter._stringFormat;
                                    }
                                }
                                var ifmt = numberFormat._id;
                                if (ifmt >= 164)
                                {
                                    if (!numberFormatMapper.ContainsKey(ifmt))
                                    {
                                        var formatId = numberFormats.Intern(numberFormat, 0);
                                        numberFormatMapper.Add(ifmt, formatId);
                                    }
                                }
                                else
                                {
                                    numberFormats.Intern(numberFormat, 0);
                                }
                                if (!record.MoveNextRecord())
                                    goto done;
                            }
                            while (record.Type == RecordType.Format);
                        }
                        goto processRecord;

                    case RecordType.XF:
                        // ReadXFs returns the number of XFs; the arrays it outputs are indexed by
                        // XF position and used by XFExt and Style.
                        styleDataLength = this.ReadXFs(context, record, out styleDats, out borders, out fills);
                        goto processRecord;

                    // XFExt data patches the XF arrays in place before Style records intern them.
                    case RecordType.XFExt:
                        ReadXFExts(context, record, styleDats, fontArray._innerArray, borders, fills, ref gradients);
                        goto processRecord;

                    case RecordType.Style:
                        // ReadStyles interns fonts, fills, borders and style data and publishes
                        // the mappers in the context, so it needs the XF and XFExt data read
                        // before it.
                        this.ReadStyles(context, record, styleDats, styleDataLength, ref fontArray, borders, fills, gradients);
                        goto processRecord;

                    case RecordType.TableStyles:
                        ReadTableStyles(context, record);
                        goto processRecord;

                    // Palette entries start at index 8: a count of 56 fills indexes 8 to 63, and
                    // indexes 0 to 7 stay zero.
                    case RecordType.Palette:
                        var colors = new int[64];
                        var ccv = record.ReadInt16() + 8;
                        for (int i = 8; i < ccv; i++)
                        {
                            colors[i] = Biff8RecordVisitor.FromLongRGBA(record.ReadInt32());
                        }
                        workbook._styles._workbookStyleStorage._colorPalette = colors;
                        break;

                    // BoundSheet8 records create the worksheets; the returned list, null entries
                    // for unsupported tabs included, is what defined names index by sheet
                    // position.
                    case RecordType.BoundSheet8:
                        worksheets = ReadWorksheets(context, record, sheetIDs);
                        break;

                    // The thread count is read only when multithreaded recalculation is on;
                    // otherwise its 4 bytes are skipped.
                    case RecordType.MTRSettings:
                        var calcEngine = workbook._workbookSet._calcEngine;
                        {
                            record.ReadFrtHeader();
                            var multithreadedRecalc = record.ReadInt32() == 1;
                            var useDefaultThreadCount = record.ReadInt32() == 1;
                            if (multithreadedRecalc)
                            {
                                calcEngine.MultithreadedMode = useDefaultThreadCount ? MultithreadedMode.Automatic : MultithreadedMode.Manual;
                                calcEngine.CalculationThreads = record.ReadInt32();
                            }
                            else
                            {
                                calcEngine.MultithreadedMode = MultithreadedMode.Disabled;
                                record.Skip(4);
                            }
                        }
                        break;

                    case RecordType.SST:
                        ReadSharedStrings(context, record);
                        break;

                    // ReadSupBook consumes the SupBook group and the ExternSheet table and stops
                    // on the next other record; the name formula context created here carries the
                    // sheet list for scoped names.
                    case RecordType.SupBook:
                        ReadSupBook(context, record);
                        parsedFormulaName = new ParsedFormula(ParsedFormula.ParsedType.Name, workbook, null, context.Biff12Data);
                        parsedFormulaName.Worksheets = worksheets;
                        goto processRecord;

                    case RecordType.Lbl:
                        // Defined names are parsed with the context set up after SupBook.
                        ReadDefinedName(context, record, ref parsedFormulaName);
                        break;

                    case RecordType.Theme:
                        record.ReadFrtHeader();
                        var isThemeOverride = record.ReadUInt32() == 1;
                        break;
                }
            }
        done:
            return sheetIDs;
        }

        /// <summary>
        /// Reads one Lbl record. The Int32 after the flags packs the name length in bits 8-15 and
        /// the formula size in bits 16-31; e.g. 0x00070400 gives a 4-character name and a 7-byte
        /// formula. The sheet index in the high 16 bits of the next field is 1-based, with 0
        /// meaning workbook scope.
        /// </summary>
        private void ReadDefinedName(ImportContext context, Biff8RecordVisitor record, ref ParsedFormula parsedFormula)
        {
            var grbit = record.ReadUInt16();
            var cce = record.ReadInt32();
            var ixals = (int)(record.ReadUInt32() >> 16);
            record.Skip(4);
            var definedName = new DefinedName();
            var cch = (cce >> 8) & 0x00ff;
            var name = record.ReadXLUnicodeStringNoCch(cch);
            // Only the flag bits in 0x603F are kept.
            definedName._flags = (DefinedName.DefinedNameFlags)(grbit & 0x603F);
            // Built-in names store a one-character code instead of text; its value selects the
            // standard name, e.g. code 6 becomes Print_Area, while codes above 13 keep the raw
            // name.
            if ((definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
            {
                switch (name[0])
                {
                    case (char)0:  name = "Consolidate_Area"; break;
                    case (char)1:  name = "Auto_Open"; break;
                    case (char)2:  name = "Auto_Close"; break;
                    case (char)3:  name = "Extract"; break;
                    case (char)4:  name = "Database"; break;
                    case (char)5:  name = "Criteria"; break;
                    case (char)6:  name = "Print_Area"; break;
                    case (char)7:  name = "Print_Titles"; break;
                    case (char)8:  name = "Recorder"; break;
                    case (char)9:  name = "Data_Form"; break;
                    case (char)10: name = "Auto_Activate"; break;
                    case (char)11: name = "Auto_Deactivate"; break;
                    case (char)12: name = "Sheet_Title"; break;
                    case (char)13: name = "_FilterDatabase"; break;
                }
            }
            definedName.Name = name;
            var cce2 = cce >> 16;
            record.ReadRgce(cce2, 0, 0, ref parsedFormula);
            definedName._expression = parsedFormula.Expression;
            var workbook = context.Workbook;
            // A 1-based sheet index of 3 selects entry 2 of the list captured from BoundSheet8.
            WorksheetBase scope = ixals == 0 ? null : parsedFormula.Worksheets[ixals- 1];
            workbook._names.AddDefinedName(scope, definedName);
        }

        /// <summary>
        /// Reads consecutive SupBook, ExternName and ExternSheet records and stops on the first
        /// other record, leaving the visitor there. Each SupBook adds one supporting link
        /// classified by its path type, the ExternSheet table goes into context.Biff12Data, and the
        /// links are stored there at the end. XCT, CRN and Continue records throw
        /// NotSupportedException.
        /// </summary>
        private void ReadSupBook(ImportContext context, Biff8RecordVisitor record)
        {
            var supportingLinkArray = new DynamicArray<SupportingLink>(0);
            ushort ctabs = 0;
            ushort virtPathType = 0;
            do
            {
                switch (record.Type)
                {
                    case RecordType.SupBook:
                        ctabs = record.ReadUInt16();
                        virtPathType = record.ReadUInt16();
                        // Inside this switch, continue applies to the enclosing do/while and jumps
                        // straight to MoveNextRecord.
                        switch (virtPathType)
                        {
                            case 0x0401:
                                supportingLinkArray.Add(new SupportingLink { Type = SupportLinkType.SelfReferencing });
                                continue;

                            case 0x3a01:
                                supportingLinkArray.Add(new SupportingLink { Type = SupportLinkType.AddinReferencing });
                                continue;

                            default:
                                {
                                    // Other path types from 1 to 254 are taken as a path length: a
                                    // single space and a single NUL mark special links, and
                                    // anything else is an external workbook whose ctabs sheet
                                    // names are read past. Values outside that range add no link.
                                    if (virtPathType >= 0x01 && virtPathType < 0xff)
                                    {
                                        var virtPath = record.ReadXLUnicodeStringNoCch(virtPathType);
                                        switch (virtPath)
                                        {
                                            case " ":
                                                supportingLinkArray.Add(new SupportingLink { Type = SupportLinkType.Unknown });
                                                continue;

                                            case "\0":
                                                supportingLinkArray.Add(new SupportingLink { Type = SupportLinkType.SameSheetReferencing });
                                                continue;

                                            default:
                                                supportingLinkArray.Add(new SupportingLink { Type = SupportLinkType.ExternalLinkReferencing });
                                                for (var i = 0; i < ctabs; i++)
                                                {
                                                    record.ReadXLUnicodeString();
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;  // Invalid SupBook
                        }
                        break;

                    case RecordType.ExternName:
                        {
                            var flags = record.ReadUInt16();
                        }
                        break;

                    case RecordType.XCT:
                        throw new NotSupportedException();

                    case RecordType.CRN:
                        throw new NotSupportedException();

                    case RecordType.ExternSheet:
                        {
                            // The ExternSheet table is a count followed by that many entries read
                            // by ReadXti.
                            var length = record.ReadUInt16();
                            var externSheets = new DynamicArray<SupportingLink>(length);
                            for (int i = 0; i < length; i++)
                            {
                                externSheets.Add(record.ReadXti());
                            }
                            context.Biff12Data.ExternSheets = externSheets._innerArray;
                        }
                        break;

                    case RecordType.Continue:
                        throw new NotSupportedException();

                    default:
                        goto done;
                }
            }
            while (record.MoveNextRecord());
        done:
            context.Biff12Data.SupportLinks = supportingLinkArray._innerArray;
        }

        /// <summary>
        /// Reads the TableStyles header with the default table and pivot style names, then each
        /// following TableStyle with its element records, which the inner loop consumes. The loop
        /// ends on the first record that isn't a TableStyle, leaving the visitor there for the
        /// caller.
        /// </summary>
        private void ReadTableStyles(ImportContext context, Biff8RecordVisitor record)
        {
            record.ReadFrtHeader();
            var cts = record.ReadUInt32();
            var cchDefTableStyle = record.ReadUInt16();
            var cchDefPivotStyle = record.ReadUInt16();
            var wzDefTableStyle = record.ReadUnicodeCharacters(cchDefTableStyle);
            var wzDefPivotStyle = record.ReadUnicodeCharacters(cchDefPivotStyle);
            var workbookStyleStorage = context.Workbook._styles._workbookStyleStorage;
            var tableStyles = workbookStyleStorage.TableStyles;
            tableStyles._defaultTableStyle = wzDefTableStyle;
            tableStyles._defaultPivotStyle = wzDefPivotStyle;
            for (; record.MoveNextRecord();)
            {
                if (record.Type == RecordType.TableStyle)
                {
                    var styleIndexMapper = context.StyleIndexMapper;
                    record.ReadFrtHeader();
                    var flags = record.ReadUInt16();
                    // The masked bits are cast without shifting, so the kind values are 0, 2, 4 or
                    // 6.
                    var tableStyle = (TableStyleKind)unchecked((byte)(flags & 0x0006));
                    var cte = record.ReadUInt32();
                    var wzName = record.ReadXLWideString();
                    var style = new TableStyle(workbookStyleStorage, wzName, tableStyle);
                    for (uint j = 0; j < cte; j++)
                    {
                        record.MoveNextRecord();
                        record.ReadFrtHeader();
                        // Each element record gives an element type, a second value and a
                        // differential format index mapped through the style index mapper, which
                        // ReadStyles must already have built.
                        var type = record.ReadInt32();
                        var eltElementType = GetTableStyleElementType(type);
                        var elementType = (int)eltElementType;
                        var dwType2 = record.ReadInt32();
                        style.EnsureCapacity(elementType);
                        style._tableStyleElements[elementType]._dxfId = styleIndexMapper[record.ReadInt32()];
                        // Element kinds whose enum value is 3 to 6 also take the second value as
                        // their size.
                        switch (elementType)
                        {
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                                style._tableStyleElements[elementType]._size = dwType2;
                                break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Maps element type codes 0 to 27 to the element enum; any other code returns -1 cast to
        /// the enum.
        /// </summary>
        private TabularStyleElementType GetTableStyleElementType(int type)
        {
            switch (type)
            {
                case 0: return TabularStyleElementType.WholeTable;
                case 1: return TabularStyleElementType.HeaderRow;
                case 2: return TabularStyleElementType.TotalRow;
                case 3: return TabularStyleElementType.FirstColumn;
                case 4: return TabularStyleElementType.LastColumn;
                case 5: return TabularStyleElementType.FirstRowStripe;
                case 6: return TabularStyleElementType.SecondRowStripe;
                case 7: return TabularStyleElementType.FirstColumnStripe;
                case 8: return TabularStyleElementType.SecondColumnStripe;
                case 9: return TabularStyleElementType.FirstHeaderCell;
                case 10: return TabularStyleElementType.LastHeaderCell;
                case 11: return TabularStyleElementType.FirstTotalCell;
                case 12: return TabularStyleElementType.LastTotalCell;
                case 13: return TabularStyleElementType.SubtotalColumn1;
                case 14: return TabularStyleElementType.SubtotalColumn2;
                case 15: return TabularStyleElementType.SubtotalColumn3;
                case 16: return TabularStyleElementType.SubtotalRow1;
                case 17: return TabularStyleElementType.SubtotalRow2;
                case 18: return TabularStyleElementType.SubtotalRow3;
                case 19: return TabularStyleElementType.BlankRow;
                case 20: return TabularStyleElementType.ColumnSubheading1;
                case 21: return TabularStyleElementType.ColumnSubheading2;
                case 22: return TabularStyleElementType.ColumnSubheading3;
                case 23: return TabularStyleElementType.RowSubheading1;
                case 24: return TabularStyleElementType.RowSubheading2;
                case 25: return TabularStyleElementType.RowSubheading3;
                case 26: return TabularStyleElementType.PageFieldLabels;
                case 27: return TabularStyleElementType.PageFieldValues;
                default: return (TabularStyleElementType)(-1);
            }
        }

        /// <summary>
        /// Reads the SST record: a 4-byte total count is skipped, then cstUnique strings. Plain and
        /// rich-text strings go to separate storages, and the map stores plain ids as they are and
        /// rich ids complemented, so rich id 0 becomes -1 and rich id 2 becomes -3. LabelSst cells
        /// translate their SST index through this map.
        /// </summary>
        private void ReadSharedStrings(ImportContext context, Biff8RecordVisitor record)
        {
            var workbook = context.Workbook;
            var sharedStrings = workbook._sharedStrings;
            var serStorage = sharedStrings._richTextStorage;
            var stStorage = sharedStrings._stringStorage;
            DynamicArray<int> indexMapper = new DynamicArray<int>(0);
            record.Skip(4);
            var cstUnique = record.ReadInt32();
            for (int i = 0; i < cstUnique; i++)
            {
                string text;
                var xlrvr = record.ReadXLUnicodeRichExtendedString(context, out text);
                if (xlrvr != null)
                {
                    var id = serStorage.Intern(xlrvr, 0);
                    indexMapper.Add(~id);
                }
                else
                {
                    var id = stStorage.Intern(text, 0);
                    indexMapper.Add(id);
                }
            }
            context.SharedStringIndexesMap = indexMapper._innerArray;
        }

        /// <summary>
        /// Reads the run of BoundSheet8 records. The high byte of the type word picks the sheet
        /// kind: worksheets are added to the workbook, dialog, macro and module tabs add a null
        /// placeholder, and other kinds add nothing. Visibility is in the low two bits. Without tab
        /// ids sheet ids are 1, 2, 3 by position; with them each sheet takes the id at its tab
        /// position, which advances for every record.
        /// </summary>
        private Worksheet[] ReadWorksheets(ImportContext context, Biff8RecordVisitor record, ushort[] sheetIDs)
        {
            var workbook = context.Workbook;
            var compatible = sheetIDs == null;
            var sheetIndex = compatible ? 1 : 0;
            var worksheets = new DynamicArray<Worksheet>(0);
            do
            {
                var streamRecordOffset = record.ReadUInt32();
                var st = record.ReadUInt16();
                switch (st >> 8)
                {
                    case 0x00: // Worksheet
                        var sheetName = record.ReadShortXLUnicodeString();
                        var worksheet = workbook._worksheets.Add(sheetName, -1, WorksheetType.Worksheet);
                        if (compatible)
                        {
                            worksheet._sheetId = sheetIndex;
                        }
                        else
                        {
                            worksheet._sheetId = sheetIDs[sheetIndex];
                        }
                        switch (st & 0x03)
                        {
                            case 1: worksheet.Visible = SheetVisibility.Hidden; break;
                            case 2: worksheet.Visible = SheetVisibility.VeryHidden; break;
                        }
                        worksheets.Add(worksheet);
                        break;

                    case 0x01: // Dialogsheet, it is not supported.
                    case 0x02: // Skeleton macro sheet, it is not supported.
                    case 0x06: // VBAModule
                        worksheets.Add(null);
                        break;
                }
                sheetIndex++;
            }
            while (record.MoveNextRecord() && record.Type == RecordType.BoundSheet8);
            return worksheets._innerArray;
        }

        /// <summary>
        /// Reads the run of Style records, each optionally followed by StyleExt records that patch
        /// the XF arrays, fonts and gradients for that style's XF. It then interns every font,
        /// fill, gradient, border and style data, publishes the font, fill, border and style index
        /// mappers in the context, and swaps font and number format ids for their storage ids.
        /// Unnamed style data is interned into workbook storage; named styles leave their mapper
        /// entry at 0.
        /// </summary>
        private void ReadStyles(ImportContext context, Biff8RecordVisitor record, NamedStyleData[] styleDatas, int styleDataLength, ref DynamicArray<Font> fonts, Border[] borders, Fill[] fills, GradientFillEffect[] gradients)
        {
            var workbook = context.Workbook;
            var styles = workbook._styles;
            WorkbookStyleStorage workbookStyleStorage = styles._workbookStyleStorage;
            GenericStorage<GradientFillEffect> gfxSt = workbookStyleStorage._gradientFillEffects;
            var gradientEffect = new GradientFillEffect();
            Font[] fs = fonts._innerArray;
            NumberFormat[] numberFormats = new NumberFormat[styleDataLength];
            while (true)
            {
                // Get Index.
                var ixfe = record.ReadUInt16();
                // The low 12 bits are the XF index; bit 0x8000 marks a built-in style whose id is
                // the low byte of the next UInt16, otherwise a name string follows.
                var index = ixfe & 0x0fff;

                // Read Data.
                if ((ixfe & 0x8000) != 0) // Built-In Style
                {
                    ixfe = record.ReadUInt16();
                    var builtInID = ixfe & 0xff;
                    styleDatas[index]._builtInID = builtInID;
                }
                else
                {
                    styleDatas[index]._styleData._name = record.ReadXLUnicodeString();
                }

                // StyleExt records are applied to the current style until another record appears;
                // a Style record restarts the outer loop for the next style, and any other record
                // ends it and is left for the caller.
                var hasNextStyle = false;
                while (record.MoveNextRecord())
                {
                    if (record.Type == RecordType.Style)
                    {
                        hasNextStyle = true;
                        break;
                    }
                    if (record.Type != RecordType.StyleExt)
                        break;

                    record.ReadFrtHeader();
                    var iProperties = record.ReadUInt32();
                    if ((iProperties & 0x02) != 0)
                    {
                        styleDatas[index]._state = NamedStyleDataState.Hidden;
                    }
                    if ((iProperties & 0x04) != 0)
                    {
                        styleDatas[index]._state |= NamedStyleDataState.BuiltInCustomized;
                    }
                    // Styles that aren't built-in, still marked with int.MinValue from ReadXFs,
                    // carry an extra name string here.
                    if (styleDatas[index]._builtInID == int.MinValue)
                    {
                        var wz2 = record.ReadLPWideString();
                    }
                    // The property count is the upper 16 bits of the Int32.
                    var count = record.ReadInt32() >> 16;
                    for (var j = 0; j < count; j++)
                    {
                        var start = record.Offset;
                        var type = record.ReadUInt16();
                        var size = record.ReadUInt16();
                        // Each property is a type, a size that includes these 4 header bytes, and
                        // data; the offset is reset to start plus size afterwards, e.g. type
                        // 0x0000 with size 5 moves 5 bytes from start. Types above 0x2C end the
                        // property list of this record.
                        switch (type)
                        {
                            case 0x0000: fills[index]._patternType = (PatternType)record.ReadByte(); break;
                            case 0x0001: fills[index]._patternColor = record.ReadXFPropColor(); break;
                            case 0x0002: fills[index]._backgroundColor = record.ReadXFPropColor(); break;
                            case 0x0003: gradientEffect = record.ReadXFPropGradient(); break;
                            case 0x0004: gradientEffect._stops.Add(record.ReadXFPropGradientStop()); break;
                            // Font properties change the font entry at the style's font id, so
                            // every XF sharing that font id sees the change.
                            case 0x0005: fs[styleDatas[index]._styleData._fontID].Color = record.ReadXFPropColor(); break;
                            case 0x0006: borders[index]._top = record.ReadXFPropBorder(); break;
                            case 0x0007: borders[index]._bottom = record.ReadXFPropBorder(); break;
                            case 0x0008: borders[index]._left = record.ReadXFPropBorder(); break;
                            case 0x0009: borders[index]._right = record.ReadXFPropBorder(); break;
                            case 0x000a: borders[index]._diagonal = record.ReadXFPropBorder(); break;
                            case 0x000b: borders[index]._vertical = record.ReadXFPropBorder(); break;
                            case 0x000C: borders[index]._horizontal = record.ReadXFPropBorder(); break;
                            case 0x000d: borders[index]._diagonalUp = record.ReadByte(); break;
                            case 0x000e: borders[index]._diagonalDown = record.ReadByte(); break;
                            case 0x000f:
                                var halign = GetHorizontalAlignment(record.ReadByte());
                                if (halign == HorizontalAlignment_NotSet)
                                    break;
                                styleDatas[index]._styleData._alignment.HAlignment = halign;
                                break;
                            case 0x0010: styleDatas[index]._styleData._alignment.VAlignment = (VerticalAlignment)record.ReadByte(); break;
                            case 0x0011: styleDatas[index]._styleData._alignment.TextRotation = ToTextRotation(record.ReadByte()); break;
                            case 0x0012: styleDatas[index]._styleData._alignment.Indent = record.ReadUInt16(); break;
                            case 0x0013: styleDatas[index]._styleData._alignment.ReadingOrder = (TextReadingOrder)record.ReadByte(); break;
                            case 0x0014: styleDatas[index]._styleData._alignment.WrapText = record.ReadByte() == 1; break;
                            case 0x0015: break;
                            case 0x0016: styleDatas[index]._styleData._alignment.ShrinkToFit = record.ReadByte() == 1; break;
                            case 0x0018: fs[styleDatas[index]._styleData._fontID].Name = record.ReadLPWideString(); break;
                            case 0x0019: fs[styleDatas[index]._styleData._fontID].Bold = record.ReadUInt16() == 0x2bc; break;
                            case 0x001A: fs[styleDatas[index]._styleData._fontID].Underline = (UnderlineStyle)record.ReadByte(); break;
                            case 0x001B: fs[styleDatas[index]._styleData._fontID].VerticalAlign = (VerticalTextAlignment)record.ReadByte(); break;
                            case 0x001C: fs[styleDatas[index]._styleData._fontID].Italic = record.ReadUInt16() == 1; break;
                            case 0x001D: fs[styleDatas[index]._styleData._fontID].Strikethrough = record.ReadUInt16() == 1; break;
                            case 0x001E: fs[styleDatas[index]._styleData._fontID].Outline = record.ReadUInt16() == 1; break;
                            case 0x001F: fs[styleDatas[index]._styleData._fontID].Shadow = record.ReadUInt16() == 1; break;
                            case 0x0020: fs[styleDatas[index]._styleData._fontID].Condense = record.ReadUInt16() == 1; break;
                            case 0x0021: fs[styleDatas[index]._styleData._fontID].Extend = record.ReadUInt16() == 1; break;
                            case 0x0022: fs[styleDatas[index]._styleData._fontID].CharSet = (CharacterSet)record.ReadByte(); break;
                            case 0x0023: fs[styleDatas[index]._styleData._fontID].Family = (FontFamily)record.ReadByte(); break;
                            case 0x0024:
                                var fontSize = record.ReadInt32();
                                // -1 leaves the size unchanged; other values are twips converted
                                // to points.
                                if (fontSize == -1)
                                    break;
                                fs[styleDatas[index]._styleData._fontID].Size = UnitConverter.TwipsToPoints(fontSize);
                                break;
                            case 0x0025:
                                var themeFont = record.ReadByte();
                                if (themeFont > 0x02)
                                    break;
                                fs[styleDatas[index]._styleData._fontID].ThemeFont = (ThemeFont)themeFont;
                                break;
                            case 0x0026:
                                numberFormats[index] = record.ReadNumberFormat();
                                break;
                            case 0x0029:
                                styleDatas[index]._styleData._numberFormatID = record.ReadUInt16();
                                break;
                            case 0x002a:
                                styleDatas[index]._styleData._alignment.Indent = record.ReadInt16();
                                break;
                            case 0x002b:
                                styleDatas[index]._styleData._protection.Locked = record.ReadByte() == 1;
                                break;
                            case 0x002c:
                                styleDatas[index]._styleData._protection.FormulaHidden = record.ReadByte() == 1;
                                break;
                            default:
                                if (type > 0x002c)
                                    goto endOfProperties;
                                break;  // NOP
                        }
                        record.Offset = start + size;
                    }

                // A gradient collected from the properties is stored under the XF index and linked
                // from the fill; its type is then cleared so the next StyleExt starts without one.
                endOfProperties:
                    if (gradientEffect._gradientType != 0)
                    {
                        if (gradients == null)
                        {
                            gradients = new GradientFillEffect[styleDataLength];
                        }
                        gradients[index] = gradientEffect;
                        fills[index]._gradientEffectId = index;
                        gradientEffect._gradientType = 0;   // Just reset this field.
                    }
                }
                if (!hasNextStyle)
                    break;
            }

            // Store all resources.
            var numberFormatMapper = context.NumberFormatMapper;
            var fontStorage = workbookStyleStorage._fonts;
            var fontCount = fonts._size;
            var fontMapper = new int[fontCount];
            for (int i = 0; i < fontCount; i++)
            {
                fontMapper[i] = fontStorage.Intern(ref fs[i], 0);
            }
            context.FontIDMapper = fontMapper;

            var gradientStorage = gfxSt;
            var fillStorage = workbookStyleStorage._fills;
            var borderStorage = workbookStyleStorage._borders;
            int[] fillMapper = new int[styleDataLength];
            int[] borderMapper = new int[styleDataLength];
            for (int i = 0; i < styleDataLength; i++)
            {
                // Fills whose gradient id isn't int.MinValue hold an XF index into gradients,
                // which is replaced with the gradient's storage id before the fill is interned.
                if (fills[i]._gradientEffectId != int.MinValue)
                {
                    fills[i]._gradientEffectId = gradientStorage.Intern(ref gradients[i], 0);
                }
                fillMapper[i] = fillStorage.Intern(ref fills[i], 0);
                borderMapper[i] = borderStorage.Intern(ref borders[i], 0);
            }

            context.FillIDMapper = fillMapper;
            context.BorderMapper = borderMapper;

            var builtInStyleNames = context.Workbook._workbookSet.LanguagePackage?.BuiltInStyleNames ?? LanguagePackage.DefaultBuiltInStyleNames;
            var styleDataStorage = workbookStyleStorage._styleDatas;
            var styleDataMapper = new int[styleDataLength];
            for (int i = 0; i < styleDataLength; i++)
            {
                styleDatas[i]._styleData._fillID = fillMapper[i];
                styleDatas[i]._styleData._borderID = borderMapper[i];
                styleDatas[i]._styleData._fontID = fontMapper[styleDatas[i]._styleData._fontID];
                var numberFormat = styleDatas[i]._styleData._numberFormatID;
                // Number format ids of 164 and above are translated through NumberFormatMapper,
                // and unknown ones fall back to 0.
                if (numberFormat >= 164)
                {
                    styleDatas[i]._styleData._numberFormatID = numberFormatMapper.TryGetValue(numberFormat, out numberFormat) ? numberFormat : 0;
                }
                // Built-in styles take the name the language package list holds for their id, when
                // that name is non-empty.
                if ((styleDatas[i]._state & NamedStyleDataState.BuiltIn) != 0)
                {
                    var name = builtInStyleNames[styleDatas[i]._builtInID];
                    if (!string.IsNullOrEmpty(name))
                    {
                        styleDatas[i]._styleData._name = name;
                    }
                }
                if (string.IsNullOrEmpty(styleDatas[i]._styleData._name))
                {
                    styleDataMapper[i] = styleDataStorage.Intern(ref styleDatas[i]._styleData, 0);
                }
            }
            // This becomes the StyleIndexMapper used for every later XF index, from cell records
            // to table formats.
            context.StyleIndexMapper = styleDataMapper;
            StylesReader.UpdateReferencesAfterImport(workbookStyleStorage);
        }

        /// <summary>
        /// Values up to 90 and 0xFF pass through; 91 to 180 become 90 minus the value, so 135
        /// becomes -45.
        /// </summary>
        private static int ToTextRotation(int rotation)
        {
            if (rotation <= 90 || rotation == 0xff)
                return rotation;
            return 90 - rotation;
        }

        /// <summary>
        /// Maps the 3-bit code to an alignment; other codes return the NotSet sentinel.
        /// </summary>
        private HorizontalAlignment GetHorizontalAlignment(byte alc)
        {
            switch (alc)
            {
                case 0x00: return HorizontalAlignment.General;
                case 0x01: return HorizontalAlignment.Left;
                case 0x02: return HorizontalAlignment.Center;
                case 0x03: return HorizontalAlignment.Right;
                case 0x04: return HorizontalAlignment.Fill;
                case 0x05: return HorizontalAlignment.Justify;
                case 0x06: return HorizontalAlignment.CenterAcrossSelection;
                case 0x07: return HorizontalAlignment.Distributed;
                default: return HorizontalAlignment_NotSet;
            }
        }

        /// <summary>
        /// Takes the vertical bits still in place (masked with 0x70, not shifted), so 0x20 is
        /// Bottom; other values return the NotSet sentinel.
        /// </summary>
        private VerticalAlignment GetVerticalAlignment(byte alc)
        {
            switch (alc)
            {
                case 0x00: return VerticalAlignment.Top;
                case 0x10: return VerticalAlignment.Center;
                case 0x20: return VerticalAlignment.Bottom;
                case 0x30: return VerticalAlignment.Justify;
                case 0x40: return VerticalAlignment.Distributed;
                default: return VerticalAlignment_NotSet;
            }
        }

        /// <summary>
        /// Reads the run of XF records into parallel arrays of style data, borders and fills
        /// indexed by XF position and returns how many were read; later loops use that count as
        /// their bound.
        /// </summary>
        private int ReadXFs(ImportContext context, Biff8RecordVisitor record, out NamedStyleData[] styleDats, out Border[] borders, out Fill[] fills)
        {
            var workbook = context.Workbook;
            var bookStyleDataList = new DynamicArray<NamedStyleData>(0);
            var borderList = new DynamicArray<Border>(0);
            var fillList = new DynamicArray<Fill>(0);
            var numberFormats = context.NumberFormatMapper;
            do
            {
                NamedStyleData sd = default(NamedStyleData);
                // int.MinValue marks a style with no built-in id until a Style record sets one.
                sd._builtInID = int.MinValue;
                ref var bookStyleData = ref sd._styleData;
                var ifnt = record.ReadUInt16();
                // Font indexes above 4 are lowered by one, so 5 becomes 4 and 6 becomes 5.
                if (ifnt > 4)
                    ifnt--;
                bookStyleData._fontID = ifnt;

                var ifmt = record.ReadUInt16();
                // Format 0 leaves the default; ids of 164 and above use the mapped id from Format
                // records when there is one, otherwise the raw id is stored.
                if (ifmt != 0)
                {
                    if (ifmt >= 164 && numberFormats.TryGetValue(ifmt, out var newIFMT))
                    {
                        bookStyleData._numberFormatID = newIFMT;
                    }
                    else
                    {
                        bookStyleData._numberFormatID = ifmt;
                    }
                }

                // Bits 0x1 and 0x2 give locked and formula hidden, and 0x4 marks a style XF. Only
                // cell XFs take the parent XF id from bits 4-15 and the quote-prefix flag 0x8.
                var cl = record.ReadUInt16();
                bookStyleData._protection.Locked = (cl & 0x0001) != 0;
                bookStyleData._protection.FormulaHidden = (cl & 0x0002) != 0;
                var fStyle = (cl & 0x0004) != 0;
                if (!fStyle)
                {
                    bookStyleData._xfId = (ushort)(cl >> 4);
                    if ((cl & 0x0008) != 0)
                    {
                        bookStyleData._state = StyleDataState.QuotePrefix;
                    }
                }

                // Same packed alignment layout as in ReadDxFn; only cell XFs take the apply flags
                // from the top 6 bits.
                var alignment = record.ReadInt32();
                var halign = GetHorizontalAlignment((byte)(alignment & 7));
                if (halign != HorizontalAlignment_NotSet)
                {
                    bookStyleData._alignment.HAlignment = halign;
                }
                bookStyleData._alignment.WrapText = (alignment & 8) != 0;
                var valign = GetVerticalAlignment((byte)(alignment & 112));
                if (valign != VerticalAlignment_NotSet)
                {
                    bookStyleData._alignment.VAlignment = valign;
                }

                bookStyleData._alignment.TextRotation = ToTextRotation((alignment >> 8) & 0xff);

                bookStyleData._alignment.Indent = (alignment >> 16) & 15;
                bookStyleData._alignment.ShrinkToFit = (alignment & 0x00100000) != 0;
                bookStyleData._alignment.ReadingOrder = (TextReadingOrder)unchecked((byte)((alignment >> 22) & 0x03));
                if (!fStyle)
                {
                    bookStyleData._applyment = (StyleFormatApplyment)unchecked((byte)(alignment >> 26));
                }

                // The next two ints hold border line styles and colors, and the top 6 bits of the
                // second give the pattern type; the UInt16 after them carries the fill colors and,
                // in bit 0x4000, the pivot button flag for cell XFs.
                alignment = record.ReadInt32();
                var data2 = record.ReadInt32();
                var newBorder = GetBorder(alignment, data2);
                borderList.Add(ref newBorder);
                var patternType = (PatternType)unchecked((short)(data2 >> 26));
                var patternData = record.ReadUInt16();
                var newFill = GetPatternFill(patternType, patternData);
                fillList.Add(ref newFill);

                if ((patternData & 0x4000) != 0 && !fStyle)
                {
                    bookStyleData._state |= StyleDataState.PivotButton;
                }

                bookStyleDataList.Add(ref sd);
            }
            while (record.MoveNextRecord() && record.Type == RecordType.XF);

            styleDats = bookStyleDataList._innerArray;
            borders = borderList._innerArray;
            fills = fillList._innerArray;

            return bookStyleDataList._size;
        }

        /// <summary>
        /// The low 7 bits give the pattern color index and the next 7 the background index, with 0
        /// meaning no color; e.g. 0x0440 gives pattern index 64 and background index 8.
        /// </summary>
        private Fill GetPatternFill(PatternType patternType, ushort data)
        {
            var patternColorIndex = data & 0x7f;
            var backgroundColorIndex = (data >> 7) & 0x7f;
            return new Fill(patternType,
                patternColorIndex == 0 ? Color.EmptyInternal : Color.FromIndexedColorInternal(patternColorIndex, 0),
                backgroundColorIndex == 0 ? Color.EmptyInternal : Color.FromIndexedColorInternal(backgroundColorIndex, 0));
        }

        /// <summary>
        /// Decodes border styles and colors packed in two ints. In data, bits 0-3, 4-7, 8-11 and
        /// 12-15 are the left, right, top and bottom styles, bits 16-22 and 23-29 the left and
        /// right colors, and the top two bits the diagonal directions. In data2, bits 0-6, 7-13 and
        /// 14-20 are the top, bottom and diagonal colors and bits 21-24 the diagonal style. A color
        /// index of 0 gives an empty color.
        /// </summary>
        private Border GetBorder(int data, int data2)
        {
            var result = Border.Empty;
            var leftLineStyle = (BorderLineStyle)unchecked((byte)(data & 15));
            var rightLineStyle = (BorderLineStyle)unchecked((byte)((data >> 4) & 15));
            var upLineStyle = (BorderLineStyle)unchecked((byte)((data >> 8) & 15));
            var downLineStyle = (BorderLineStyle)unchecked((byte)((data >> 12) & 15));

            var borderColorIndex = (data >> 16) & 0x7f;
            result.Left = borderColorIndex == 0 ? new BorderLine(leftLineStyle, Color.EmptyInternal) : new BorderLine(leftLineStyle, Color.FromIndexedColorInternal(borderColorIndex, 0));
            borderColorIndex = (data >> 23) & 0x7f;
            result.Right = borderColorIndex == 0 ? new BorderLine(rightLineStyle, Color.EmptyInternal) : new BorderLine(rightLineStyle, Color.FromIndexedColorInternal(borderColorIndex, 0));

            // (data >> 16) & 0xC000 tests bits 30 and 31: bit 30 sets DiagonalDown, bit 31
            // DiagonalUp, and both set both.
            switch ((data >> 16) & 0xc000)
            {
                case 0x4000: result.DiagonalDown = true; break;
                case 0x8000: result.DiagonalUp = true; break;
                case 0xc000:
                    result.DiagonalDown = true;
                    result.DiagonalUp = true;
                    break;
            }

            borderColorIndex = data2 & 0x7f;
            result.Top = borderColorIndex == 0 ? new BorderLine(upLineStyle, Color.EmptyInternal) : new BorderLine(upLineStyle, Color.FromIndexedColorInternal(borderColorIndex, 0));
            borderColorIndex = (data2 >> 7) & 0x7f;
            result.Bottom = borderColorIndex == 0 ? new BorderLine(downLineStyle, Color.EmptyInternal) : new BorderLine(downLineStyle, Color.FromIndexedColorInternal(borderColorIndex, 0));

            var diagonalLineStyle = (BorderLineStyle)unchecked((byte)((data2 >> 21) & 0xf));
            borderColorIndex = (data2 >> 14) & 0x7f;
            result.Diagonal = borderColorIndex == 0 ? new BorderLine(diagonalLineStyle, Color.EmptyInternal) : new BorderLine(diagonalLineStyle, Color.FromIndexedColorInternal(borderColorIndex, 0));

            return result;
        }

        /// <summary>
        /// Applies XFExt records to the XF arrays in place, one record per XF index, stopping on
        /// the first non-XFExt record. Properties are typed and sized like StyleExt properties, and
        /// the offset is reset after each so unknown types are passed over. Gradients are stored
        /// under the XF index and linked from the fill by that index until ReadStyles interns them.
        /// </summary>
        private void ReadXFExts(ImportContext context, Biff8RecordVisitor record, NamedStyleData[] styleDats, Font[] fonts, Border[] borders, Fill[] fills, ref GradientFillEffect[] gradients)
        {
            do
            {
                record.ReadFrtHeader();
                record.Skip(2);  // reserved
                var ixfe = record.ReadUInt16();
                record.Skip(2);
                for (int count = record.ReadUInt16(), i = 0; i < count; i++)
                {
                    var start = record.Offset;
                    var type = record.ReadUInt16();
                    var size = record.ReadUInt16();
                    switch (type)
                    {
                        case 0x0004: fills[ixfe]._patternColor = record.ReadFullColorExt(); break;
                        case 0x0005: fills[ixfe]._backgroundColor = record.ReadFullColorExt(); break;
                        case 0x0006:
                            if(gradients == null)
                            {
                                // The gradient array is created on first use with one slot per
                                // fill.
                                gradients = new GradientFillEffect[fills.Length];
                            }
                            gradients[ixfe] = record.ReadXFPropGradient();
                            var numberOfStops = record.ReadUInt32();
                            ref var stops = ref gradients[ixfe]._stops;
                            for (var j = 0U; j < numberOfStops; j++)
                            {
                                stops.Add(record.ReadGradientStop());
                            }
                            fills[ixfe]._gradientEffectId = ixfe;
                            break;
                        case 0x0007: borders[ixfe]._top._color = record.ReadFullColorExt(); break;
                        case 0x0008: borders[ixfe]._bottom._color = record.ReadFullColorExt(); break;
                        case 0x0009: borders[ixfe]._left._color = record.ReadFullColorExt(); break;
                        case 0x000a: borders[ixfe]._right._color = record.ReadFullColorExt(); break;
                        case 0x000b: borders[ixfe]._diagonal._color = record.ReadFullColorExt(); break;
                        // The color is written to the font entry at this XF's font id, which other
                        // XFs with the same font id share.
                        case 0x000d: fonts[styleDats[ixfe]._styleData._fontID].Color = record.ReadFullColorExt(); break;
                        case 0x000e:
                            var themeFont = record.ReadUInt16();
                            if (themeFont <= 0x0002)
                            {
                                fonts[styleDats[ixfe]._styleData._fontID].ThemeFont = (ThemeFont)unchecked((byte)themeFont);
                            }
                            break;
                        case 0x000f:
                            styleDats[ixfe]._styleData._alignment.Indent = record.ReadUInt16();
                            break;
                    }
                    record.Offset = start + size;
                }
            }
            while (record.MoveNextRecord() && record.Type == RecordType.XFExt);
        }
    }
}
