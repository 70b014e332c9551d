/*
 * Presents one projected column of a SQL query in the visual query designer and writes every edit
 * straight into the shared Query's Columns, GroupBy and OrderBy lists. Text typed by the user is
 * bracket-quoted where identifiers contain spaces, parsed with the MsSql dialect, qualified with
 * the column's table and stored as the Projection's expression. The Total, sort and output
 * settings are then read back from where that expression appears in the query. GroupBy and OrderBy
 * entries are found by expression equality, so each change to Expr must also rewrite those
 * entries, or the column would lose its grouping and sort. Edits are announced through
 * property-change notifications and the ModelChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SharpExpress;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{

	internal sealed class ColumnViewModel : ActiveModel, INotifyModelChanged
	{
		#region static fields

		/// <summary>
		/// Maps function names case-insensitively to the TotalKind values that count as aggregates,
		/// so "sum" and "SUM" both give TotalKind.Sum. GroupBy, Where and Expression are not keys
		/// here, so choosing them takes the non-aggregate branch in SetTotal.
		/// </summary>
		private static readonly IDictionary<string, TotalKind> Aggregates = new[]
			{
				TotalKind.Count, TotalKind.Avg, TotalKind.Sum, TotalKind.Min, TotalKind.Max, TotalKind.StDev, TotalKind.Var
			}.ToDictionary(x => x.ToString(), x => x, StringComparer.OrdinalIgnoreCase);

		#endregion

		#region private fields

		private readonly QueryViewModel _owner;
		private Projection _projection;
		/// <summary>
		/// Position at which the projection is put back when Output is turned on again, capped at
		/// the current column count.
		/// </summary>
		private readonly int _index;
		/// <summary>
		/// These are built once from the schema; QuoteExprWithWhitespaces brackets any match so the
		/// parser reads it as one name. The column list also takes names that contain a dot.
		/// </summary>
		private List<string> _schemaWithSpaceList;
		private List<string> _tableWithSpaceList;
		private List<string> _columnWithSpaceList;

		#endregion

		public ColumnViewModel(
			Query query,
			DataSchema schema,
			Projection projection,
			int index,
			QueryViewModel owner)
		{
			if (query == null)
				throw new ArgumentNullException("query");
			if (schema == null)
				throw new ArgumentNullException("schema");

			_owner = owner;
			Query = query;
			Schema = schema;
			_projection = projection;
			_index = index;
			// Must run after Schema is assigned, since it reads Schema.Tables; the lists are not
			// rebuilt later.
			CreateIdWithSpaceList();
		}

		/// <summary>
		/// With no owner, alias quoting and GroupBy propagation reach only this column.
		/// </summary>
		public ColumnViewModel(Query query, DataSchema schema, Projection projection)
			: this(query, schema, projection, 0, null)
		{
		}

		[JsonIgnore]
		public Query Query { get; private set; }

		[JsonIgnore]
		public DataSchema Schema { get; private set; }

		[JsonIgnore]
		public Projection Projection
		{
			get { return _projection; }
			set
			{
				if (ReferenceEquals(value, _projection))
					return;

				_projection = value;
				RaisePropertyChanged(() => Expression);
				RaiseModelChanged();
			}
		}

		public bool IsEnabled
		{
			get { return Projection != null; }
		}

		[JsonIgnore]
		public Expression Expr
		{
			get { return Projection.IfNotNull(x => x.Expression); }

			set
			{
				// Both positions are looked up before Projection.Expression is replaced, because
				// GroupByIndex and OrderByIndex match against the current Expr.
				int groupByIndex = GroupByIndex();

				if (groupByIndex >= 0)
				{
					Expression oldExpr = Expr;
					// If another output column shares the old expression, the old GroupBy entry
					// still belongs to it, so the new expression is appended instead of
					// overwriting it.
					if (Query.Columns.Count(x => Equals(x.Expression, oldExpr)) > 1)
						this.Query.GroupBy.Add(value);
					else
						this.Query.GroupBy[groupByIndex] = value;
				}

				int orderByIndex = OrderByIndex();

				if (orderByIndex >= 0)
				{
					OrderByTerm orderExpr = Query.OrderBy[orderByIndex];
					// A new term replaces the old one and keeps its direction.
					Query.OrderBy[orderByIndex] = new OrderByTerm(value, orderExpr.Direction);
				}

                Projection.Expression = value;
			    // A wildcard takes no alias and no sort; by this point the order term already
			    // holds the new expression, so the SortKind setter finds it and removes it.
			    if (value is WildcardExpression)
			    {
			        Alias = null;
                    SortKind = "Unsorted";
			    }

				RaisePropertyChanged(() => Expression);
				RaiseModelChanged();
			}
		}

		public bool Output
		{
			// Reference equality: the column is output only if this exact Projection object is in
			// Query.Columns.
			get { return Query.Columns.Any(c => c == Projection); }
			set
			{
                int queryColumnIndex = Query.Columns.IndexOf(Projection);
                if (value && queryColumnIndex >= 0)
                    return;

                if (value)
                {
                    // With _index 5 and three columns, the projection is appended at position 3.
                    queryColumnIndex = Math.Min(_index, Query.Columns.Count);
                    Query.Columns.Insert(queryColumnIndex, Projection);
                }
                else
                    Query.Columns.RemoveAt(queryColumnIndex);

                RaisePropertyChanged(() => Output);
			}
		}

		/// <summary>
		/// A one-part name is first tried as the alias of a table in the query and resolved through
		/// that table's qualified name; otherwise the parts are looked up as a qualified name.
		/// Null, empty, or a null last part gives null.
		/// </summary>
		private Table FindTable(string[] qName)
		{
			if (qName == null || qName.Length == 0 || qName[qName.Length - 1] == null)
				return null;

			if (qName.Length == 1)
			{
				var tableRelation = Query.Tables().FirstOrDefault(t => t.Alias == qName[0]);
				if (tableRelation != null)
					return Schema.FindTableByQName(tableRelation.QualifiedName);
			}

			return Schema.FindTableByQName(qName);
		}

		private IEnumerable<string> TableFields(Table table, string alias)
		{
			// Table Sales.Orders without an alias gives "Sales.Orders.*", "Sales.Orders.Id" and so
			// on; an alias replaces the whole prefix.
			string tableName = string.IsNullOrEmpty(alias) ? (string.IsNullOrEmpty(table.Name.Schema) ? table.Name.Name : table.Name.Schema + "." + table.Name.Name) : alias;
			return new string[] { tableName + ".*" }.Union(table.Columns.Select(c => tableName + "." + c.Name)).ToArray();
		}

		public string[] Fields
		{
			get
			{
				if (this.Projection == null)
					return new string[0];

				string tableName = Table;
				Table table = FindTable(TableQName);
				if (table != null)
					return TableFields(table, tableName).ToArray();

				// When no table is resolved, a bare "*" is offered followed by every field of
				// every schema table.
				return new[] { "*" }.Union(Schema.Tables.SelectMany(t => TableFields(t, null))).ToArray();
			}
		}

		public string Expression
		{
			get
			{
				return FormatExpression(Expr);
			}
			set
			{
				if (string.IsNullOrEmpty((value ?? "").Trim()))
					throw new ArgumentException(VQDResources.ExpressionIsEmpty);

				//Get tablename infront of columnname e.g City, Demo.Id. table names: City,Demo
				string[] tablename = TableQName;
				// Read before Expr is replaced, so the previous aggregate can be wrapped around
				// the new expression.
				string oldTotal = this.Total;

				Expression expr = QueryDesignerImpl.Expression.Parse(QuoteExprWithWhitespaces(value),SqlDialect.MsSql);
				// Sets IsBracketed for unary, binary, between and function expressions; names and
				// other kinds stay unbracketed.
				expr.IsBracketed = expr is UnaryExpression || expr is BinaryExpression || expr is BetweenExpression || expr is FunctionExpression;
				UpdateExprWithTableName(expr, tableName: tablename);

				this.Expr = expr;

				// Typing a plain expression keeps the earlier Total, such as Sum, by applying it
				// again; typing an aggregate keeps the typed one.
				if (!Expr.HasAggregate() && !(Expr is WildcardExpression))
					SetTotal(oldTotal);

				if (this.Expr is WildcardExpression)
				{
					// A wildcard cannot be grouped or filtered here, so GroupBy or Where falls
					// back to Expression.
					if (this.Total == TotalKind.GroupBy.ToString() || this.Total == TotalKind.Where.ToString())
						SetTotal(TotalKind.Expression.ToString());
				}

			}
		}

		/// <summary>
		/// Only a one-part name gets the table prepended, for example Id with table Demo becomes
		/// Demo.Id. Longer names are left as they are, and only binary expressions are walked, so
		/// names inside functions are not changed.
		/// </summary>
		private void UpdateExprWithTableName(Expression expr, string[] tableName)
		{
			if (tableName == null || tableName.Length == 0)
				return;

			QNameExpression qName = expr as QNameExpression;

			if (qName != null)
			{
				if (qName.Name.Length == 1)
					qName.Name = tableName.Union(qName.Name).ToArray();
				return;
			}

			BinaryExpression binaryExpression = expr as BinaryExpression;
			if (binaryExpression != null)
			{
				UpdateExprWithTableName(binaryExpression.Left, tableName);
				UpdateExprWithTableName(binaryExpression.Right, tableName);
			}
		}


		internal string QuoteExprWithWhitespaces(string expr)
		{
			// For each list, only the longest identifier found in the text is bracketed before the
			// loop stops, and every occurrence of it is replaced. With table "Order Details" and
			// column "Unit Price", "Order Details.Unit Price" becomes "[Order Details].[Unit
			// Price]".
			Action<List<string>> quoteTextWithWhitespaces = (list =>
			{
				foreach (var textWithSpace in list.OrderByDescending(i => i.Length))
				{
					if (expr.Contains(textWithSpace))
					{
						expr = expr.Replace(textWithSpace, "[" + textWithSpace + "]");
						break;
					}
				}
			});

			quoteTextWithWhitespaces(_schemaWithSpaceList);

			quoteTextWithWhitespaces(_tableWithSpaceList);

			quoteTextWithWhitespaces(_columnWithSpaceList);

            // Each non-empty alias of the owner's relations is checked in turn against the already
            // quoted text.
            if(_owner != null)
               _owner.Relations
                .Where(r => !string.IsNullOrEmpty(r.Alias))
                .Select(r => r.Alias)
                        .ForEach((alias) =>
                        {
                            expr = CheckAndProcessAlias(expr, alias);
                        });

			return expr;
		}

		internal string CheckAndProcessAlias(string expr, string alias)
		{
			// "o.Total" with alias "o" becomes "[o].Total"; only an alias at the very start
			// followed by a dot is matched.
			if (expr.StartsWith(alias + "."))
				expr = "[" + alias + "]." + expr.Substring(alias.Length + 1, expr.Length - alias.Length - 1);

			return expr;
		}

		private void CreateIdWithSpaceList()
		{
			// Schema may be null, so it is tested first; table and column names are deduplicated,
			// schema names are not.
			_schemaWithSpaceList = (from t in Schema.Tables
									where t.Name.Schema != null && t.Name.Schema.Contains(" ")
									select t.Name.Schema).ToList();

			_tableWithSpaceList = (from t in Schema.Tables
								   where t.Name.Name.Contains(" ")
								   select t.Name.Name).Distinct().ToList();

			_columnWithSpaceList = (from t in Schema.Tables
									from c in t.Columns
									where c.Name.Contains(" ") || c.Name.Contains(".")
									select c.Name).Distinct().ToList();

		}

		/// <summary>
		/// Shows only the last part of a name and hides an aggregate wrapper, so Sum(Orders.Total)
		/// displays as "Total" while the Total property carries the aggregate. Other expressions
		/// are formatted as MsSql text.
		/// </summary>
		private string FormatExpression(Expression expr)
		{
		    if (Projection == null)
		        return string.Empty;
		    return expr.Match<Expression, string>()
				.When((QNameExpression qn) => qn.Name[qn.Name.Length - 1])
				.When((WildcardExpression w) => "*")
				.When((FunctionExpression f) => IsAggregateFunction(f) ? FormatExpression(((TupleExpression)f.Arguments).Expressions[0]) : f.Format(SqlParser.SqlDialect.MsSql))
				.Otherwise(e => e.Format(SqlParser.SqlDialect.MsSql))
				.Result;
		}

		public string Table
		{
			get
			{
				string[] qName = this.TableQName;

				return qName != null ? string.Join(".", qName) : null;
			}
			set
			{
				if (Table == value)
					return;

				// An empty value gives a name with no parts; text that does not parse as a name
				// leaves the column as it is. Otherwise the expression becomes a wildcard owned by
				// that name.
				var expr = !string.IsNullOrEmpty(value) ? QueryDesignerImpl.Expression.Parse(value, SqlDialect.MsSql) as QNameExpression : new QNameExpression();
				if (expr == null)
					return;

				Expr = new WildcardExpression(expr.Name);

				RaisePropertyChanged(() => Table);
			}
		}

		private string[] TableQName
		{
			get
			{
				// Resolution order: the table named by the expression, then by the only argument
				// of a function, then the FROM base table (its alias if set), else null.
				string[] tableName = Expr.ResolveTableName();
				if (tableName != null)
					return tableName;

				FunctionExpression fun = Expr as FunctionExpression;
				if (fun != null)
				{
					var arguments = ((TupleExpression)fun.Arguments).Expressions;
					if (arguments.Count == 1
						&& (tableName = arguments[0].ResolveTableName()) != null)
					{
						return tableName;
					}
				}

				if (Query != null && Query.From != null && Query.From.BaseTable != null && this.IsEnabled)
				{
					if (!string.IsNullOrEmpty(Query.From.BaseTable.Alias))
						return new[] { Query.From.BaseTable.Alias };

					return Query.From.BaseTable.QualifiedName;
				}

				return null;
			}
		}

		public string[] Tables
		{
			get
			{
				if (this.Query.From.BaseTable == null)
					return new string[0];

				// Lists the base table and each table on either side of a join, by alias when set,
				// without duplicates; relations that are not tables are skipped.
				return new[] { this.Query.From.BaseTable.Alias ?? this.Query.From.BaseTable.Name }
					.Union(
						this.Query.From.Joins.SelectMany(j => new IRelation[] { j.Left, j.Right })
							.OfType<TableRelation>()
							.Select(r => r.Alias ?? r.Name))
					.Distinct()
					.ToArray();
			}
		}

		public string Alias
		{
			get { return Projection.IfNotNull(x => x.Alias) ?? string.Empty; }
			set
			{
                // Blank text means no alias: it becomes null, which clears the alias.
                value = (value ?? "").Trim();
                if (value.Length == 0)
                    value = null;

                if (value == Alias)
                    return;

                AliasValidator.Validate(value);

                // Aliases must be unique among output columns, ignoring case, so "Total" is
                // refused when another projection uses "total".
                if (!string.IsNullOrEmpty(value) && Query.Columns.Any(
                    p => p != Projection && string.Equals(p.Alias, value, StringComparison.InvariantCultureIgnoreCase)))
                    throw new ArgumentException(string.Format(VQDResources.AliasIsBusy, value));

                Projection.Alias = value;

                RaisePropertyChanged(() => Alias);
			}
		}

		public bool AliasEnabled
		{
			get { return !(Expr is WildcardExpression) && Output; }
		}

		[JsonIgnore]
		public bool IsGroupBy
		{
			get { return GroupByIndex() >= 0; }
		}

		public string Total
		{
			get
			{
				// GroupBy comes first: a grouped column reports GroupBy even when its expression
				// is an aggregate.
				if (IsGroupBy)
					return TotalKind.GroupBy.ToString();

				FunctionExpression fun = Expr as FunctionExpression;
				TotalKind totalKind;
				if (fun != null && Aggregates.TryGetValue(fun.FunctionName, out totalKind))
					return totalKind.ToString();

				return TotalKind.Expression.ToString();
			}
			set
			{
				if (Total == value)
					return;

				SetTotal(value);
			}
		}

		private static bool IsAggregateFunction(FunctionExpression fun)
		{
			return Aggregates.ContainsKey(fun.FunctionName);
		}

		private void SetTotal(string value)
		{
			// The GroupBy entry is removed first, so moving to an aggregate or Expression ungroups
			// the column.
			if (Total == TotalKind.GroupBy.ToString() && GroupByIndex() >= 0)
				Query.GroupBy.RemoveAt(GroupByIndex());

			TotalKind e;
			if (Aggregates.TryGetValue(value, out e))
			{
				// The order term is updated while it still matches the current expression.
				UpdateOrderBy(value);

				FunctionExpression fun = Expr as FunctionExpression;
				if (fun != null && IsAggregateFunction(fun))
				{
					// Switching between aggregates renames the function in place, so Sum(x)
					// becomes Avg(x).
					fun.FunctionName = value;
				}
				else
				{
					// For Count over a wildcard, the owner is cleared before wrapping, so the
					// count is over an unowned wildcard.
					if (string.Equals(value, TotalKind.Count.ToString(), StringComparison.OrdinalIgnoreCase) && Expr.NodeType == ExpressionType.Wildcard)
						((WildcardExpression)Expr).Owner = new string[0];

					Expr = new FunctionExpression(value, new TupleExpression(Expr));
				}
			}
			else
			{
				UpdateOrderBy(String.Empty);
				FunctionExpression fun = Expr as FunctionExpression;
				if (fun != null && IsAggregateFunction(fun))
				{
					var arguments = ((TupleExpression)fun.Arguments).Expressions;
					// A non-aggregate choice unwraps the aggregate, so Max(Price) goes back to
					// Price through the Expr setter.
					Expr = arguments[0];
				}
				// Grouping one column groups the others: each enabled non-wildcard column whose
				// Total is Expression has its expression added to GroupBy, this one included.
				if (value == TotalKind.GroupBy.ToString() && Expr != null)
				{
					UpdateColumnsTotalToGroupBy();
				}
			}

			RaisePropertyChanged(() => Total);
			RaiseModelChanged();
		}

		private void UpdateOrderBy(string aggregatevalue)
		{
			int index = OrderByIndex();
			if (index >= 0 && index < Query.OrderBy.Count)
			{
				FunctionExpression order = Query.OrderBy[index].By as FunctionExpression;
				if (order != null && IsAggregateFunction(order))
				{
					if (String.IsNullOrEmpty(aggregatevalue))
						Query.OrderBy[index].By = ((TupleExpression)order.Arguments).Expressions[0];
					else
						order.FunctionName = aggregatevalue;
				}
			}
		}

		/// <summary>
		/// With an owner, both its columns and the columns of its filter cells are checked; columns
		/// already grouped report GroupBy and so are not added twice.
		/// </summary>
		private void UpdateColumnsTotalToGroupBy()
		{
			Action<ColumnViewModel> updateColumn = (column =>
			{
				if (string.Equals(column.Total, TotalKind.Expression.ToString()) && column.IsEnabled && !(column.Expr is WildcardExpression))
					Query.GroupBy.Add(column.Expr);
			});

			if (_owner == null)
			{
				updateColumn(this);
				return;
			}

			foreach (ColumnViewModel column in _owner.Columns)
				updateColumn(column);

			foreach (FilterCell cell in _owner.Filters.SelectMany(filter => filter.Cells))
				updateColumn(cell.Column);
		}

		public string[] Totals
		{
			get
			{
				// Columns containing a wildcard offer only Expression and Count; others also get
				// GroupBy and every aggregate name.
				var totals = new List<string> { "Expression" };

				if (this.Expr.HasWildcard())
				{
					totals.Add(TotalKind.Count.ToString());

					return totals.ToArray();
				}

				totals.Add("GroupBy");

				return totals.Union(Aggregates.Keys).ToArray();
			}
		}
		public bool SortEnabled
		{
			get { return this.IsEnabled && !(Expr is WildcardExpression); }
		}

		public string SortKind
		{
			get
			{
				var index = OrderByIndex();

				// Reports the direction's enum name, or "Unsorted" when no order term matches.
				return index < 0 ? "Unsorted" : Query.OrderBy[index].Direction.ToString();
			}

			set
			{
				if (string.Equals(value, SortKind, StringComparison.OrdinalIgnoreCase))
					return;

				int index = OrderByIndex();

				if (string.Equals(value, "unsorted", StringComparison.OrdinalIgnoreCase))
				{
					Query.OrderBy.RemoveAt(index);

					RaisePropertyChanged(() => SortKind);
					RaiseModelChanged();

					return;
				}

				// Parsed case-insensitively as an OrderByDirection name; text that is no such name
				// makes Enum.Parse throw.
				OrderByDirection orderByDirection = (OrderByDirection)Enum.Parse(typeof(OrderByDirection), value, true);

				if (index >= 0)
				{
					Query.OrderBy[index].Direction = orderByDirection;
				}
				else
				{
					Query.OrderBy.Add(new OrderByTerm(Expr, orderByDirection));
				}

				RaisePropertyChanged(() => SortKind);
				RaiseModelChanged();
			}
		}

		public string SortKindLocalizedLabel
		{
			get
			{
				switch (SortKind)
				{
					case "Unsorted":
						return VQDResources.QueryField_SortUnsorted;
					// "None" shares the ascending label.
					case "None":
						case "Ascending":
						return VQDResources.QueryField_SortAsc;
					case "Descending":
						return VQDResources.QueryField_SortDesc;
					default:
						return SortKind;
				}
			}
		}

		/// <summary>
		/// One-based position of the column's term in OrderBy; 0 means unsorted.
		/// </summary>
		public int SortOrder
		{
			get
			{
				int index = OrderByIndex();

				return index < 0 ? 0 : index + 1;
			}

			set
			{
				if (value < 0 || value > MaxSortOrder)
					throw new ArgumentOutOfRangeException("Sort Order");

				int index = OrderByIndex();

				if (index < 0)
				{
					if (value == 0)
						return;

					int count = Query.OrderBy.Count;
					var term = new OrderByTerm(Expr, OrderByDirection.Ascending);
					// With two terms, order 2 inserts at index 1 and order 3 appends.
					if (count == 0 || value > count)
						Query.OrderBy.Add(term);
					else
						Query.OrderBy.Insert(value - 1, term);
				}
				else if (value == 0)
					Query.OrderBy.RemoveAt(index);
				else
				{
					var orderBy = Query.OrderBy[index];
					int newIndex = value - 1;

					// Moving a term leaves the list one shorter, so the last allowed position is
					// checked again here.
					if (newIndex > Query.OrderBy.Count - 1)
						throw new ArgumentOutOfRangeException("Sort Order");

					Query.OrderBy.RemoveAt(index);

					Query.OrderBy.Insert(newIndex, orderBy);
				}

				RaisePropertyChanged(() => SortOrder);
				RaiseModelChanged();
			}
		}

		/// <summary>
		/// One past the current count, leaving room to add a new term at the end.
		/// </summary>
		public int MaxSortOrder
		{
			get { return Query.OrderBy.Count + 1; }
		}

		/// <summary>
		/// Matching is by expression equality, so columns with equal expressions share one term.
		/// </summary>
		private int OrderByIndex()
		{
			return Query.OrderBy.FindIndex(x => Equals(x.By, Expr));
		}

		private int GroupByIndex()
		{
			return Query.GroupBy.FindIndex(x => Equals(x, Expr));
		}

		private int QueryColumnIndex()
		{
			return Query.Columns.FindIndex(x => Equals(x, Projection));
		}

		/// <summary>
		/// Removes the column's GroupBy, OrderBy and Columns entries; unlike the setters, it raises
		/// no change notification.
		/// </summary>
		public void Remove()
		{
			var index = GroupByIndex();
			if (index >= 0)
				Query.GroupBy.RemoveAt(index);

			index = OrderByIndex();
			if (index >= 0)
				Query.OrderBy.RemoveAt(index);

			index = QueryColumnIndex();
			if (index >= 0)
				Query.Columns.RemoveAt(index);
		}

		public event Action ModelChanged;

		private void RaiseModelChanged()
		{
			if (ModelChanged != null)
				ModelChanged();
		}
	}
}
