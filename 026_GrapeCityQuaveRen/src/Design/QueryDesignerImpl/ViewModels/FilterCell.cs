/*
 * View model for one column's cell in a filter row: it holds a condition on the column's
 * expression and shows it as editable text with the column part left out. The Filter setter
 * prefixes each typed piece with the column's MS SQL text and parses the result into Expresion,
 * and FormatFilter strips the column back off for display. Subscriptions to the column's
 * Expression and Total rebuild the condition when the column changes. InHaving decides from the
 * column's aggregates, its Total and the group-by callback whether the condition belongs in HAVING
 * rather than WHERE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal sealed class FilterCell : GrapeCity.Viewer.Common.Model.ActiveModel, IDisposable
    {
        #region Members

        private readonly Func<bool> _isGroupBy;
        private readonly IDisposable _subscriptions;
        private Expression _expression;
        /// <summary>
        /// Display text for each supported condition type. Binary entries end in a space so the
        /// formatted right operand can follow, and the between entries are format strings for the
        /// two bounds. IsFilter treats exactly these keys as filter conditions.
        /// </summary>
        static readonly Dictionary<ExpressionType, string> Operators = new Dictionary<ExpressionType, string>
        {
            {ExpressionType.IsNull, "is null"},
            {ExpressionType.IsNotNull, "is not null"},
            {ExpressionType.In, "in "},
            {ExpressionType.NotIn, "not in "},
            {ExpressionType.Like, "like "},
            {ExpressionType.NotLike, "not like "},
            {ExpressionType.GreaterThan, "> "},
            {ExpressionType.LessThan, "< "},
            {ExpressionType.Equal, "= "},
            {ExpressionType.NotEqual, "<> "},
            {ExpressionType.GreaterThanOrEqual, ">= "},
            {ExpressionType.LessThanOrEqual, "<= "},
            {ExpressionType.Between, "between {0} and {1}"},
            {ExpressionType.NotBetween, "not between {0} and {1}"}
        };
        private bool _isEnabled = true;
        #endregion

        #region Constructors

        /// <summary>
        /// isGroupBy is called each time InHaving is read, so its answer can change after
        /// construction. The column subscriptions stay active until Dispose.
        /// </summary>
        public FilterCell(ColumnViewModel column, Expression expression, Func<bool> isGroupBy)
        {
            if (column == null)
                throw new ArgumentNullException("column");
            if (isGroupBy == null)
                throw new ArgumentNullException("isGroupBy");
            Column = column;
            _expression = expression;
            _isGroupBy = isGroupBy;
            _subscriptions = DisposablesCollection.From(
                column.Listen(c => c.Expression, UpdateExpression),
                column.Listen(c => c.Total, UpdateTotal));
        }

        /// <summary>
        /// Uses only this column's own group-by flag, whereas FilterRow passes a check across all
        /// of its columns.
        /// </summary>
        public FilterCell(ColumnViewModel column, Expression expression) :
            this(column, expression, () => column.IsGroupBy)
        {
        }
        #endregion

        #region Properties

        #region Dispose

        public void Dispose()
        {
            _subscriptions.Dispose();
        }
        #endregion

        [GrapeCity.QuaveRen.Tools.JsonIgnore]
        public ColumnViewModel Column { get; private set; }

        [GrapeCity.QuaveRen.Tools.JsonIgnore]
        public Expression Expresion
        {
            get { return _expression; }
            set
            {
                // Setting the same or an equal expression again raises no change notification.
                if (Equals(value, _expression))
                    return;
                _expression = value;
                RaisePropertyChanged(() => Expresion);
            }
        }

        [GrapeCity.QuaveRen.Tools.JsonIgnore]
        public bool InHaving
        {
            // An aggregate in the column forces HAVING. Otherwise a Total of Where forces WHERE,
            // and every other case follows the group-by callback.
            get
            {
                if (Column.Expr.HasAggregate())
                    return true;
                if (Column.Total == TotalKind.Where.ToString())
                    return false;
                return _isGroupBy();
            }
        }

        public bool IsEnabled
        {
            // The column's state and a wildcard column can disable the cell without changing the
            // stored flag, so the setter changes only the cell's own part.
            get { return _isEnabled && Column.IsEnabled && !(Column.Expr is WildcardExpression); }
            set
            {
                if (value == _isEnabled)
                    return;
                _isEnabled = value;
                RaisePropertyChanged(() => IsEnabled);
            }
        }

        public string Filter
        {
            get
            {
                if (Expresion == null)
                    return string.Empty;
                return FormatFilter(Expresion);
            }
            // Splits the typed text on single spaces and starts a new condition at each "and",
            // except an "and" that belongs to a preceding "between". For column col, "> 1 and
            // between 2 and 5" becomes "col > 1 " and "col between 2 and 5 ", which are joined
            // with " and " and parsed into one And chain. Blank text clears the expression. Text
            // equal to the current Filter, ignoring case, changes nothing.
            set
            {
                value = (value ?? "").Trim();
                if (string.Equals(value, Filter, StringComparison.InvariantCultureIgnoreCase))
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    Expresion = null;
                    return;
                }
                var columnName = Column.Expr.Format(SqlDialect.MsSql);
                var filterss = new List<string>();
                var sb = new StringBuilder();
                int i = 0;
                foreach (var s in value.Split(' '))
                {
                    if (s.ToLower() == "between")
                        i = 1;
                    if (s.ToLower() == "and")
                    {
                        if (i == 0)
                        {
                            filterss.Add(sb.ToString());
                            sb.Length = 0;
                            continue;
                        }
                        else if (i == 1)
                            i = 0;
                    }
                    sb.Append(s + " ");
                }
                filterss.Add(sb.ToString());
                string[] filters = filterss.Select(s => columnName + " " + s).ToArray();
                var str = string.Join(" and ", filters);
                Expresion = Expression.Parse(str, SqlDialect.MsSql);
            }
        }
        #endregion


        void UpdateExpression()
        {
            if (Expresion == null)
                return;
            // Each part of a criterion joined by "and" gets the new column text.
            var columnName = Column.Expr.Format(SqlDialect.MsSql);
            // If the column now contains a wildcard, the filter is dropped. Otherwise FormatFilter
            // reduces each And part to its operator and operand before the column text is prefixed
            // again.
            Expresion = (Column.Expr.HasWildcard()) ? null : Expression.Parse(string.Join(" and ", Expresion.SplitAnd().Select(e => columnName + " " + FormatFilter(e)).ToArray()), SqlDialect.MsSql);
        }

        /// <summary>
        /// A Total change can move the condition between WHERE and HAVING, so InHaving is announced
        /// after the expression is rebuilt.
        /// </summary>
        void UpdateTotal()
        {
            UpdateExpression();
            RaisePropertyChanged(() => InHaving);
        }

        #region Statics

        /// <summary>
        /// Returns the condition text with the column removed. A binary condition becomes its
        /// operator plus its right operand, so col = 3 gives "= 3"; a null test gives its keyword;
        /// and a between fills its bounds into the template, giving "between 1 and 5". Any other
        /// node is formatted whole.
        /// </summary>
        internal static string FormatFilter(Expression expression)
        {
            var be = expression as BinaryExpression;
            string whm;
            if (be != null && Operators.TryGetValue(be.NodeType, out whm))
                return whm + be.Right.Format(SqlDialect.MsSql);
            if(expression is UnaryExpression && Operators.TryGetValue(expression.NodeType, out whm))
                return whm;
            var b = expression as BetweenExpression;
            if (b != null)
                return string.Format(
                    Operators[expression.NodeType],
                    b.From.Format(SqlDialect.MsSql),
                    b.To.Format(SqlDialect.MsSql));
            return expression.Format(SqlDialect.MsSql);
        }

        internal static bool IsFilter(ExpressionType type)
        {
            return Operators.ContainsKey(type);
        }
        #endregion

    }
}
