/*
 * Supplies the numeric series behind a sparkline, or behind a whole sparkline group when no single
 * sparkline is given. The formula arrives either as text registered through the workbook's names
 * or as an expression interned in the calc engine. The base numeric source gathers the values, and
 * OnCollectValues also caches their extremes, which MinValue and MaxValue return after forcing
 * evaluation. When a precedent changes, OnDirtied clears the cached values and notifies the
 * sparkline, or the group when there is none. Export writes the formula as an xm:f element unless
 * the source holds the bad-expression error.
 */
using System;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// スパークラインのデータソースです。
    /// </summary>
    public sealed class SparklineDataSource : NumericDataSource, IExpressionRangeContainer
    {
        /// <summary>
        /// Calls EnsureEvaluated first, so _a has been refreshed by OnCollectValues before it is
        /// read; MaxValue does the same for _b.
        /// </summary>
        public double MinValue
        {
            get
            {
                EnsureEvaluated();

                return this._a;
            }
        }

        public double MaxValue
        {
            get
            {
                EnsureEvaluated();

                return this._b;
            }
        }

        /// <summary>
        /// Private, so instances come only from the Create overloads. A null sparkline makes this a
        /// group-level source whose row and column context fall back to 0.
        /// </summary>
        private SparklineDataSource(SparklineGroup sparklineGroup, Sparkline sparkline, double emptyValue)
        {
            _sparklineGroup = sparklineGroup;
            _sparkline = sparkline;
            _emptyValue = emptyValue;
        }

        internal override string AutoGenerateNamePrefix => "_gcSparkDs_";

        private protected override bool TextAsZero
        {
            get { return false; }
        }

        internal override bool UseOriginContextCell => (_sparkline == null);

        /// <summary>
        /// With a worksheet, the source is registered as an external variable at the sparkline's
        /// cell, or at (0,0) without one, and null is returned if registration fails. Without a
        /// worksheet, the raw text is kept in _refersTo and nothing is registered.
        /// </summary>
        internal static SparklineDataSource Create(Worksheet worksheet, string formula, SparklineGroup sparklineGroup, Sparkline sparkline, double emptyValue, bool isA1Reference = true)
        {
            SparklineDataSource e = new SparklineDataSource(sparklineGroup, sparkline, emptyValue);

            if (worksheet != null)
            {
                Names names = worksheet._workbook._names;
                if (!names.AddExternalVariable(worksheet, (sparkline == null) ? 0 : sparkline.Row, (sparkline == null) ? 0 : sparkline.Column, null, e, formula, isA1Reference, ignoreVerifying: false))
                    return null;
            }
            else
            {
                e._refersTo = formula;
            }

            return e;
        }

        /// <summary>
        /// Derives the context cell from the sparkline, or uses (0,0), then uses the expression
        /// overload.
        /// </summary>
        internal static SparklineDataSource Create(Worksheet worksheet, Expression expression, SparklineGroup sparklineGroup, Sparkline sparkline, double emptyValue)
        {
            return Create(
                worksheet,
                sparkline == null ? 0 : sparkline.Row,
                sparkline == null ? 0 : sparkline.Column,
                expression,
                sparklineGroup,
                sparkline,
                emptyValue);
        }

        /// <summary>
        /// Unlike the text overload, this never returns null: an expression that is not accepted or
        /// cannot be registered leaves the source holding the BadExpression error instead.
        /// </summary>
        internal static SparklineDataSource Create(Worksheet worksheet, int row, int column, Expression expression, SparklineGroup sparklineGroup, Sparkline sparkline, double emptyValue)
        {
            SparklineDataSource e = new SparklineDataSource(sparklineGroup, sparkline, emptyValue);

            if (e.AcceptExpression(expression, row, column))
            {
                Workbook workbook = worksheet._workbook;

                Names names = workbook._names;
                if (names.AddExternalVariable(worksheet, row, column, null, e, (string)null, false))
                {
                    // Interning can return a shared instance; its reference count is raised so it
                    // stays alive while this source uses it.
                    expression = worksheet._workbookSet._calcEngine.Intern(expression);
                    expression.IncreaseRefCount();

                    e.SetData(workbook, expression, e.Name);
                    return e;
                }
            }

            e.SetData(worksheet._workbook, ErrorExpression.Get(CalcError.BadExpression), e.Name);
            return e;
        }

        protected override int Row => (_sparkline == null) ? 0 : _sparkline.Row;

        protected override int Column => (_sparkline == null) ? 0 : _sparkline.Column;

        private protected override Worksheet ConcreteContextWorksheet => _sparkline?.Worksheet;

        private protected override DisplayBlanksAs DisplayBlanksAs => _sparklineGroup.DisplayBlanksAs;

        private protected override bool DisplayHidden => _sparklineGroup.DisplayHidden;

        /// <summary>
        /// A stored 0 counts as "use zero" only when blanks display as zero. For example, with
        /// _emptyValue 0 and DisplayBlanksAs not Zero, NaN is returned, so blanks are missing
        /// points; a stored 5 is returned unchanged in every mode.
        /// </summary>
        internal override double EmptyValue
        {
            get
            {
                double r = _emptyValue;

                if (r == 0.0 && DisplayBlanksAs != DisplayBlanksAs.Zero)
                    return double.NaN;

                return r;
            }
        }

        private protected override bool RestrictsToNumeric => true;

        /// <summary>
        /// Runs on each evaluation, so the extremes cached in _a and _b always match the values
        /// just collected.
        /// </summary>
        private protected override double[] OnCollectValues(EvaluationContext c, Value v, double g, bool a)
        {
            double[] r = base.OnCollectValues(c, v, g, a);

            CalcHelper.MinMax(r, out _a, out _b);

            return r;
        }

        /// <summary>
        /// Always agrees to be marked dirty.
        /// </summary>
        protected override bool OnDirtying()
        {
            return true;
        }

        /// <summary>
        /// Notifies only when TryClearValues reports success. A sparkline gets priority, so its
        /// group is notified only for a group-level source.
        /// </summary>
        protected internal override void OnDirtied()
        {
            if (TryClearValues())
            {
                if (_sparkline != null)
                {
                    _sparkline.NotifyUI();
                    return;
                }

                _sparklineGroup?.NotifyUI();
            }
        }

        protected override bool IsAbsoluteReferencePreferred()
        {
            return false;
        }

        /// <summary>
        /// Marking dirty after the swap makes the next read re-evaluate the new expression.
        /// </summary>
        protected internal override void ChangeExpression(Expression newExpression)
        {
            base.ChangeExpression(newExpression);

            SetDirty(true, true);
        }

        internal override int GetContextRow()
        {
            return (_sparkline == null) ? 0 : _sparkline.Row;
        }

        /// <summary>
        /// Only edits on the sparkline's own worksheet can be refused. Example: with the sparkline
        /// at row 5, inserting or deleting cells at row 3 returns false, and at row 7 returns true;
        /// clears or moves touching its cell also return false. Group-level sources always allow
        /// adjustment.
        /// </summary>
        internal override bool CanAdjust(ref AdjustExpressionData adjustData)
        {
            if (_sparkline != null)
            {
                switch (adjustData.Type)
                {
                    case AdjustType.Clear:
                        return adjustData.ChangingSource != _sparkline.Worksheet || !adjustData.IsCellInSource(_sparkline.Row, _sparkline.Column);
                    case AdjustType.Move:
                        return adjustData.ChangingSource != _sparkline.Worksheet || !(adjustData.IsCellInSource(_sparkline.Row, _sparkline.Column) || adjustData.IsCellInTarget(_sparkline.Row, _sparkline.Column));
                    case AdjustType.InsertCellShiftDown:
                    case AdjustType.DeleteCellShiftUp:
                        return adjustData.ChangingSource != _sparkline.Worksheet || adjustData.Row > _sparkline.Row;
                    case AdjustType.InsertCellShiftRight:
                    case AdjustType.DeleteCellShiftLeft:
                        return adjustData.ChangingSource != _sparkline.Worksheet || adjustData.Column > _sparkline.Column;
                }
            }

            return true;
        }

        /// <summary>
        /// Temporarily makes the sparkline's cell, or the top-left of the group's unioned range,
        /// the context. The owning worksheet becomes the context and cell source, marked as not
        /// inside a defined name, then the base method runs.
        /// </summary>
        internal override bool AdjustExpression(ref AdjustExpressionData adjustData)
        {
            bool inDefinedName = adjustData.IsInDefinedName;
            int contextRow = adjustData.ContextRow;
            int contextColumn = adjustData.ContextColumn;
            IReferenceSource referenceSource = adjustData.ReferenceSource;
            ICalcWorksheet cellSource = adjustData.CellSource;
            Worksheet worksheet;
            if (_sparkline != null)
            {
                worksheet = _sparkline.Worksheet;
                adjustData.ContextRow = _sparkline.Row;
                adjustData.ContextColumn = _sparkline.Column;
            }
            else
            {
                worksheet = _sparklineGroup._worksheet;

                var rows = _sparklineGroup.GetUnionedRange();
                adjustData.ContextRow = rows.Row;
                adjustData.ContextColumn = rows.Column;
            }

            adjustData.ContextSource = worksheet;
            adjustData.CellSource = worksheet;
            adjustData.IsInDefinedName = false;

            bool result = base.AdjustExpression(ref adjustData);

            // The saved fields are put back, so later users of the same adjustData see the
            // caller's original context.
            adjustData.ContextSource = referenceSource;
            adjustData.CellSource = cellSource;
            adjustData.ContextRow = contextRow;
            adjustData.ContextColumn = contextColumn;
            adjustData.IsInDefinedName = inDefinedName;

            return result;
        }

        /// <summary>
        /// Unwraps a SourceRange to its right operand before checking for the error constant, so a
        /// source whose Create failed writes nothing.
        /// </summary>
        internal void Export(XmlWriter writer, int row, int column)
        {
            Expression expression = _expression;

            if (expression._exprType == ExpressionTypes.SourceRange)
                expression = ((SourceOperatorExpression)expression)._rightExpr;

            if (expression._exprType == ExpressionTypes.Constant)
            {
                var constant = (ConstantExpression<CalcError>)expression;
                if (constant.ConstantValue == CalcError.BadExpression)
                    return;
            }

            // The formula text is written relative to the row and column passed in, escaped as XML
            // text.
            writer.WriteStartElement("xm", "f", null);
            // The formula text is written relative to the row and column passed in, escaped as
            // XML text.
            writer.WriteString(GetRefersTo(row, column));
            writer.WriteEndElement();
        }

        /// <summary>
        /// When the group displays hidden cells, precedents are tracked with no flags; otherwise
        /// the default flags apply.
        /// </summary>
        internal override PrecedentFlags GetPrecedentFlags() => (_sparklineGroup != null && _sparklineGroup.DisplayHidden) ? PrecedentFlags.None : PrecedentFlags.Default;

        int IExpressionRangeContainer.GetColumnIndex() => (_sparkline == null) ? 0 : _sparkline.Column;

        /// <summary>
        /// Always taken from the group, even when a sparkline is set.
        /// </summary>
        Worksheet IExpressionRangeContainer.GetWorksheet() => _sparklineGroup._worksheet;

        internal SparklineGroup _sparklineGroup;

        internal Sparkline _sparkline;

        /// <summary>
        /// Filled by CalcHelper.MinMax on each value collection and read by MinValue; _b is read by
        /// MaxValue.
        /// </summary>
        private double _a;

        private double _b;
    }
}
