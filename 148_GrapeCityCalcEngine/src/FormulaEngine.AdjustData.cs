/*
 * Describes one sheet edit as a mutable struct: the edit type, the changing and target sheets, a
 * source rectangle, a target origin and the cell whose formula is being adjusted. Expression
 * adjusters take it by ref, so the output flags they set and the lazily created source expressions
 * reach the caller. Create fills in the engine, evaluation context and sheets; the position fields
 * are public and stay zero until assigned. The predicates compare the context cell and referenced
 * ranges against the source and target rectangles, with rules that differ per AdjustType. It can
 * also record dependent cells, defined names and objects, and ReloadDependentDefinedNames writes
 * the recorded defined-name formulas back.
 */
using GrapeCity.CalcEngine.BuiltInFunctions;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GrapeCity.CalcEngine
{
    [StructLayout(LayoutKind.Auto)]
    internal struct AdjustExpressionData
    {
        internal const byte WHOLE_ROW = 1;
        internal const byte WHOLE_COLUMN = 2;
        /// <summary>
        /// Flags that mark an expression as possibly affected by an edit: any kind of reference,
        /// dependencies or spillable results. Create does not copy this into AffectedExprFlags.
        /// </summary>
        internal const ExpressionFlags DEFAULT_AFFECTED_EXPR_FLAGS = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference |
                                                                     ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency | ExpressionFlags.StructuredWorksheetReference | ExpressionFlags.Spillable;

        public ICalcWorksheet ChangingSource;
        public ICalcWorksheet TargetSource;
        internal ICalcWorksheet CellSource;
        internal IReferenceSource ContextSource;
        internal IReferenceSource[] RefSources;
        internal IReferenceSource[] CopiedRefSources;

        /// <summary>
        /// Prefers ContextSource and falls back to CellSource when it is null; Create sets
        /// ContextSource to the changing sheet, so right after Create this returns that sheet.
        /// </summary>
        internal IReferenceSource ReferenceSource
        {
            get
            {
                IReferenceSource referenceSource = ContextSource;
                if (referenceSource == null)
                {
                    referenceSource = CellSource;
                }

                return referenceSource;
            }
        }

        /// <summary>
        /// Cuts the rectangle of rows row..row2 and columns column..column2 out of the recorded
        /// dependent-cell ranges. An overlapping entry has its parts above or below the removed
        /// rows split off as new entries and is trimmed in place, then re-checked; it is deleted
        /// only when it lies within the removed rows and its columns are fully covered. Example:
        /// removing rows 5..6 from an entry of rows 3..9 appends 3..4, trims the entry to 5..9,
        /// appends 7..9, trims it to 5..6, and deletes it if the columns are covered.
        /// </summary>
        internal void RemoveDependentCells(int row, int column, int rowCount, int columnCount)
        {
            // Inclusive end row and column of the removed block; a count of 1 gives an end equal
            // to the start.
            var row2 = row + rowCount - 1;
            var column2 = column + columnCount - 1;
            var items = _dependentCells._innerArray;
            // Walking downward means entries appended by a split sit past i and are never
            // revisited, and RemoveAt(i) only shifts entries already handled.
            for (int i = _dependentCells._size - 1; i >= 0; --i)
            {
                while (true)
                {
                    var item = items[i];
                    // This entry is done once it no longer overlaps the removed rectangle.
                    if (!(item.Row2 >= row && item.Row <= row2 &&
                        item.Column2 >= column && item.Column <= column2))
                    {
                        break;
                    }

                    if (row <= item.Row)
                    {
                        if (row2 < item.Row2)
                        {
                            // Split off the rows below the removed block. Add may replace the
                            // backing array, so items is re-read before writing to index i.
                            _dependentCells.Add(new DependentCellRange(item.Worksheet, row2 + 1, item.Column, item.Row2, item.Column2, item.Formula, item.FormulaType));
                            items = _dependentCells._innerArray;
                            items[i].Row2 = row2;
                            continue; // loop again since item changed
                        }

                        // The entry now lies within the removed rows. It is dropped only if its
                        // columns are also covered; otherwise it stays as it is.
                        if (column <= item.Column && column2 >= item.Column2)
                        {
                            _dependentCells.RemoveAt(i);
                        }
                        break;
                    }

                    // The entry starts above the removed rows: split off the rows above as a new
                    // entry, move this entry's start to row, and check it again.
                    _dependentCells.Add(new DependentCellRange(item.Worksheet, item.Row, item.Column, row - 1, item.Column2, item.Formula, item.FormulaType));
                    items = _dependentCells._innerArray;
                    items[i].Row = row;
                    // loop again since item changed
                }
            }
        }

        /// <summary>
        /// Builds a fresh instance using the engine and evaluation context of the current sheet's
        /// workbook. TargetSource falls back to current when target is null, and every position
        /// field, count and flag stays at its default.
        /// </summary>
        public static AdjustExpressionData Create(AdjustType type, ICalcWorksheet current, ICalcWorksheet target)
        {
            var adjustData = new AdjustExpressionData();
            var workbook = current.Workbook;
            adjustData.SetParser(workbook.FormulaEngine, workbook.EvaluationContext);
            adjustData.ChangingSource = current;
            adjustData.ContextSource = current;
            adjustData.TargetSource = target ?? current;
            adjustData.Type = type;
            return adjustData;
        }

        /// <summary>
        /// Created on first use and cached in this struct; because the type is a value type, a copy
        /// taken before the first access does not see the cache.
        /// </summary>
        internal ReferenceSourceExpression TargetSourceExpression
        {
            get
            {
                var expression = _targetSourceExpression;
                if (expression is null)
                {
                    _targetSourceExpression = expression = new ReferenceSourceExpression(TargetSource);
                }
                return expression;
            }
        }

        internal ReferenceSourceExpression ChangingSourceExpression
        {
            get
            {
                var expression = _changingSourceExpression;
                if (expression is null)
                {
                    _changingSourceExpression = expression = new ReferenceSourceExpression(ChangingSource);
                }
                return expression;
            }
        }

        /// <summary>
        /// Inclusive end of the source rectangle; Row 2 with RowCount 3 gives 4.
        /// </summary>
        internal int Row2 => Row + RowCount - 1;
        internal int Column2 => Column + ColumnCount - 1;
        /// <summary>
        /// Inclusive end row of the target. When _tranpose is set, source columns become target
        /// rows, so ColumnCount is used: ToRow 10, RowCount 2, ColumnCount 5 gives 11, or 14 when
        /// transposed.
        /// </summary>
        internal int ToRow2
        {
            get
            {
                return ToRow + (_tranpose ? ColumnCount : RowCount) - 1;
            }
        }
        internal int ToColumn2
        {
            get
            {
                return ToColumn + (_tranpose ? RowCount : ColumnCount) - 1;
            }
        }
        /// <summary>
        /// Offset from source to target; Column 3 and ToColumn 7 give 4.
        /// </summary>
        internal int TranslatedColumns => ToColumn - Column;
        internal int TranslatedRows => ToRow - Row;
        /// <summary>
        /// Maps the context cell from the target back to the matching source cell, taking the row
        /// offset from the column distance when transposed. Example: Row 1, ToColumn 5,
        /// ContextColumn 7 with _tranpose set gives 3.
        /// </summary>
        internal int ContextSourceRow => _tranpose ? Row + (ContextColumn - ToColumn) : Row + (ContextRow - ToRow);
        internal int ContextSourceColumn => _tranpose ? Column + (ContextRow - ToRow) : Column + (ContextColumn - ToColumn);

        /// <summary>
        /// True when the source starts at row 0 and spans every row of the changing sheet, meaning
        /// whole columns are involved.
        /// </summary>
        internal bool IsMovingColumn()
        {
            return Row == 0 && RowCount == ChangingSource.RowCount;
        }

        internal bool IsMovingRow()
        {
            return Column == 0 && ColumnCount == ChangingSource.ColumnCount;
        }

        /// <summary>
        /// Inserts shift the context cell when it is at or after the insertion point. Removals
        /// count only cells after the removed block, not cells inside it. Swap checks the source
        /// and target rectangles, Move only the source, and other types give false. Example:
        /// RemoveRow with Row 4 and RowCount 2 gives true for ContextRow 6 and false for 5.
        /// </summary>
        internal bool IsContextCellMoved()
        {
            switch (Type)
            {
                case AdjustType.InsertRow:
                    return ContextRow >= Row;
                case AdjustType.InsertColumn:
                    return ContextColumn >= Column;
                case AdjustType.RemoveRow:
                    return ContextRow >= Row + RowCount;
                case AdjustType.RemoveColumn:
                    return ContextColumn >= Column + ColumnCount;
                case AdjustType.Swap:
                    return (Column <= ContextColumn && ContextColumn < Column + ColumnCount && Row <= ContextRow && ContextRow < Row + RowCount) ||
                        (ToColumn <= ContextColumn && ContextColumn < ToColumn + ColumnCount && ToRow <= ContextRow && ContextRow < ToRow + RowCount);
                case AdjustType.Move:
                    return Column <= ContextColumn && ContextColumn < Column + ColumnCount && Row <= ContextRow && ContextRow < Row + RowCount;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same rules with the row span row..row2 in place of ContextRow: row2 is tested against
        /// the lower bound and row against the upper bound, so any overlap with the source rows
        /// counts. The column checks still use ContextColumn.
        /// </summary>
        internal bool IsContextCellMoved(int row, int row2)
        {
            switch (Type)
            {
                case AdjustType.InsertRow:
                    return row2 >= Row;
                case AdjustType.InsertColumn:
                    return ContextColumn >= Column;
                case AdjustType.RemoveRow:
                    return row2 >= Row + RowCount;
                case AdjustType.RemoveColumn:
                    return ContextColumn >= Column + ColumnCount;
                case AdjustType.Swap:
                    return (Column <= ContextColumn && ContextColumn < Column + ColumnCount && Row <= row2 && row < Row + RowCount) ||
                        (ToColumn <= ContextColumn && ContextColumn < ToColumn + ColumnCount && ToRow <= row2 && row < ToRow + RowCount);
                case AdjustType.Move:
                    return Column <= ContextColumn && ContextColumn < Column + ColumnCount && Row <= row2 && row < Row + RowCount;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Requires the context cell's sheet to be the changing sheet as well as the cell to lie
        /// inside the half-open source rectangle, where Row + RowCount is already outside.
        /// </summary>
        internal bool IsContextCellInSource()
        {
            return ChangingSource == CellSource && Row <= ContextRow && ContextRow < Row + RowCount && Column <= ContextColumn && ContextColumn < Column + ColumnCount;
        }

        internal bool IsCellInSource(int row, int column)
        {
            return Row <= row && row < Row + RowCount && Column <= column && column < Column + ColumnCount;
        }

        /// <summary>
        /// Half-open test against a target rectangle at ToRow and ToColumn, sized by the stored
        /// RowCount and ColumnCount.
        /// </summary>
        internal bool IsCellInTarget(int row, int column)
        {
            return ToRow <= row && row < ToRow + RowCount && ToColumn <= column && column < ToColumn + ColumnCount;
        }

        /// <summary>
        /// Row inserts compare only the range's start column and column inserts only its start row.
        /// Removals require the range to start at or after the removed block and end no later than
        /// it; with Row 4 and RowCount 3, rows 5..6 pass and rows 5..7 fail. In other cases, a
        /// range Row of -1 passes only if the source covers every row of ReferenceSource and spans
        /// the range's columns, and a Column of -1 is handled the same way for rows. Any other
        /// range must fit inside the source.
        /// </summary>
        internal bool IsRangeInSource(ref RangeReference rangeRef)
        {
            switch (Type)
            {
                case AdjustType.InsertRow:
                    return Column <= rangeRef.Column;
                case AdjustType.InsertColumn:
                    return Row <= rangeRef.Row;
                case AdjustType.RemoveRow:
                    return Row <= rangeRef.Row && !(Row + RowCount < rangeRef.Row + rangeRef.RowCount);
                case AdjustType.RemoveColumn:
                    return Column <= rangeRef.Column && !(Column + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
                default:
                    if (rangeRef.Row == -1)
                    {
                        return Row == 0 && RowCount == ReferenceSource.RowCount && Column <= rangeRef.Column && !(Column + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
                    } else if (rangeRef.Column == -1)
                    {
                        return Column == 0 && ColumnCount == ReferenceSource.ColumnCount && Row <= rangeRef.Row && !(Row + RowCount < rangeRef.Row + rangeRef.RowCount);
                    }
                    else
                    {
                        return Row <= rangeRef.Row && Row + RowCount >= rangeRef.Row + rangeRef.RowCount &&
                            Column <= rangeRef.Column && !(Column + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
                    }
            }
        }

        /// <summary>
        /// The same rules as the ref overload, with the range taken by value.
        /// </summary>
        internal bool IsRangeInSource(RangeReference rangeRef)
        {
            switch (Type)
            {
                case AdjustType.InsertRow:
                    return Column <= rangeRef.Column;
                case AdjustType.InsertColumn:
                    return Row <= rangeRef.Row;
                case AdjustType.RemoveRow:
                    return Row <= rangeRef.Row && !(Row + RowCount < rangeRef.Row + rangeRef.RowCount);
                case AdjustType.RemoveColumn:
                    return Column <= rangeRef.Column && !(Column + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
                default:
                    if (rangeRef.Row == -1)
                    {
                        return Row == 0 && RowCount == ReferenceSource.RowCount && Column <= rangeRef.Column && !(Column + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
                    }
                    else if (rangeRef.Column == -1)
                    {
                        return Column == 0 && ColumnCount == ReferenceSource.ColumnCount && Row <= rangeRef.Row && !(Row + RowCount < rangeRef.Row + rangeRef.RowCount);
                    }
                    else
                    {
                        return Row <= rangeRef.Row && Row + RowCount >= rangeRef.Row + rangeRef.RowCount &&
                               Column <= rangeRef.Column && !(Column + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
                    }
            }
        }

        /// <summary>
        /// Inserting rows and removing columns test only rows: there is overlap unless the span
        /// ends before Row. Inserting columns and removing rows test only the single column index
        /// against Column. Other types need both axes to overlap the inclusive source rectangle,
        /// and -1 on an axis always matches.
        /// </summary>
        internal bool IsRangeIntersectWithSource(int column, int row, int row2)
        {
            switch (Type)
            {
                case AdjustType.InsertRow:
                case AdjustType.RemoveColumn:
                    return row == -1 || !(Row > row2);
                case AdjustType.InsertColumn:
                case AdjustType.RemoveRow:
                    return column == -1 || !(Column > column);
                default:
                    return (column == -1 || Column <= column && Column2 >= column)
                        && (row == -1 || Row <= row2 && Row2 >= row);
            }
        }

        /// <summary>
        /// Same grouping as the index-based overload, reading Row2 and Column2 from the range.
        /// Example: InsertRow at Row 5 meets a range ending at row 5 but not one ending at row 4.
        /// </summary>
        internal bool IsRangeIntersectWithSource(ref RangeReference absRangeRef)
        {
            switch (Type)
            {
                case AdjustType.InsertRow:
                case AdjustType.RemoveColumn:
                    return absRangeRef.Row == -1 || !(Row > absRangeRef.Row2);
                case AdjustType.InsertColumn:
                case AdjustType.RemoveRow:
                    return absRangeRef.Column == -1 || !(Column > absRangeRef.Column2);
                default:
                    return (absRangeRef.Column == -1 || Column <= absRangeRef.Column2 && Column2 >= absRangeRef.Column)
                        && (absRangeRef.Row == -1 || Row <= absRangeRef.Row2 && Row2 >= absRangeRef.Row);
            }
        }

        internal bool IsRangeInTarget(ref RangeReference rangeRef)
        {
            if (rangeRef.Row == -1)
            {
                return ToRow == 0 && RowCount == ReferenceSource.RowCount && ToColumn <= rangeRef.Column && !(ToColumn + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
            }
            else if (rangeRef.Column == -1)
            {
                return ToColumn == 0 && ColumnCount == ReferenceSource.ColumnCount && ToRow <= rangeRef.Row && !(ToRow + RowCount < rangeRef.Row + rangeRef.RowCount);
            }
            else
            {
                return ToRow <= rangeRef.Row && ToRow + RowCount >= rangeRef.Row + rangeRef.RowCount &&
                    ToColumn <= rangeRef.Column && !(ToColumn + ColumnCount < rangeRef.Column + rangeRef.ColumnCount);
            }
        }

        /// <summary>
        /// Swaps only the source and target origins; counts, sheets and the context cell stay as
        /// they are.
        /// </summary>
        internal void SwitchSourceAndTarget()
        {
            var row = Row;
            var column = Column;
            Row = ToRow;
            Column = ToColumn;
            ToRow = row;
            ToColumn = column;
        }

        /// <summary>
        /// Overlap test against the target rectangle, whose far edges come from ToRow2 and
        /// ToColumn2 and so follow _tranpose; -1 on an axis of the range always overlaps.
        /// </summary>
        internal bool IsRangeIntersectWithTarget(ref RangeReference absRangeRef)
        {
            return (absRangeRef.Column == -1 || ToColumn <= absRangeRef.Column2 && ToColumn2 >= absRangeRef.Column)
                && (absRangeRef.Row == -1 || ToRow <= absRangeRef.Row2 && ToRow2 >= absRangeRef.Row);
        }

        internal void SetParser(FormulaEngine engine, EvaluationContext evaluationContext)
        {
            Engine = engine;
            EvaluationContext = evaluationContext;
        }

        public int Row;
        public int Column;
        public int ToRow;
        public int ToColumn;
        public int RowCount;
        public int ColumnCount;
        /// <summary>
        /// Position of the cell whose formula is being adjusted, read by the IsContextCell and
        /// ContextSource members.
        /// </summary>
        internal int ContextColumn;
        internal int ContextRow;
        internal EvaluationContext EvaluationContext;
        internal FormulaEngine Engine;
        internal bool IsInDefinedName;
        internal bool IsOriginContextCell;
        internal bool SkipContextCellAdjust;
        internal bool IndexesWrappingEnabled;

        internal IDefinedName RemovedDefinedName;

        internal IDefinedName ReplacedDefinedName;

        public bool values;
        public bool IgnoreColumnRelative;
        public bool IgnoreRowRelative;
        /// <summary>
        /// Output flag set by adjusters for the caller;
        /// ConstantExpression.OnStructuredReferenceChanged is one writer.
        /// </summary>
        public bool NeedAddToUntouchCalNode;
        public bool NeedSetDirty;
        public bool AdjustBothSourceAndTargetRange;
        public bool _ignoreEnsureCalculated;
        internal bool AllowResizeWithoutIntersecting;
        internal bool IsCopyingToOtherWorkbookSet;
        public AdjustType Type;
        /// <summary>
        /// When set, the target extent swaps rows and columns in ToRow2, ToColumn2 and the
        /// ContextSource mappings.
        /// </summary>
        internal bool _tranpose;
        public StructuredObjectAction StructuredObjectAction;
        internal ICalcWorkbook ChangingSourceWorkbook;
        public IStructuredObject StructuredObject;
        internal RangeReference StructuredObjectOldRef;
        internal ExpressionFlags AffectedExprFlags;
        internal byte ProcessMode;
        ReferenceSourceExpression _targetSourceExpression;
        ReferenceSourceExpression _changingSourceExpression;
        internal bool _definedNameAdjusted;
        internal bool _preventDetectExternalReferencing;
        internal bool IsTrackingDependentCells;
        /// <summary>
        /// Start unallocated; each Add method allocates its list when it is empty.
        /// </summary>
        internal DynamicArray<DependentCellRange> _dependentCells;
        internal DynamicArray<DependentDefinedName> _dependentDefinedNames;
        internal DynamicArray<DependentObject> _dependentObjects;
        internal HashSet<IDefinedName> _dependentIdefinedNames;

        /// <summary>
        /// Whenever the list is empty, including its unallocated default, a new one with capacity 4
        /// replaces it before the range is appended.
        /// </summary>
        internal void AddDependentCells(ICalcWorksheet worksheet, int row, int column, int row2, int column2, string formula, FormulaType formulaType)
        {
            if (_dependentCells._size == 0)
            {
                _dependentCells = new DynamicArray<DependentCellRange>(4);
            }

            _dependentCells.Add(new DependentCellRange(worksheet, row, column, row2, column2, formula, formulaType));
        }

        /// <summary>
        /// The HashSet keeps one entry per defined name, capturing the name's RefersToR1C1 at the
        /// first call. The set and the list are recreated together whenever the list is empty.
        /// </summary>
        internal void AddDependentDefinedName(IDefinedName definedName)
        {
            if (_dependentDefinedNames._size == 0)
            {
                _dependentIdefinedNames = new HashSet<IDefinedName>();
                _dependentDefinedNames = new DynamicArray<DependentDefinedName>(4);
            }

            if (!_dependentIdefinedNames.Contains(definedName))
            {
                _dependentIdefinedNames.Add(definedName);
                _dependentDefinedNames.Add(new DependentDefinedName(definedName.Workbook, definedName.Scope, definedName.Name, definedName.RefersToR1C1));
            }
        }

        /// <summary>
        /// Uses the same lazy allocation as AddDependentCells; duplicate objects are not filtered.
        /// </summary>
        internal void AddDependentObject(ICalcWorksheet worksheet, object obj)
        {
            if (_dependentObjects._size == 0)
            {
                _dependentObjects = new DynamicArray<DependentObject>(4);
            }

            _dependentObjects.Add(new DependentObject(worksheet, obj));
        }

        /// <summary>
        /// Writes each recorded formula back to the defined name found by workbook, sheet and name,
        /// skipping names that are no longer found, then clears the list and the given set. The
        /// list is taken by ref, so the clear acts on the caller's storage; a null set is skipped.
        /// </summary>
        internal static void ReloadDependentDefinedNames(ref DynamicArray<DependentDefinedName> _dependentDefinedNames, HashSet<IDefinedName> definedNames)
        {
            var count = _dependentDefinedNames._size;

            if (count > 0)
            {
                var items = _dependentDefinedNames._innerArray;
                for (int i = 0; i < count; i++)
                {
                    ref var item = ref items[i];
                    IDefinedName definedName;
                    if (item.Workbook.TryGetDefinedName(item.Worksheet, item.Name, out definedName))
                    {
                        definedName.RefersToR1C1 = item.Formula;
                    }
                }

                _dependentDefinedNames.Clear();
            }

            if (definedNames != null)
            {
                definedNames.Clear();
            }
        }
    }

    internal struct DependentDefinedName
    {
        public ICalcWorkbook Workbook;
        public ICalcWorksheet Worksheet;
        public string Name;
        public string Formula;

        public DependentDefinedName(ICalcWorkbook workbook, ICalcWorksheet worksheet, string name, string formula)
        {
            Workbook = workbook;
            Worksheet = worksheet;
            Name = name;
            Formula = formula;
        }
    }

    internal struct DependentObject
    {
        public ICalcWorksheet Worksheet;
        public object Object;

        public DependentObject(ICalcWorksheet worksheet, object obj)
        {
            Worksheet = worksheet;
            Object = obj;
        }
    }

    /// <summary>
    /// Inclusive rectangle Row..Row2 by Column..Column2, with the formula text and type captured
    /// for it; RemoveDependentCells trims and splits these entries in place.
    /// </summary>
    internal struct DependentCellRange
    {
        public ICalcWorksheet Worksheet;
        public int Row;
        public int Column;
        public int Row2;
        public int Column2;
        public string Formula;
        public FormulaType FormulaType;

        public DependentCellRange(ICalcWorksheet worksheet, int row, int column, int row2, int column2, string formula, FormulaType formulaType)
        {
            Worksheet = worksheet;
            Row = row;
            Column = column;
            Row2 = row2;
            Column2 = column2;
            Formula = formula;
            FormulaType = formulaType;
        }
    }
}
