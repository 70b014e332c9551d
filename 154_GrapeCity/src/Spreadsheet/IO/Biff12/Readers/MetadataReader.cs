/*
 * Reads the binary metadata part into a SpreadsheetMetadata: metadata types, future-metadata
 * records and the value and cell metadata blocks. The outer loop dispatches on each block's begin
 * record. Nested loops consume the records up to the matching end record and then jump to the
 * METADATA label, which continues the outer loop. Blocks of MDX data, string tables and unknown
 * future records are read past without storing anything. The future-metadata block looks up its
 * metadata type by name, so the metadata-type block has to be read before it.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Metadata;
using static GrapeCity.Spreadsheet.Metadata.DynamicArrayProperties;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    internal sealed class MetadataReader : PackagePartReaderBase<SpreadsheetMetadata>
    {
        private protected override SpreadsheetMetadata LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, SpreadsheetMetadata metadata)
        {
            // Each branch returns here through the METADATA label at the bottom of the loop body,
            // so the next record read is the one after the block's end record.
            while (record.MoveNextRecord())
            {
                string name;
                switch (record.Type)
                {
                    case RecordType.BrtBeginMetadata:
                        break;
                    case RecordType.BrtEndMetadata:
                        goto End;
                    case RecordType.BrtBeginEsmdtinfo:
                        // The count of metadata types sizes a new type list, which replaces any
                        // earlier one on the metadata.
                        int capacity = record.ReadInt32();
                        metadata._metadataTypes = new DynamicArray<MetadataType>(capacity);
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtEndEsmdtinfo:
                                    // The goto jumps to the METADATA label at the end of the outer
                                    // loop body, leaving this inner loop and going on to the next
                                    // outer record.
                                    goto METADATA;
                                case RecordType.BrtMdtinfo:
                                    // Each type record holds its flags as a 32-bit value, then its
                                    // minimum supported version, then its name; the types are
                                    // appended in file order.
                                    MetadataTypeAttributes flags = (MetadataTypeAttributes)record.ReadInt32();
                                    uint minSupportedVersion = record.ReadUInt32();
                                    name = record.ReadXLWideString();
                                    metadata._metadataTypes.Add(new MetadataType(name, flags, minSupportedVersion));
                                    break;
                            }
                        }
                        break;
                    case RecordType.BrtBeginEsstr:
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtEndEsstr:
                                    goto METADATA;
                                // String entries are recognised but not stored.
                                case RecordType.BrtStr:
                                    break;
                            }
                        }
                        break;
                    case RecordType.BrtBeginEsmdx:
                        // MDX blocks are read past; each nested begin record gets its own loop
                        // that runs to its matching end record.
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtBeginMdx:
                                    while (record.MoveNextRecord())
                                    {
                                        switch (record.Type)
                                        {
                                            case RecordType.BrtEndMdx:
                                                goto ENDMDX;
                                            case RecordType.BrtBeginMdxTuple:
                                                while (record.MoveNextRecord())
                                                { if (record.Type == RecordType.BrtEndMdxTuple) { break; } }
                                                break;
                                            case RecordType.BrtBeginMdxSet:
                                                while (record.MoveNextRecord())
                                                { if (record.Type == RecordType.BrtMdxMbrIstr) { continue; } else { break; } }
                                                break;
                                            case RecordType.BrtBeginMdxMbrProp:
                                                while (record.MoveNextRecord())
                                                { if (record.Type == RecordType.BrtEndMdxMbrProp) { break; } }
                                                break;
                                            case RecordType.BrtBeginMdxKPI:
                                                while (record.MoveNextRecord())
                                                { if (record.Type == RecordType.BrtEndMdxKPI) { break; } }
                                                break;
                                        }

                                    }
                                ENDMDX:
                                    break;
                                case RecordType.BrtEndEsmdx:
                                    goto METADATA;
                            }
                        }
                        break;
                    case RecordType.BrtBeginEsfmd:
                        // The count read here is overwritten later and not used to size anything;
                        // the name picks the metadata type that the records below are added to.
                        capacity = record.ReadInt32();
                        name = record.ReadXLWideString();
                        // The type is held by reference, so the records added below go into the
                        // entry stored on the metadata itself.
                        ref MetadataType mdType = ref metadata.TryGetMetadataTypeRef(name, out _);
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtBeginFmd:
                                    while (record.MoveNextRecord())
                                    {
                                        switch (record.Type)
                                        {
                                            case RecordType.BrtFRTBegin:
                                                while (record.MoveNextRecord())
                                                {
                                                    switch (record.Type)
                                                    {
                                                        case RecordType.BrtBeginDynamicArrayPr:
                                                            // A dynamic-array properties block adds one Dynamic
                                                            // record; its inner records are read past up to the
                                                            // end record.
                                                            mdType.FutureMetadataRecords.Add(new FutureMetadataRecord(DynamicArrayProperties.Dynamic));
                                                            while (record.MoveNextRecord())
                                                            {
                                                                if (record.Type == RecordType.BrtEndDynamicArrayPr)
                                                                    break;
                                                            }
                                                            break;
                                                        case RecordType.BrtBeginRichValueBlock:
                                                            // Four bytes come before the rich value index, which
                                                            // is the only value kept from this block.
                                                            record.Skip(4);
                                                            int index = record.ReadInt32();
                                                            mdType.FutureMetadataRecords.Add(new FutureMetadataRecord(index));
                                                            while (record.MoveNextRecord())
                                                            {
                                                                if (record.Type == RecordType.BrtEndRichValueBlock)
                                                                    break;
                                                            }
                                                            break;
                                                        case RecordType.BrtFRTEnd:
                                                            goto ENDFRT;
                                                    }
                                                }
                                            ENDFRT:
                                                break;
                                            case RecordType.BrtEndFmd:
                                                goto ENDFMD;
                                        }
                                    }
                                ENDFMD:
                                    break;
                                // Future-record blocks directly under the block, outside any
                                // BrtBeginFmd, are read past up to BrtFRTEnd.
                                case RecordType.BrtFRTBegin:
                                    while (record.MoveNextRecord())
                                        if (record.Type == RecordType.BrtFRTEnd)
                                            break;
                                    break;
                                case RecordType.BrtEndEsfmd:
                                    goto METADATA;
                            }
                        }
                        break;
                    case RecordType.BrtBeginEsmdb:
                        capacity = record.ReadInt32();
                        // The second integer picks the target list by reference: 0 selects value
                        // metadata and any other value selects cell metadata.
                        ref var mdbs = ref (record.ReadInt32() == 0 ? ref metadata._valueMetadatas : ref metadata._cellMetadatas);
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtEndEsmdb:
                                    goto METADATA;
                                case RecordType.BrtMdb:
                                    // Each BrtMdb holds a count followed by that many pairs of
                                    // metadata index and offset.
                                    capacity = record.ReadInt32();
                                    for (int i = 0; i < capacity; i++)
                                    {
                                        int mdIndex = record.ReadInt32();
                                        int mdOffset = record.ReadInt32();
                                        mdbs.Add(new MetadataRecord(mdIndex, mdOffset));
                                    }
                                    break;
                            }
                        }
                        break;
                    case RecordType.BrtFRTBegin:
                        // Future-record blocks can nest, so a depth counter finds the matching
                        // end. For example, Begin, Begin, End, End moves the depth to 2, then back
                        // to 1, and the last End exits.
                        int recursionDepth = 1;
                        while (record.MoveNextRecord())
                        {
                            switch (record.Type)
                            {
                                case RecordType.BrtFRTBegin:
                                    recursionDepth++;
                                    break;
                                case RecordType.BrtFRTEnd:
                                    if (recursionDepth == 1)
                                        goto EXIT;
                                    else
                                        recursionDepth--;
                                    break;
                            }
                        }
                    EXIT:
                        break;
                    default: break;
                }
            // Every goto METADATA lands here, the end of the loop body, so the outer loop then
            // reads the next top-level record.
            METADATA: ;
            }
        End:
            return metadata;
        }
    }
}
