/*
 * Fills a tabular slicer cache from a BIFF12 slicer cache part. The name and source name come from
 * BrtBeginSlicerCacheDef. The table column id, table id, sort order, cross-filter mode and
 * custom-list flag come from BrtBeginTableSlicerCache, which sits inside a future-record block.
 * Native and OLAP sections are skipped, and reading stops at BrtEndSlicerCache.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.IO.Packaging;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    internal sealed class TableSlicerCacheReader : PackagePartReaderBase<Spreadsheet.Slicers.TabularSlicerCache>
    {
        private protected override Spreadsheet.Slicers.TabularSlicerCache LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, Spreadsheet.Slicers.TabularSlicerCache slicerCache)
        {
            ParsedFormula parser = new ParsedFormula(ParsedFormula.ParsedType.List, context.Workbook, null, context.Biff12Data);
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtFRTBegin:
                        // Inside a future-record block only BrtBeginTableSlicerCache is read; any
                        // other record is passed over until BrtFRTEnd.
                        while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
                        {
                            if (record.Type == RecordType.BrtBeginTableSlicerCache)
                            {
                                FRTHeader frtHeader = new FRTHeader();
                                // The header is read first so that the cursor reaches the column
                                // id, table id and flag byte.
                                frtHeader.ImportBiff12(record, ref parser);
                                slicerCache._tableColumnId = record.ReadUInt32();
                                slicerCache._tableId = record.ReadUInt32();
                                // Bits 0-1 give the sort order, bits 2-3 the cross-filter mode and
                                // bit 4 the custom-list flag; for example 0x06 gives Descending
                                // and ShowItemsWithDataAtTop with no custom list.
                                byte b = record.ReadByte();
                                var sort = b & 0x03;
                                switch (sort)
                                {
                                    case 0x00:
                                    case 0x03:
                                        slicerCache._sortOrder = Spreadsheet.Slicers.SlicerSort.DataSourceOrder;
                                        break;
                                    // A value of 1 leaves _sortOrder as it was.
                                    case 0x01:
                                        break;
                                    case 0x02:
                                        slicerCache._sortOrder = Spreadsheet.Slicers.SlicerSort.Descending;
                                        break;
                                }
                                var crossFilter = b & 0x0C;
                                // The masked value can also be 0x0C, which matches no case and
                                // leaves _crossFilter unchanged.
                                switch (crossFilter)
                                {
                                    case 0x00:
                                        slicerCache._crossFilter = Spreadsheet.Slicers.SlicerCrossFilterType.HideButtonsWithNoData;
                                        break;
                                    case 0x04:
                                        slicerCache._crossFilter = Spreadsheet.Slicers.SlicerCrossFilterType.ShowItemsWithDataAtTop;
                                        break;
                                    case 0x08:
                                        slicerCache._crossFilter = Spreadsheet.Slicers.SlicerCrossFilterType.ShowItemsWithNoData;
                                        break;
                                }
                                slicerCache._customListSort = (b & 0x10) != 0;
                            }
                        }
                        break;
                    case RecordType.BrtEndSlicerCache:
                        // Stops reading at the end of the slicer cache and returns the filled
                        // cache.
                        goto end;
                    case RecordType.BrtBeginSlicerCacheDef:
                        slicerCache._name = record.ReadXLWideString();
                        slicerCache._sourceName = record.ReadXLWideString();
                        break;
                    // Native and OLAP cache sections are skipped up to their end records.
                    case RecordType.BrtBeginSlicerCacheNative:
                        while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerCacheNative) ;
                        break;
                    case RecordType.BrtBeginSlicerCacheOlapImpl:
                        while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSlicerCacheOlapImpl) ;
                        break;
                    default:
                        break;
                }
            }

            end:

            return slicerCache;
        }
    }
}
