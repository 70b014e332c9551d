/*
 * Keeps an ordered list of column rows for the query designer, mirroring a query's projections and
 * followed by blank rows that the user can fill in. The constructor first creates rows from the
 * query's columns, then adds group-by and order-by expressions that no row shows yet, then pads
 * with blank rows. Add builds a qualified or wildcard expression and gives it a unique alias. It
 * appends that expression to the query's columns and puts it in the first blank row. Removing a
 * row pads the list back to the blank minimum, and the Added, Inserted and Removed events report
 * each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using Table = GrapeCity.QuaveRen.Extensibility.Data.SchemaModel.Table;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
	internal sealed class ColumnCollection : Extensibility.Rendering.Components.IItemCollection<ColumnViewModel>
	{
		/// <summary>
		/// The constructor pads to BlankCount - 1 rows and then always appends one more blank. An
		/// empty query gets 4 rows; a query with 5 columns gets 6.
		/// </summary>
		private const int BlankCount = 4;

		private readonly Query _query;
		private readonly DataSchema _schema;
		private readonly QueryViewModel _owner;
		private readonly List<ColumnViewModel> _list = new List<ColumnViewModel>();
		public event Action<ColumnViewModel> Added;
		public event Action<ColumnViewModel> Inserted;
		public event Action<ColumnViewModel> Removed;

		public ColumnCollection(Query query, DataSchema schema, QueryViewModel owner)
		{
			_query = query;
			_schema = schema;
			_owner = owner;
			foreach (var column in query.Columns)
			{
				// Rows are built in query column order, each receiving its position as index.
				AddProjection(column);
			}

			foreach (var group in query.GroupBy)
			{
				// These rows get a projection, but unlike Add, AddColumn does not put it into the
				// query's column list.
				AddColumnIfNotExist(group);
			}

			foreach (var order in query.OrderBy)
			{
				AddColumnIfNotExist(order.By);
			}

			while (_list.Count < BlankCount - 1)
			{
				AddProjection(null);
			}

			AddProjection(null);
		}

		public ColumnCollection(Query query, DataSchema schema) : this(query, schema, null)
		{
		}

		public IEnumerator<ColumnViewModel> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count => _list.Count;

		public ColumnViewModel this[int index] => _list[index];

		public ColumnViewModel Add(string schemaName, string tableName, string columnName)
		{
			if (string.IsNullOrEmpty(tableName))
			{
				throw new ArgumentNullException(nameof(tableName));
			}

			// If the table is known under an alias, the alias replaces both the table name and the
			// schema.
			var table = _query.Tables().FirstOrDefault(t => t.TableName == tableName);
			if (table != null && !string.IsNullOrEmpty(table.Alias))
			{
				tableName = table.Alias;
				schemaName = null; // тип либо с алиасом, либо с оригинальным именем
			}

			Expression expr;
			// An empty column name or "*" selects the whole table as a wildcard.
			if (string.IsNullOrEmpty(columnName) || columnName == "*")
			{
				expr = new WildcardExpression(string.IsNullOrEmpty(schemaName)
					? new[] { tableName }
					: new[] { schemaName, tableName });
			}
			else
			{
				expr = new QNameExpression(string.IsNullOrEmpty(schemaName)
					? new[] { tableName, columnName }
					: new[] { schemaName, tableName, columnName });
			}
			var newColumn = CreateColumn(expr);
			_query.Columns.Add(newColumn);
			return InsertProjection(newColumn);
		}

		private Projection CreateColumn(Expression expr)
		{
			return new Projection(expr, GetColumnAlias(expr));
		}

		internal IEnumerable<string> GetColumnNames()
		{
			// Output rows with a non-wildcard projection contribute their alias, or their
			// expression text when the alias is blank; wildcard columns of the query contribute
			// every column name they expand to.
			return _list.Where(x => x.Output && x.Projection != null && !(x.Projection.Expression is WildcardExpression))
															.Select(x => string.IsNullOrWhiteSpace(x.Alias) ? x.Expression : x.Alias).Concat(_query.Columns
															.Where(x => x != null)
															.SelectMany(x => WildcardNames(x.Expression))
														);
		}

		private IEnumerable<string> WildcardNames(Expression expr)
		{
			var wildcardp = expr as WildcardExpression;
			if (wildcardp == null)
			{
				return Enumerable.Empty<string>();
			}
			// No owner means all columns of every query table. One owner is matched against table
			// aliases case-insensitively, then tried as a table name with an empty schema. Two or
			// more owners are read as schema and table.
			if (wildcardp.Owner.Length == 0)
			{
				return _query.Tables().Select(_schema.GetTable).SelectMany(x => x.Columns).Select(x => x.Name);
			}
			if (wildcardp.Owner.Length == 1)
			{
				var t = _query.Tables().FirstOrDefault(x => string.Equals(x.Alias, wildcardp.Owner[0], StringComparison.InvariantCultureIgnoreCase));
				if (t != null)
				{
					return _schema.GetTable(t).Columns.Select(x => x.Name);
				}
				else
				{
					return _schema.GetTable(string.Empty, wildcardp.Owner[0]).Columns.Select(x => x.Name);
				}
			}
			else
			{
				return _schema.GetTable(wildcardp.Owner[0], wildcardp.Owner[1]).Columns.Select(x => x.Name);
			}
		}

		private string GetColumnAlias(Expression expr)
		{
			var qname = expr as QNameExpression;
			var name = qname != null
				? qname.Name.Last()
				: expr.Format(SqlDialect.MsSql);
			var names = GetColumnNames().ToArray();
			// Null means the plain name is free and no alias is needed.
			if (!names.Contains(name, StringComparer.InvariantCultureIgnoreCase))
			{
				return null;
			}
			// Example: adding Orders.Id while "Id" is taken tries "Orders Id". If that is also
			// taken, numbering continues from it, giving "Orders Id1". A single-part name gives
			// "Id1", "Id2" and so on.
			if (qname != null && qname.Name.Length > 1)
			{
				name = $"{qname.Name[qname.Name.Length - 2]} {name}";
				if (!names.Contains(name, StringComparer.InvariantCultureIgnoreCase))
				{
					return name;
				}
			}
			var i = 1;
			var generatedName = name + i;
			while (names.Contains(generatedName, StringComparer.InvariantCultureIgnoreCase))
			{
				generatedName = name + ++i;
			}

			return generatedName;
		}

		private ColumnViewModel InsertProjection(Projection projection)
		{
			// первый добавляет колонку - дальше добавляем пустые накаждый ввод
			var columnIndex = _list.FindIndex(t => t.Projection == null);
			// With no blank row left, the projection is appended at the end and no trailing blank
			// is added.
			if (columnIndex == -1)
			{
				AddProjection(projection);
				return _list.Last();
			}

			var newColumn = _list[columnIndex];
			newColumn.Projection = projection;
			Inserted?.Invoke(newColumn);
			// Filling the last row appends a fresh blank so there is still one to type into.
			if (columnIndex + 1 >= _list.Count)
				AddProjection(null);
			return newColumn;
		}

		private void AddProjection(Projection projection)
		{
			var viewModel = new ColumnViewModel(_query, _schema, projection, _list.Count, _owner);
			_list.Add(viewModel);
			Added?.Invoke(viewModel);
		}

		public ColumnViewModel AddColumn(Expression expression)
		{
			return InsertProjection(new Projection(expression, null));
		}

		private void AddColumnIfNotExist(Expression expression)
		{
			// An expression is skipped when a row has an equal expression or an alias equal to its
			// MsSql text.
			if (_list.Find(c => Equals(c.Expr, expression) || Equals(c.Alias, expression.Format(SqlDialect.MsSql))) != null)
			{
				return;
			}

			AddColumn(expression);
		}

		public void RemoveAt(int index)
		{
			var removed = _list[index];
			// The row is told to remove itself before leaving the list. Padding here tops up to
			// the full BlankCount, and Removed fires only after the padding.
			removed.Remove();
			_list.RemoveAt(index);
			while (_list.Count < BlankCount)
			{
				AddProjection(null);
			}
			Removed?.Invoke(removed);
		}

		public void Remove(ColumnViewModel column)
		{
			var index = _list.IndexOf(column);
			// A column not in the list gives -1, and the list indexer in RemoveAt then throws.
			RemoveAt(index);
		}
	}
}
