/*
 * Reads the styles part of a binary (BIFF12) workbook package, record by record, into a
 * WorkbookStyleStorage, turning each section's file-relative ids into storage indexes. LoadCore
 * walks the top-level record stream and hands each begin record to a nested loop that reads
 * records until the matching end record. Number formats, fonts, fills, borders, cell style XFs,
 * cell XFs, named styles, differential formats, table styles, the indexed color palette and
 * extension blocks are each handled this way. Sections share data through the ImportContext:
 * earlier ones publish id-to-index arrays or buffers there and later ones, such as named styles
 * and table styles, read them back, so section order in the stream matters. Whether reading ends
 * at the style sheet end record or when records run out, the shared OpenXml reader's
 * UpdateReferencesAfterImport runs before the storage is returned.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    /// <summary>
    /// Fills a WorkbookStyleStorage from a binary styles part. LoadCore is the entry point;
    /// ReadTableStyles and ReadDxf parse the two sections that need their own decoding, and
    /// ToHorizontalAlignment is a public helper that ReadDxf also uses.
    /// </summary>
    sealed class StylesReader : PackagePartReaderBase<WorkbookStyleStorage>
    {
        /// <summary>
        /// Dispatches on top-level begin records. Each section's inner loop reads up to its end
        /// record and then uses goto to leave both the inner switch and the loop, because a plain
        /// break would only leave the switch. Top-level records that match no case are passed over,
        /// including the children of sections not handled here. The storage passed in is filled in
        /// place and returned.
        /// </summary>
        private protected override WorkbookStyleStorage LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, WorkbookStyleStorage workbookStyleStorage)
        {
            // If records run out before the end record, control still reaches the Return label, so
            // the post-import update runs on both exits.
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndStyleSheet:
                        // A break here would only exit the switch and the loop would keep reading,
                        // so goto jumps straight to the final update.
                        goto Return;
                    case RecordType.BrtBeginFmts:
                        {
                            // Number format
                            var formatter = context.CorrectFormatter;
                            // Format strings are rewritten only when the context supplies a
                            // corrected formatter; with none they are kept exactly as read.
                            bool format = formatter != null;
                            var numberFormatMapper = context.NumberFormatMapper;

                            // Number formats are interned straight into the storage collection;
                            // there is no per-section count or id array as the other sections
                            // have.
                            var numberFormats = workbookStyleStorage._numberFormats;
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndFmts:
                                        goto End;
                                    case RecordType.BrtFmt:
                                        {
                                            // Each BrtFmt record is decoded into a fresh
                                            // NumberFormat carrying its id and format string.
                                            var numberFormat = new NumberFormat();
                                            numberFormat.ImportBiff12(record);
                                            // When Parse succeeds, the string is replaced by the
                                            // formatter's resulting string. When Parse fails, the
                                            // imported string is left untouched.
                                            if (format)
                                            {
                                                // Not support incorrect format strings
                                                if(formatter.Parse(numberFormat._formatString, NumberFormatConvertMode.Current))
                                                    numberFormat._formatString = formatter._stringFormat;
                                            }

                                            // Only ids at or above 164 get an entry in the
                                            // context's NumberFormatMapper, and only the first
                                            // record with a given id is interned; a later record
                                            // with the same id is skipped entirely. Ids below 164
                                            // are interned but not mapped. For example, id 14 is
                                            // interned with no mapper entry, while id 170 maps 170
                                            // to the index Intern returns.
                                            int key = numberFormat._id;
                                            if (key >= 164)
                                            {
                                                if (!numberFormatMapper.ContainsKey(key))
                                                {
                                                    int index = numberFormats.Intern(numberFormat, 0);
                                                    numberFormatMapper.Add(key, index);
                                                }
                                            }
                                            else
                                                numberFormats.Intern(numberFormat, 0);
                                        }
                                        break;
                                }
                            }
                        End: { }
                        }
                        break;

                    case RecordType.BrtBeginFonts:
                        {
                            // The section header carries the font count, which sizes fontIDMapper.
                            // Position i in the file maps to the storage index that Intern returns
                            // for the i-th font.
                            int index = 0;
                            int count = record.ReadInt32();
                            var fontIDMapper = new int[count];
                            var fonts = workbookStyleStorage._fonts;
                            // Fonts already in storage are discarded, so the imported list starts
                            // from an empty collection.
                            fonts.Clear();
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndFonts:
                                        goto End;
                                    case RecordType.BrtFont:
                                        {
                                            var font = new Font();
                                            font.ImportBiff12(record);
                                            // Only the first font in the section is synchronized
                                            // with the workbook's theme font.
                                            if (index == 0)
                                                font.SynchronizeThemeFont(context.Workbook);

                                            // index advances only on BrtFont records, so the
                                            // mapper stays aligned with font positions even when
                                            // BrtACBegin blocks are interleaved.
                                            fontIDMapper[index++] = fonts.Intern(ref font);
                                        }
                                        break;
                                    case RecordType.BrtACBegin:
                                        // The BrtACBegin block is handed to IgnoreACRecord instead
                                        // of being parsed as font data.
                                        record.IgnoreACRecord();
                                        break;
                                }
                            }
                        End:
                            fonts._refCounts[0] = 2;
                            context.FontIDMapper = fontIDMapper;
                        }
                        break;

                    case RecordType.BrtBeginFills:
                        {
                            int index = 0;
                            // The fill count from the header sizes fillIDMapper. Each BrtFill is
                            // decoded on top of a copy of Fill.ImportDefaultFill, and its gradient
                            // data goes into the storage's gradientFillEffects collection passed
                            // to ImportBiff12.
                            int count = record.ReadInt32();
                            var fillIDMapper = new int[count];
                            var fills = workbookStyleStorage._fills;
                            var gradientFillEffects = workbookStyleStorage._gradientFillEffects;
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndFills:
                                        goto End;
                                    case RecordType.BrtFill:
                                        {
                                            var fill = Fill.ImportDefaultFill;
                                            fill.ImportBiff12(record, gradientFillEffects);
                                            // The mapper keeps file position to storage index: if
                                            // the third fill interns to index 1, fillIDMapper[2]
                                            // becomes 1.
                                            int mapIndex = fills.Intern(ref fill);
                                            fillIDMapper[index++] = mapIndex;
                                        }
                                        break;
                                }
                            }
                        End:
                            context.FillIDMapper = fillIDMapper;
                        }
                        break;

                    case RecordType.BrtBeginBorders:
                        {
                            int index = 0;
                            // As with fills, the header count sizes the mapper and borders are
                            // mapped by their position in the section.
                            int count = record.ReadInt32();
                            int[] borderIDMapper = new int[count];
                            var borders = workbookStyleStorage._borders;
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndBorders:
                                        goto End;
                                    case RecordType.BrtBorder:
                                        {
                                            Border border = new Border();
                                            border.ImportBiff12(record);
                                            int mapIndex = borders.Intern(border, 0);
                                            borderIDMapper[index++] = mapIndex;
                                        }
                                        break;
                                }
                            }
                            End:
                            borderIDMapper[0] = 0; // None
                            context.BorderMapper = borderIDMapper;
                        }
                        break;

                    case RecordType.BrtBeginCellStyleXFs:
                        {
                            int index = 0;
                            // Cell style XFs are not stored directly. Each is decoded into
                            // namedStyleDataBuffer at its file position and looked up by xfId
                            // later in the BrtBeginStyles section.
                            int count = record.ReadInt32();
                            var namedStyleDataBuffer = new NamedStyleData[count];

                            var ctXfIndexMapper = SwitchMapper.CT_XF_Map;
                            var namedStyleDatas = workbookStyleStorage._namedStyleDatas;
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndCellStyleXFs:
                                        goto End;
                                    case RecordType.BrtXF:
                                        {
                                            var namedStyleData = new NamedStyleData();
                                            namedStyleData._styleData.ImportBiff12(record);
                                            // For style XFs, the applyment bits read from the
                                            // record are stored as their bitwise complement. Cell
                                            // XFs in the next section keep them as read.
                                            namedStyleData._styleData._applyment = ~namedStyleData._styleData._applyment;
                                            // Passed by ref, so the context's mapping can rewrite
                                            // fields of the buffered style in place before it is
                                            // stored.
                                            context.MapStyleDataIndexesWhenImportBiff12(ref namedStyleData._styleData);

                                            // Normal style needs to be updated.
                                            if (index == 0)
                                            {
                                                // The first style XF becomes the built-in Normal
                                                // style. Its built-in id, state and name are forced,
                                                // and it is written into storage at the Normal slot
                                                // without interning, replacing whatever that slot
                                                // held.
                                                namedStyleData._builtInID = (byte)BuiltInStyle.Normal;
                                                namedStyleData._state = NamedStyleDataState.BuiltIn;
                                                namedStyleData._styleData._name = "Normal";
                                                namedStyleDatas.UpdateWithoutAffectMemberCore((int)BuiltInStyle.Normal, ref namedStyleData);
                                            }
                                            // Every style XF, the first included, is also kept in
                                            // the buffer, so buffer positions equal the xf ids
                                            // used by BrtStyle records.
                                            namedStyleDataBuffer[index++] = namedStyleData;
                                        }
                                        break;
                                }
                            }
                        End:
                            context.NamedStyleIndexMapper = new int[count];
                            context.RawNamedStyleDatas = namedStyleDataBuffer;
                        }
                        break;

                    case RecordType.BrtBeginCellXFs:
                        {
                            int index = 0;
                            // The header count sizes the cell XF mapper, which translates file XF
                            // positions into storage style indexes.
                            int count = record.ReadInt32();
                            int[] styleDataIndexMapper = new int[count];
                            var styles = workbookStyleStorage._styleDatas;
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndCellXFs:
                                        goto End;
                                    case RecordType.BrtXF:
                                        {
                                            var style = new StyleData();
                                            style.ImportBiff12(record);
                                            context.MapStyleDataIndexesWhenImportBiff12(ref style);

                                            if (index == 0)
                                            {
                                                // File XF 0 always overwrites storage style 0 and
                                                // maps to 0. Every other XF is interned and mapped
                                                // to the returned index; for example, if Intern
                                                // returns 2 for file XF 5, styleDataIndexMapper[5]
                                                // becomes 2.
                                                styles.UpdateWithoutAffectMember(0, ref style);
                                                styleDataIndexMapper[0] = 0;
                                            }
                                            else
                                                styleDataIndexMapper[index] = styles.Intern(ref style);

                                            // index advances after both branches, so it always
                                            // equals the file position of the next XF.
                                            index++;
                                        }
                                        break;
                                }
                            }
                        End:
                            context.StyleIndexMapper = styleDataIndexMapper;
                        }
                        break;

                    case RecordType.BrtBeginStyles:
                        {
                            // CellXFs and CellStyleXFs
                            var namedStyleIndexMapper = context.NamedStyleIndexMapper;
                            var styleIndexMapper = context.StyleIndexMapper;
                            var namedStyleDataBuffer = context.RawNamedStyleDatas;
                            // NamedStyDatas
                            var namedStyles = workbookStyleStorage._namedStyleDatas;

                            // Built-in names come from the workbook set's language package when
                            // one exists, otherwise from the default list. A null entry in the
                            // chosen list falls back to the name read from the record.
                            string[] builtInStyleNames = context.Workbook._workbookSet.LanguagePackage?.BuiltInStyleNames ?? LanguagePackage.DefaultBuiltInStyleNames;

                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndStyles:
                                        goto End;

                                    case RecordType.BrtStyle:
                                        {
                                            var namedStyle = new NamedStyleData();
                                            namedStyle.ImportBiff12(record);
                                            string importedStyleName = namedStyle._styleData._name;

                                            // A Normal built-in record pointing at xf 0 is merged
                                            // into the Normal entry created from the first style
                                            // XF. Only its built-in id and name are refreshed and
                                            // it is written back to the Normal slot. No new named
                                            // style is interned, and namedStyleIndexMapper[0]
                                            // keeps its initial 0.
                                            if (namedStyle._builtInID == (int)BuiltInStyle.Normal && namedStyle._styleData._xfId == 0)
                                            {
                                                namedStyle = namedStyles._valueLookup[(int)BuiltInStyle.Normal];
                                                namedStyle._builtInID = (int)BuiltInStyle.Normal;
                                                namedStyle._styleData._name = builtInStyleNames[(int)BuiltInStyle.Normal] ?? importedStyleName;
                                                namedStyles.UpdateWithoutAffectMemberCore((int)BuiltInStyle.Normal, ref namedStyle);
                                            }
                                            else
                                            {
                                                int xfId = namedStyle._styleData._xfId;
                                                // Any other style takes its formatting from the
                                                // buffered style XF at xfId and keeps the file xfId
                                                // until it is interned. For example, a BrtStyle with
                                                // xfId 3 copies namedStyleDataBuffer[3]._styleData.
                                                namedStyle._styleData = namedStyleDataBuffer[xfId]._styleData;
                                                namedStyle._styleData._xfId = xfId;
                                                // The BuiltIn state bit decides whether the
                                                // localized built-in name or the imported name is
                                                // used.
                                                bool isBuiltInStyle = (namedStyle._state & NamedStyleDataState.BuiltIn) != 0;
                                                if (isBuiltInStyle)
                                                    namedStyle._styleData._name = builtInStyleNames[namedStyle._builtInID]
                                                        ?? importedStyleName;
                                                else
                                                    namedStyle._styleData._name = importedStyleName;

                                                // The mapper records file xf id to storage index. If
                                                // the two differ, the stored entry's xfId is
                                                // rewritten to its own storage slot: file xfId 3
                                                // interned at 1 leaves the mapper with [3] = 1 and
                                                // the stored style with xfId 1.
                                                int newIndex = namedStyles.Intern(ref namedStyle, 1);
                                                namedStyleIndexMapper[xfId] = newIndex;
                                                if (namedStyle._styleData._xfId != newIndex)
                                                {
                                                    namedStyle._styleData._xfId = newIndex;
                                                    namedStyles.UpdateWithoutAffectMember(newIndex, ref namedStyle);
                                                }
                                                // Built-in styles also record their storage index in
                                                // _builtInStyleIdMap under their built-in id.
                                                if (isBuiltInStyle)
                                                    workbookStyleStorage._builtInStyleIdMap[namedStyle._builtInID] = newIndex;
                                            }
                                        }
                                        break;
                                    case RecordType.BrtACBegin:
                                        // BrtACBegin blocks inside the styles section are handed
                                        // to IgnoreACRecord rather than read as styles.
                                        record.IgnoreACRecord();
                                        break;
                                }
                            }
                        End:
                            OpenXml.Readers.StylesReader.UpdateNamedStylesAfterImport(workbookStyleStorage, styleIndexMapper, namedStyleIndexMapper);
                        }
                        break;
                    case RecordType.BrtBeginDXFs:
                        {
                            // Differential Formats
                            int count = record.ReadInt32();
                            var styleDataIndexMapper = new DynamicArray<int>(count);
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndDXFs:
                                        goto End;
                                    case RecordType.BrtACBegin:
                                        record.IgnoreACRecord();
                                        break;
                                    case RecordType.BrtDXF:
                                        {
                                            var styleData = ReadDxf(record, workbookStyleStorage);
                                            styleDataIndexMapper.Add(styleData);
                                            break;
                                        }
                                }
                            }
                        End:
                            context.DifferentialFormatIDMapper = styleDataIndexMapper._innerArray;
                            // The storage's differential format collection is exposed on the
                            // context alongside the mapper.
                            context.DifferentialFormats = workbookStyleStorage._differentialFormats;
                        }
                        break;
                    case RecordType.BrtBeginTableStyles:
                        {
                            // ReadTableStyles reads records up to BrtEndTableStyles and returns
                            // there itself. It translates element format ids through the DXF
                            // mapper published above.
                            ReadTableStyles(context, record, workbookStyleStorage);
                        }
                        break;
                    case RecordType.BrtBeginColorPalette:
                        {
                            // Indexed Colors
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndColorPalette:
                                        goto End;
                                    case RecordType.BrtBeginIndexedColors:
                                        {
                                            // index counts BrtIndexedColor records from 0, so the
                                            // n-th color in the block becomes custom indexed color
                                            // n.
                                            int index = 0;
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndIndexedColors:
                                                        goto IndexedEnd;
                                                    case RecordType.BrtIndexedColor:
                                                        {
                                                            int argb = record.ReadInt32();
                                                            // Rebuilds the value as ARGB with full alpha: the
                                                            // low and third bytes swap, the second byte stays,
                                                            // and the top byte is replaced by 0xFF. For example,
                                                            // 0x00112233 becomes 0xFF332211.
                                                            argb = unchecked((int)0xFF000000) | ((argb & 0xFF) << 16) | (argb & 0xFF00) | ((argb & 0xFF0000) >> 16);
                                                            workbookStyleStorage.SetCustomIndexedColor(index++, argb);
                                                        }
                                                        break;
                                                }
                                            }
                                        // The break after this label ends the case, and the
                                        // palette loop continues with the next record.
                                        IndexedEnd:
                                            break;
                                        }

                                    case RecordType.BrtBeginMRUColors:
                                        {
                                            // MRU color records are read past without being
                                            // stored, up to BrtEndMRUColors.
                                            while (record.MoveNextRecord())
                                            {
                                                if (record.Type == RecordType.BrtEndMRUColors)
                                                    break;
                                            }
                                            break;
                                        }
                                }
                            }
                        End:
                            break;
                        }
                    // Extension blocks are walked only to keep the record stream in step. Slicer
                    // style, DXF14, timeline style and DXF15 records are read past and nothing is
                    // stored from them.
                    case RecordType.BrtFRTBegin:
                        {
                            // Extended Styles
                            while (record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtFRTEnd:
                                        goto FrtEnd;

                                    case RecordType.BrtBeginStyleSheetExt14:
                                        {
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndStyleSheetExt14:
                                                        // goto End jumps to the end of the extension loop
                                                        // body, so reading resumes with the record after
                                                        // this sub-block's end record.
                                                        goto End;
                                                    case RecordType.BrtBeginSlicerStyles:
                                                        {
                                                            while (record.MoveNextRecord())
                                                            {
                                                                if (record.Type == RecordType.BrtEndSlicerStyles)
                                                                    break;
                                                            }
                                                            break;
                                                        }
                                                }
                                            }
                                            break;
                                        }

                                    case RecordType.BrtBeginDXF14s:
                                        {
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndDXF14s:
                                                        goto End;
                                                    // BrtDXF14 records are matched but not decoded.
                                                    case RecordType.BrtDXF14:
                                                        break;
                                                }
                                            }
                                            break;
                                        }

                                    case RecordType.BrtBeginTimelineStyleSheetExt15:
                                        {
                                            // TimelineStyle
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndTimelineStyleSheetExt15:
                                                        goto End;
                                                }
                                            }
                                            break;
                                        }
                                    case RecordType.BrtBeginDXFs15:
                                        {
                                            // Differential Formats
                                            while (record.MoveNextRecord())
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtEndDXFs15:
                                                        goto End;
                                                    case RecordType.BrtDXF15:
                                                        // BrtDXF15 records are likewise matched and left
                                                        // undecoded.
                                                        break;
                                                }
                                            }
                                            break;
                                        }
                                }

                            End: { }
                            }
                        // Reached from BrtFRTEnd, this label leaves the extension loop and ends
                        // the case.
                        FrtEnd: { }
                        }
                        break;
                    case RecordType.BrtBeginStyleSheet:
                        // The opening style sheet record carries nothing to store, so the loop
                        // moves on to the next record.
                        continue;
                }
            }

        Return:
            OpenXml.Readers.StylesReader.UpdateReferencesAfterImport(workbookStyleStorage);
            return workbookStyleStorage;
        }

        /// <summary>
        /// Reads the table styles section: header fields, then one BrtBeginTableStyle block per
        /// style. Each block's element records are read in sequence by count rather than by
        /// switching on type. Element format ids are translated through the context's
        /// DifferentialFormatIDMapper, so the DXF section must be read first. Each style is offered
        /// to the storage's table style collection, which is created on first use.
        /// </summary>
        private void ReadTableStyles(ImportContext context, Biff12RecordVisitor record, WorkbookStyleStorage workbookStyleStorage)
        {
            // Maps element type numbers 0 to 27 to TabularStyleElementType values by position.
            // Larger numbers are cast directly below.
            TabularStyleElementType[] tabularStyleElementTypes = new TabularStyleElementType[]
            {
                TabularStyleElementType.WholeTable,
                TabularStyleElementType.HeaderRow,
                TabularStyleElementType.TotalRow,
                TabularStyleElementType.FirstColumn,
                TabularStyleElementType.LastColumn,
                TabularStyleElementType.FirstRowStripe,
                TabularStyleElementType.SecondRowStripe,
                TabularStyleElementType.FirstColumnStripe,
                TabularStyleElementType.SecondColumnStripe,
                TabularStyleElementType.FirstHeaderCell,
                TabularStyleElementType.LastHeaderCell,
                TabularStyleElementType.FirstTotalCell,
                TabularStyleElementType.LastTotalCell,
                TabularStyleElementType.SubtotalColumn1,
                TabularStyleElementType.SubtotalColumn2,
                TabularStyleElementType.SubtotalColumn3,
                TabularStyleElementType.SubtotalRow1,
                TabularStyleElementType.SubtotalRow2,
                TabularStyleElementType.SubtotalRow3,
                TabularStyleElementType.BlankRow,
                TabularStyleElementType.ColumnSubheading1,
                TabularStyleElementType.ColumnSubheading2,
                TabularStyleElementType.ColumnSubheading3,
                TabularStyleElementType.RowSubheading1,
                TabularStyleElementType.RowSubheading2,
                TabularStyleElementType.RowSubheading3,
                TabularStyleElementType.PageFieldLabels,
                TabularStyleElementType.PageFieldValues,
            };
            var differentialIndexMapper = context.DifferentialFormatIDMapper;
            var tableStyles = workbookStyleStorage._tableStyles;
            if (tableStyles == null)
                workbookStyleStorage._tableStyles = tableStyles = new TableStyleCollection(workbookStyleStorage);
            // The user-defined style count is read only to move past it; the loop below runs until
            // the end record instead.
            record.ReadUInt32(); // Count of user defined table styles
            tableStyles._defaultTableStyle = record.ReadXLNullableWideString();
            tableStyles._defaultPivotStyle = record.ReadXLNullableWideString();

            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndTableStyles:
                        return;
                    case RecordType.BrtBeginTableStyle:
                        {
                            ushort countsBitField = record.ReadUInt16();
                            // Only bits 1 and 2 of the bit field are kept as the kind: 0x0007
                            // gives kind value 6, and 0x0001 gives 0.
                            var tableStyleKind = (TableStyleKind)(byte)(countsBitField & 0b0110);
                            var tableStyle = new TableStyle(workbookStyleStorage, null, tableStyleKind);
                            uint countTabularBands = record.ReadUInt32();

                            tableStyle._name = record.ReadXLNullableWideString();
                            var maxTypeOfTabularStyleElement = TabularStyleElementType.WholeTable;

                            // Elements are gathered here in record order, then spread into an
                            // array indexed by element type.
                            var tabularStyleElements = new TableStyleElement[countTabularBands]; // Unspecified band is empty

                            for (uint i = 0; i < countTabularBands; i++)
                            {
                                // One element record is expected to follow per band, so the next
                                // record is read without checking its type.
                                record.MoveNextRecord();  // BrtTableStyleElement

                                ref var tabularStyleElement = ref tabularStyleElements[i];

                                // Each element record holds the type number, the size and the
                                // format id, read in that order.
                                int originTabularStyleElementType = record.ReadInt32();
                                // File type 2 becomes TabularStyleElementType.TotalRow through the
                                // table, while 30 is cast to the enum unchanged.
                                var currentTabularStyleElementType = originTabularStyleElementType > 27 ? (TabularStyleElementType)originTabularStyleElementType : tabularStyleElementTypes[originTabularStyleElementType];

                                if (currentTabularStyleElementType > maxTypeOfTabularStyleElement)
                                    maxTypeOfTabularStyleElement = currentTabularStyleElementType;

                                tabularStyleElement._type = currentTabularStyleElementType;
                                tabularStyleElement._size = record.ReadInt32();
                                uint formatID = record.ReadUInt32();
                                // uint.MaxValue means no format and is stored as int.MinValue. Any
                                // other id is a DXF position, translated to its differential
                                // format index.
                                tabularStyleElement._dxfId = formatID == uint.MaxValue ? int.MinValue : differentialIndexMapper[formatID];
                                tabularStyleElement._tableStyle = tableStyle;
                            }
                            // The element array is sized to the largest type seen plus one: bands
                            // of types WholeTable and HeaderRow give length 2. When the band count
                            // differs from that length, every slot is first set to
                            // TableStyleElement.EmptyInternal, so types without a band get an
                            // empty element. Each band is then placed at its type's slot, and a
                            // later band overwrites an earlier one of the same type.
                            var formats = new TableStyleElement[(int)maxTypeOfTabularStyleElement + 1];
                            if (countTabularBands != formats.Length)
                            {
                                for (int i = 0; i < formats.Length; i++)
                                    formats[i] = TableStyleElement.EmptyInternal;
                            }
                            for (uint i = 0; i < countTabularBands; i++)
                                formats[(int)tabularStyleElements[i]._type] = tabularStyleElements[i];

                            tableStyle._tableStyleElements = formats;
                            // Reads the style's end record, so the next iteration starts at the
                            // following style or at the section end.
                            record.MoveNextRecord(); // BrtEndTableStyle
                            // The style is offered to the collection through TryAdd, and its
                            // result is not used here.
                            tableStyles.TryAdd(tableStyle);
                            break;
                        }
                    case RecordType.BrtACBegin:
                        record.IgnoreACRecord();
                        break;
                }
            }
        }

        /// <summary>
        /// Decodes one BrtDXF record's property list into a StyleFormat and sets an attribute bit
        /// for each kind of property that appears. It then creates style data from the format,
        /// interns it in the storage's differential formats and returns that index. Properties come
        /// in blocks, each starting with a type word (skipped) and a property count; blocks are
        /// read until the offset reaches the record's data size.
        /// </summary>
        private static int ReadDxf(Biff12RecordVisitor record, WorkbookStyleStorage workbookStyleStorage)
        {
            // Starting from StyleFormat.EmptyInternal means only properties present in the record
            // set attribute bits.
            StyleFormat styleFormat = StyleFormat.EmptyInternal;
            // The leading 16-bit flag word is read, which moves the offset to the first property
            // block.
            ushort sFormatSetFlag = record.ReadUInt16();
            bool hasFont = (sFormatSetFlag & 0x8000) != 0;
            // DataSize bounds the block loop: reading stops once the offset reaches it.
            int maxOffset = record.DataSize;

            while (record.Offset < maxOffset)
            {
                record.Skip(2); // ignore dwType
                ushort sDataLen = record.ReadUInt16();

                // Each property starts with a type word and a flags word; the type decides which
                // value bytes follow and how they are read.
                for (int i = 0; i < sDataLen; i++)
                {
                    ushort sPropType = record.ReadUInt16();
                    record.Skip(2); // sFlags
                    switch (sPropType)
                    {
                        case 0x0000: // fsxPatternStyle 
                            // Every fill property sets ATTR_FILL, so a DXF holding only a pattern
                            // color still counts as having a fill.
                            styleFormat._fill._patternType = (PatternType)record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_FILL;
                            break;

                        case 0x0001: // fsxPatternColor
                            // Pattern and background colors are decoded by the color type's own
                            // ImportBiff12.
                            styleFormat._fill._patternColor.ImportBiff12(record);
                            styleFormat._attributes |= StyleFormat.ATTR_FILL;
                            break;

                        case 0x0002: // fsxPatternBkColor
                            styleFormat._fill._backgroundColor.ImportBiff12(record);
                            styleFormat._attributes |= StyleFormat.ATTR_FILL;
                            break;

                        case 0x0003: // fsxGradientStyle
                            styleFormat._gradientFillEffect.ImportBiff12(record);
                            // The gradient type is copied into the fill's pattern type by a direct
                            // cast.
                            styleFormat._fill._patternType = (PatternType)styleFormat._gradientFillEffect._gradientType;
                            styleFormat._attributes |= StyleFormat.ATTR_FILL;
                            break;

                        case 0x0004: // fsxGradientStop
                            // The stop's leading metadata word is skipped; the position is read as
                            // an XNum, followed by the stop color.
                            record.Skip(2); // dwStopStartAvailableMetadata
                            var gradientStop = new GradientStop();
                            gradientStop._position = record.ReadXNum();
                            gradientStop._color.ImportBiff12(record);
                            styleFormat._gradientFillEffect._stops.Add(gradientStop);
                            break;

                        case 0x0005: // fsxFontColor
                            styleFormat._font._color.ImportBiff12(record);
                            // Font color also sets FontAttributes.Color on the font itself, which
                            // no other font property in this switch does.
                            styleFormat._font._attributes |= FontAttributes.Color;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0006: //fsxBorderTop
                            // Each border side is decoded by ImportBiff12XFPropBorder, and every
                            // side sets ATTR_BORDER.
                            styleFormat._border._top.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x0007: // fsxBorderBot
                            styleFormat._border._bottom.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x0008: // fsxBorderLeft
                            styleFormat._border._left.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x0009: // fsxBorderRight
                            styleFormat._border._right.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x000a: // fsxBorderDiag
                            styleFormat._border._diagonal.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x000b: // fsxBorderVert
                            styleFormat._border._vertical.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x000c: // fsxBorderHor 
                            styleFormat._border._horizontal.ImportBiff12XFPropBorder(record);
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x000d: // fsxBorderDiagUp
                            // The diagonal up and down values are stored as raw bytes.
                            styleFormat._border._diagonalUp = record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x000e: // fsxBorderDiagDwn
                            styleFormat._border._diagonalDown = record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_BORDER;
                            break;

                        case 0x000f: // fsxAlignHoriz
                            // Horizontal alignment bytes go through ToHorizontalAlignment, so
                            // unknown values become General. Vertical alignment below is cast
                            // directly.
                            styleFormat._alignment.HAlignment = ToHorizontalAlignment(record.ReadByte());
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0010: // fsxAlignVert
                            styleFormat._alignment.VAlignment = (VerticalAlignment)record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0011: // fsxAlignRotn
                            // 254 leaves TextRotation unchanged, 255 is kept as 255, and any other
                            // value becomes 180 minus the value; for example, 45 gives 135.
                            // ATTR_ALIGNMENT is set in all three cases.
                            byte _iOrientation = record.ReadByte();
                            if (_iOrientation != 254)
                            {
                                if (_iOrientation == 255)
                                    styleFormat._alignment.TextRotation = 255;
                                else
                                    styleFormat._alignment.TextRotation = (180 - _iOrientation);
                            }
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0012: // fsxAlignTextInd 
                            styleFormat._alignment.Indent = record.ReadUInt16();
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0013: // fsxAlignTextDir
                            styleFormat._alignment.ReadingOrder = (TextReadingOrder)record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0014: // fsxAlignFWrap
                            // Boolean properties compare against 1, so only the byte value 1 gives
                            // true; 2 or any other value gives false.
                            styleFormat._alignment.WrapText = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0015: // fsxAlignCJustLast
                            // This property reads no value bytes and always sets Distributed,
                            // replacing any horizontal alignment read before it in the same DXF.
                            styleFormat._alignment.HAlignment = HorizontalAlignment.Distributed;
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0016: // fsxAlignShrToFit
                            styleFormat._alignment.ShrinkToFit = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x0018: // fsxFontName
                            // The font name is read as a length-prefixed wide string.
                            styleFormat._font.Name = record.ReadLPWideString();
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0019: // fsxFontWgt
                            // Weights of 700 and above count as bold: 400 gives not bold, while
                            // 700 or 800 gives bold.
                            styleFormat._font.Bold = record.ReadUInt16() >= 700;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x001a: // fsxFontUl
                            // Only the low byte of the 16-bit value is kept before the cast, so
                            // 0x0101 becomes 1.
                            styleFormat._font.Underline = (UnderlineStyle)(byte)record.ReadUInt16();
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x001b: // fsxFontSuper
                            styleFormat._font.VerticalAlign = (VerticalTextAlignment)(byte)record.ReadUInt16();
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x001c: // fsxFontSlant
                            styleFormat._font.Italic = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x001d: // fsxFontStrike
                            styleFormat._font.Strikethrough = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x001e: // fsxFontOutline
                            styleFormat._font.Outline = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x001f: // fsxFontShadow
                            styleFormat._font.Shadow = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0020: // fsxFontCondense 
                            styleFormat._font.Condense = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0021: // fsxFontExtend
                            styleFormat._font.Extend = record.ReadByte() == 1;
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0022: // fsxFontCharSet
                            styleFormat._font.CharSet = (CharacterSet)record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0023: // fsxFontFamily
                            styleFormat._font._fontFamily = (FontFamily)record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0024: // szValue
                            // Size is stored in twips and converted to points, so 220 twips give
                            // 11 points.
                            styleFormat._font.Size = UnitConverter.TwipsToPoints(record.ReadInt32());
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0025: // fsxFontScheme 
                            styleFormat._font.ThemeFont = (ThemeFont)record.ReadByte();
                            styleFormat._attributes |= StyleFormat.ATTR_FONT;
                            break;

                        case 0x0026: // fsxNumFmt
                            // The number format's string and id arrive as separate properties, and
                            // either one sets ATTR_NUMBER_FORMAT.
                            styleFormat._numFmt._formatString = record.ReadLPWideString();
                            styleFormat._attributes |= StyleFormat.ATTR_NUMBER_FORMAT;
                            break;

                        case 0x0029: // fsxNumFmtID
                            styleFormat._numFmt._id = record.ReadUInt16();
                            styleFormat._attributes |= StyleFormat.ATTR_NUMBER_FORMAT;
                            break;

                        case 0x002A: // fsxAlignTextInd2
                            // The relative indent is a 16-bit value kept apart from the plain
                            // indent read by fsxAlignTextInd.
                            styleFormat._alignment.RelativeIndent = record.ReadUInt16();
                            styleFormat._attributes |= StyleFormat.ATTR_ALIGNMENT;
                            break;

                        case 0x002B: // fsxLocked
                            // Locked and formula-hidden flags set ATTR_PROTECTION; as with other
                            // booleans, only the byte value 1 counts as true.
                            styleFormat._protection.Locked = (record.ReadByte() == 1);
                            styleFormat._attributes |= StyleFormat.ATTR_PROTECTION;
                            break;

                        case 0x002C: // fsxHidden
                            styleFormat._protection.FormulaHidden = (record.ReadByte() == 1);
                            styleFormat._attributes |= StyleFormat.ATTR_PROTECTION;
                            break;
                    }
                }
            }

            // After all properties are read, ids from 0 to 163 are replaced with int.MinValue: id
            // 14 becomes int.MinValue, while 170 is kept.
            if (styleFormat._numFmt._id >= 0 && styleFormat._numFmt._id < 164)
                styleFormat._numFmt._id = int.MinValue;

            // The style data is interned indirectly in the differential format collection, and the
            // returned index is what the DXF mapper records.
            StyleData styleData = workbookStyleStorage.CreateStyleDataDirect(ref styleFormat);
            return workbookStyleStorage._differentialFormats.InternIndirect(ref styleData);
        }

        /// <summary>
        /// Maps codes 1 to 7 to horizontal alignments and every other value, including 0 and
        /// negatives, to General. For example, 3 gives Right and 9 gives General.
        /// </summary>
        public static HorizontalAlignment ToHorizontalAlignment(int value)
        {
            switch (value)
            {
                case 1:
                    return HorizontalAlignment.Left;
                case 2:
                    return HorizontalAlignment.Center;
                case 3:
                    return HorizontalAlignment.Right;
                case 4:
                    return HorizontalAlignment.Fill;
                case 5:
                    return HorizontalAlignment.Justify;
                case 6:
                    return HorizontalAlignment.CenterAcrossSelection;
                case 7:
                    return HorizontalAlignment.Distributed;
                default:
                    return HorizontalAlignment.General;
            }
        }
    }
}
