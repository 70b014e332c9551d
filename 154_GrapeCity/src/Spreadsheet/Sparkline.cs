/*
 * Represents one sparkline anchored at a single worksheet cell, whose data comes from a
 * SparklineDataSource formula. Setting DataRange links the source back to this sparkline and marks
 * the owning group's plot dirty. While the sparkline has a worksheet, location changes go through
 * the worksheet's Sparklines collection rather than by writing Row and Column directly. Copy, move
 * and row or column insert/remove operations each translate the data expression and build a new
 * data source from it.
 */
#nullable disable
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace GrapeCity.Spreadsheet
{
    [DebuggerDisplay("{Group==null?\"\":Group.Type.ToString(),nq}[{Row},{Column}]")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Sparkline : IEquatable<Sparkline>, ISparkline
    {
        private Worksheet _worksheet;
        private SparklineDataSource _dataRange;
        private int _row;
        private int _column;
        #region ctor
        /// <summary>
        /// Creates no data source; callers set DataRange afterwards.
        /// </summary>
        internal Sparkline(int row, int column, Worksheet worksheet)
        {
            Row = row;
            Column = column;
            _worksheet = worksheet;
        }

        /// <summary>
        /// Parses the formula in the group's worksheet, as A1 or R1C1 text according to
        /// isA1Reference.
        /// </summary>
        internal Sparkline(int row, int column, SparklineGroup sparklineGroup, string formula, bool isA1Reference = true) :
            this(row, column, sparklineGroup._worksheet)
        {
            DataRange = SparklineDataSource.Create(sparklineGroup._worksheet, formula, sparklineGroup, this, 0, isA1Reference);
        }
        #endregion
        public Worksheet Worksheet
        {
            get => _worksheet;
            // Assigning null only clears the field. A non-null worksheet rebinds any existing data
            // source to that worksheet's workbook and re-registers it with the calculation engine.
            internal set
            {
                if ((_worksheet = value) is object)
                {
                    SparklineDataSource ds = _dataRange;
                    if (ds is object)
                    {
                        ds._workbook = value._workbook;
                        ds.AttachToCalcEngine();
                    }
                }
            }
        }

        public int Row
        {
            get => _row;
            internal set => _row = value;
        }

        public int Column
        {
            get => _column;
            internal set => _column = value;
        }

        public SparklineDataSource DataRange
        {
            get => _dataRange;
            set
            {
                // Assigning null stores null without dirtying the group.
                if ((_dataRange = value) != null)
                {
                    value._sparkline = this;
                    Group?.DirtyPlotBy();
                }
            }
        }
        /// <summary>
        /// Asks the worksheet to refresh the one cell holding this sparkline; does nothing when
        /// detached.
        /// </summary>
        internal void NotifyUI()
        {
            var worksheet = _worksheet;
            if (worksheet != null)
            {
                int row = Row, column = Column;
                worksheet?.NotifyUIManager(row, column, row, column, ActionCategory.General, true, false);
            }
        }
        /// <summary>
        /// The clone has no worksheet and no group. Its data source carries only the reference
        /// text, in A1 form unless the workbook set's engine uses R1C1, resolved relative to this
        /// sparkline's cell.
        /// </summary>
        public Sparkline Clone()
        {
            Sparkline sl = new Sparkline(Row, Column, null);
            Worksheet worksheet = _worksheet;
            sl.DataRange = SparklineDataSource.Create(worksheet, (string)null, null, null, 0, true);
            sl.DataRange._refersTo = worksheet is null || worksheet._workbookSet._calcEngine.IsA1Reference ?
                DataRange.GetRefersTo(Row, Column) : DataRange.RefersToR1C1;
            return sl;
        }
        /// <summary>
        /// Equality is identity: two sparklines at the same cell with the same data are still
        /// unequal.
        /// </summary>
        public bool Equals(Sparkline other) => ReferenceEquals(this, other);

        #region ISparkline
        /// <summary>
        /// Parses and evaluates the text relative to this cell. The sparkline moves only when the
        /// result is a reference or address covering exactly one cell; any other text is silently
        /// ignored.
        /// </summary>
        void ISparkline.ModifyLocation(string a)
        {
            var row = Row;
            var col = Column;
            var e = _worksheet.ParseFormula(a, row, col);
            if (e is object)
            {
                _worksheet.Evaluate(row, col, e, out var exprVal, true);
                if (exprVal.ValueType == GrapeCity.CalcEngine.ValueType.Reference || exprVal.ValueType == GrapeCity.CalcEngine.ValueType.Address)
                {
                    RangeReference r = exprVal.GetAccessibleReference(null, 0);
                    if (r.IsOneCell())
                    {
                        _worksheet.Sparklines.MoveSparklineLocation(this, r.Row, r.Column, true);
                    }
                }
            }
        }
        void ISparkline.ModifyLocation(int a, int b) => ModifyLocation(a, b, true);
        /// <summary>
        /// When attached, the Sparklines collection performs the move so its lookup stays
        /// consistent; a detached sparkline just updates its own coordinates.
        /// </summary>
        public void ModifyLocation(int row, int column, bool notifyUI = false)
        {
            if (_worksheet is object)
            {
                _worksheet.Sparklines.MoveSparklineLocation(this, row, column, notifyUI);
            }
            else
            {
                Row = row;
                Column = column;
            }
        }
        /// <summary>
        /// Replaces the whole data source and parses sourceData against the current worksheet and
        /// group.
        /// </summary>
        public void ModifySourceData(string sourceData, bool notifyUI = false)
        {
            DataRange = SparklineDataSource.Create(_worksheet, sourceData, Group, this, 0);
            if (notifyUI) NotifyUI();
        }
        void ISparkline.ModifySourceData(string a) => ModifySourceData(a, true);
        /// <summary>
        /// Makes the reference absolute, then re-expresses it relative to this sparkline's cell
        /// before wrapping it with its source worksheet.
        /// </summary>
        internal void ModifySourceData(WorksheetReference sourceDataRef)
        {
            var r = sourceDataRef._range;
            var r2 = new RangeReference(r.Row, r.Column, CellRelation.Absolute, r.Row2, r.Column2, CellRelation.Absolute);
            r2.DeapplyContextCell(Row, Column);

            var exp = new SourceConstantOperatorExpression(new ReferenceSourceExpression(sourceDataRef.WorksheetInternal),
                RangeReferenceExpression.Create(ref r2),
                sourceDataRef.WorksheetInternal,
                r2);
            DataRange = SparklineDataSource.Create(_worksheet, exp, Group, this, 0);
        }

        public SparklineGroup Group { get; internal set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Tag { get; set; }

        /// <summary>
        /// Both accessors need an attached worksheet. The setter ignores any range larger than one
        /// cell.
        /// </summary>
        IRange ISparkline.Location
        {
            get
            {
                return _worksheet.Cells[Row, Column];
            }
            set
            {
                if (value.RowCount == 1 && value.ColumnCount == 1)
                {
                    _worksheet.Sparklines.MoveSparklineLocation(this, value.Row, value.Column, true);
                }
            }
        }

        string ISparkline.SourceData
        {
            get => DataRange.GetRefersTo(Row, Column);
            set => ModifySourceData(value, true);
        }
        #endregion

        /// <summary>
        /// Places the copy at this cell plus the offsets. Existing reference text is reparsed in
        /// the target; otherwise the expression is translated relative to the new cell and
        /// retargeted from the source to the target worksheet. For example, a sparkline at (2,3)
        /// with offsets (5,0) lands at (7,3).
        /// </summary>
        internal Sparkline CloneCopy(SparklineGroup targetSparklineGroup, int rowOfs, int colOfs, Worksheet targetWorksheet, ref AdjustExpressionData adjustData, bool acceptIndexesWrapping)
        {
            if (targetWorksheet == null) targetWorksheet = _worksheet;
            #region  new Sparkline 
            int row = Row + rowOfs;
            int column = Column + colOfs;
            var sparkline = new Sparkline(row, column, targetWorksheet);
            #endregion

            if (DataRange._refersTo is object)
                sparkline.DataRange = SparklineDataSource.Create(targetWorksheet, DataRange._refersTo, targetSparklineGroup, sparkline, 0);
            else
            {
                // The expression is deep-cloned only when the target worksheet differs, so it gets
                // the target workbook's formula engine; otherwise the original instance is passed
                // on to Translate.
                Expression exp = targetWorksheet != _worksheet ?
                    DataRange._expression?.CloneDeeply(targetWorksheet.Workbook.FormulaEngine) : DataRange._expression;
                if (exp is object)
                {
                    #region adjustData in code piece
                    adjustData.ContextRow = row;
                    adjustData.ContextColumn = column;
                    adjustData.CellSource = targetWorksheet;
                    #endregion
                    // adjustData is shared with the caller by ref, so its wrapping flag is
                    // restored after Translate.
                    bool flag = adjustData.IndexesWrappingEnabled;
                    adjustData.IndexesWrappingEnabled = acceptIndexesWrapping;
                    exp = exp.Translate(ref adjustData);
                    adjustData.IndexesWrappingEnabled = flag;

                    var sourceWs = Worksheet;
                    // Across workbook sets, the source sheet is looked up by workbook and sheet
                    // name in the target set; if the workbook is absent, the original source sheet
                    // is kept.
                    if (sourceWs._workbookSet != targetWorksheet._workbookSet)
                    {
                        var wb = targetWorksheet._workbookSet._workbooks[sourceWs._workbook.Name]; // name does count here
                        if (wb is object)
                        {
                            sourceWs = wb._worksheets[sourceWs.Name]; // name matters here too - in case of renaming
                        }
                    }
                    // Retargeting is skipped when source and target are the same sheet, or when
                    // the name lookup found no sheet.
                    if (sourceWs is object && sourceWs != targetWorksheet)
                    {
                        exp = CalculationEngine.RetargetReferenceSource(exp, sourceWs, targetWorksheet,
                        targetWorksheet._workbook._formulaEngine, true, null, null);
                    }
                }
                else exp = targetWorksheet.ParseFormula(DataRange._refersTo);
                sparkline.DataRange = SparklineDataSource.Create(targetWorksheet, exp, targetSparklineGroup, sparkline, 0);
            }
            return sparkline;
        }
        /// <summary>
        /// Unlike CloneCopy, the adjustment context is the old cell rather than the new one, and
        /// the new data source belongs to adjustData.TargetSource instead of this worksheet.
        /// </summary>
        internal Sparkline CloneMove(SparklineGroup targetSparklineGroup, int rowOfs, int colOfs, ref AdjustExpressionData adjustData)
        {
            #region  new Sparkline 
            int row = Row + rowOfs;
            int column = Column + colOfs;
            var sparkline = new Sparkline(row, column, _worksheet);
            #endregion
            Expression exp = DataRange._expression;
            #region adjustData in code piece
            adjustData.ContextRow = Row;
            adjustData.ContextColumn = Column;
            adjustData.CellSource = adjustData.ChangingSource;
            #endregion
            exp = exp.Move(ref adjustData);
            sparkline.DataRange = SparklineDataSource.Create((Worksheet)adjustData.TargetSource, exp, targetSparklineGroup, sparkline, 0);
            return sparkline;
        }
        /// <summary>
        /// Only row and column insertions and removals change the expression; other adjustment
        /// types fall through unchanged.
        /// </summary>
        internal void AdjustExpression(ref AdjustExpressionData adjustData)
        {
            Expression oldExp = DataRange._expression;
            Expression exp = oldExp;
            switch (adjustData.Type)
            {
                case AdjustType.InsertRows:
                    exp = oldExp.InsertRows(ref adjustData);
                    break;
                case AdjustType.InsertColumns:
                    exp = oldExp.InsertColumns(ref adjustData);
                    break;
                case AdjustType.RemoveRows:
                    exp = oldExp.RemoveRows(ref adjustData);
                    break;
                case AdjustType.RemoveColumns:
                    exp = oldExp.RemoveColumns(ref adjustData);
                    break;
                default: break;
            }
            // A changed expression is installed through the calc engine, and the group's plot is
            // marked dirty.
            if (oldExp is not null && oldExp != exp)
            {
                DataRange.SetExpression(_worksheet._workbookSet._calcEngine, exp);
                Group?.DirtyPlotBy();
            }
            else
            if (adjustData.NeedAddToUntouchCalNode)
            {
                var workbook = DataRange._workbook;
                var engine = workbook._workbookSet._calcEngine;
                var exprRangeIndex = DataRange._exprRangeIndex;

                // Index 0 means no registered expression range, so nothing moves; a range already
                // in the untouched node is also left alone.
                if (exprRangeIndex!=0 
                    && engine._expressionRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                    engine.MoveToUntouchedCalcNode(exprRangeIndex);
            }
        }
    }
}
