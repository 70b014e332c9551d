/*
 * Turns a tree of precomputed aggregates into a tree of evaluated report values, in two phases.
 * The Make…Fn methods walk the report definition once, compile every expression, record in a chain
 * of CompileContext objects which aggregate indexes need running values, and return delegates.
 * Generate then calls the root delegate with an EvalContext over the aggregate tree. EvalContexts
 * follow the nesting of regions, groups, tablix members and cells, and link each one to its
 * parent, its previous sibling and, for cells, its column member; previous, level, aggregate and
 * running-value lookups move along those links. Child regions, group items, members and rows are
 * built lazily through callbacks, so running totals depend on the order contexts are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	using GrapeCity.Enterprise.Data.DataEngine.Collections;

	/// <summary>
	/// Holds only the interactive sort state and the subreport context factory; every other piece
	/// of state is captured by the compiled delegates.
	/// </summary>
	internal sealed class DataTreeGenerator
	{
		private readonly InteractiveSortState _interactiveSort;
		private readonly ReportContextFn _makeContext;

		/// <summary>
		/// Construction goes through Generate, which compiles and evaluates in one call.
		/// </summary>
		private DataTreeGenerator(InteractiveSortState interactiveSort, ReportContextFn makeContext)
		{
			_interactiveSort = interactiveSort;
			_makeContext = makeContext;
		}

		/// <summary>
		/// The report definition is compiled as a region, and the result is evaluated against the
		/// aggregate tree in a root EvalContext that has no parent and no previous sibling.
		/// makeContext is needed only when the report holds a subreport whose aggregate list has at
		/// least one group.
		/// </summary>
		public static DataTree<object>.DataRegion Generate(Definitions.Report report, Definitions.Report original, DataTree<Aggregate>.DataRegion tree, InteractiveSortState interactiveSort = null, IExpressionContext ctx = null, ReportContextFn makeContext = null)
		{
			var gen = new DataTreeGenerator(interactiveSort, makeContext);
			var slf = gen.MakeRegionFn(new CompileContext(), report, original);
			return slf(new EvalContext(tree, null, null, ctx));
		}

		/// <summary>
		/// Compile-time counterpart of EvalContext. A new child is created for each nested region,
		/// list item, tablix member and cell, so a count of Parent steps here means the same
		/// ancestor distance as Parent steps at evaluation.
		/// </summary>
		private sealed class CompileContext
		{
			public readonly CompileContext Parent;

			/// <summary>
			/// Indexes whose running value adds up across sibling contexts; this is passed to the
			/// sibling EvalContexts as their ScopeRunningValues.
			/// </summary>
			public readonly HashSet<int> ScopeRunningValues = new HashSet<int>();
			/// <summary>
			/// Indexes whose running value must exist in this scope's contexts; the first sibling
			/// seeds them with its own aggregate values in MakeScopeFn.
			/// </summary>
			public readonly HashSet<int> RunningValues = new HashSet<int>();

			/// <summary>
			/// Set only on cell contexts, to the context the enclosing tablix was compiled in;
			/// GetCellRunningValue arguments after the third are registered from its Parent upward.
			/// </summary>
			public CompileContext Tablix { get; set; }
			public string Name { get; set; }

			/// <summary>
			/// Body cell coordinates, copied into children so nested content still knows which cell
			/// it belongs to.
			/// </summary>
			public int Row { get; set; }
			public int Column { get; set; }

			public CompileContext(CompileContext parent = null)
			{
				Parent = parent;

				if (parent == null) return;

				Row = parent.Row;
				Column = parent.Column;
			}
		}

		/// <summary>
		/// Evaluation scope over one node of the aggregate tree. Parent is the enclosing scope,
		/// Previous the sibling built just before it (the previous group item, member or cell in
		/// the same row), and Column the column member of a tablix cell.
		/// </summary>
		private sealed class EvalContext : IAggregateContext, Eval.IContext
		{
			public readonly EvalContext Parent;
			public readonly EvalContext Column;
			public readonly EvalContext Previous;

			/// <summary>
			/// Region is set only by the region constructor and Member only by the member
			/// constructor; elsewhere they stay null.
			/// </summary>
			public readonly DataTree<Aggregate>.DataRegion Region;
			public readonly DataTree<Aggregate>.Scope Scope;
			public readonly DataTree<Aggregate>.TablixMember Member;

			public readonly HashSet<int> ScopeRunningValues;

			/// <summary>
			/// Hierarchy depth from the group's level function, 0 when the group has none.
			/// </summary>
			public int Level;
			/// <summary>
			/// Set only when levels exist; it yields the items that follow this one with a deeper
			/// level, which recursive aggregates fold in.
			/// </summary>
			public Func<IEnumerable<DataTree<Aggregate>.Scope>> GetDescendants;

			/// <summary>
			/// Builds fresh child contexts on every read and assumes that every child region is a
			/// List.
			/// </summary>
			public IEnumerable<EvalContext> Children => Scope.Regions
				.SelectMany(r => ((DataTree<Aggregate>.List)r).Groups)
				.Select(g => new EvalContext(g, this))
				.Memoize();

			public RecordSet Data => RecordSet.Empty;
			public IExpressionContext App { get; private set; }

			/// <summary>
			/// Running aggregates keyed by aggregate index, filled by CombineRunningValues from the
			/// previous sibling, or seeded in MakeScopeFn when there is no previous sibling.
			/// </summary>
			public readonly Dictionary<int, Aggregate> RunningValues = new Dictionary<int, Aggregate>();
			public readonly Dictionary<CellAggregateKey, Aggregate> CellRunningValues = new Dictionary<CellAggregateKey, Aggregate>();
			public readonly Dictionary<ScopeCellAggregateKey, Aggregate> ScopeCellRunningValues = new Dictionary<ScopeCellAggregateKey, Aggregate>();

			/// <summary>
			/// CombineRunningValues runs at the end, and it copies only the keys already present in
			/// Previous.RunningValues, so the previous sibling must have been evaluated before this
			/// context is built.
			/// </summary>
			public EvalContext(
				DataTree<Aggregate>.Scope scope,
				EvalContext parent, EvalContext previous = null,
				EvalContext column = null,
				IExpressionContext expressionContext = null, HashSet<int> scopeRunningValues = null)
			{
				Scope = scope;
				Parent = parent;
				Previous = previous;
				Column = column;
				App = expressionContext;
				// A null expression context is inherited from the parent; a subreport root passes
				// its own.
				if (expressionContext == null && parent != null)
					App = parent.App;

				// Siblings share the set of the first context in the chain, so one sibling
				// sequence always uses the same accumulation rule.
				ScopeRunningValues = previous != null ? previous.ScopeRunningValues : scopeRunningValues;

				RunningValueImpl.CombineRunningValues(this);
			}

			public EvalContext(DataTree<Aggregate>.DataRegion region,
				EvalContext parent, EvalContext previous = null,
				IExpressionContext expressionContext = null, HashSet<int> scopeRunningValues = null) : this (region.Scope, parent, previous, null, expressionContext, scopeRunningValues)
			{
				Region = region;
			}

			public EvalContext(DataTree<Aggregate>.TablixMember member, EvalContext parent, EvalContext previous = null) : this(member.Header, parent, previous)
			{
				Member = member;
			}

			IAggregateContext IAggregateContext.Parent => Parent;
			IAggregateContext IAggregateContext.Previous => Previous;

			/// <summary>
			/// An empty path first means the previous sibling. If there is none, the search climbs
			/// to the nearest ancestor that has a previous sibling and then goes down the same
			/// number of levels, taking the last child each time. For example, if the parent has a
			/// previous group, the result is that group's last item.
			/// </summary>
			public IAggregateContext FindPrevious(PathItem[] path)
			{
				var previous = PreviousImpl.FindPrevious(this, path);
				if (previous == null && path.Length == 0)
				{
					var prev = (EvalContext) null;
					var offset = 1;
					var scope = Parent;
					while (scope != null)
					{
						prev = scope.Previous;
						if (prev != null) break;
						scope = scope.Parent;
						offset++;
					}

					if (prev != null)
					{
						// offset counts the levels climbed, so going down the same count lands at
						// this context's depth, unless a sibling has no children and stops the
						// descent early.
						for (; offset > 0; offset--)
						{
							if (prev.Children != null && prev.Children.Any())
								prev = prev.Children.Last();
						}
						return prev;
					}
				}
				return previous;
			}

			/// <summary>
			/// axis 0 counts ancestors on the row chain and any other axis on the column chain.
			/// When the target is missing or empty, the level of the nearest column context with a
			/// non-zero level is used, or 0 outside a cell.
			/// </summary>
			public Variant GetLevel(int parent, int axis)
			{
				var parentScope = axis == 0 ? this : Column;
				while (parentScope != null && parent-- > 0)
					parentScope = parentScope.Parent;

				if (parentScope == null || parentScope.Scope.IsEmpty)
					return Column == null ? Variant.Zero : new Variant(GetColumnLevel());

				return new Variant(parentScope.Level);
			}

			/// <summary>
			/// Walks up the column chain and returns the first non-zero level; for example, a
			/// column at level 0 whose parent is at level 2 gives 2. The result is 0 if every level
			/// is 0.
			/// </summary>
			private int GetColumnLevel()
			{
				var level = Column.Level;
				for (var column = Column.Parent; level == 0 && column != null; level = column.Level, column = column.Parent)
				{
				}
				return level;
			}

			/// <summary>
			/// Reads aggregate index from the scope parent levels up on the chosen axis. With
			/// recursive set and levels present, it also combines the values of all deeper items
			/// that follow. For example, with levels [0,1,2,1,0], item 0 folds in items 1 to 3.
			/// </summary>
			public Variant GetAggregate(int index, int parent, int axis, bool recursive)
			{
				var scope = axis == 0 ? this : Column;
				while (scope != null && parent-- > 0)
					scope = scope.Parent;

				if (scope == null || scope.Scope == null)
					return Variant.Null;

				var aggregate = scope.Scope.Values[index];

				if (recursive && scope.GetDescendants != null)
				{
					aggregate = scope.GetDescendants()
						.Aggregate(aggregate, (a, b) => a.Combine(b.Values[index]));
				}

				return aggregate.GetValue();
			}

			/// <summary>
			/// Walks only the row chain, then reads the value from the region'th child region of
			/// that scope.
			/// </summary>
			public Variant GetRegionAggregate(int index, int parent, int region)
			{
				var scope = this;
				while (scope != null && parent-- > 0)
					scope = scope.Parent;

				if (scope == null || scope.Scope == null)
					return Variant.Null;

				return scope.Scope.Regions[region].Scope.Values[index].GetValue();
			}

			/// <summary>
			/// Throws KeyNotFoundException when the index was never registered for this scope.
			/// </summary>
			public Aggregate GetRunningValue(int index) => RunningValues[index];

			public Variant GetRunningValue(int[] aggregates)
			{
				return RunningValueImpl.GetRunningValue(this, aggregates);
			}

			public Variant GetCellRunningValue(int[] data)
			{
				return RunningValueImpl.GetCellRunningValue(this, data);
			}

			/// <summary>
			/// Collects interactive sorts from this scope up to the root, nearest first, so a sort
			/// expression met lower down hides the same expression higher up. An aggregate sort is
			/// kept only when it names no scope or names the scope it sorts in. Returns null when
			/// nothing maps to a field of details.
			/// </summary>
			public DataTreeSort[] GetSort(InteractiveSortState store, Definitions.Content details)
			{
				if (store == null || store.Count == 0)
					return null;

				var seen = new HashSet<ExpressionInfo>();
				var result = new List<DataTreeSort>();
				for (var scope = this; scope != null; scope = scope.Parent)
				{
					var sorts = store.Get(scope.Scope.Id);
					if (sorts == null)
						continue;

					foreach (var sortItem in sorts)
					{
						var agg = AggregateHelper.Describe(sortItem.SortExpression as FunctionExpressionInfo);
						if (agg == null || !agg.IsScopeSpecified || agg.ScopeName == sortItem.SortExpressionScope)
						{
							if (!seen.Contains(sortItem.SortExpression))
							{
								// A plain expression is matched against the list fields directly.
								// An aggregate with arguments matches the first field that calls
								// the same function with an equal first argument.
								var index = agg == null || agg.Arguments == null || agg.Arguments.Length == 0
									? details.IndexOfListField(sortItem.SortExpression)
									: Array.FindIndex(details.Fields, fld => fld is FunctionExpressionInfo f && f.MethodName == AggregateFunctions.Name(agg.Func) && f.Arguments.Any() && f.Arguments[0].Equals(agg.Arguments[0]));
								if (index >= 0)
								{
									result.Add(new DataTreeSort(sortItem.SortExpressionScope, index, sortItem.Direction));
									seen.Add(sortItem.SortExpression);
								}
							}
						}
					}
				}
				return result.Count == 0 ? null : result.ToArray();
			}
		}

		/// <summary>
		/// Records where a cell running value accumulates. The two distances say how many steps up
		/// the row or column chain the anchor scope is, and -1 means that axis is not used. Row,
		/// Column and Name identify the cell definition, so two cells never share a total.
		/// </summary>
		private struct ScopeCellAggregateKey
		{
			public readonly int Index;
			public readonly int RowScopeDistance;
			public readonly int ColScopeDistance;
			public readonly int Row;
			public readonly int Column;
			public readonly string Name;

			public ScopeCellAggregateKey(int index, int rowScopeDistance, int colScopeDistance, int row, int col, string name)
			{
				Index = index;
				RowScopeDistance = rowScopeDistance;
				ColScopeDistance = colScopeDistance;
				Row = row;
				Column = col;
				Name = name;
			}
		}

		/// <summary>
		/// Per-cell lookup key. Row and Column hold the scope distances from the matching
		/// ScopeCellAggregateKey, which is also how GetCellRunningValue builds it from data[1] and
		/// data[2].
		/// </summary>
		private struct CellAggregateKey
		{
			public int Index;
			public int Row;
			public int Column;

			public CellAggregateKey(int index, int row, int col)
			{
				Index = index;
				Row = row;
				Column = col;
			}

			/// <summary>
			/// Drops the cell coordinates and name, because a cell context only holds its own
			/// values.
			/// </summary>
			public CellAggregateKey(ScopeCellAggregateKey scopeCellAggregateKey)
			{
				Index = scopeCellAggregateKey.Index;
				Row = scopeCellAggregateKey.RowScopeDistance;
				Column = scopeCellAggregateKey.ColScopeDistance;
			}
		}

		private static class RunningValueImpl
		{
			/// <summary>
			/// Starts with this scope's running value for the first index. Each middle index is
			/// then added from the previous sibling of the next ancestor up, and the last index is
			/// never read. For example, [5,7,9] combines this scope's running value 5 with the
			/// running value 7 of Parent.Previous.
			/// </summary>
			public static Variant GetRunningValue(EvalContext scope, int[] aggregateIndexes)
			{
				if (aggregateIndexes.Length == 0)
					return Variant.Null;

				var value = scope.GetRunningValue(aggregateIndexes[0]);
				var current = scope.Parent;

				// Take(len-1).Skip(1) keeps indexes 1 to len-2, which is empty for one or two
				// arguments.
				foreach (var index in aggregateIndexes.Take(Math.Max(aggregateIndexes.Length - 1, 1)).Skip(1))
				{
					var prevValue = current.Previous?.GetRunningValue(index);
					current = current.Parent;

					if (prevValue != null)
						value = value != null ? value.Combine(prevValue) : prevValue;
				}

				return value != null ? value.GetValue() : Variant.Null;
			}

			/// <summary>
			/// data[0] to data[2] are the aggregate index and the row and column distances. Each
			/// further index is read from the previous sibling of the ancestors above the outermost
			/// tablix, which carries the total over from earlier outer groups, and the result is
			/// then combined with this cell's own entry.
			/// </summary>
			public static Variant GetCellRunningValue(EvalContext scope, int[] data)
			{
				var current = scope;
				Aggregate value = null;

				current = GetLastTablixContext(current);
				current = current.Parent;

				if (current != null)
				{
					foreach (var index in data.Skip(3))
					{
						var prevValue = current.Previous?.GetRunningValue(index);
						current = current.Parent;

						if (prevValue != null)
							value = value != null ? value.Combine(prevValue) : prevValue;
					}
				}

				return value == null
					? scope.CellRunningValues[new CellAggregateKey(data[0], data[1], data[2])].GetValue()
					: value.Combine(scope.CellRunningValues[new CellAggregateKey(data[0], data[1], data[2])]).GetValue();
			}

			/// <summary>
			/// Keys in ScopeRunningValues, or every key when that set is null (as for tablix
			/// members), add this scope's value to the previous total. Other keys restart from this
			/// scope's own value.
			/// </summary>
			public static void CombineRunningValues(EvalContext ctx)
			{
				if (ctx.Previous == null) return;

				foreach (var prevRunningValue in ctx.Previous.RunningValues)
				{

					if (ctx.ScopeRunningValues == null || ctx.ScopeRunningValues.Contains(prevRunningValue.Key))
					{
						var prev = prevRunningValue.Value;
						var scopeValue = ctx.Scope.Values[prevRunningValue.Key];

						var combined = prev.Combine(scopeValue);
						ctx.RunningValues.Add(prevRunningValue.Key, combined);
					}
					else
					{
						var value = ctx.Scope.Values[prevRunningValue.Key];
						ctx.RunningValues.Add(prevRunningValue.Key, value);
					}
				}
			}

			/// <summary>
			/// Picks an anchor scope for each key: the row ancestor, the column ancestor when a
			/// column distance is given (it wins over the row), or the outermost tablix context.
			/// The anchor holds the running total. For a column anchor with cell values 2, 3 and 5
			/// down three rows, the cells see 2, 5 and 10.
			/// </summary>
			public static void CombineCellRunningValues(EvalContext ctx, IEnumerable<ScopeCellAggregateKey> cellRunningValues)
			{
				foreach (var key in cellRunningValues)
				{
					EvalContext scope = null;

					if (key.RowScopeDistance > -1)
						scope = FindCellScope(ctx.Parent, key.RowScopeDistance);

					if (key.ColScopeDistance > -1)
						scope = FindCellScope(ctx.Column, key.ColScopeDistance);

					if (scope == null)
						scope = GetLastTablixContext(ctx);

					if (scope.ScopeCellRunningValues.ContainsKey(key))
					{
						var defKey = new CellAggregateKey(key);
						// A key repeated in the same cell is combined only once.
						if (!ctx.CellRunningValues.ContainsKey(defKey))
						{
							var combined = scope.ScopeCellRunningValues[key].Combine(ctx.Scope.Values[key.Index]);
							ctx.CellRunningValues.Add(defKey, combined);
							scope.ScopeCellRunningValues[key] = combined;
						}
					}
					else
					{
						var value = ctx.Scope.Values[key.Index];
						ctx.CellRunningValues.Add(new CellAggregateKey(key), value);
						scope.ScopeCellRunningValues.Add(key, value);
					}
				}
			}

			/// <summary>
			/// Keeps overwriting current while climbing, so it returns the outermost tablix
			/// ancestor, not the nearest one, or null if there is none.
			/// </summary>
			private static EvalContext GetLastTablixContext(EvalContext ctx)
			{
				EvalContext current = null;

				var parent = ctx;
				while (parent.Parent != null)
				{
					parent = parent.Parent;
					if (parent.Region is DataTree<Aggregate>.Tablix)
						current = parent;
				}

				return current;
			}

			/// <summary>
			/// Follows Parent distance times with no null check, so the distance must not run past
			/// the root.
			/// </summary>
			private static EvalContext FindCellScope(EvalContext nearestContext, int distance)
			{
				var current = nearestContext;
				for (var i = 0; i < distance; i++)
					current = current.Parent;
				return current;
			}
		}

		private static class PreviousImpl
		{
			/// <summary>
			/// path lists steps upward from this scope. A group step carries aggregate indexes
			/// whose values act as keys, and a region step carries a region index. The method
			/// climbs path.Length levels saving the keys, moves to that ancestor's previous
			/// sibling, then walks back down the reversed path, choosing the region by index and
			/// the first group whose key values match. Any failed step returns null.
			/// </summary>
			public static IAggregateContext FindPrevious(EvalContext current, PathItem[] path)
			{
				var searchKeys = new List<List<Variant>>();
				var parentScope = FindParent(current, path, ref searchKeys);
				if (parentScope == null)
					return null;

				parentScope = parentScope.Previous;
				if (parentScope == null)
					return null;

				// After both are reversed, searchKeys[i] lines up with path[i] again.
				searchKeys.Reverse();
				path = path.Reverse().ToArray();

				var scope = parentScope;
				var dataScope = parentScope.Scope;
				// Region is set only on region contexts, so a group step taken before any region
				// step fails here.
				var list = parentScope.Region as DataTree<Aggregate>.List;
				for (var i = 0; i < path.Length; i++)
				{
					var item = path[i];
					if (item.IsRegion)
					{
						if (dataScope == null)
							return null;
						list = dataScope.Regions.ElementAtOrDefault(item.Indexes[0]) as DataTree<Aggregate>.List;
						if (list == null)
							return null;
						scope = new EvalContext(list, scope);
						continue;
					}

					if (list == null)
						return null;
					dataScope = list.Groups.FirstOrDefault(g =>
					{
						var gScope = new EvalContext(g, scope);
						return item.Indexes.Select(t => gScope.Scope.Values[t].GetValue()).ToArray().ArrEq(searchKeys[i].ToArray());
					});
					if (dataScope == null)
						return null;
					scope = new EvalContext(dataScope, scope);
				}

				return dataScope == null ? null : scope;
			}

			/// <summary>
			/// Saves an empty key list for region steps so the indexes stay aligned with path. The
			/// walk stops early if it runs out of parents.
			/// </summary>
			private static EvalContext FindParent(EvalContext scope, IEnumerable<PathItem> path, ref List<List<Variant>> prevKeys)
			{
				foreach (var item in path)
				{
					if (scope == null) break;

					var keys = new List<Variant>();

					if (!item.IsRegion)
						keys.AddRange(item.Indexes.Select(t => scope.Scope.Values[t].GetValue()));

					prevKeys.Add(keys);
					scope = scope.Parent;
				}

				return scope;
			}
		}

		/// <summary>
		/// Tablix member during evaluation. A collection stands for a dynamic group and has
		/// DefIndex and AggregateId set to -1. A non-collection member is a leaf when its
		/// definition is a leaf, and then DefIndex selects the compiled body function while
		/// AggregateId selects the body row or cell in the aggregate tree.
		/// </summary>
		private sealed class TxMember
		{
			public readonly EvalContext Context;
			public readonly MakeMembersFn MakeMembers;
			public readonly DataTree<object>.Scope Header;
			public readonly bool IsCollection;
			public readonly int DefIndex;
			public readonly int AggregateId;
			public readonly TablixImpl.IdFn<TxMember> IdFn;

			public static TxMember Create(EvalContext context, DataTree<object>.Scope header, bool isCollection, int defIndex, int aggregateId, TablixImpl.IdFn<TxMember> idFn, MakeMembersFn makeMembers)
			{
				// Wraps makeMembers in Once, so children are built and their contexts chained a
				// single time.
				return new TxMember(context, header, isCollection, defIndex, aggregateId, idFn, Once(makeMembers));
			}

			private TxMember(EvalContext context, DataTree<object>.Scope header, bool isCollection, int defIndex, int aggregateId, TablixImpl.IdFn<TxMember> idFn, MakeMembersFn makeMembers)
			{
				Context = context;
				Header = header;
				DefIndex = defIndex;
				IsCollection = isCollection;
				AggregateId = aggregateId;
				IdFn = idFn;
				MakeMembers = makeMembers;
			}

			private int _id = -1;
			public bool IsLeaf => !IsCollection && DefIndex >= 0;
			/// <summary>
			/// Computed by IdFn on first read and cached; non-leaves always report -1.
			/// </summary>
			public int Id => IsLeaf
				? (_id < 0 ? (_id = IdFn(this)) : _id)
				: -1;
			public IEnumerable<TxMember> Members => MakeMembers();

			/// <summary>
			/// Children of the output member are converted lazily, when the callback is first
			/// enumerated.
			/// </summary>
			public DataTree<object>.TablixMember MakeMember() => new DataTree<object>.TablixMember(Header, IsCollection, Id, () =>
				Members.Select(m => m.MakeMember()).Memoize());
		}

		private delegate DataTree<object>.DataRegion RegionFn(EvalContext ctx);

		private delegate DataTree<object>.Scope ScopeFn(EvalContext ctx);

		/// <summary>
		/// The original definition is cast to the same kind as region, so both trees must have the
		/// same shape.
		/// </summary>
		private RegionFn MakeRegionFn(CompileContext compileContext, Definitions.Region region, Definitions.Region original)
		{
			if (region is Definitions.List list)
				return MakeListFn(compileContext, list, (Definitions.List)original);

			if (region is Definitions.Tablix tablix)
				return MakeTablixFn(compileContext, tablix, (Definitions.Tablix)original);

			if (region is Definitions.Subreport subreport)
				return MakeSubreportFn(compileContext, subreport, (Definitions.Subreport)original);

			return MakeSimpleRegionFn(compileContext, region, original);
		}

		/// <summary>
		/// List content is compiled in the current context and item content in a child context,
		/// which matches the item EvalContexts being children of the list's region context. On
		/// evaluation the groups go through interactive sort, hierarchy levels, context creation,
		/// filter and sort, in that order, before each item is evaluated lazily.
		/// </summary>
		private RegionFn MakeListFn(CompileContext compileContext, Definitions.List def, Definitions.List original)
		{
			var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);
			var itemCompileContext = new CompileContext(compileContext);
			var itemFn = MakeScopeFn(itemCompileContext, def.GroupContent, original.GroupContent);
			// A group without expressions is a detail group; it takes only interactive sorts that
			// name no scope.
			var isDetail = def.Group != null && def.Group.GroupExpressions.Length == 0;
			var filterFn = MakeFilterFn(compileContext, def.Group);
			var sortFn = MakeSortFn(compileContext, def.Sort);
			var levelFn = HierarchyImpl.MakeFn<DataTree<Aggregate>.Scope>(def.Group);

			return ctx =>
			{
				var list = (DataTree<Aggregate>.List)ctx.Region;
				return new DataTree<object>.List(scopeFn(ctx), () =>
				{
					var items = list.Groups;
					if (_interactiveSort != null)
					{
						var sorted = ctx.GetSort(_interactiveSort, original.GroupContent);
						if (sorted != null)
						{
							if (!isDetail)
								items = DataTreeSort.Apply(items.ToArray(), sorted.Where(s => s.SortExpressionScope == def.Group.Name).ToArray()).ToReadOnlyList();
							else
								items = DataTreeSort.Apply(items.ToArray(), sorted.Where(s => string.IsNullOrEmpty(s.SortExpressionScope)).ToArray()).ToReadOnlyList();
						}
					}

					var levels = (int[])null;
					if (levelFn != null)
					{
						// The group's level function returns pairs of level and item, in the order
						// the items are then used.
						var pairs = levelFn(items, t => t).ToList();
						items = pairs.Select(p => p.Value).Memoize();
						levels = pairs.Select(p => p.Key).ToArray();
					}

					// Items get itemCompileContext's accumulation set, so only running values
					// registered as accumulating add up from one item to the next.
					var itemContexts = MakeContexts(ctx, items, levels, itemCompileContext.ScopeRunningValues);
					itemContexts = sortFn(filterFn(itemContexts));
					return itemContexts.Select(c => itemFn(c)).Memoize();
				}, list.Name);
			};
		}

		/// <summary>
		/// Lazy iterator: each context's Previous is the one yielded just before it. When the
		/// consumer evaluates a context before asking for the next, running values carry forward
		/// correctly.
		/// </summary>
		private static IEnumerable<EvalContext> MakeContexts(EvalContext parent, IReadOnlyList<DataTree<Aggregate>.Scope> items, int[] levels, HashSet<int> scopeRunningValues)
		{
			EvalContext previous = null;
			int index = 0;
			foreach (var item in items)
			{
				var level = levels != null ? levels[index] : 0;
				var result = new EvalContext(item, parent, previous, null, null, scopeRunningValues) { Level = level };
				if (levels != null)
				{
					var localIndex = index;
					result.GetDescendants = () => GetDescendants(items, levels, localIndex);
				}

				yield return result;

				previous = result;
				index++;
			}
		}

		/// <summary>
		/// Yields items after index until one at the same or a shallower level appears.
		/// </summary>
		private static IEnumerable<DataTree<Aggregate>.Scope> GetDescendants(IReadOnlyList<DataTree<Aggregate>.Scope> items, int[] levels, int index)
		{
			var level = levels[index];
			for (var i = index + 1; i < items.Count && levels[i] > level; i++)
				yield return items[i];
		}

		/// <summary>
		/// When the aggregate list has a first group, its parameters are evaluated in the outer
		/// scope, a report context is built for them, and the inner report is evaluated in a new
		/// root context over that group only. Parent links, running values and previous lookups
		/// therefore do not cross into the subreport. Without a group the output list has null
		/// scopes.
		/// </summary>
		private RegionFn MakeSubreportFn(CompileContext compileContext, Definitions.Subreport def, Definitions.Subreport original)
		{
			var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);
			var reportFn = MakeRegionFn(new CompileContext(compileContext), def.Report, original.Report);

			return ctx =>
			{
				var list = (DataTree<Aggregate>.List)ctx.Region;
				var scope = scopeFn(ctx);
				var dataScopes = (DataTree<object>.Scope[])null;
				var firstScope = list.Groups.FirstOrDefault();
				if (firstScope != null)
				{
					var parameters = def.Parameters
						.Select(p => new { p.Name, Eval = Eval.Compile(p.Value) })
						.ToArray()
						.Select(p => new DataParameter(p.Name, p.Eval(ctx).ToObject()))
						.ToArray();

					var report = _makeContext(def.Report, parameters);
					var evalCtx = new DataTree<Aggregate>.List(firstScope);
					var inner = reportFn(new EvalContext(evalCtx, null, null, report.ExpressionContext));
					dataScopes = new[] {inner.Scope};
				}
				return new DataTree<object>.List(scope, dataScopes, ctx.Region.Name);
			};
		}

		/// <summary>
		/// Regions other than lists, tablixes and subreports give only their content and an empty
		/// group list.
		/// </summary>
		private RegionFn MakeSimpleRegionFn(CompileContext compileContext, Definitions.Region def, Definitions.Region original)
		{
			var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);

			return ctx =>
				new DataTree<object>.List(scopeFn(ctx), new DataTree<object>.Scope[0], ctx.Region.Name);
		}

		/// <summary>
		/// Filter expressions are compiled through MakeFieldsFn in the same compile context, so
		/// running values they use are registered there too.
		/// </summary>
		private FilterFn<EvalContext> MakeFilterFn(CompileContext compileContext, Definitions.Group grp)
		{
			if (grp == null || grp.Filters.Length == 0)
				return Filters.Empty<EvalContext>;

			return Filters.Make(
				grp.Filters,
				f => MakeFieldsFn(compileContext, f));
		}

		/// <summary>
		/// With no sort definitions this returns Filters.Empty, the same function used when filters
		/// are missing.
		/// </summary>
		private SortFn<EvalContext> MakeSortFn(CompileContext compileContext, Definitions.Sort[] sort)
		{
			if (sort == null || sort.Length == 0)
				return Filters.Empty<EvalContext>;

			var fields = sort.Select(s => s.Expression);
			var valueFn = MakeFieldsFn(compileContext, fields);

			return SortingImpl.MakeFn(sort, valueFn);
		}

		/// <summary>
		/// Wraps the expressions as content so they are compiled and evaluated like scope fields,
		/// and returns their values as Variants in definition order.
		/// </summary>
		private Filters.EvalFn<EvalContext> MakeFieldsFn(CompileContext compileContext, IEnumerable<ExpressionInfo> fields)
		{
			var content = new Definitions.Content(fields);
			var scopeFn = MakeScopeFn(compileContext, content, content);

			return ctx => scopeFn(ctx).Values.Select(t => Variant.FromObject(t)).ToArray();
		}

		/// <summary>
		/// Compiles fields first, which registers running values in compileContext, and gives each
		/// child region its own child compile context. Field values are computed when the delegate
		/// runs, but child regions are evaluated only when the output scope asks for them.
		/// </summary>
		private ScopeFn MakeScopeFn(CompileContext compileContext, Definitions.Content content, Definitions.Content original, List<ScopeCellAggregateKey> cellRunningValues = null)
		{
			// Empty content still keeps the aggregate scope's Id.
			if (content == null || content.IsEmpty)
				return ctx => new DataTree<object>.Scope((object[])null, ctx.Scope.Id);

			var fieldFns = content.Fields.Select(f => CompileField(compileContext, f, cellRunningValues)).ToArray();
			var regionFns = content.Regions.ZipEx(original.Regions, (r1, r2) => MakeRegionFn(new CompileContext(compileContext), r1, r2)).ToArray();

			return ctx =>
			{
				// Only the first sibling seeds running values from its own aggregates; later
				// siblings already received them from CombineRunningValues in their constructor.
				if (ctx.Previous == null)
				{
					foreach (var item in compileContext.RunningValues)
					{
						var value = ctx.Scope.Values[item];
						ctx.RunningValues.Add(item, value);
					}
				}

				return new DataTree<object>.Scope(
					fieldFns.Select(fn => fn(ctx).ToObject()).ToArray(),
					() => regionFns.ZipEx(ctx.Scope.Regions, (fn, r) =>
						fn(new EvalContext(r, ctx, scopeRunningValues: compileContext.ScopeRunningValues))).ToArray(),
					ctx.Scope.Id);
			};
		}

		/// <summary>
		/// Scans the expression for running-value calls before compiling it, so the scope registers
		/// them before any evaluation.
		/// </summary>
		private static Eval.EvalFn CompileField(CompileContext compileContext, ExpressionInfo expression, IList<ScopeCellAggregateKey> cellRunningValues)
		{
			Compile(compileContext, expression, cellRunningValues);

			return Eval.Compile(expression);
		}

		/// <summary>
		/// Arguments must be constants that evaluate to integers. For GetRunningValue, argument i
		/// is registered i levels up the compile chain, and every argument but the last also
		/// accumulates across siblings. For example, GetRunningValue(5,7,9) registers 5 here, 7 in
		/// the parent and 9 (non-accumulating) in the grandparent.
		/// </summary>
		private static void Compile(CompileContext compileContext, ExpressionInfo expression, IList<ScopeCellAggregateKey> cellRunningValues)
		{
			if (expression == default(ExpressionInfo))
				return;

			if (expression is FunctionExpressionInfo fn)
			{
				if (fn.Qualifier == default(ExpressionInfo) && fn.MethodName == "GetRunningValue")
				{
					var context = compileContext;
					var valueReferences = fn.Arguments.Select(a => Convert.ToInt32(a.EvalConst(), CultureInfo.InvariantCulture)).ToArray();

					for (var i = 0; i < valueReferences.Length; i++)
					{
						var valueRef = valueReferences[i];
						context.RunningValues.Add(valueRef);
						if (i < valueReferences.Length - 1)
							context.ScopeRunningValues.Add(valueRef);
						context = context.Parent;
					}

					return;
				}

				// Cell running values are collected only when a cell is being compiled, because
				// only MakeCellFn passes a list.
				if (fn.Qualifier == default(ExpressionInfo) && fn.MethodName == "GetCellRunningValue" && cellRunningValues != null)
				{
					var valueReferences = fn.Arguments.Select(a => Convert.ToInt32(a.EvalConst(), CultureInfo.InvariantCulture)).ToArray();

					cellRunningValues.Add(new ScopeCellAggregateKey(valueReferences[0], valueReferences[1], valueReferences[2], compileContext.Row, compileContext.Column, compileContext.Name));

					// Arguments after the third are registered from the tablix's parent upward as
					// accumulating values; GetCellRunningValue reads them from there.
					if (valueReferences.Length > 3 && compileContext.Tablix != null)
					{
						var context = compileContext.Tablix.Parent;
						foreach (var valueReference in fn.Arguments.Skip(3).Select(a => Convert.ToInt32(a.EvalConst(), CultureInfo.InvariantCulture)).ToArray())
						{
							context.RunningValues.Add(valueReference);
							context.ScopeRunningValues.Add(valueReference);
							context = context.Parent;
						}
					}

					return;
				}

				// Walks the whole expression tree, so a running-value call nested inside another
				// call or operator is still found.
				Compile(compileContext, fn.Qualifier, cellRunningValues);
				foreach (var argument in fn.Arguments)
					Compile(compileContext, argument, cellRunningValues);
			}

			if (expression is CompoundExpressionInfo compound)
			{
				Compile(compileContext, compound.InfoLeft, cellRunningValues);
				Compile(compileContext, compound.InfoRight, cellRunningValues);
			}

			if (expression is IntrinsicCastExpressionInfo cast)
				Compile(compileContext, cast.Value, cellRunningValues);
		}

		/// <summary>
		/// Cell running values are combined before the cell's fields are evaluated, so
		/// GetCellRunningValue finds this cell's entries.
		/// </summary>
		private ScopeFn MakeCellFn(CompileContext compileContext, Definitions.Content content, Definitions.Content original)
		{
			var runningValues = new List<ScopeCellAggregateKey>();
			var scopeFn = MakeScopeFn(compileContext, content, original, runningValues);

			return ctx =>
			{
				RunningValueImpl.CombineCellRunningValues(ctx, runningValues);
				return scopeFn(ctx);
			};
		}

		/// <summary>
		/// Column and row leaves get separate counters, so leaf definitions are numbered 0, 1, 2…
		/// in depth-first compile order on each axis, and those numbers index bodyFns. Each body
		/// cell is compiled with its row and column and with the tablix's compile context.
		/// </summary>
		private RegionFn MakeTablixFn(CompileContext compileContext, Definitions.Tablix def, Definitions.Tablix original)
		{
			var columnMemberIndex = MakeMemberIndexFn();
			var rowMemberIndex = MakeMemberIndexFn();

			var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);

			var columnFns = MakeMemberFns(compileContext, def.ColumnMembers, original.ColumnMembers, columnMemberIndex);
			var rowFns = MakeMemberFns(compileContext, def.RowMembers, original.RowMembers, rowMemberIndex);
			var bodyFns = def.Body.ZipEx(original.Body, (i, row1, row2) =>
				row1.Cells.ZipEx(row2.Cells, (j, cell1, cell2) =>
					MakeCellFn(new CompileContext(compileContext)
						{
							Row = i,
							Column = j,
							Tablix = compileContext,
							Name = def.Name
						}, cell1, cell2)).ToArray()
			).ToArray();

			return ctx =>
			{
				// The leaf and Id functions capture these variables, so they read the member
				// arrays assigned below even though they are created first.
				TxMember[] columnMembers = null;
				TxMember[] rowMembers = null;

				var getColumnLeafs = TablixImpl.GetLeafsFn<TxMember>(
					() => columnMembers,
					m => m.IsLeaf,
					m => m.Members,
					false);
				var getRowLeafs = TablixImpl.GetLeafsFn<TxMember>(
					() => rowMembers,
					m => m.IsLeaf,
					m => m.Members,
					true);
				var columnIdFn = TablixImpl.MakeIdFn(getColumnLeafs);
				var rowIdFn = TablixImpl.MakeIdFn(getRowLeafs);

				var tablix = (DataTree<Aggregate>.Tablix)ctx.Region;
				var scope = scopeFn(ctx);
				columnMembers = columnFns.ZipEx(tablix.ColumnMembers, (fn, m) => fn(new EvalContext(m, ctx), columnIdFn)).ToArray();
				rowMembers = rowFns.ZipEx(tablix.RowMembers, (fn, m) => fn(new EvalContext(m, ctx), rowIdFn)).ToArray();

				// Rows are built lazily. Each row leaf evaluates every column-leaf cell when its
				// row is enumerated.
				return new DataTree<object>.Tablix(scope, columnMembers.Select(m => m.MakeMember()).ToArray(), rowMembers.Select(m => m.MakeMember()).ToArray(), () =>
				{
					var columnLeafs = getColumnLeafs().ToList();
					return getRowLeafs().Select(rowMember => MakeRow(tablix, rowMember, columnLeafs, bodyFns));
				}, def.Name);
			};
		}

		/// <summary>
		/// Cell i is paired with column leaf i, the aggregate cell comes from the column member's
		/// AggregateId, and the compiled function from both DefIndexes. Each cell context has the
		/// row member as Parent, the column member as Column and the cell to its left as Previous,
		/// and each cell is evaluated before the next is built.
		/// </summary>
		private static DataTree<object>.TablixRow MakeRow(DataTree<Aggregate>.Tablix tablix, TxMember rowMember, IList<TxMember> columnLeafs, ScopeFn[][] bodyFns)
		{
			var row = tablix.Body[rowMember.AggregateId];
			var cells = new DataTree<object>.Scope[row.Cells.Length];
			EvalContext previous = null;
			for (var i = 0; i < row.Cells.Length; i++)
			{
				var columnMember = columnLeafs[i];
				var evalContext = new EvalContext(row.Cells[columnMember.AggregateId], rowMember.Context, previous, columnMember.Context);
				cells[i] = bodyFns[rowMember.DefIndex][columnMember.DefIndex](evalContext);
				previous = evalContext;
			}
			return new DataTree<object>.TablixRow(cells);
		}

		private delegate IEnumerable<TxMember> MakeMembersFn();

		/// <summary>
		/// Memoizes the first result and drops the reference to fn after that.
		/// </summary>
		private static MakeMembersFn Once(MakeMembersFn fn)
		{
			IEnumerable<TxMember> result = null;
			return () =>
			{
				if (result == null)
				{
					result = fn().Memoize();
					fn = null;
				}
				return result;
			};
		}

		private delegate TxMember MemberFn(EvalContext ctx, TablixImpl.IdFn<TxMember> idFn);

		private MemberFn[] MakeMemberFns(CompileContext compileContext, IEnumerable<Definitions.TablixMember> members, IEnumerable<Definitions.TablixMember> original, MemberIndexFn idx)
		{
			return members.ZipEx(original, (m1, m2) => MakeMemberFn(new CompileContext(compileContext), m1, m2, idx)).ToArray();
		}

		/// <summary>
		/// The leaf index is taken before the children are compiled, so a leaf's number follows
		/// depth-first order. A collection member becomes a TxMember whose children are group
		/// instances. A static member evaluates its header immediately and builds its children
		/// lazily.
		/// </summary>
		private MemberFn MakeMemberFn(CompileContext compileContext, Definitions.TablixMember def, Definitions.TablixMember original, MemberIndexFn idx)
		{
			var defIndex = idx(def);
			var filterFn = MakeFilterFn(compileContext, def.Group);
			var sortFn = MakeSortFn(compileContext, def.Sort);
			var headerFn = MakeScopeFn(compileContext, def.Header, original.Header);
			var membersFn = MakeMemberFns(compileContext, def.Members, original.Members, idx).ToArray();
			var levelFn = HierarchyImpl.MakeFn<DataTree<Aggregate>.TablixMember>(def.Group);
			var isDetail = original.Group.IsDetail();

			return (ctx, idFn) =>
			{
				var member = ctx.Member;
				if (member.IsCollection)
				{
					MakeMembersFn makeMembers = () =>
					{
						var items = member.Members;
						if (_interactiveSort != null)
						{
							var sorted = ctx.GetSort(_interactiveSort, original.Header);
							if (sorted != null)
							{
								if (!isDetail)
									items = DataTreeSort.Apply(items.ToArray(),
										sorted.Where(s => s.SortExpressionScope == def.Group.Name).ToArray()).ToReadOnlyList();
								else
									items = DataTreeSort.Apply(items.ToArray(),
										sorted.Where(s => string.IsNullOrEmpty(s.SortExpressionScope)).ToArray()).ToReadOnlyList();
							}
						}

						var levels = (int[])null;
						if (levelFn != null)
						{
							var pairs = levelFn(items, t => t.Header).ToList();
							items = pairs.Select(p => p.Value).Memoize();
							levels = pairs.Select(p => p.Key).ToArray();
						}

						// Group instances are chained under ctx.Parent, so they become siblings of
						// the collection member's context and not its children.
						var itemContexts = MakeContexts(ctx.Parent, items, levels);
						itemContexts = sortFn(filterFn(itemContexts));
						// Shared by every child built in this call, so each child member context's
						// Previous is the child context created just before it, across group
						// instances.
						EvalContext prevCell = null;

						return itemContexts
							.Select(mx => new {mx, m = mx.Member})
							.Select(ma =>
								TxMember.Create(ma.mx, headerFn(ma.mx), false, defIndex, ma.m.Id, idFn,
									() => membersFn.ZipEx(ma.m.Members, (fn, t) => fn(prevCell = new EvalContext(t, ma.mx, prevCell), idFn))));
					};
					return TxMember.Create(ctx, null, true, -1, -1, idFn, makeMembers);
				}
				else
				{
					var header = headerFn(ctx);
					return TxMember.Create(ctx, header, false, defIndex, member.Id, idFn, () => membersFn.ZipEx(member.Members, ((fn, m) => fn(new EvalContext(m, ctx), idFn))));
				}
			};
		}

		/// <summary>
		/// Member contexts get no accumulation set, so every running value they inherit adds up
		/// across siblings.
		/// </summary>
		private static IEnumerable<EvalContext> MakeContexts(EvalContext parent, IReadOnlyList<DataTree<Aggregate>.TablixMember> members, int[] levels)
		{
			EvalContext previous = null;
			var index = 0;
			foreach (var member in members)
			{
				var level = levels != null ? levels[index] : 0;
				var result = new EvalContext(member, parent, previous) { Level = level };
				if (levels != null)
				{
					var localIndex = index;
					result.GetDescendants = () => GetDescendants(members, levels, localIndex);
				}

				yield return result;

				previous = result;
				index++;
			}
		}

		/// <summary>
		/// Same rule as for list items, but it yields member headers, which hold the aggregate
		/// values.
		/// </summary>
		private static IEnumerable<DataTree<Aggregate>.Scope> GetDescendants(IReadOnlyList<DataTree<Aggregate>.TablixMember> members, int[] levels, int index)
		{
			var level = levels[index];
			for (var i = index + 1; i < members.Count && levels[i] > level; i++)
				yield return members[i].Header;
		}

		private delegate int MemberIndexFn(Definitions.TablixMember member);

		/// <summary>
		/// Each call gives a new counter. Non-leaf definitions get -1; leaves get 0, 1, 2… in the
		/// order this function is called.
		/// </summary>
		private static MemberIndexFn MakeMemberIndexFn()
		{
			var index = 0;
			return member =>
			{
				if (member.IsLeaf() == false)
					return -1;
				return index++;
			};
		}
	}
}
