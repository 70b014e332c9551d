/*
 * Turns a report definition and its data into trees of scopes: definitions are compiled once into
 * nested closures (region, scope and member functions), which are then run against an
 * ExecutionContext holding the current records. The full Run path builds a report context and lets
 * Preprocessor split the report into an aggregate definition and a result definition. It then
 * evaluates the aggregate definition into a tree of Aggregate scopes and hands that tree to
 * DataTreeGenerator to produce the data tree. Scope ids come from a counter owned by each
 * DataProcessor instance, and a context that already carries a scope id makes a scope reuse it.
 * Tablix members and child regions are built lazily and memoized, so their work happens only when
 * a consumer enumerates them.
 */
namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Aggregates;
	using Collections;
	using Extensions;
	using Preprocessing;
	using ExpressionEvaluation;
	using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

	public class DataProcessor
	{
		#region public

		/// <summary>
		/// Pairs the evaluated aggregate tree with the data tree; each snapshot holds its
		/// definition together with the root scope produced for it.
		/// </summary>
		public struct Result
		{
			public readonly DataTree<Aggregate>.Snapshot AggregateTree;
			public readonly DataTree<object>.Snapshot DataTree;

			public Result(DataTree<Aggregate>.Snapshot aggregateTree, DataTree<object>.Snapshot dataTree)
			{
				AggregateTree = aggregateTree;
				DataTree = dataTree;
			}
		}

		/// <summary>
		/// Full pipeline. makeContext is called once, and that report context feeds both the
		/// aggregate evaluation and the main generation. sortState and makeContext are passed on to
		/// generation. A null report throws before makeContext runs.
		/// </summary>
		public static Result Run(Definitions.Report report, ReportContextFn makeContext, DataParameter[] dataParameters, InteractiveSortState sortState = null)
		{
			if (report == null) throw new ArgumentNullException("report");

			var ctx = makeContext(report, dataParameters);

			// Preprocessing receives the report context's data sets and yields two definitions:
			// pair.Aggregate, evaluated here, and pair.Result, which DataTreeGenerator fills using
			// the aggregate region.
			var pair = Preprocessor.Process(report, ctx.DataSets);

			var fn = GetAggregateTree(pair.Aggregate, makeContext, ctx);

			// main data tree generation
			var result = DataTreeGenerator.Generate(pair.Result, pair.Aggregate, fn, sortState, ctx.ExpressionContext, makeContext);

			return new Result(new DataTree<Aggregate>.Snapshot(pair.Aggregate, fn.Scope), new DataTree<object>.Snapshot(pair.Result, result.Scope));
		}

		/// <summary>
		/// In-memory path with no report context: each entry becomes a RecordSet keyed by its name
		/// and an empty parameter array, and the aggregate definition is evaluated as a plain
		/// region.
		/// </summary>
		public static DataTree<object>.DataRegion Run(Definitions.Report report, Dictionary<string, IEnumerable<Record>> dataset)
		{
			if (report == null) throw new ArgumentNullException("report");

			var pair = Preprocessor.Process(report, null);

			// With () => 1 as the id source, every scope that does not inherit an id from its
			// context gets id 1 instead of a counted id.
			var processor = new DataProcessor(null, () => 1);
			var fn = processor.MakeSimpleRegionFn(null, pair.Aggregate);

			Dictionary<RecordSetProvider.RecordSetKey, RecordSet> data = dataset.ToDictionary(t => new RecordSetProvider.RecordSetKey(t.Key, Array.Empty<DataParameter>()), t => new RecordSet(t.Value));
			// The lookup returns null for any key not in this dictionary.
			var dataSetProvider = new RecordSetProvider(
				name =>
				{
					RecordSet result;
					return data.TryGetValue(name, out result) ? result : null;
				});
			// Evaluation starts on the first record set in dictionary enumeration order; an empty
			// dictionary makes First throw InvalidOperationException.
			var aggregateDataRegion = fn(new ExecutionContext(dataSetProvider, data.Values.First(), null, null));

			return DataTreeGenerator.Generate(pair.Result, pair.Aggregate, aggregateDataRegion);
		}

		/// <summary>
		/// Builds a fresh processor per call, so scope ids count from 1 again for each run; the
		/// report region is evaluated with no parent execution context.
		/// </summary>
		internal static DataTree<Aggregate>.DataRegion GetAggregateTree(Definitions.Report report, ReportContextFn makeContext, ReportContext rc)
		{
			if (report == null) throw new ArgumentNullException("report");

			var processor = new DataProcessor(makeContext);
			var fn = processor.MakeReportRegionFn(null, report);

			return fn(rc, null);
		}

		/// <summary>
		/// Files all records under the single data set name "dataset".
		/// </summary>
		internal static DataTree<object>.DataRegion Run(Definitions.Report report, IEnumerable<Record> records, IExpressionContext ctx = null)
		{
			var dataSetsDictionary = new Dictionary<string, IEnumerable<Record>>{{"dataset", records}};
			return Run(report, dataSetsDictionary, ctx);
		}

		/// <summary>
		/// Same as the public dictionary overload, except that ctx becomes the expression context
		/// of the starting execution context.
		/// </summary>
		internal static DataTree<object>.DataRegion Run(Definitions.Report report, IDictionary<string, IEnumerable<Record>> dataSets, IExpressionContext ctx = null)
		{
			if (report == null) throw new ArgumentNullException("report");

			var pair = Preprocessor.Process(report, null);

			var processor = new DataProcessor(null, () => 1);
			var fn = processor.MakeSimpleRegionFn(null, pair.Aggregate);

			Dictionary<RecordSetProvider.RecordSetKey, RecordSet> data = dataSets.ToDictionary(t => new RecordSetProvider.RecordSetKey(t.Key, Array.Empty<DataParameter>()), t => new RecordSet(t.Value));
			var dataSetProvider = new RecordSetProvider(
				name =>
				{
					RecordSet result;
					return data.TryGetValue(name, out result) ? result : null;
				});
			var aggregateDataRegion = fn(new ExecutionContext(dataSetProvider, data.Values.First(), ctx, null));


			return DataTreeGenerator.Generate(pair.Result, pair.Aggregate, aggregateDataRegion);
		}

		/// <summary>
		/// Runtime node for a tablix row or column member. It is either a collection standing for a
		/// grouped member, whose children are the group instances, or a concrete member carrying
		/// its records and the index of its definition among the leaf definitions.
		/// </summary>
		private sealed class TxMember
		{
			public readonly RecordSet Data;
			public readonly int DefIndex;
			public readonly bool IsCollection;
			public readonly ScopeFn Header;
			public readonly MakeMembersFn MakeMembers;
			public readonly TablixImpl.IdFn<TxMember> IdFn;

			public bool IsLeaf
			{
				// DefIndex is non-negative only for leaf definitions (see MakeIndexFn), and
				// collections always have -1.
				get { return !IsCollection && DefIndex >= 0; }
			}

			public int Id
			{
				// Non-leaves report -1; for leaves IdFn runs on first access and the result is
				// cached in _id.
				get
				{
					if (!IsLeaf) return -1;
					if (_id < 0) _id = IdFn(this);
					return _id;
				}
			}

			public IEnumerable<TxMember> Members
			{
				// Goes through the Once wrapper from Create, so the first call fixes the member
				// list and later calls return that same memoized sequence whatever record set they
				// pass.
				get { return MakeMembers(Data); }
			}

			private int _id = -1;

			public static TxMember Create(TablixImpl.IdFn<TxMember> idFn, TxMemberInfo def, RecordSet data, MakeMembersFn makeMembers)
			{
				return new TxMember(idFn, def, data, Once(makeMembers));
			}

			private TxMember(TablixImpl.IdFn<TxMember> idFn, TxMemberInfo def, RecordSet data, MakeMembersFn makeMembers)
			{
				Data = data;
				DefIndex = def.DefIndex;
				Header = def.HeaderFn;
				IsCollection = def.IsCollection;
				IdFn = idFn;
				MakeMembers = makeMembers;
			}

			public DataTree<Aggregate>.TablixMember MakeMember(ExecutionContext ctx)
			{
				// The header is evaluated over this member's records with the parent's scope id,
				// so an empty header inherits that id. Children run under the header's id, or
				// under none when there is no header. They are created only when the returned
				// member's children are enumerated, then memoized.
				var scope = Header != null ? Header(ctx.MakeContext(Data, ctx.ScopeId)) : null;
				var childCtx = ctx.MakeContext(scope != null ? (int?)scope.Id : null);

				return new DataTree<Aggregate>.TablixMember(
					scope,
					IsCollection,
					Id,
					() => MakeMembers(Data)
						.Select(m => m.MakeMember(childCtx))
						.Memoize()
					);
			}
		}

		#endregion

		#region nested types

		/// <summary>
		/// Compiled forms: a RegionFn evaluates one region definition, a ScopeFn one content cell,
		/// and a MemberFn one tablix member definition given its axis's id function.
		/// </summary>
		private delegate DataTree<Aggregate>.DataRegion RegionFn(ExecutionContext ctx);
		private delegate DataTree<Aggregate>.Scope ScopeFn(ExecutionContext ctx);
		private delegate TxMember MemberFn(ExecutionContext ctx, TablixImpl.IdFn<TxMember> idFn);
		private delegate IEnumerable<TxMember> MakeMembersFn(RecordSet data);

		private delegate int IndexFn<T>(T member);

		/// <summary>
		/// Definition-level data shared by every instance of one member definition; collections use
		/// DefIndex -1 and no header.
		/// </summary>
		private struct TxMemberInfo
		{
			public int DefIndex;
			public bool IsCollection;
			public ScopeFn HeaderFn;
		}

		#endregion

		#region implementation

		private readonly ReportContextFn _makeContext;
		/// <summary>
		/// Source of fresh scope ids, used whenever a context carries no scope id.
		/// </summary>
		private readonly Func<int> _nextScopeId;

		private DataProcessor(ReportContextFn makeContext, Func<int> nextScopeId = null)
		{
			_makeContext = makeContext;
			var scopeId = 0;
			// The default counter starts at 0 and pre-increments, so the first id is 1; the
			// captured local belongs to this instance, so ids are unique only within one
			// processor.
			_nextScopeId = nextScopeId ?? (() => ++scopeId);
		}


		/// <summary>
		/// Dispatches on the runtime type of the definition, trying List, Tablix, Subreport and
		/// DataSet in that order; anything else becomes a simple region with content but no
		/// grouping.
		/// </summary>
		private RegionFn MakeRegionFn(Definitions.DataSet dataSet, Definitions.Region def, Definitions.DataSet parentDataSet)
		{
			var list = def as Definitions.List;
			if (list != null) return MakeListFn(dataSet, list, parentDataSet);

			var tablix = def as Definitions.Tablix;
			if (tablix != null) return MakeTablix(dataSet, tablix, parentDataSet);

			var subreport = def as Definitions.Subreport;
			if (subreport != null) return MakeSubreportFn(dataSet, subreport);

			var asDataSet = def as Definitions.DataSet;
			if (asDataSet != null) return MakeDataSetFn(asDataSet, dataSet);

			return MakeSimpleRegionFn(dataSet, def);
		}

		/// <summary>
		/// At run time the list filter is applied, and records are grouped, group-filtered and
		/// sorted into one context per group. Groups with no records are dropped. The list's own
		/// scope is evaluated over the merged records of the remaining groups, so list-level
		/// aggregates see only records that survived the group filters.
		/// </summary>
		private RegionFn MakeListFn(Definitions.DataSet dataSet, Definitions.List def, Definitions.DataSet parentDataSet = null)
		{
			var scopeFn = MakeScopeFn(dataSet, def.Content);
			var groupScopeFn = MakeScopeFn(dataSet, def.GroupContent);

			var listFilter = Filters.MakeRegionFilter(def, dataSet, parentDataSet);

			var sortFn = MakeSortFn(dataSet, def);

			return exc =>
			{
				var data = Filters.Apply(exc, listFilter);
				var members = sortFn(data).Where(d => d.Data.Any());
				data = MergeContexts(members, data.DataSets, data.ExpressionContext);
				return new DataTree<Aggregate>.List(
					scopeFn(data),
					() =>
					{
						var groups = members.Select(member => groupScopeFn(member));
						// When empty groups are handled and every group was dropped, one group
						// scope is still produced over the whole filtered data.
						if (def.HandleEmptyGroups && !groups.Any())
						{
							groups = new[] { groupScopeFn(data) };
						}
						return groups.Memoize();
					},
					def.Name);
			};
		}

		/// <summary>
		/// Per-group contexts for a list: group, group filter, then sort. When the group content
		/// holds exactly one nested list that has regions of its own, each group's records are
		/// replaced by the merged records of that nested list's grouped and filtered contexts,
		/// recursively. Records removed at a deeper level therefore also leave the outer group.
		/// </summary>
		private static Func<ExecutionContext, IEnumerable<ExecutionContext>> MakeSortFn(Definitions.DataSet dataSet, Definitions.List def)
		{
			var groupFn = GroupingImpl.MakeFn(dataSet, def.Group, def.HandleEmptyGroups);
			var groupFilter = Filters.MakeGroupFilter(def.Group, def.GroupContent, dataSet);
			var sort = SortingImpl.MakeFn(def.Sort, def.GroupContent, dataSet);

			return exc =>
			{
				var resultRaw = groupFilter(groupFn(exc));

				var subLists = def.GroupContent.Regions.OfType<Definitions.List>().ToArray();
				if (subLists.Length == 1 && subLists[0].GroupContent.Regions.Any())
				{
					resultRaw = resultRaw.Select(d => MergeContexts(MakeSortFn(dataSet, subLists[0])(d), exc.DataSets, exc.ExpressionContext)).ToArray();
				}
				return sort(resultRaw);
			};
		}

		/// <summary>
		/// Concatenates the records of all contexts, in order, into one record set inside a new
		/// context built from the given data sets and expression context.
		/// </summary>
		private static ExecutionContext MergeContexts(IEnumerable<ExecutionContext> contexts, RecordSetProvider dataSets,
			IExpressionContext expressionContext)
		{
			return new ExecutionContext(dataSets, 
				new RecordSet(contexts.SelectMany((Func<ExecutionContext, IEnumerable<Record>>) (ctx => ctx.Data))),
				expressionContext);
		}

		/// <summary>
		/// A region without grouping: filter, then one scope over the filtered records and an empty
		/// group array.
		/// </summary>
		private RegionFn MakeSimpleRegionFn(Definitions.DataSet dataSet, Definitions.Region def)
		{
			var scopeFn = MakeScopeFn(dataSet, def.Content);
			var filter = Filters.MakeRegionFilter(def, dataSet);
			return ctx =>
			{
				var d = Filters.Apply(ctx, filter);
				return new DataTree<Aggregate>.List(
					scopeFn(d),
					new DataTree<Aggregate>.Scope[0],
					def.Name);
			};
		}

		/// <summary>
		/// With empty content no query is issued: the scope function gets a null context, which the
		/// empty branch of MakeScopeFn turns into a scope with a fresh id.
		/// </summary>
		private RegionFn MakeDataSetFn(Definitions.DataSet def, Definitions.DataSet parentDataSet)
		{
			var scopeFn = MakeScopeFn(def, def.Content, parentDataSet);
			if (def.Content.IsEmpty)
			{
				return _ => new DataTree<Aggregate>.List(scopeFn(null), new DataTree<Aggregate>.Scope[0], def.Name);
			}

			var filter = Filters.MakeRegionFilter(def, def);

			// DataSet Parameter can Evalute by parentDataSet
			var cc = EvalEx.MakeCompileContext(parentDataSet);
			var parameters = def.Parameters
				.Select(p => new {p.Name, Eval = Eval.Compile(p.Value, cc)})
				.ToArray();

			// Each evaluation computes the parameters in the current context and fetches the data
			// set by name with those values. Its filter then runs in a child context whose parent
			// is the current one.
			return exc =>
			{
				var query = parameters.Select(p => new DataParameter(p.Name, p.Eval(exc).ToObject())).ToArray();
				var data = exc.DataSets.GetDataSet(def.Name, query);
				var data2 = Filters.Apply(new ExecutionContext(exc.DataSets, data, exc.ExpressionContext, exc), filter);
				return new DataTree<Aggregate>.List(scopeFn(data2), new DataTree<Aggregate>.Scope[0], def.Name);
			};
		}

		/// <summary>
		/// Wraps a report as a simple region whose starting context comes from the report context,
		/// with ctx, if given, as the parent.
		/// </summary>
		private Func<ReportContext, ExecutionContext, DataTree<Aggregate>.DataRegion> MakeReportRegionFn(Definitions.DataSet dataSet, Definitions.Report def)
		{
			var regionFn = MakeSimpleRegionFn(dataSet, def);
			return (rc, ctx) =>
			{
				var exc = new ExecutionContext(rc.DataSets, rc.DataSets.Data, rc.ExpressionContext, ctx);
				// When the report context has data, the filter of the first DataSet region among
				// the report's top-level regions is applied before evaluation.
				if (rc.DataSets.Data != null)
				{
					var firstask =
						def.Content.Regions.Where(region =>region is Definitions.DataSet).FirstOrDefault();
					var listFilter =Filters.MakeRegionFilter(firstask);

					exc = Filters.Apply(exc, listFilter);
				}
					
				return regionFn(exc);
			};
		}

		/// <summary>
		/// Subreport parameters compile against the host data set and are evaluated in the host
		/// context. A report name starting with "$" compiles the subreport against the host data
		/// set; any other name compiles it without one.
		/// </summary>
		private RegionFn MakeSubreportFn(Definitions.DataSet dataSet, Definitions.Subreport def)
		{
			var scopeFn = MakeScopeFn(dataSet, def.Content);
			var cc = EvalEx.MakeCompileContext(dataSet);
			var parameters = def.Parameters
				.Select(p => new {p.Name, Eval = Eval.Compile(p.Value, cc)})
				.ToArray();


			var reportFn = MakeReportRegionFn(def.Report.Name.StartsWith("$") ? dataSet : null , def.Report);

			return
				exc =>
				{
					var query = parameters.Select(p => new DataParameter(p.Name, p.Eval(exc).ToObject())).ToArray();
					var asList = scopeFn(exc);
					// Any exception while building or evaluating the subreport context yields a
					// list with only the subreport's own scope and no child scopes, so the host
					// still evaluates.
					try
					{
						var report = _makeContext(def.Report, query);
						var regionFn1 = reportFn(report, exc);
						return new DataTree<Aggregate>.List(
							asList, 
							new []{ regionFn1.Scope
							});
					}
					catch (Exception)
					{
						return new DataTree<Aggregate>.List(asList,
							new DataTree<Aggregate>.Scope[0]);
					}
				};
		}

		/// <summary>
		/// An absent or empty cell yields a scope with null fields; its id is the context's scope
		/// id, or a fresh one when the context is null or carries none. Otherwise fields and child
		/// regions are compiled once here. At run time the fields are evaluated immediately, and
		/// child regions only on request, each receiving the context tagged with the scope's id.
		/// </summary>
		private ScopeFn MakeScopeFn(Definitions.DataSet dataSet, Definitions.Content cell, Definitions.DataSet parentDataSet = null)
		{
			if (cell == null || cell.IsEmpty) return ctx => new DataTree<Aggregate>.Scope(null, ctx != null && ctx.ScopeId.HasValue ? ctx.ScopeId.Value : _nextScopeId());

			var cc = EvalEx.MakeCompileContext(dataSet);
			var fields = AggregateImpl.MakeFn(cc, cell.Fields);
			var regions = cell.Regions.Select(r => MakeRegionFn(dataSet, r, parentDataSet)).ToArray();

			return ctx =>
			{
				var id = ctx.ScopeId ?? _nextScopeId();

				return new DataTree<Aggregate>.Scope(
					fields(ctx),
					() => regions.Select(fn => fn(ctx.MakeContext(id))).ToArray(),
					id);
			};
		}

		/// <summary>
		/// At run time this filters and sorts the data, evaluates the corner scope and builds row
		/// and column member trees under the corner's id. Body rows are produced lazily, one cell
		/// per pair of row leaf and column leaf, with the cell function chosen from Body by the two
		/// leaves' definition indexes.
		/// </summary>
		private RegionFn MakeTablix(Definitions.DataSet dataSet, Definitions.Tablix tablix, Definitions.DataSet parentDataSet = null)
		{
			// Scopes
			var cornerFn = MakeScopeFn(dataSet, tablix.Content);

			var tablixFilter = Filters.MakeRegionFilter(tablix, dataSet, parentDataSet);

			var sortFn = SortingImpl.MakeFn(tablix.Sorts, null, dataSet);

			// Separate counters per axis, so row and column leaf definitions are each numbered
			// from 0; those numbers select Body rows and cells.
			var columnIdFn = MakeIndexFn();
			var rowIdFn = MakeIndexFn();

			// generators for tx members
			var colFns = MakeMembers(dataSet, tablix.ColumnMembers, columnIdFn);
			var rowFns = MakeMembers(dataSet, tablix.RowMembers, rowIdFn);

			// generators for body scopes
			var bodyFns = tablix.Body
				.Select(row => new { row, cells = row.Cells.Select(cell => MakeScopeFn(dataSet, cell)).ToArray() })
				.Select(b => b.cells)
				.ToArray();

			// The tablix counts as two-dimensional when any column member at any depth is grouped;
			// only then do cells intersect row and column records.
			var is2D = tablix.ColumnMembers.Flatten(t => t.Members).Any(t => t.Group != null);

			return exc =>
			{
				exc = Filters.Apply(exc, tablixFilter);

				exc = SortingImpl.Apply(exc, sortFn);

				var cornerScope = cornerFn(exc);
				var rootCtx = exc.MakeContext(cornerScope.Id);

				// producing tx members
				IEnumerable<TxMember> columnMembers = null;
				IEnumerable<TxMember> rowMembers = null;
				

				
				// The leaf getters close over columnMembers and rowMembers, which are still null
				// here; they are read only after those are assigned below, so these assignments
				// must come before any leaf or id is asked for. Row leaves are collected leaves
				// first and column leaves in tree order.
				Func<IEnumerable<TxMember>> getColumnLeafs = TablixImpl.GetLeafsFn(() => columnMembers,
					m => m.IsLeaf, m => m.Members, leavesFirst: false);
				Func<IEnumerable<TxMember>> getRowLeafs = TablixImpl.GetLeafsFn(() => rowMembers,
					m => m.IsLeaf, m => m.Members, leavesFirst: true);

				// ids for leaf members
				var colId = TablixImpl.MakeIdFn(getColumnLeafs);
				var rowId = TablixImpl.MakeIdFn(getRowLeafs);

				columnMembers = colFns.Select(fn => fn(rootCtx, colId)).ToArray();
				rowMembers = rowFns.Select(fn => fn(rootCtx, rowId)).ToArray();

				var columnsData = columnMembers.Select(m => m.MakeMember(rootCtx)).ToArray();
				var rowsData = rowMembers.Select(m => m.MakeMember(rootCtx)).ToArray();


				// Header scope ids of the evaluated leaf members, in the same leaf order as the
				// getters above, so ZipEx can pair each leaf with its id.
				var colScopes = TablixImpl.GetLeafsFn(() => columnsData, m => m.Id >= 0, m => m.Members,
					leavesFirst: false)().Select(m => m.Header.Id);
				var rowScopes = TablixImpl.GetLeafsFn(() => rowsData, m => m.Id >= 0, m => m.Members,
					leavesFirst: true)().Select(m => m.Header.Id);

				var rootScopeId = cornerScope.Id;
				// A top-level leaf with an empty header inherits the corner id. For example, with
				// a corner id of 5, a row leaf scope of 5 and a column leaf scope of 9, the cell
				// reuses 9 and shares the column header's scope. If neither side equals the corner
				// id, the cell gets a fresh id.
				Func<int, int, int?> getScopeId = (rowScopeId, colScopeId) =>
				{
					if (rowScopeId == rootScopeId) return colScopeId;
					if (colScopeId == rootScopeId) return rowScopeId;
					return null;
				};

				// Without two-dimensional data a cell sees only its row member's records;
				// otherwise it sees the records its row and column members share.
				Func<IEnumerable<DataTree<Aggregate>.TablixRow>> makeRows = () =>
				{
					var columns = getColumnLeafs().ZipEx(colScopes, (m, c) => new { Member = m, ScopeId = c }).ToArray();

					return
						from rowLeaf in getRowLeafs().ZipEx(rowScopes, (m, c) => new { Member = m, ScopeId = c })
						let rowMember = rowLeaf.Member
						let rowMemberData = is2D ? rowMember.Data : null
						let cells = from column in columns
									let columnMember = column.Member
									let row = bodyFns[rowMember.DefIndex]
									let cellFn = row[columnMember.DefIndex]
									let data = is2D ? MakeCellData(rowMemberData, columnMember.Data) : rowMember.Data
									let cell = cellFn(exc.MakeContext(data, getScopeId(rowLeaf.ScopeId, column.ScopeId)))
									select cell
						select new DataTree<Aggregate>.TablixRow(cells.ToArray());
				};

				return new DataTree<Aggregate>.Tablix(
					cornerScope,
					columnsData,
					rowsData,
					makeRows,
					tablix.Name);
			};
		}

		/// <summary>
		/// Keeps records present in both sets, matched by Index; for example row indexes 1, 2, 3
		/// and column indexes 2, 3, 4 give 2 and 3.
		/// </summary>
		private static RecordSet MakeCellData(RecordSet rowMember, RecordSet colMember)
		{
			var rowMemberRecords = rowMember.Records.ToReadOnlyList();
			var colMemberRecords = colMember.Records.ToReadOnlyList();
			return new RecordSet(rowMemberRecords.Intersect(colMemberRecords, t => t.Index).Select(p => p).ToArray());
		}

		/// <summary>
		/// Returns a function that produces unique indexes for tablix member defs
		/// </summary>
		private static IndexFn<Definitions.TablixMember> MakeIndexFn()
		{
			var index = 0;
			// Numbers leaf definitions 0, 1, 2 in call order and gives non-leaves -1. MakeMember
			// compiles children before numbering its own definition, but only leaves take numbers,
			// so leaves are numbered in depth-first, left-to-right order.
			return member => member.IsLeaf() ? index++ : -1;
		}

		/// <summary>
		/// Returns a function that invokes an original function only once and memoizes the result
		/// The original function becomes eligible to collection after complete evaluation
		/// </summary>
		private static MakeMembersFn Once(MakeMembersFn fn)
		{
			// The first call evaluates fn with its argument, memoizes the sequence and releases
			// fn; later calls return that same sequence and ignore their argument.
			IEnumerable<TxMember> result = null;
			return d =>
			{
				if (result == null)
				{
					result = fn(d).Memoize();
					fn = null;
				}
				return result;
			};
		}

		/// <summary>
		/// Generates a bunch of functions for members from their def
		/// </summary>
		private MemberFn[] MakeMembers(Definitions.DataSet dataSet, IEnumerable<Definitions.TablixMember> members, IndexFn<Definitions.TablixMember> idx)
		{
			return members.Select(m => MakeMember(dataSet, m, idx)).ToArray();
		}

		/// <summary>
		/// Generates a function for just one 
		/// </summary>
		private MemberFn MakeMember(Definitions.DataSet dataSet, Definitions.TablixMember def, IndexFn<Definitions.TablixMember> idx)
		{
			// A grouped definition becomes a collection whose children are one concrete member per
			// group, after group filtering and sorting; each carries the group's records, and
			// child definitions run over those records. An ungrouped definition becomes one
			// concrete member over the context's records, sorted first if it defines sorts, and
			// its children share that context.
			var isDynamic = def.Group != null;
			var groupFn = GroupingImpl.MakeFn(dataSet, def.Group, false);
			var filter = Filters.MakeGroupFilter(def.Group, def.Header, dataSet);

			var sort = SortingImpl.MakeFn(def.Sort, def.Header, dataSet);

			var childFns = MakeMembers(dataSet, def.Members, idx);

			// All instances of this definition share one header function and one leaf index.
			var memberDef = new TxMemberInfo
			{
				DefIndex = idx(def),
				HeaderFn = MakeScopeFn(dataSet, def.Header)
			};

			var collectionDef = new TxMemberInfo
			{
				DefIndex = -1,
				IsCollection = true,
			};

			return (ctx, idFn) =>
			{
				if (isDynamic)
				{
					// The collection has no id function, data or header, and its DefIndex of -1
					// keeps it from ever being a leaf.
					return TxMember.Create(null, collectionDef, null, _ => sort(filter(groupFn(ctx))).Select(member =>
						TxMember.Create(idFn,
							memberDef,
							member.Data,
							d => childFns.Select(fn => fn(ctx.MakeContext(d), idFn))
							)));
				}

				if (def.Sort != null && def.Sort.Any())
				{
					ctx = SortingImpl.Apply(ctx, sort);
				}

				return TxMember.Create(idFn, memberDef, ctx.Data, d => childFns.Select(fn => fn(ctx, idFn)));
			};
		}

		#endregion
	}
}
