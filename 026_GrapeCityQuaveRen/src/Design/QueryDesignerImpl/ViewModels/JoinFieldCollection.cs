/*
 * Presents a join's ON condition as an editable list of column-equality fields and keeps the
 * join's condition in step with that list. The constructor subscribes to list changes before
 * loading fields from the current condition. From then on, adding a field, removing one, or
 * editing a field's expression rebuilds the condition as the AND of all field expressions and
 * raises a change notification for it. JoinHelper supplies the schema lookups: default column
 * pairs from foreign keys or matching data types, complete foreign-key join conditions, and the
 * name parts used to qualify columns.
 */
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Tools;
using GrapeCity.QuaveRen.Extensibility.Data;
using System.Collections.Generic;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
	internal sealed class JoinFieldCollection : ActiveModel, IItemCollection<JoinField>
	{
		private readonly Query _query;
		private readonly Join _join;
		private readonly DataSchema _schema;
		private readonly ObservableCollection<JoinField> _fields = new ObservableCollection<JoinField>();
		private readonly IDisposable _subscriptions;

		public JoinFieldCollection(Query query, Join join, DataSchema schema)
		{
			if (schema == null)
				throw new ArgumentNullException("schema");

			_query = query;
			_join = join;
			_schema = schema;

			// On each add, the condition is rebuilt and a listener for that field's Expression is
			// handed back to ObserveList; on each removal, the condition is rebuilt again.
			_subscriptions = _fields.ObserveList((f, i) => { UpdateCondition(); return f.Listen(ff => ff.Expression, UpdateCondition); }, f => UpdateCondition());
			Refresh();
		}

		public event Action<JoinField> Added;
		public event Action<JoinField> Removed;

		public void Refresh()
		{
			_fields.Clear();
			if (_join == null || _join.Condition == null)
				return;

			// Only binary terms of the AND chain become fields, so "a.x = b.y AND b.z = c.w"
			// yields two fields.
			foreach (BinaryExpression e in _join.Condition.SplitAnd().OfType<BinaryExpression>())
				AddField(e);
		}

		public void Dispose()
		{
			_subscriptions.Dispose();
		}

		public void Clear()
		{
			_fields.Clear();
			// Unlike Refresh, this also clears the join's own condition.
			_join.Condition = null;
		}

		[JsonIgnore]
		public Expression Condition
		{
			get { return _join.Condition; }
		}

		public IEnumerator<JoinField> GetEnumerator()
		{
			return _fields.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count { get { return _fields.Count; } }

		public JoinField this[int index]
		{
			get { return _fields[index]; }
		}

		public JoinField Add(string joinColumn, string relatedTable, string relatedTableColumn)
		{
			if (_join == null)
				throw new InvalidOperationException();

			// A related table of "dbo.Orders" becomes ["dbo","Orders"]; an empty one falls back to
			// the join's left table name.
			var rtable = string.IsNullOrEmpty(relatedTable) == false
				   ? relatedTable.Split('.')
				   : _join.Left.TableNameOf();

			// The first field takes a foreign-key or type-matched column pair, and later fields
			// copy the previous field's columns.
			if (string.IsNullOrEmpty(joinColumn))
			{
				if (_fields.Count == 0)
				{
					var pair = FindDefaultColumns();
					relatedTableColumn = pair[0];
					joinColumn = pair[1];
				}
				else
					relatedTableColumn = _fields[_fields.Count - 1].RelatedTableColumn;
			}

			if (string.IsNullOrEmpty(joinColumn))
				joinColumn = _fields[_fields.Count - 1].JoinColumn;

			// Builds related.column = right.column, for example Orders.CustomerId = Customers.Id.
			var binary = new BinaryExpression(
				ExpressionType.Equal,
				new QNameExpression(rtable.Append(relatedTableColumn).ToArray()),
				new QNameExpression(_join.Right.TableNameOf().Append(joinColumn).ToArray()));

			return AddField(binary);
		}

		public void RemoveAt(int index)
		{
			var item = _fields[index];
			_fields.RemoveAt(index);
			if (Removed != null)
				Removed(item);
		}

		private JoinField AddField(BinaryExpression condition)
		{
			// The right relation is passed first, and both casts throw if either side is not a
			// TableRelation.
			var field = new JoinField(_query, (TableRelation)_join.Right, (TableRelation)_join.Left, _schema, condition);
			_fields.Add(field);
			if (Added != null)
				Added(field);

			return field;
		}

		private void UpdateCondition()
		{
			// Updating the condition this way means the join's condition always mirrors the
			// current field list.
			_join.Condition = _fields.Select(f => f.Expression).And();
			RaisePropertyChanged(() => Condition);
		}

		private string[] FindDefaultColumns()
		{
			var lt = _schema.GetTable(_join.Left as TableRelation);
			var rt = _schema.GetTable(_join.Right as TableRelation);

			// Element 0 of the pair is the left table's column and element 1 is the right table's
			// column.
			var pair = _schema.GetValidColumnsPair(lt, rt);
			if (pair != null)
				return pair;

			// Falls back to the first cross pair of columns with the same data type, in
			// left-then-right column order, and throws if there is none.
			pair = (from c1 in lt.Columns
					from c2 in rt.Columns
					select new { c1, c2 }).Where(b => b.c1.DataType == b.c2.DataType)
					  .Select(b => new[] { b.c1.Name, b.c2.Name }).FirstOrDefault();

			if (pair == null)
				throw new InvalidOperationException();

			return pair;
		}
	}

	internal static class JoinHelper
	{
		public static string[] GetValidColumnsPair(this DataSchema schema, Table left, Table right)
		{
			// Foreign keys are matched in both directions.
			var fk1 = schema.ForeignKeys.Where(x => x.Source == left && x.Destination == right);
			var fk2 = schema.ForeignKeys.Where(x => x.Source == right && x.Destination == left);
			var q = from fk in fk1.ColumnPairs()
					select fk;

			// Pairs from right-to-left keys are swapped so element 0 always belongs to the left
			// table; null means no key links the tables.
			var reversed = fk2.ColumnPairs().Select(p => new[] { p[1], p[0] });
			return q.Concat(reversed).FirstOrDefault();
		}

		public static Expression BuildJoinCondition(this DataSchema schema, TableRelation left, TableRelation right)
		{
			if (schema == null)
				throw new ArgumentNullException("schema");
			if (left == null)
				throw new ArgumentNullException("left");
			if (right == null)
				throw new ArgumentNullException("right");

			var lt = schema.GetTable(left);
			var rt = schema.GetTable(right);
			// When both relations resolve to the same table, no condition is built.
			if (lt == rt)
				return null;

			var fk = schema.ForeignKeys.Where(x => x.Source == lt && x.Destination == rt);
			var k1 = BuildConditions(fk, new Join { Left = left, Right = right });
			var fk2 = schema.ForeignKeys.Where(x => x.Source == rt && x.Destination == lt);
			// The second direction uses a swapped Join, so each column is qualified by its own
			// table's name.
			return k1.Concat(BuildConditions(fk2, new Join { Left = right, Right = left })).And();
		}

		public static IEnumerable<string> TableNameOf(this IRelation relation)
		{
			// An alias wins as a one-part name, so alias "o" gives ["o"]; without one, the
			// qualified name parts are used.
			return (relation as TableRelation).IfNotNull(t => string.IsNullOrEmpty(t.Alias) ? t.QualifiedName : new[] { t.Alias });
		}

		public static string TableId(this IRelation relation)
		{
			return (relation as TableRelation).IfNotNull(t => string.IsNullOrEmpty(t.Alias) ? string.Join(".", t.QualifiedName) : t.Alias);
		}

		private static IEnumerable<string[]> ColumnPairs(this IEnumerable<ForeignKey> foreignKeys)
		{
			// Source and destination columns are paired by position, one pair per column of a
			// composite key.
			return foreignKeys.SelectMany(fk => fk.SourceColumns.Zip(fk.DestinationColumns, (c1, c2) => new[] { c1.Name, c2.Name }), (fk, p) => p);
		}

		private static IEnumerable<Expression> BuildConditions(this IEnumerable<ForeignKey> foreignKeys, Join join)
		{
			return foreignKeys.ColumnPairs().Select(
				p => new BinaryExpression(ExpressionType.Equal,
					new QNameExpression(join.Left.TableNameOf().Append(p[0]).ToArray()),
					new QNameExpression(join.Right.TableNameOf().Append(p[1]).ToArray())));
		}

		public static string[] GetLeftTables(this Join join)
		{
			var all = new HashSet<string>();

			// Splits on both And and Or, then collects every table named on either side of a
			// binary term except the join's right table; "o.Id = c.OrderId" with right alias "c"
			// gives ["o"].
			foreach (BinaryExpression b in join.Condition.Decomposite(ExpressionType.And, ExpressionType.Or).OfType<BinaryExpression>())
			{
				var l = b.Left as QNameExpression;
				if (l != null)
				{
					var t = string.Join(".", l.ResolveTableName());
					// The exclusion ignores case, but the set's duplicate check does not, so "O"
					// and "o" are both kept.
					if (!string.Equals(t, join.Right.TableId(), StringComparison.InvariantCultureIgnoreCase) && !all.Contains(t))
						all.Add(t);
				}

				var r = b.Right as QNameExpression;
				if (r != null)
				{
					var t = string.Join(".", r.ResolveTableName());
					if (!string.Equals(t, join.Right.TableId(), StringComparison.InvariantCultureIgnoreCase) && !all.Contains(t))
						all.Add(t);
				}
			}
			return all.ToArray();
		}
	}
}
