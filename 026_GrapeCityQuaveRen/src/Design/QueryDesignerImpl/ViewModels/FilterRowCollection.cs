/*
 * Turns a query's WHERE and HAVING conditions into a grid of filter rows and writes edits made in
 * the grid back to the query. The constructor first walks both condition trees to place each
 * condition in a cell. It then appends a blank row and sets labels and enabled flags. Only after
 * that does it subscribe to each row's IsBlank, so placing conditions does not fire the handler.
 * On each change the query is rebuilt as an AND over columns of an OR over that column's rows, and
 * rows are added or removed so that a blank row stays last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal sealed class FilterRowCollection : GrapeCity.Viewer.Common.Model.ActiveModel,
        IItemCollection<FilterRow>, IDisposable
    {
        private readonly Query _query;
        private readonly ColumnCollection _columns;
        private readonly IDisposable _subscriptions;

        public FilterRowCollection(Query query, ColumnCollection columns)
        {
            if (query == null) throw new ArgumentNullException("query");
            if (columns == null) throw new ArgumentNullException("columns");
            _query = query;
            _columns = columns;
            Rows = new ObservableCollection<FilterRow>();
            Init(query, columns);
            AddRow();
            UpdateCells();
            // When a row's IsBlank changes, the query is rebuilt first. Then filling the last row
            // appends a new blank row, and emptying any other row removes it. Labels and enabled
            // flags are recomputed afterwards because removal shifts row indices.
            _subscriptions = Rows.ObserveList((row, i) =>
                row.Listen(x => x.IsBlank, r =>
                {
                    UpdateFilters();
                    var last = ReferenceEquals(row, Rows.Last());
                    var blank = r.IsBlank;
                    if (last && !blank)
                        AddRow();
                    else if (!last && blank)
                        Rows.Remove(r);
                    UpdateCells();
                    RaisePropertyChanged(() => Rows);
                }));
            // A new column changes the cells of each row, so enabled flags are recomputed.
            columns.Added += _ => UpdateCells();
        }

        public void Dispose()
        {
            _subscriptions.Dispose();
        }

        [JsonIgnore]
        public ObservableCollection<FilterRow> Rows { get; private set; }

        public IEnumerator<FilterRow> GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public FilterRow this[int index]
        {
            get { return Rows[index]; }
        }

        /// <summary>
        /// Bookkeeping used only while reading the query. ColFilters counts how many conditions
        /// each column has taken so far, which is also the row the next one goes to. _colsByExpr
        /// lists the columns that share a tested expression. UpdateFilters is set when a NOT was
        /// rewritten, so the query must be regenerated from the grid.
        /// </summary>
        private class InitContext
        {
            public bool UpdateFilters;
            public readonly IDictionary<ColumnViewModel, int> ColFilters = new Dictionary<ColumnViewModel, int>();
            private readonly IDictionary<Expression, IList<ColumnViewModel>> _colsByExpr = new Dictionary<Expression, IList<ColumnViewModel>>();

            public InitContext(IEnumerable<ColumnViewModel> columns)
            {
                foreach (var col in columns)
                    Register(col);
            }

            public void Register(ColumnViewModel column)
            {
                ColFilters[column] = 0;
                if (column.Expr != null)
                {
                    IList<ColumnViewModel> list;
                    if (!_colsByExpr.TryGetValue(column.Expr, out list))
                    {
                        list = new List<ColumnViewModel>();
                        _colsByExpr[column.Expr] = list;
                    }
                    list.Add(column);
                }
            }

            /// <summary>
            /// With free set, only a column that has taken no condition yet qualifies, so AND-ed
            /// conditions on one expression spread over separate columns. Without it, the first
            /// column for the expression is returned, so OR-ed conditions stack in its rows. Null
            /// means no column uses the expression.
            /// </summary>
            public ColumnViewModel FindColumn(Expression expression, bool free)
            {
                IList<ColumnViewModel> list;
                if (_colsByExpr.TryGetValue(expression, out list))
                {
                    if (!free)
                        return list.FirstOrDefault();
                    return list.FirstOrDefault(c => ColFilters[c] == 0);
                }
                return null;
            }
        }

        private void Init(Query query, IEnumerable<ColumnViewModel> columns)
        {
            var ctx = new InitContext(columns);
            // Top-level WHERE and HAVING conditions are treated as AND-ed with their siblings.
            Init(ctx, query.Where, ExpressionType.And);
            Init(ctx, query.Having, ExpressionType.And);
            if (ctx.UpdateFilters)
                UpdateFilters();
        }

        /// <summary>
        /// Recurses through AND and OR nodes, passing the node type down as parentType so each leaf
        /// knows how it combines with its siblings. A NOT is removed by inverting its operand,
        /// which changes the query, hence the UpdateFilters flag. Leaves are comparisons, unary
        /// tests or BETWEEN, placed by their tested expression; anything else throws.
        /// </summary>
        private void Init(InitContext ctx, Expression filter, ExpressionType parentType)
        {
            if (filter == null)
                return;
            if (filter.NodeType == ExpressionType.And || filter.NodeType == ExpressionType.Or)
            {
                var binary = (BinaryExpression)filter;
                Init(ctx, binary.Left, filter.NodeType);
                Init(ctx, binary.Right, filter.NodeType);
            }
            else if (filter.NodeType == ExpressionType.Not)
            {
                var unary = (UnaryExpression)filter;
                ctx.UpdateFilters = true;
                var operand = unary.Operand.InvertCondition();
                Init(ctx, operand, parentType);
            }
            else if (filter is BinaryExpression && FilterCell.IsFilter(filter.NodeType))
            {
                var binary = (BinaryExpression)filter;
                InsertCell(ctx, binary.Left, filter, parentType);
            }
            else if (filter is UnaryExpression && FilterCell.IsFilter(filter.NodeType))
            {
                var unary = (UnaryExpression)filter;
                InsertCell(ctx, unary.Operand, filter, parentType);
            }
            else if (filter is BetweenExpression)
            {
                var betw = (BetweenExpression)filter;
                InsertCell(ctx, betw.Expression, filter, parentType);
            }
            else
                throw new InvalidOperationException(CommonResources.ExpressionOfNonBooleanType);
        }

        /// <summary>
        /// The nth condition on a column goes into row n, and a row is added when n reaches the row
        /// count. Because a count only grows by one per placement, one added row suffices. For
        /// example, a = 1 OR a = 2 puts both into the column for a, in rows 0 and 1. By contrast, a
        /// = 1 AND a = 2 finds no free column for the second, so it adds a second column for a, and
        /// both land in row 0.
        /// </summary>
        private void InsertCell(InitContext ctx, Expression colExpr, Expression expression, ExpressionType parentType)
        {
            var col = ctx.FindColumn(colExpr, parentType == ExpressionType.And);
            if (col == null)
                col = AddColumn(ctx, colExpr);
            else if (parentType == ExpressionType.And && ctx.ColFilters[col] > 0)
                col = AddColumn(ctx, colExpr);
            FilterRow row;
            if (Rows.Count == 0 || ctx.ColFilters[col] >= Rows.Count)
                row = AddRow();
            else
                row = Rows[ctx.ColFilters[col]];
            var cell = row.Cells.FindIndex(c => c.Column == col);
            row.Cells[cell].Expresion = expression;
            ctx.ColFilters[col]++;
        }

        /// <summary>
        /// Adds the column to the shared column set. During init it is also registered so that
        /// later lookups find it.
        /// </summary>
        private ColumnViewModel AddColumn(InitContext ctx, Expression expression)
        {
            var column = _columns.AddColumn(expression);
            if (ctx != null)
                ctx.Register(column);
            return column;
        }

        /// <summary>
        /// The first row is labelled as the WHERE row and every later one as an OR row.
        /// </summary>
        private FilterRow AddRow()
        {
            var row = new FilterRow(Rows.Count == 0
                ? VQDResources.LabelWhereFilter : VQDResources.LabelOrFilter, _columns);
            Rows.Add(row);
            return row;
        }

        /// <summary>
        /// A cell is disabled when the cell in the same column of the row above has no condition,
        /// so each column fills from the top without gaps. Cells in row 0, and cells with no
        /// counterpart above, stay enabled.
        /// </summary>
        private void UpdateCells()
        {
            for (var i = 0; i < Rows.Count; ++i)
            {
                var row = Rows[i];
                row.Label = i == 0 ? VQDResources.LabelWhereFilter : VQDResources.LabelOrFilter;
                for (var j = 0; j < row.Cells.Count; ++j)
                {
                    var cell = row.Cells[j];
                    cell.IsEnabled = true;
                    if (i > 0 && IsValidCellIndex(Rows[i - 1].Cells, j) && Rows[i - 1].Cells[j].Expresion == null)
                        cell.IsEnabled = false;
                }
            }
        }
        
        private bool IsValidCellIndex(ObservableCollection<FilterCell> cells, int index)
        {
            return index >= 0 && index < cells.Count;
        }

        /// <summary>
        /// Builds the clauses separately for cells marked InHaving and for the rest. The number of
        /// columns is taken from the first row.
        /// </summary>
        private void UpdateFilters()
        {
            if (Count == 0)
                return;
            var columnCount = Rows[0].Cells.Count;
            _query.Where = Enumerable.Range(0, columnCount)
                .Select(column => GetColumnFilter(column, false))
                .And();
            _query.Having = Enumerable.Range(0, columnCount)
                .Select(column => GetColumnFilter(column, true))
                .And();
        }

        /// <summary>
        /// Rows shorter than the index contribute nothing, and neither do empty cells or cells
        /// belonging to the other clause.
        /// </summary>
        private Expression GetColumnFilter(int column, bool having)
        {
            return Rows.Select(row => IsValidCellIndex(row.Cells, column) ? row.Cells[column] : null)
                .Where(cell => cell != null
                    && cell.Expresion != null && cell.InHaving == having)
                .Select(cell => cell.Expresion)
                .Or();
        }
    }
}
