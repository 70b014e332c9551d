/*
 * Edits one join condition, a binary comparison between a column of the joined table and a column
 * of another table in the query. Either side of the comparison may name the joined table, so two
 * checks decide which side is joined and which is related. Every getter and setter goes through
 * that choice. When neither side names the joined table, the left side is treated as related and
 * the right as joined. Setters replace the whole expression with a new BinaryExpression, then
 * raise property notifications followed by ModelChanged.
 */
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Tools;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
    internal sealed class JoinField : GrapeCity.Viewer.Common.Model.ActiveModel, INotifyModelChanged
    {
        private readonly Query _query;

        public JoinField(Query query, TableRelation joinTable, TableRelation joinLeftTable, DataSchema schema, BinaryExpression expression)
        {
            if (joinTable == null)
                throw new ArgumentNullException("joinTable");
            if (joinLeftTable == null)
                throw new ArgumentNullException("joinLeftTable");
            if (schema == null)
                throw new ArgumentNullException("schema");
            if (expression == null)
                throw new ArgumentNullException("expression");
            _query = query;
            JoinTable = joinTable;
            JoinLeftTable = joinLeftTable;
            Schema = schema;
            Expression = expression;
        }

        [JsonIgnore]
        private TableRelation JoinTable { get; set; }

        [JsonIgnore]
        private TableRelation JoinLeftTable { get; set; }

        [JsonIgnore]
        private DataSchema Schema { get; set; }

        [JsonIgnore]
        public BinaryExpression Expression { get; private set; }

        public event Action ModelChanged;
        private void RaiseModelChanged()
        {
            if (ModelChanged != null)
                ModelChanged();
        }

        /// <summary>
        /// Choices for the related side: every query table other than the joined table, by alias
        /// when it has one, de-duplicated ignoring case.
        /// </summary>
        public string[] RelatedTables
        {
            get
            {
                return QueryExtensions.Tables(_query)
                    .Where(t => !ReferenceEquals(t, JoinTable))
                    .Select(t => t.Alias ?? t.Name)
                    .Distinct(StringComparer.InvariantCultureIgnoreCase)
                    .ToArray();
            }
        }

        public string RelatedTable
        {
            // Table part of the related side's qualified name, joined with dots.
            get { return (!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                string.Join(".", Expression.Left.ResolveTableName()) :
                string.Join(".", LeftExpression.ResolveTableName()); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("value");
                // Setting the current value again returns early, so it raises no notifications.
                if (value == RelatedTable)
                    return;
                // Keeps the related side's column name if the new table has it; otherwise it takes
                // the new table's first column, or an empty name if the table has no columns. If
                // the schema cannot find the table, the old column name is kept unchecked. For
                // example, dbo.Orders with current column Id, where Orders has no Id, gives the
                // parts dbo, Orders and the first column of Orders.
                var relatedTableColumn = ResolveColumn((!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                    Expression.Left : LeftExpression);

                var names = value.Split('.');
                var table = Schema.FindTableByQName(names);
                if (table != null && table.Columns.All(c => c.Name != relatedTableColumn))
                {
                    var column = table.Columns.FirstOrDefault();
                    relatedTableColumn = column == null ? "" : column.Name;
                }
                var newExpression = new QNameExpression(names.Append(relatedTableColumn).ToArray());
                Expression = (!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                    new BinaryExpression(Expression.NodeType, newExpression, Expression.Right) :
                    UpdateLeftExpression(newExpression);
                // The column list and the selected column depend on the table, so they are
                // re-raised too.
                RaisePropertyChanged(() => Expression);
                RaisePropertyChanged(() => RelatedTableColumns);
                RaisePropertyChanged(() => RelatedTableColumn);
                RaiseModelChanged();
            }
        }

        public string[] RelatedTableColumns
        {
            get
            {
                Table left, right;
                var pair = GetValidColumnsPair(out left, out right);

                // Uses the related table found by GetValidColumnsPair when one side names the
                // joined table. Otherwise it falls back to the schema table of JoinLeftTable.
                var leftTable = Schema.FindTable(new DbName(JoinLeftTable.TableName, JoinLeftTable.SchemaName));
                var leftColumns = left != null ? Schema.GetColumns(left)
                    : leftTable != null ? Schema.GetColumns(leftTable) : null;

                // A suggested pair's left column (index 0) is swapped with the first entry so it
                // is offered first; position 0 or -1 leaves the order unchanged. For example,
                // columns A, B, C with suggested C become C, B, A.
                if (pair != null && pair.Length == 2)
                {
                    var pos = Array.IndexOf(leftColumns, pair[0]);
                    if (pos > 0)
                    {
                        leftColumns[pos] = leftColumns[0];
                        leftColumns[0] = pair[0];
                    }
                }
                return leftColumns;
            }
        }

        public string RelatedTableColumn
        {
            get { return (!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                ResolveColumn(Expression.Left) :
                ResolveColumn(LeftExpression); }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("value");
                if (value == RelatedTableColumn)
                    return;
                // Keeps the related side's table parts and replaces only the last name part.
                Expression = (!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                    new BinaryExpression(Expression.NodeType,
                        new QNameExpression(Expression.Left.ResolveTableName().Append(value).ToArray()),
                    Expression.Right) :
                    UpdateLeftExpression(new QNameExpression(LeftExpression.ResolveTableName().Append(value).ToArray()));
                RaisePropertyChanged(() => Expression);
                RaiseModelChanged();
            }
        }

        public string[] JoinColumns
        {
            get
            {
                Table left, right;
                var pair = GetValidColumnsPair(out left, out right);
                // Mirrors RelatedTableColumns for the joined table, moving the pair's right column
                // (index 1) to the front.
                var rightTable = Schema.FindTable(new DbName(JoinTable.TableName, JoinTable.SchemaName));
                var rightColumns = right != null ? Schema.GetColumns(right)
                    : rightTable != null ? Schema.GetColumns(rightTable) : null;

                if (pair != null && pair.Length == 2)
                {
                    var pos = Array.IndexOf(rightColumns, pair[1]);
                    if (pos > 0)
                    {
                        rightColumns[pos] = rightColumns[0];
                        rightColumns[0] = pair[1];
                    }
                }
                return rightColumns;
            }
        }

        public string JoinColumn
        {
            get {
                return (!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                    ResolveColumn(Expression.Right) :
                    ResolveColumn(RightExpression);
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("value");
                if (value == JoinColumn)
                    return;
                // In the fallback case the joined side is rebuilt from the joined table's alias or
                // name, split on dots, rather than from the current right side's table parts.
                Expression = (!IsExpressionTablesInRightOrder && !IsExpressionTablesInLeftOrder) ?
                    new BinaryExpression(Expression.NodeType, Expression.Left,
                        new QNameExpression((JoinTable.Alias ?? JoinTable.Name).Split('.').Append(value).ToArray())) :
                    UpdateRightExpression(new QNameExpression(RightExpression.ResolveTableName().Append(value).ToArray()));
                RaisePropertyChanged(() => Expression);
                RaiseModelChanged();
            }
        }

        /// <summary>
        /// RightExpression is the side naming the joined table and LeftExpression the other side;
        /// if the right-order check fails, the left side counts as joined.
        /// </summary>
        private Expression RightExpression { get { return IsExpressionTablesInRightOrder ? Expression.Right : Expression.Left; } }
        private Expression LeftExpression { get { return IsExpressionTablesInRightOrder ? Expression.Left : Expression.Right; } }
        /// <summary>
        /// Replaces whichever side LeftExpression reads, keeping the operator and the other side;
        /// UpdateRightExpression does the same for RightExpression.
        /// </summary>
        private BinaryExpression UpdateLeftExpression(QNameExpression left)
        {
            return IsExpressionTablesInRightOrder ?
                new BinaryExpression(Expression.NodeType, left, Expression.Right) :
                new BinaryExpression(Expression.NodeType, Expression.Left, left);
        }
        private BinaryExpression UpdateRightExpression(QNameExpression right)
        {
            return IsExpressionTablesInRightOrder ?
                new BinaryExpression(Expression.NodeType, Expression.Left, right) :
                new BinaryExpression(Expression.NodeType, right, Expression.Right);
        }
        /// <summary>
        /// True when the right side's table part equals the joined table's alias, or its name when
        /// there is no alias, ignoring case. If both sides match, this check is tested first and
        /// wins.
        /// </summary>
        private bool IsExpressionTablesInRightOrder
        {
            get
            {
                var expressionTable = string.Join(".", Expression.Right.ResolveTableName());
                return string.Equals(expressionTable, JoinTable.Alias ?? JoinTable.Name, StringComparison.InvariantCultureIgnoreCase);
            }
        }
        private bool IsExpressionTablesInLeftOrder
        {
            get
            {
                var expressionTable = string.Join(".", Expression.Left.ResolveTableName());
                return string.Equals(expressionTable, JoinTable.Alias ?? JoinTable.Name, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Returns null with no tables when neither side names the joined table. The related table
        /// is first sought among the query's other tables by alias or name and mapped to the
        /// schema. Failing that, GetTable receives the first name part when there are several (else
        /// null) plus the last part. Callers read the result as left column at index 0 and right
        /// column at index 1.
        /// </summary>
        private string[] GetValidColumnsPair(out Table left, out Table right)
        {
            if (IsExpressionTablesInRightOrder == false &&
                IsExpressionTablesInLeftOrder == false)
            {
                left = null;
                right = null;
                return null;
            }

            var leftExprName = LeftExpression.ResolveTableName();
            var leftName = string.Join(".", leftExprName);
            var leftTable = QueryExtensions.Tables(_query)
                .Where(t => !ReferenceEquals(t, JoinTable) && (string.Equals(t.Alias, leftName, StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(t.Name, leftName, StringComparison.InvariantCultureIgnoreCase)))
                .Select(t => Schema.FindTable(new DbName(t.TableName, t.SchemaName))).FirstOrDefault();
            if (leftTable == null)
                leftTable = Schema.GetTable(leftExprName.Length > 1 ? leftExprName[0] : null, leftExprName[leftExprName.Length - 1]);
            left = leftTable;

            right = Schema.FindTable(new DbName(JoinTable.TableName, JoinTable.SchemaName));

            return JoinHelper.GetValidColumnsPair(Schema, left, right);
        }

        /// <summary>
        /// A qualified name yields its last part; any other expression is formatted as MS SQL text.
        /// </summary>
        private static string ResolveColumn(Expression expr)
        {
            var qname = expr as QNameExpression;
            return qname == null ? expr.Format(SqlDialect.MsSql) :
                qname.Name[qname.Name.Length - 1];
        }
    }
}
