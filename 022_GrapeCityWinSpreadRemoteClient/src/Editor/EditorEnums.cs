/*
 * Bit-flag enumerations for editor settings, where each member is a distinct power of two or a
 * named OR of them, so values combine with | and are tested with &.
 */
using System;

namespace GrapeCity.Win.Spread.RemoteClient.Editor
{
    [Flags]
    public enum ClipboardOptions
    {
        NoHeaders = 0,
        RowHeaders = 1,
        ColumnHeaders = 2,
        /// <summary>
        /// AllHeaders is RowHeaders | ColumnHeaders (1 | 2 = 3), and adding FilterBar (4) gives
        /// AllHeadersAndFilterBar = 7.
        /// </summary>
        AllHeaders = 3,
        FilterBar = 4,
        AllHeadersAndFilterBar = 7,
    }

    [Flags]
    public enum EnhancedShapeBehaviors
    {
        None = 0,
        TextEditing = 1,
        /// <summary>
        /// Default shares value 1 with TextEditing, so the two names are the same value.
        /// </summary>
        Default = 1,
    }

    [Flags]
    public enum FlagArrowKeys
    {
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8,
        All = 15,
        None = 0,
    }

    [Flags]
    public enum LegacyBehaviors
    {
        None = 0,
        Style = 1,
        AutoRowHeight = 2,
        CalculationEngine = 4,
        PropertyDefaults = 8,
        Protect = 16,
        KeepFormulaOnSetValue = 32,
        PreferTextOnExport = 64,
        All = 31,
    }

    [Flags]
    public enum PreferredSizeColumnOptions
    {
        /// <summary>
        /// IncludeAll is 0, meaning no bit is set; HasFlag(IncludeAll) is true for every value, so
        /// test for it by equality instead.
        /// </summary>
        IncludeAll = 0,
        Off = 1,
        ExcludeHeaders = 4,
        ExcludeFooters = 8,
        ExcludeSpans = 16,
        ExcludeWordWrap = 32,
        IncludeHidden = 64,
    }

    [Flags]
    public enum PreferredSizeRowOptions
    {
        IncludeAll = 0,
        Off = 1,
        ExcludeHeaders = 4,
        ExcludeSpans = 8,
    }

    [Flags]
    public enum SelectionBlockOptions
    {
        None = 0,
        Cells = 1,
        Rows = 2,
        Columns = 4,
        Sheet = 8,
    }

    [Flags]
    public enum ValidateReasons
    {
        CellValidating = 1,
        EndEdit = 2,
        CancelEdit = 4,
    }
}
