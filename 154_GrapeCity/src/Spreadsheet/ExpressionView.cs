/*
 * Caches formula results for a rectangular block of worksheet cells that all share one interned
 * expression, and hooks that block into the calculation engine's dependency and dirty tracking.
 * Construction registers expression ranges in the engine's untouched view node: one per column, or
 * a single range when every cell would get the same result. Reads go through the indexer or
 * GetLightweightCell, which either return a cached value or trigger a rebuild that evaluates,
 * records precedents and moves the range into the view calc node. Engine callbacks on the nested
 * column struct mark cached cells dirty and queue UI repaints. MoveToUntouchedCalcNode sends
 * ranges back to the untouched node, and Delete releases the ranges and the expression's reference
 * count.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.UI;

using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Covers the inclusive block from Row/Column to Row2/Column2. Cell indexes passed to the
    /// indexer and to GetLightweightCell are relative to Row and Column, so (0, 0) is the top-left
    /// cell of the block.
    /// </summary>
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class ExpressionView
    {
        /// <summary>
        /// Delete sets this to null. Most other members dereference it without a check, so they
        /// must not run after Delete.
        /// </summary>
        internal Worksheet _worksheet;
        /// <summary>
        /// The interned instance. Its engine reference count is raised once in duplicated mode, or
        /// once per column otherwise, and Delete and ReplaceExpression release the same count.
        /// </summary>
        internal Expression _expression;
        /// <summary>
        /// Reusable result object handed out by GetLightweightCell. Each call overwrites it, so a
        /// caller must read it before making the next call.
        /// </summary>
        ExpressionViewCell _value;
        /// <summary>
        /// One entry per column of the block, created only when results can differ per cell. It
        /// stays null in duplicated mode.
        /// </summary>
        internal ExpressionColumnView[] _columns;
        /// <summary>
        /// Used only in duplicated mode: a single column view at the block's first column, whose
        /// one cached slot serves every cell of the block.
        /// </summary>
        internal ExpressionColumnView _singleColumn;
        /// <summary>
        /// Absolute, inclusive bounds of the block on the worksheet.
        /// </summary>
        internal int _row;
        internal int _column;
        internal int _row2;
        internal int _column2;
        /// <summary>
        /// Derived at construction. For rows 5..9 and columns 2..3, _rowCount is 5 and _columnCount
        /// is 2.
        /// </summary>
        internal int _rowCount;
        internal int _columnCount;
        internal bool _adjusted;
        internal bool _isSelfHandleNonSplitableActions;

        /// <summary>
        /// _isDuplicatedResult chooses between one shared cached slot and per-column, per-row
        /// caches, and it is fixed at construction.
        /// </summary>
        internal bool _isDuplicatedResult,
                      _untouch;
        
        /// <summary>
        /// _visual gates QueueInvalidateUI. _preferEvaluatedReference makes reference results be
        /// stored as a rectangle instead of being read through to a value.
        /// </summary>
        bool 
            _visual,
            _preferEvaluatedReference; 

        /// <summary>
        /// row2 and column2 must not be smaller than row and column, because the derived counts
        /// size the cache arrays.
        /// </summary>
        internal ExpressionView( Worksheet worksheet, int row, int column, int row2, int column2, Expression expression, bool forceDuplicatedValue = false, bool visual = false )
        {
            _worksheet = worksheet;

            _row = row;
            _column = column;
            _row2 = row2;
            _column2 = column2;

            _rowCount = row2 - row + 1;
            _columnCount = column2 - column + 1;

            _visual = visual;

            // One shared result is used when it is forced, when the expression folds to a
            // constant, when it has neither the volatile nor any cell-dependency flag, or when the
            // block is a single cell. Example: a 3x2 block with a formula carrying none of those
            // flags gets one slot, while the same block with a volatile formula gets two columns
            // of three slots each.
            _isDuplicatedResult =
                forceDuplicatedValue || ( expression.CanOptimizeAsPrimitiveConstant() || ( expression._exprFlags & ( ExpressionFlags.Volatile | ExpressionFlags.CellDependencyFlags ) ) == 0 || _rowCount == 1 && _columnCount == 1 );

            var workbookSet = worksheet._workbookSet;

            var calcEngine = workbookSet._calcEngine;

            // Interning may return an existing equal expression. The field and the local then
            // refer to that shared instance, so reference counts are raised on it rather than on
            // the argument.
            _expression = expression = calcEngine.Intern( expression );

            _value = new ExpressionViewCell( worksheet );

            if( _isDuplicatedResult )
            {
                // One reference for the single expression range created below.
                expression.IncreaseRefCount();

                // Length 1, because every cell of the block reads slot 0.
                _singleColumn.SetData( this, column, 1, calcEngine.CreateExpressionRange() );

                var expressionRanges = calcEngine._expressionRanges;

                // The range spans all block rows at the first column and starts in the untouched
                // view node, so nothing is evaluated until the first read.
                expressionRanges[_singleColumn.ExpressionRangeIndex].SetViewExpression( _singleColumn, row, row2, expression );

                calcEngine._viewUntouchedCalcNode.AppendNewExpressionRange( expressionRanges, _singleColumn.ExpressionRangeIndex );
            }
            else
            {
                // One reference per column range, matched by Remove(_expression, _columnCount) in
                // Delete.
                expression.IncreaseRefCount( _columnCount );

                var columns = new ExpressionColumnView[_columnCount];

                // Each column gets its own expression range and a cache of _rowCount slots, all of
                // which start in the undefined state.
                for( var i = 0; i < _columnCount; i++ )
                    columns[i].SetData( this, column + i, _rowCount, calcEngine.CreateExpressionRange() );

                var expressionRanges = calcEngine._expressionRanges;

                // The ranges created in the first loop are wired up here; each covers rows
                // row..row2 at its own column.
                for( var i = 0; i < _columnCount; i++ )
                {
                    var index = columns[i].ExpressionRangeIndex;

                    expressionRanges[index].SetViewExpression( columns[i], row, row2, expression );

                    calcEngine._viewUntouchedCalcNode.AppendNewExpressionRange( expressionRanges, index );
                }

                // Published only after every column is registered.
                _columns = columns;
            }
        }

        /// <summary>
        /// Read during rebuilds and stores. Changing it does not clear cached values, so it affects
        /// only values stored afterwards.
        /// </summary>
        public bool PreferEvaluatedReference { get { return _preferEvaluatedReference; } set { _preferEvaluatedReference = value; } }

        public int Row { get { return _row; } }

        public int Column { get { return _column; } }

        public int Row2 { get { return _row2; } }

        public int Column2 { get { return _column2; } }

        /// <summary>
        /// Removes each range's precedents and then the range itself, and drops the expression
        /// reference count taken at construction or in ReplaceExpression. Because _worksheet is
        /// cleared at the end, a second call does nothing.
        /// </summary>
        public void Delete()
        {
            if( _worksheet != null )
            {
                var calcEngine = _worksheet._workbookSet._calcEngine;

                var expressionRanges = calcEngine._expressionRanges;

                if( _isDuplicatedResult )
                {
                    calcEngine.RemovePrecedentsPrivate( _singleColumn.ExpressionRangeIndex );
                    calcEngine.RemoveExpressionRange( _singleColumn.ExpressionRangeIndex );

                    calcEngine.Remove( _expression );
                }
                else
                {
                    for( var i = 0; i < _columnCount; i++ )
                    {
                        var expressionRangeIndex = _columns[i].ExpressionRangeIndex;
                        calcEngine.RemovePrecedentsPrivate( expressionRangeIndex );
                        calcEngine.RemoveExpressionRange( expressionRangeIndex );
                    }
                    calcEngine.Remove( _expression, _columnCount );
                }

                _expression = null;
                _worksheet = null;
            }
        }

        /// <summary>
        /// Sends every range of this view that has left the untouched node back to it, marking its
        /// cached cells dirty and queueing repaints. nextExprRangeIndex is the caller's cursor into
        /// the engine's range list. If the range being moved is the cursor, the cursor is advanced
        /// to that range's successor before the move relinks the range.
        /// </summary>
        internal void MoveToUntouchedCalcNode( ref int nextExprRangeIndex )
        {
            var worksheet = _worksheet;

            var workbookSet = worksheet._workbookSet;

            var calcEngine = workbookSet._calcEngine;

            var expressionRanges = calcEngine._expressionRanges;

            if( _isDuplicatedResult )
            {
                var index = _singleColumn.ExpressionRangeIndex;

                // Ranges that are already untouched are skipped, so a repeated call does no work
                // and queues no repaint.
                if( expressionRanges[index].CalcNodeType != CalcNodeType.ViewUntouched )
                {
                    if( index == nextExprRangeIndex )
                        nextExprRangeIndex = expressionRanges[index]._nextIndex;

                    // Marks slot 0 dirty; in duplicated mode the row arguments play no part.
                    _singleColumn.SetDirty( _row, _row2, false, false );

                    calcEngine.MoveToUntouchedViewCalcNode( index );

                    // Repaints the whole block, since its single value feeds every cell.
                    if( workbookSet._isUIManagerAttached )
                        workbookSet._uiManager.QueueInvalidate( worksheet, _row, _column, _row2, _column2, ActionCategory.General, null );
                }
            }
            else
            {
                var isUIManagerAttached = workbookSet._isUIManagerAttached;

                // startColumn..column is the current run of adjacent moved columns, with -1
                // meaning no run yet. Each run is flushed as one invalidation. Example: if columns
                // 3, 4 and 6 move, the code queues 3..4 when it reaches 6, then 6..6 after the
                // loop.
                var startColumn = -1;
                var column = -1;

                var columns = _columns;

                for( var i = 0; i < _columnCount; i++ )
                {
                    var index = columns[i].ExpressionRangeIndex;

                    if( expressionRanges[index].CalcNodeType != CalcNodeType.ViewUntouched )
                    {
                        if( index == nextExprRangeIndex )
                            nextExprRangeIndex = expressionRanges[index]._nextIndex;

                        columns[i].SetDirty( _row, _row2, false, false );

                        calcEngine.MoveToUntouchedViewCalcNode( index );

                        if( isUIManagerAttached )
                        {
                            if( startColumn == -1 )
                                startColumn = column = columns[i].ColumnIndex;
                            else
                            {
                                var columnIndex = columns[i].ColumnIndex;

                                // A gap ends the run: the run is flushed and a new one starts at
                                // this column.
                                if( column + 1 == columnIndex )
                                    column++;
                                else
                                {
                                    workbookSet._uiManager.QueueInvalidate( worksheet, _row, startColumn, _row2, column, ActionCategory.General, null );
                                    startColumn = column = columnIndex;
                                }
                            }
                        }
                    }
                }

                // Flushes the last run, if any column moved.
                if( isUIManagerAttached && startColumn != -1 )
                    workbookSet._uiManager.QueueInvalidate( worksheet, _row, startColumn, _row2, column, ActionCategory.General, null );
            }
        }

        /// <summary>
        /// Returns the shared _value object, which the next call overwrites; use the indexer for an
        /// independent result. Unlike the indexer, this path recalculates dirty cells regardless of
        /// the calculation mode.
        /// </summary>
        public ExpressionViewCell GetLightweightCell( int row, int column )
        {
            return GetLightweightCellInternal( row, column, false );
        }

        /// <summary>
        /// When resetCaching is set, the cell is recalculated and then marked undefined again, so
        /// later reads do not use the stored slot and recalculate instead.
        /// </summary>
        internal ExpressionViewCell GetLightweightCellInternal( int row, int column, bool resetCaching )
        {
            var worksheet = _worksheet;
            var calcEngine = worksheet._workbookSet._calcEngine;

            calcEngine.StartGettingFormulaValues( false, true, true );

            if( _isDuplicatedResult )
            {
                if( resetCaching )
                {
                    // Duplicated mode ignores row and column, because all cells read slot 0.
                    CalculateRebuild( _value.Value );
                    _singleColumn._evaluatedCellValues[0]._calculationState = EvaluatedCellValue.CALCULATION_STATE_UNDEFINED;
                }
                else
                {
                    // Taken by reference so that SetValue copies straight from the stored slot.
                    ref var value = ref _singleColumn._evaluatedCellValues[0];
                    switch( value._calculationState )
                    {
                        case EvaluatedCellValue.CALCULATION_STATE_UNDEFINED:
                            CalculateRebuild( _value.Value );
                            break;
                        case EvaluatedCellValue.CALCULATION_STATE_DIRTY:
                            CalculateRebuild( _value.Value );
                            break;
                        default:
                            _value.SetValue( ref value );
                            break;
                    }
                }
            }
            else
            {
                if( resetCaching )
                {
                    CalculateCellRebuild( row, column, _value );
                    // row and column are block-relative and index the arrays directly, so indexes
                    // outside the block throw IndexOutOfRangeException.
                    _columns[column]._evaluatedCellValues[row]._calculationState = EvaluatedCellValue.CALCULATION_STATE_UNDEFINED;
                }
                else
                {
                    ref var value = ref _columns[column]._evaluatedCellValues[row];

                    switch( value._calculationState )
                    {
                        case EvaluatedCellValue.CALCULATION_STATE_UNDEFINED:
                            CalculateCellRebuild( row, column, _value );
                            break;
                        case EvaluatedCellValue.CALCULATION_STATE_DIRTY:
                            CalculateCellRebuild( row, column, _value );
                            break;
                        default:
                            _value.SetValue( ref value );
                            break;
                    }
                }
            }

            return _value;
        }

        /// <summary>
        /// Returns a new ExpressionViewCell on each call. An undefined cell is always calculated. A
        /// dirty cell is recalculated only when the engine reports automatic calculation for this
        /// worksheet; otherwise its stale cached value is returned.
        /// </summary>
        public ExpressionViewCell this[int row, int column]
        {
            get
            {
                var worksheet = _worksheet;
                var calcEngine = worksheet._workbookSet._calcEngine;
                // Checked once per read, it decides whether a dirty cell is recalculated or served
                // as cached.
                var isAutoCalculation = calcEngine.IsAutoCalculation( worksheet, true, false );

                calcEngine.StartGettingFormulaValues( false, true, true );

                var result = new ExpressionViewCell( _worksheet );

                if( _isDuplicatedResult )
                {
                    // A copy is enough because it is only read; recalculation writes through the
                    // field, not through this copy.
                    var value = _singleColumn._evaluatedCellValues[0];
                    
                    switch( value._calculationState )
                    {
                        case EvaluatedCellValue.CALCULATION_STATE_UNDEFINED:
                            CalculateRebuild( result.Value );
                            break;
                        case EvaluatedCellValue.CALCULATION_STATE_DIRTY:
                            if( isAutoCalculation )
                                CalculateRebuild( result.Value );
                            else 
                                result.SetValue( ref value );
                            break;
                        default:
                            result.SetValue( ref value );
                            break;
                    }
                }
                else
                {
                    var value = _columns[column]._evaluatedCellValues[row];
                    
                    switch( value._calculationState )
                    {
                        case EvaluatedCellValue.CALCULATION_STATE_UNDEFINED:
                            CalculateCellRebuild( row, column, result );
                            break;
                        case EvaluatedCellValue.CALCULATION_STATE_DIRTY:
                            if( isAutoCalculation )
                                CalculateCellRebuild( row, column, result );
                            else 
                                result.SetValue( ref value );
                            break;
                        default:
                            result.SetValue( ref value );
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Evaluates one block-relative cell directly into result at its absolute position, without
        /// touching the cache, the dependency graph or the calc nodes.
        /// </summary>
        internal void CalculateCell( int row, int column, Value result )
        {
            var evaluationContext = _worksheet._workbookSet._calcEngine._evaluationContext;

            _worksheet._workbookSet._calcEngine.StartGettingFormulaValues( false, true, true );

            evaluationContext.EnterContext( _worksheet, _row + row, _column + column, true );
            evaluationContext._indexesWrappingEnabled = true;

            // Circular evaluation is enabled only for this call, and the caller's flag is restored
            // afterwards.
            var continueIfCircular = evaluationContext._continueIfCircular;
            evaluationContext._continueIfCircular = true;
            _expression.EvaluateCore( evaluationContext, result, true );
            evaluationContext._continueIfCircular = continueIfCircular;

            // An error recorded in the context takes precedence over whatever the expression wrote
            // into result.
            if( evaluationContext.Error != CalcError.None )
                result.SetValue( evaluationContext.Error );

            evaluationContext.ExitContext( true );
        }

        /// <summary>
        /// While the column's range is untouched, the first read rebuilds the whole column: every
        /// row is evaluated, its precedents are recorded, and the range joins the view calc node.
        /// Once the range is in a calc node, only the requested cell is evaluated and stored, and
        /// no dependencies are recorded again.
        /// </summary>
        void CalculateCellRebuild( int row, int column, ExpressionViewCell value )
        {
            var calcEngine = _worksheet._workbookSet._calcEngine;
            var expressionRanges = calcEngine._expressionRanges;

            var columns = _columns;

            var index = columns[column].ExpressionRangeIndex;

            if( expressionRanges[index].CalcNodeType == CalcNodeType.ViewUntouched )
            {
                columns[column].CalculateRebuild( value.Value );

                // Volatile ranges go into the first part of the view node; all other ranges are
                // appended at the end.
                if( ( expressionRanges[index].Expression._exprFlags & ExpressionFlags.Volatile ) != 0 )
                    calcEngine._viewCalcNode.AppendExpressionRangeInFirstPart( expressionRanges, index );
                else
                    calcEngine._viewCalcNode.AppendExpressionRange( expressionRanges, index );

                // The rebuild filled the column cache, so the requested cell is copied out of it.
                if( _isDuplicatedResult )
                    value.SetValue( ref _singleColumn._evaluatedCellValues[0] );
                else
                    value.SetValue( ref columns[column]._evaluatedCellValues[row] );
            }
            else
            {
                var evaluationContext = calcEngine._evaluationContext;

                evaluationContext.EnterContext( _worksheet, _row + row, _column + column, true );
                evaluationContext._indexesWrappingEnabled = true;

                var continueIfCircular = evaluationContext._continueIfCircular;
                evaluationContext._continueIfCircular = true;
                _expression.EvaluateCore( evaluationContext, value.Value, true );
                evaluationContext._continueIfCircular = continueIfCircular;

                // On error, both the returned value and the cache slot hold the error, and the
                // slot is marked evaluated.
                if( evaluationContext._calcError != CalcError.None )
                {
                    value.Value.SetValue( evaluationContext._calcError );
                    columns[column]._evaluatedCellValues[row].SetValue( evaluationContext._calcError );
                }
                else
                {
                    // The shared evaluation context's empty-cell type is set to this view's choice
                    // only while the value is stored, then restored for other users of the
                    // context.
                    var emptyCellEvaluatedType = evaluationContext.EMPTY_CELL_EVALUATED_TYPE;
                    evaluationContext.EMPTY_CELL_EVALUATED_TYPE = this.EmptyCellEvaluatedType;
                    columns[column]._evaluatedCellValues[row].SetValue( evaluationContext, value.Value, PreferEvaluatedReference );
                    evaluationContext.EMPTY_CELL_EVALUATED_TYPE = emptyCellEvaluatedType;
                }

                evaluationContext.ExitContext( true );
            }
        }

        /// <summary>
        /// Zero by default, and derived views can override it. It is applied only on the per-column
        /// paths, not when the single shared result is stored.
        /// </summary>
        private protected virtual FormulaData.ValueType EmptyCellEvaluatedType => FormulaData.ValueType.Zero;

        /// <summary>
        /// Marks every cached cell of the block dirty. Only cells in the evaluated state change, so
        /// undefined cells stay undefined and repaints are queued only for cells that held a value.
        /// </summary>
        internal void SetDirty()
        {
            if( _isDuplicatedResult )
                _singleColumn.SetDirty( 0, false );
            else
                for( var i = 0; i < _columnCount; i++ )
                    _columns[i].SetDirty( _row, _row2, false, false );
        }

        /// <summary>
        /// Duplicated-mode counterpart of CalculateCellRebuild, always working on slot 0 at the
        /// block's top-left cell. The first read rebuilds the single range and moves it to the view
        /// calc node; later reads evaluate directly into result and slot 0.
        /// </summary>
        void CalculateRebuild( Value result )
        {
            var calcEngine = _worksheet._workbookSet._calcEngine;
            var expressionRanges = calcEngine._expressionRanges;

            var exprRangeIndex = _singleColumn.ExpressionRangeIndex;

            if( expressionRanges[exprRangeIndex].CalcNodeType == CalcNodeType.ViewUntouched )
            {
                _singleColumn.CalculateRebuild( result );

                if( ( expressionRanges[exprRangeIndex].Expression._exprFlags & ExpressionFlags.Volatile ) != 0 )
                    calcEngine._viewCalcNode.AppendExpressionRangeInFirstPart( expressionRanges, exprRangeIndex );
                else
                    calcEngine._viewCalcNode.AppendExpressionRange( expressionRanges, exprRangeIndex );
            }
            else
            {
                var evaluationContext = calcEngine._evaluationContext;

                evaluationContext.EnterContext( _worksheet, _row, _column, true );
                evaluationContext._indexesWrappingEnabled = true;

                var continueIfCircular = evaluationContext._continueIfCircular;
                evaluationContext._continueIfCircular = true;
                _expression.EvaluateCore( evaluationContext, result, true );
                evaluationContext._continueIfCircular = continueIfCircular;

                // On error, slot 0 and result both receive the error; otherwise the value is
                // converted and stored under the reference preference.
                if( evaluationContext._calcError != CalcError.None )
                {
                    _singleColumn._evaluatedCellValues[0].SetValue( evaluationContext._calcError );
                    result.SetValue( evaluationContext._calcError );
                }
                else
                    _singleColumn._evaluatedCellValues[0].SetValue( evaluationContext, result, PreferEvaluatedReference );

                evaluationContext.ExitContext( true );
            }
        }

        /// <summary>
        /// Uses the block's top-left cell as the adjustment context. If the engine hands back the
        /// same instance, the view is left as it is and false is returned. Otherwise the new
        /// expression replaces the old one, every cached value is cleared, and true is returned.
        /// </summary>
        internal virtual bool AdjustExpression( ref AdjustExpressionData adjustData, CalculationEngine calcEngine, ref int nextExprRangeIndex )
        {
            adjustData.ContextColumn = _column;
            adjustData.ContextRow = _row;

            var result = calcEngine.AdjustExpression( _expression, ref adjustData );

            if( result == _expression )
                return false;

            ReplaceExpression( result, ref nextExprRangeIndex );

            return true;
        }

        /// <summary>
        /// Same pattern for a changed defined name: an unchanged instance returns false, and
        /// anything else replaces the expression and returns true.
        /// </summary>
        internal bool RefreshDefinedName( IDefinedName definedName, FormulaEngine engine, ref int nextExprRangeIndex )
        {
            bool updated = false;
            
            var result = _expression.RefreshDefinedName(definedName, null, engine, true, ref updated, false);

            if( result == _expression )
                return false;

            ReplaceExpression( result, ref nextExprRangeIndex );

            return true;
        }

        /// <summary>
        /// With no workbook-level name, it returns true and leaves the expression untouched.
        /// Otherwise it rewrites the expression if the removal changes it, and returns false either
        /// way.
        /// </summary>
        internal bool OnDefinedNameRemoved( DefinedName removedDefinedName, DefinedName workbookDefinedName, FormulaEngine engine, ref int nextExprRangeIndex )
        {
            if( workbookDefinedName != null )
            {
                var result = _expression.OnRemovedDefinedName( removedDefinedName, workbookDefinedName, engine );
                if( result != _expression )
                    ReplaceExpression( result, ref nextExprRangeIndex );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Interns the new expression and raises its count before the old one is released, so an
        /// instance that is both the old and the new expression stays referenced throughout. Every
        /// range is pointed at the new expression, and the caches are reset to the default value,
        /// whose state byte means undefined, so the next read recalculates. Ranges keep whichever
        /// calc node they are in.
        /// </summary>
        internal virtual void ReplaceExpression( Expression expression, ref int nextExprRangeIndex )
        {
            var calcEngine = _worksheet._workbookSet._calcEngine;

            expression = calcEngine.Intern( expression );

            if( _isDuplicatedResult )
            {
                expression.IncreaseRefCount();

                calcEngine.Remove( _expression );

                // The single range now evaluates the new expression, and slot 0 is reset just
                // below.
                calcEngine._expressionRanges[_singleColumn.ExpressionRangeIndex].Expression = expression;
                _expression = expression;

                _singleColumn._evaluatedCellValues[0] = default( EvaluatedCellValue );
            }
            else
            {
                expression.IncreaseRefCount( _columnCount );

                calcEngine.Remove( _expression, _columnCount );

                var expressionRanges = calcEngine._expressionRanges;
                for( var i = 0; i < _columnCount; i++ )
                    expressionRanges[_columns[i].ExpressionRangeIndex].Expression = expression;
                _expression = expression;

                // Array.Clear writes the default value, which resets each slot to the undefined
                // state.
                for( var i = 0; i < _columnCount; i++ )
                    Array.Clear( _columns[i]._evaluatedCellValues, 0, _rowCount );
            }
        }

        /// <summary>
        /// Does nothing unless the view was created as visual. A negative column widens the repaint
        /// to every column of the block. Rows are absolute worksheet rows, and the view itself is
        /// passed along with the request.
        /// </summary>
        internal virtual void QueueInvalidateUI( int column, int row, int row2 )
        {
            if( _visual )
            {
                int column2;

                if( column < 0 )
                {
                    column = _column;
                    column2 = _column2;
                }
                else
                    column2 = column;

                var worksheet = _worksheet;

                worksheet._workbookSet._uiManager.QueueInvalidate( worksheet, row, column, row2, column2, ActionCategory.General, this );
            }
        }

        /// <summary>
        /// Per-column adapter that the engine calls through IExpressionRangeContainer. It owns the
        /// cache for one column of the block and turns engine notifications into cache state
        /// changes. Copies of this struct share the same _evaluatedCellValues array, so state
        /// changes made through a copy still land in the same slots. SetData, however, must run on
        /// the stored instance, which is why it is called on the array element or on the field.
        /// </summary>
        [StructLayout( LayoutKind.Auto )]
        internal struct ExpressionColumnView : IExpressionRangeContainer
        {
            internal ExpressionView ExpressionView;

            /// <summary>
            /// Slot i holds row _row + i of this column; in duplicated mode the array has a single
            /// slot.
            /// </summary>
            internal EvaluatedCellValue[] _evaluatedCellValues;

            /// <summary>
            /// Absolute worksheet column of this view.
            /// </summary>
            internal int ColumnIndex;
            /// <summary>
            /// Index of this column's range in the engine's _expressionRanges array.
            /// </summary>
            internal int ExpressionRangeIndex;

            internal void SetData( ExpressionView expressionView, int columnIndex, int length, int exprRangeIndex )
            {
                this.ExpressionView = expressionView;
                this.ColumnIndex = columnIndex;
                this.ExpressionRangeIndex = exprRangeIndex;
                _evaluatedCellValues = new EvaluatedCellValue[length];
            }

            Workbook IExpressionRangeContainer.GetWorkbook() => ExpressionView._worksheet._workbook;

            public ColumnData ColumnData => ExpressionView._worksheet._dataStorage.GetColumn( ColumnIndex );
            public Worksheet GetWorksheet() => ExpressionView._worksheet;
            public int GetColumnIndex() => ColumnIndex;

            ExpressionRangeType IExpressionRangeContainer.Type => ExpressionRangeType.ViewCells;

            /// <summary>
            /// Evaluates this column's range starting at the range's own start row, recording each
            /// evaluated row's precedents with the engine through AddDependencies. The single-cell
            /// flag and the context are restored before returning.
            /// </summary>
            public void CalculateRebuild( Value result )
            {
                var worksheet = ExpressionView._worksheet;
                var calcEngine = worksheet._workbookSet._calcEngine;
                var expressionRanges = calcEngine._expressionRanges;

                ref var exprRange = ref expressionRanges[ExpressionRangeIndex];

                var startRow = exprRange._startRow;

                var column = ColumnIndex;

                var evaluationContext = calcEngine._evaluationContext;

                evaluationContext.EnterContext( worksheet, startRow, column, true );
                evaluationContext._indexesWrappingEnabled = true;

                // Returns the previous single-cell flag, which is put back at the end.
                var isCalculatingSingleCellFormula = evaluationContext.RequestSingleCellEvaluating();

                if( ExpressionView._isDuplicatedResult )
                {
                    var continueIfCircular = evaluationContext._continueIfCircular;
                    evaluationContext._continueIfCircular = true;
                    exprRange.Expression.EvaluateRebuild( evaluationContext, result );
                    evaluationContext._continueIfCircular = continueIfCircular;

                    // In duplicated mode the expression is evaluated once, and dependencies are
                    // recorded against the start row only.
                    var length = evaluationContext.PrecedentNodeLength;
                    if( length != 0 )
                        calcEngine.AddDependencies( worksheet, ExpressionRangeIndex, startRow, evaluationContext.PrecedentNodes, length, ref evaluationContext.SortedPrecedentNodes, false, PrecedentFlags.None );

                    if( evaluationContext._calcError != CalcError.None )
                    {
                        ExpressionView._singleColumn._evaluatedCellValues[0].SetValue( evaluationContext._calcError );

                        result.SetValue( evaluationContext._calcError );

                        // Clears the context error so it does not carry into later evaluations
                        // that share the context.
                        evaluationContext._calcError = CalcError.None;
                    }
                    else
                        ExpressionView._singleColumn._evaluatedCellValues[0].SetValue( evaluationContext, result, ExpressionView._preferEvaluatedReference );
                }
                else
                {
                    var emptyCellEvaluatedType = ExpressionView.EmptyCellEvaluatedType;
                    var columns = ExpressionView._columns;
                    // Converts the absolute column back to a position in the parent's _columns
                    // array. Example: for a block starting at column 4, column 6 gives index 2.
                    var columnIndex = column - ExpressionView._column;
                    var preferEvaluatedReference = ExpressionView._preferEvaluatedReference;

                    // Each row is evaluated at its own position and gets its own dependency
                    // registration.
                    for( int row = startRow, endRow = exprRange._endRow; row <= endRow; row++ )
                    {
                        evaluationContext.EnterContextless( worksheet, row, column );

                        var continueIfCircular = evaluationContext._continueIfCircular;
                        evaluationContext._continueIfCircular = true;
                        exprRange.Expression.EvaluateRebuild( evaluationContext, result );
                        evaluationContext._continueIfCircular = continueIfCircular;

                        var length = evaluationContext.PrecedentNodeLength;
                        if( length != 0 )
                            calcEngine.AddDependencies( worksheet, ExpressionRangeIndex, row, evaluationContext.PrecedentNodes, length, ref evaluationContext.SortedPrecedentNodes, false, PrecedentFlags.None );

                        // The range was created starting at _row, so row - startRow is the slot
                        // index. With startRow 10, row 13 is stored in slot 3.
                        var index = row - startRow;

                        if( evaluationContext._calcError != CalcError.None )
                        {
                            columns[columnIndex]._evaluatedCellValues[index].SetValue( evaluationContext._calcError );

                            result.SetValue( evaluationContext._calcError );

                            // Reset for each row, so one failing row does not mark the next row as
                            // failed.
                            evaluationContext._calcError = CalcError.None;
                        }
                        else
                        {
                            var save = evaluationContext.EMPTY_CELL_EVALUATED_TYPE;
                            evaluationContext.EMPTY_CELL_EVALUATED_TYPE = emptyCellEvaluatedType;

                            columns[columnIndex]._evaluatedCellValues[index].SetValue( evaluationContext, result, preferEvaluatedReference );

                            evaluationContext.EMPTY_CELL_EVALUATED_TYPE = save;
                        }
                    }
                }

                evaluationContext._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
                evaluationContext.ExitContext( true );
            }

            /// <summary>
            /// This and the other engine-facing overloads below drop their extra data and forward
            /// to the range version with both flags false.
            /// </summary>
            public void SetDirty( int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched = false )
            {
                SetDirty( startRow, endRow, false, false );
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void SetDirtyRebuild( int startRow, int endRow, ref DependentCellsData dependentCellsData )
            {
                SetDirty( startRow, endRow, false, false );
            }

            void IExpressionRangeContainer.SetDirty4SpillErrorCells( int startRow, int endRow, ref DependentCellsData dependentCellsData, bool movingUntouched )
            {
                SetDirty( startRow, endRow, false, false );
            }

            public void SetDirty( int startRow, int endRow, bool directProcess, bool movingUntouched, ref int nextExprRangeIndex )
            {
                SetDirty( startRow, endRow, directProcess, movingUntouched );
            }

            /// <summary>
            /// startRow and endRow are absolute, inclusive worksheet rows. Only slots in the
            /// evaluated state become dirty; undefined slots hold nothing stale, so they are left
            /// alone.
            /// </summary>
            public void SetDirty( int startRow, int endRow, bool directProcess, bool movingUntouched = false )
            {
                if( ExpressionView._isDuplicatedResult )
                {
                    // In duplicated mode the row range is ignored, and any change repaints the
                    // whole block.
                    if( _evaluatedCellValues[0]._calculationState == EvaluatedCellValue.CALCULATION_STATE_EVALUATED )
                    {
                        if( IsUIManagerAttached() )
                        {
                            _evaluatedCellValues[0]._calculationState = EvaluatedCellValue.CALCULATION_STATE_DIRTY;

                            ExpressionView.QueueInvalidateUI( -1, ExpressionView._row, ExpressionView._row2 );
                        }
                        else
                            _evaluatedCellValues[0]._calculationState = EvaluatedCellValue.CALCULATION_STATE_DIRTY;
                    }
                }
                else
                {
                    var values = _evaluatedCellValues;

                    int rowBase;
                    // length is the relative index of endRow, so the loops run over relative
                    // slots. Example: for a block starting at row 10, startRow 12 and endRow 14
                    // visit slots 2 to 4.
                    var length = endRow - ( rowBase = ExpressionView._row );

                    if( IsUIManagerAttached() )
                    {
                        // Tracks the first and last slot that actually changed, so one repaint
                        // covers them, converted back to absolute rows. Unchanged rows between
                        // them are repainted as well.
                        var markedDirty = false;
                        int startMarkedDirty = -1, endMarkedDirty = 0;

                        for( var row = startRow - rowBase; row <= length; row++ )
                        {
                            if( values[row]._calculationState == EvaluatedCellValue.CALCULATION_STATE_EVALUATED )
                            {
                                values[row]._calculationState = EvaluatedCellValue.CALCULATION_STATE_DIRTY;

                                markedDirty = true;

                                if( startMarkedDirty == -1 )
                                    startMarkedDirty = row;

                                endMarkedDirty = row;
                            }
                        }

                        if( markedDirty )
                            ExpressionView.QueueInvalidateUI( ColumnIndex, startMarkedDirty + rowBase, endMarkedDirty + rowBase );
                    }
                    else
                    {
                        for( var row = startRow - rowBase; row <= length; row++ )
                            if( values[row]._calculationState == EvaluatedCellValue.CALCULATION_STATE_EVALUATED )
                                values[row]._calculationState = EvaluatedCellValue.CALCULATION_STATE_DIRTY;
                    }
                }
            }

            public void SetDirtyOnly( int startRow, int endRow, bool collapseFirstSpilledColumn ) {
	            SetDirty( startRow, endRow, false, false );
            }

            public void MarkCellDirty( int startRow, int endRow ) => SetDirty( startRow, endRow, false, false );

            /// <summary>
            /// rowIndex is an absolute worksheet row. A single changed slot repaints just that
            /// cell, while duplicated mode repaints the whole block.
            /// </summary>
            public void SetDirty( int rowIndex, bool movingUntouched = false )
            {
                if( ExpressionView._isDuplicatedResult )
                {
                    if( _evaluatedCellValues[0]._calculationState == EvaluatedCellValue.CALCULATION_STATE_EVALUATED )
                    {
                        _evaluatedCellValues[0]._calculationState = EvaluatedCellValue.CALCULATION_STATE_DIRTY;

                        if( IsUIManagerAttached() )
                            ExpressionView.QueueInvalidateUI( -1, ExpressionView._row, ExpressionView._row2 );
                    }
                }
                else
                {
                    var values = _evaluatedCellValues;

                    var row = rowIndex - ExpressionView._row;

                    if( values[row]._calculationState == EvaluatedCellValue.CALCULATION_STATE_EVALUATED )
                    {
                        values[row]._calculationState = EvaluatedCellValue.CALCULATION_STATE_DIRTY;

                        if( IsUIManagerAttached() )
                            ExpressionView.QueueInvalidateUI( ColumnIndex, rowIndex, rowIndex );
                    }
                }
            }

            /// <summary>
            /// Always reports true after marking the row.
            /// </summary>
            public bool SetDirty( int rowIndex, ref DependentCellsData dependentCellsData )
            {
                SetDirty( rowIndex, dependentCellsData.MovingCircularToUntouched );
                return true;
            }

            public void SetDirtyVolatileCells( int startRow, int endRow ) => SetDirty( startRow, endRow, false, false );

            /// <summary>
            /// Read on each call, so attaching or detaching the UI manager takes effect at once.
            /// </summary>
            bool IsUIManagerAttached() => ExpressionView._worksheet._workbookSet._isUIManagerAttached;

            void IExpressionRangeContainer.OnDefinedNameUpdated( Expression newExpression )
            {
            }
        }

        /// <summary>
        /// Tagged union for one cached result: _valueType says which overlapping member is
        /// meaningful, and _calculationState holds undefined, evaluated or dirty. Value, Boolean,
        /// Error and Row share offset 0, so writing one overwrites the others, and Text and
        /// ReferenceSource share offset 16. The all-zero default reads as undefined, which
        /// ReplaceExpression and Array.Clear rely on to invalidate the cache.
        /// </summary>
        [StructLayout( LayoutKind.Explicit )]
        internal struct EvaluatedCellValue
        {
            public const byte CALCULATION_STATE_UNDEFINED = 0;
            public const byte CALCULATION_STATE_EVALUATED = 1;
            public const byte CALCULATION_STATE_DIRTY = 2;

            [FieldOffset( 0 )]
            internal double Value;

            [FieldOffset( 0 )]
            internal bool Boolean;

            [FieldOffset( 0 )]
            internal CalcError Error;

            /// <summary>
            /// Row, Column, RowCount and ColumnCount describe a stored reference rectangle and are
            /// meaningful only when _valueType is Reference.
            /// </summary>
            [FieldOffset( 0 )]
            internal int Row;
            [FieldOffset( 4 )]
            internal int Column;

            [FieldOffset( 8 )]
            internal int RowCount;

            [FieldOffset( 12 )]
            internal ushort ColumnCount;

            [FieldOffset( 14 )]
            internal FormulaData.ValueType _valueType;
            [FieldOffset( 15 )]
            internal byte _calculationState;

            [FieldOffset( 16 )]
            internal string Text;

            [FieldOffset( 16 )]
            internal IReferenceSource ReferenceSource;

            /// <summary>
            /// Stores an error in the shared offset-0 storage and marks the slot evaluated.
            /// </summary>
            internal void SetValue( CalcError error )
            {
                this.Error = error;
                _valueType = FormulaData.ValueType.Error;
                _calculationState = CALCULATION_STATE_EVALUATED;
            }

            /// <summary>
            /// Converts an engine Value into the cached form, looping until it reaches a kind it
            /// can store. Dates and time spans are stored as serial numbers and written back into
            /// result, so the caller sees the same number. Names, and references when they are not
            /// preferred, are read through the context and the loop runs again on the resulting
            /// value. Any other kind becomes CalcError.Value in both the slot and result.
            /// </summary>
            internal void SetValue( SpreadEvaluationContext evaluationContext, Value result, bool perferEvaluatedReference )
            {
                while( true )
                {
                    switch( result._valueType )
                    {
                        case ValueType.Empty:
                            // An empty result is stored as Null rather than as zero.
                            _valueType = FormulaData.ValueType.Null;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.Error:
                            Error = result._error;
                            _valueType = FormulaData.ValueType.Error;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.Boolean:
                            Boolean = result._boolean;
                            _valueType = FormulaData.ValueType.Logical;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.Text:
                            Text = result._text;
                            _valueType = FormulaData.ValueType.Text;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.Number:
                            Value = result._number;
                            _valueType = FormulaData.ValueType.Number;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.DateTime:
                            // Uses the context's 1904 date flag and compatibility setting, so the
                            // same date can become different numbers under different settings.
                            result.SetValue( Value = result._date.ToNumber( evaluationContext._date1904, evaluationContext.ExcelDateTimeCompatible ) );
                            _valueType = FormulaData.ValueType.Number;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.TimeSpan:
                            result.SetValue( Value = result._timeSpan.ToNumber() );
                            _valueType = FormulaData.ValueType.Number;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                        case ValueType.Name:
                            result.ReadValueFromNonPrimitiveWithoutRefChecking( evaluationContext );
                            continue;
                        case ValueType.Reference:
                        case ValueType.MultiReference:
                            // With the flag set, the reference is kept as a rectangle instead of
                            // being read through.
                            if( perferEvaluatedReference )
                            {
                                Row = result._row;
                                Column = result._column;
                                RowCount = result._row2 - Row + 1;
                                // The width is clamped to 65535. Example: columns 2..5 give
                                // ColumnCount 4, and rows 10..10 give RowCount 1.
                                ColumnCount = ( ushort )Math.Min( ushort.MaxValue, result._column2 - Column + 1 ); 

                                // A reference without a source takes the context's source, which
                                // is also set on result so that both agree.
                                if( result.ReferenceSource == null )
                                    result.SetReferenceSource( ReferenceSource = ( evaluationContext._contextRefSource ) );
                                else
                                    ReferenceSource = result.ReferenceSource;

                                _valueType = FormulaData.ValueType.Reference;
                                _calculationState = CALCULATION_STATE_EVALUATED;
                                return;
                            }
                            // Otherwise the reference is read through, and the loop restarts on
                            // the value it yields.
                            result.ReadValueFromNonPrimitiveWithoutRefChecking( evaluationContext );
                            continue;
                        default:
                            result.SetValue( Error = CalcError.Value );
                            _valueType = FormulaData.ValueType.Error;
                            _calculationState = CALCULATION_STATE_EVALUATED;
                            return;
                    }
                }
            }
        }
    }
}
