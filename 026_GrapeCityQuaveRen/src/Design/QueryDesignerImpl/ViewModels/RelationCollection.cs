using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels
{
	internal sealed class RelationCollection : IItemCollection<RelationViewModel>
	{
		#region private fields
		private readonly Query _query;
		private readonly DataSchema _schema;
		private readonly GrapeCity.Viewer.Common.ObservableCollection<RelationViewModel> _list = new GrapeCity.Viewer.Common.ObservableCollection<RelationViewModel>();
		private readonly IDisposable _subscriptions;
		#endregion

		public RelationCollection(Query query, DataSchema schema)
		{
			if(query == null) throw new ArgumentNullException("query");
			if(schema == null) throw new ArgumentNullException("schema");

			_query = query;
			_schema = schema;
			_subscriptions = _list.ObserveList(
				(rel, i) => rel.Listen(r => r.Alias, (r, oldValue, newValue) => OnAliasChanged(oldValue, newValue)),
				rel => rel.Dispose());
			Refresh();
		}

		public void Dispose()
		{
			_subscriptions.Dispose();
			foreach(var e in _list)
				e.Dispose();
			_list.Clear();
		}

		/// <summary>
		/// Occurs when relation is added.
		/// </summary>
		public event Action<RelationViewModel> Added;

		/// <summary>
		/// Occurs when relation is removed.
		/// </summary>
		public event Action<RelationViewModel> Removed;

		/// <summary>
		/// Occurs when underlying query gets refreshed.
		/// </summary>
		public event Action<IEnumerable<RelationViewModel>, IEnumerable<RelationViewModel>> Refreshed;

		/// <summary>
		/// Gets an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>Returns an enumerator that can be used to iterate through the collection.</returns>
		public IEnumerator<RelationViewModel> GetEnumerator() => this._list.GetEnumerator();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		public int Count => this._list.Count;

		/// <summary>
		/// Gets the element at the specified index.
		/// </summary>
		/// <param name="index">Index of the element.</param>
		/// <returns></returns>
		public RelationViewModel this[int index] => this._list[index];

		/// <summary>
		/// Creates new table relation for specified target (and adds it to the query).
		/// </summary>
		/// <param name="schemaName">Schema name which contains the target table.</param>
		/// <param name="tableName">Name of the table to join.</param>
		/// <param name="joinType">The type of the join.</param>
		/// <returns>Table relation for added table.</returns>
		/// <exception cref="ArgumentNullException">Table name is null.</exception>
		public RelationViewModel Add(string schemaName, string tableName, string joinType)
		{
			if(tableName == null)
				throw new ArgumentNullException("tableName");

			// The result is thrown away. The call only checks that the table exists in the schema.
			_schema.GetTable(schemaName, tableName);

			TableRelation relation = new TableRelation(string.IsNullOrEmpty(schemaName) ? new[] { tableName } : new[] { schemaName, tableName }, null);

			var tables = _query.Tables();
			// For a table already in the query, the alias is the name plus the first free number
			// counted from 1. For example, with Orders1 taken, the new alias is Orders2.
			if (tables.Any(t => t.Name == relation.Name))
				relation.Alias = tables.GetTableAlias(tableName);
			
			RelationViewModel newRel;
			if (_query.From.BaseTable == null)
			{
				_query.From.BaseTable = relation;
				newRel = new RelationViewModel(_query, _schema, relation);
			}
			else
			{
				// Empty placeholders always come after the real relations, so this picks the last
				// table that was actually joined. It is the fallback when no foreign key links the
				// new table to any existing one.
				TableRelation lastRelation = this._list.Last(t => t.Relation != null).TableRelation;
				TableRelation left = FindJoinTarget(tables, relation) ?? lastRelation;
				var condition = JoinHelper.BuildJoinCondition(_schema, left, relation);

				// If no join condition can be built from the foreign keys, a cross join is used.
				// The joinType argument is applied to the view model afterwards.
				var join = new Join(left, relation, condition == null ? JoinType.Cross : JoinType.Inner, condition);
				_query.From.Joins.Add(join);
				newRel = new RelationViewModel(_query, _schema, join);
				newRel.JoinType = joinType;
			}

			// Refresh always leaves at least one empty slot, so this index is never -1 here.
			int emptyIndex = this._list.FindIndex(t => t.Relation == null);
			this._list[emptyIndex] = newRel;

			// Add new empty Relation
			if (emptyIndex + 1 >= this._list.Count)
				this._list.Add(new RelationViewModel(_query, _schema, null));

			if (this.Added != null)
				this.Added(newRel);

			return newRel;
		}

		/// <summary>
		/// Removes the specified table relation from the query.
		/// </summary>
		/// <param name="index">Index of the relation to remove.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> points to an empty relation.</exception>
		public void RemoveAt(int index)
		{
			// The view models are copied before Refresh disposes them, so Removed can still report
			// the old instances.
			RelationViewModel[] oldvalues = this._list.ToArray();

			var tableId = this._list[index].TableId;
			if(tableId == null)
				throw new ArgumentOutOfRangeException("index");

			var referencedTables = this.GetReferencingTables(index);
			// Union removes duplicates. The selected table comes first, so it is removed before
			// the tables that depend on it.
			string[] removedTables = (new[] { tableId }).Union(referencedTables).ToArray();

			foreach(string table in removedTables)
			{
				// Special case: removal of base table.
				if(JoinHelper.TableId(_query.From.BaseTable) == table)
				{
					// Select to from next table if exists...
					if(_query.From.Joins.Count == 0)
						_query.From.BaseTable = null;
					else
					{
						// The right side of the first join becomes the new base table, and that
						// join is removed so its table is not listed twice.
						_query.From.BaseTable = _query.From.Joins[0].Right as TableRelation;
						_query.From.Joins.RemoveAt(0);
					}
				}
				else
				{
					// Some other table
					var joins = this._query.From.Joins;
					int currentIndex = joins.FindIndex(j => JoinHelper.TableId(j.Right) == table);
					int nextIndex = currentIndex + 1;
					// The following join is re-pointed to the left side of the removed join, which
					// keeps the chain of joins connected.
					if(nextIndex < joins.Count)
						joins[nextIndex].Left = joins[currentIndex].Left;
					joins.RemoveAt(currentIndex);
				}

				// Any condition term that compares a column of the removed table is dropped. Table
				// names are compared without regard to case.
				foreach(var join in _query.From.Joins)
					join.Condition = ExpressionExtensions.Remove(join.Condition, c =>
					{
						BinaryExpression be = c as BinaryExpression;
						if(be == null)
							return false;

						QNameExpression left = be.Left as QNameExpression;
						if(left != null && string.Equals(string.Join(".", left.ResolveTableName()), table, StringComparison.InvariantCultureIgnoreCase))
							return true;

						QNameExpression right = be.Right as QNameExpression;
						if(right != null && string.Equals(string.Join(".", right.ResolveTableName()), table, StringComparison.InvariantCultureIgnoreCase))
							return true;

						return false;
					});
			}

			this.Refresh();

			if (Removed == null)
				return;

			foreach(RelationViewModel rel in oldvalues)
				if(removedTables.Contains(rel.TableId))
					this.Removed(rel);
		}

		/// <summary>
		/// Gets the list of tables which refer directly or indirectly to the specified table.
		/// </summary>
		/// <param name="relationIndex">Index of relation which is either a source or a destination of the relation.</param>
		/// <returns>Table ID's of all tables dependant on the specified relation.</returns>
		public string[] GetReferencingTables(int relationIndex)
		{
			var sourceRelation = this._list[relationIndex];

			// Handle special case - base table
			if (_query.From.BaseTable == sourceRelation.TableRelation)
			{
				// When the base table is the left side of more than one join, every other table
				// counts as dependent. Removing it then empties the query.
				if (_query.From.Joins.Count(j => JoinHelper.GetLeftTables(j).Contains(sourceRelation.TableId)) > 1)
					return this._list.Where((r, i) => i != relationIndex).Select(r => r.TableId).Where(t => t != null).ToArray();
				return new string[0];
			}

			// Iterate joins and find all tables which *might* be dependant on selected one.
			string tableId = sourceRelation.TableId;
			var result = new HashSet<string>();
			foreach(var join in _query.From.Joins)
			{
				string[] leftTables = JoinHelper.GetLeftTables(join);
				// A dependent table is found only by a join with exactly one left table, where
				// that table is either the selected one or one already found. Because joins are
				// walked in order, chains are followed going forward only.
				if(leftTables.Length == 1 && (result.Contains(leftTables[0]) || leftTables[0] == tableId) && !result.Contains(JoinHelper.TableId(join.Right)))
					result.Add(JoinHelper.TableId(join.Right));
			}

			return result.ToArray();
		}

		private TableRelation FindJoinTarget(IEnumerable<TableRelation> tables, TableRelation right)
		{
			if (tables == null)
				throw new ArgumentNullException("tables");
			if (right == null)
				throw new ArgumentNullException("right");

			// Returns the first existing table with a different name that has a foreign key to or
			// from the new table, in either direction. Returns null when there is no such table.
			return (
					from left in tables.Where(left => !string.Equals(left.Name, right.Name, StringComparison.InvariantCultureIgnoreCase))
					let t = new { left, leftTable = _schema.GetTable(left) }
					let tables2 = new { t, rightTable = _schema.GetTable(right)}
					where tables2.t.leftTable != tables2.rightTable
					let fks = new { tables2, keys = this._schema.ForeignKeys.Where(x => x.Source == tables2.t.leftTable && x.Destination == tables2.rightTable) }
					let fks2 = new { fks, keys = this._schema.ForeignKeys.Where(x => x.Source == tables2.rightTable && x.Destination == tables2.t.leftTable)}
					where fks2.fks.keys.Any() || fks2.keys.Any()
					select fks2.fks.tables2.t.left).FirstOrDefault();
		}

		private void Refresh()
		{
			var oldValues = this._list.ToArray();

			_list.Clear();
			if(_query.From.BaseTable != null)
			{
				_list.Add(new RelationViewModel(_query, _schema, _query.From.BaseTable));
				foreach(var join in _query.From.Joins)
					_list.Add(new RelationViewModel(_query, _schema, join));
			}

			// Handlers run before the old view models are disposed, so they can still read the old
			// values.
			if (this.Refreshed != null)
				this.Refreshed(oldValues, this._list);

			foreach(var rel in oldValues)
				rel.Dispose();

			// Padding makes at least three placeholders, then one more is always added, so there
			// are always at least four rows and at least one empty slot at the end. Add depends on
			// that empty slot being there.
			while(_list.Count < 3)
				_list.Add(new RelationViewModel(_query, _schema, null));
			// This extra empty row is always added, even when the loop already added some.
			_list.Add(new RelationViewModel(_query, _schema, null));
		}

		private void OnAliasChanged(string oldValue, string newValue)
		{
			// The alias change is passed to every relation so that references to the old alias are
			// replaced.
			_list.ForEach(rel => rel.ReplaceTableAlias(oldValue, newValue));
		}

		internal Boolean ValidateJoin()
		{
			foreach (var rel in this._list)
			{
				if (rel.HasErrorInJoin)
					return false;
			}
			
			return true;
		}
	}

	internal static class RelationExtensions
	{
		public static string GetTableAlias(this IList<TableRelation> tables, string name)
		{
			// Numbering starts at 1, so the first alias is name1, never the bare name.
			int i = 1;

			string alias = name + i;
			while(tables.Any(t => string.Equals(t.Alias, alias, StringComparison.InvariantCultureIgnoreCase)))
				alias = name + (++i);

			return alias;
		}
	}
}
