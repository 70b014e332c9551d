/*
 * Extends the base cache definition with the settings a spreadsheet pivot cache carries:
 * hierarchies, calculated items and members, refresh details, version numbers, a cache id and
 * option flags. Each array is paired with a separate length field. The parameterless constructor
 * passes a null source and null fields to the base.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    internal sealed class SpreadsheetPivotCacheDefinition : PivotCacheDefinitionBase
    {
        /// <summary>
        /// SaveData (0x2) combined with EnableRefresh (0x10) gives 0x12.
        /// </summary>
        internal const PivotCacheDefinitionOptions DEFAULT_OPTIONS = PivotCacheDefinitionOptions.SaveData | PivotCacheDefinitionOptions.EnableRefresh;
        /// <summary>
        /// Three fixed GUIDs held as static fields of the type.
        /// </summary>
        internal static Guid EXT_PIVOT_CACHE_DEFINITION = new Guid(0x725AE2AE, 0x9491, 0x48BE, 0xB2, 0xB4, 0x4E, 0xB9, 0x74, 0xFC, 0x30, 0x84);
        internal static Guid EXT_TIMELINE_PIVOT_CACHE_DEFINITION = new Guid(0x5DA0FC9A, 0x693D, 0x419C, 0xAD, 0x59, 0x31, 0x2A, 0x39, 0x28, 0x59, 0x67);
        internal static Guid EXT_PIVOT_CACHE_ID_VERSION = new Guid(0xABF5C744, 0xAB39, 0x4B91, 0x87, 0x56, 0xCF, 0xA1, 0xBB, 0xC8, 0x48, 0xD5);
        internal SpreadsheetPivotTable _pivotTable;
        internal PivotCacheHierarchy[] _cacheHierarchies;
        internal int _cacheHierarchyLength;

        internal PivotCalculatedItem[] _calculatedItems;
        internal int _calculatedItemLength;
        internal PivotCalculatedMember[] _calculatedMembers;
        internal int _calculatedMemberLength;
        internal string _refreshedBy;
        internal double _refreshedDate;
        internal int _missingItemsLimit;
        internal int _recordCount;
        internal uint _pivotCacheId;
        /// <summary>
        /// The versions are signed bytes, so each ranges from -128 to 127.
        /// </summary>
        internal sbyte _createdVersion;
        internal sbyte _refreshedVersion;
        internal sbyte _minRefreshableVersion;
        internal PivotCacheDefinitionOptions _options;

        internal SpreadsheetPivotCacheDefinition(PivotCacheSourceBase cacheSource, PivotCacheFieldBase[] cacheFields) : base(cacheSource, cacheFields)
        {
        }

        internal SpreadsheetPivotCacheDefinition() : base(null, null)
        {
        }
    }

    /// <summary>
    /// Each member is a distinct single bit from 0x1 to 0x2000, fourteen in all, so they fit the
    /// ushort and can be combined with |.
    /// </summary>
    [Flags]
    internal enum PivotCacheDefinitionOptions : ushort
    {
        Invalid = 0x1,
        SaveData = 0x2,
        RefreshOnLoad = 0x4,
        OptimizeMemory = 0x8,
        EnableRefresh = 0x10,
        BackgroundQuery = 0x20,
        UpgradeOnRefresh = 0x40,
        TupleCache = 0x80,
        SupportSubquery = 0x100,
        SupportAdvancedDrill = 0x200,
        SlicerData = 0x400,
        SupportSubqueryNonVisual = 0x800,
        SupportSubqueryCalcMem = 0x1000,
        SupportAddCalcMems = 0x2000,
    }

}
