/*
 * Holds the value types behind workbook metadata: a named metadata type with behaviour flags, a
 * minimum supported version and a list of future-metadata records; a future-metadata record that
 * carries either dynamic-array flags or a rich-value index; and a record that pairs a type index
 * with a position in that type's list. SpreadsheetMetadata keeps these in arrays and links them
 * only by index.
 */
using System;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Metadata
{
    [StructLayout(LayoutKind.Auto, Pack = 1)]
    internal struct MetadataType
    {
        /// <summary>
        /// Shared default instance with a null Name. SpreadsheetMetadata returns it by reference
        /// when a name lookup finds nothing.
        /// </summary>
        internal static MetadataType Empty = default;

        internal string Name;
        internal uint MinSupportedVersion;
        internal MetadataTypeAttributes Attributes;
        internal DynamicArray<FutureMetadataRecord> FutureMetadataRecords;

        internal MetadataType(string name)
        {
            Name = name;
            // Default flag set for types created in code. It includes CellMetadata, so
            // IsCellMetadata returns true for such types.
            Attributes = MetadataTypeAttributes.Assignment | MetadataTypeAttributes.ClearComments | MetadataTypeAttributes.ClearFormats
                | MetadataTypeAttributes.Coercion | MetadataTypeAttributes.Copy | MetadataTypeAttributes.Merge
                | MetadataTypeAttributes.PasteAll | MetadataTypeAttributes.PasteValues | MetadataTypeAttributes.RowColShift
                | MetadataTypeAttributes.SplitFirst | MetadataTypeAttributes.CellMetadata;
            MinSupportedVersion = 120000u;
            FutureMetadataRecords = new DynamicArray<FutureMetadataRecord>(0);
        }

        internal MetadataType(string name, MetadataTypeAttributes attr, uint minSupportedVersion)
        {
            Name = name;
            Attributes = attr;
            MinSupportedVersion = minSupportedVersion;
            FutureMetadataRecords = new DynamicArray<FutureMetadataRecord>(0);
        }

        internal bool IsCellMetadata()
        {
            return (Attributes & MetadataTypeAttributes.CellMetadata) != MetadataTypeAttributes.None;
        }
    }

    [StructLayout(LayoutKind.Explicit)]
    internal struct FutureMetadataRecord
    {
        internal const uint RICH_VALUE_INVALID_ID = unchecked((uint)(-1));

        /// <summary>
        /// DynamicArrayProperties and RichValueID share the bytes at offset 0. Type at offset 4
        /// says which of the two holds the meaningful value.
        /// </summary>
        [FieldOffset(0)]
        internal DynamicArrayProperties DynamicArrayProperties;
        [FieldOffset(0)]
        internal int RichValueID;
        [FieldOffset(4)]
        internal FutureMetadataRecordType Type;

        internal FutureMetadataRecord(DynamicArrayProperties dynamicArrayProperties)
        {
            Type = FutureMetadataRecordType.DynamicArray;
            // Both overlapping fields must be assigned, and the later write decides the shared
            // bytes. Here the properties are written last; in the other constructor RichValueID is
            // written last.
            RichValueID = 0;
            DynamicArrayProperties = dynamicArrayProperties;
        }

        internal FutureMetadataRecord(int richValueId)
        {
            Type = FutureMetadataRecordType.RichData;
            DynamicArrayProperties = DynamicArrayProperties.None;
            RichValueID = richValueId;
        }
    }

    internal struct MetadataRecord
    {
        /// <summary>
        /// As SpreadsheetMetadata uses it, this indexes the metadata type list and ValueIndex is a
        /// position in that type's FutureMetadataRecords.
        /// </summary>
        internal int TypeIndex;
        internal int ValueIndex;

        internal MetadataRecord(int typeIndex, int valueIndex)
        {
            TypeIndex = typeIndex;
            ValueIndex = valueIndex;
        }
    }
}
