/*
 * Turns report definitions into aggregate trees by compiling each definition node once into a
 * closure, then calling those closures against execution contexts. Run preprocesses the report
 * into a result/aggregate definition pair, evaluates the aggregate tree from it, and passes that
 * tree to DataTreeGenerator to build the data tree. Region closures dispatch on region kind and
 * return DataTree lists or tablixes whose child scopes are supplied as delegates. Scope ids are
 * reused from the context when it carries one, or else drawn from a per-processor source. Tablix
 * members form TxMember trees whose children are computed once and memoized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Collections;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    /// <summary>
    /// Instances are created only by the static entry points, because the constructor is private;
    /// each instance holds a context factory and its own scope id source.
    /// </summary>
    public class DataProcessor
    {
        /// <summary>
        /// Pairs the snapshot of the aggregate tree with the snapshot of the data tree; each
        /// snapshot holds a preprocessed definition and the root scope built from it.
        /// </summary>
        public struct Result
        {
            public readonly DataTree<Aggregate>.Snapshot AggregateTree;
            public readonly DataTree<object>.Snapshot DataTree;

            public Result(
                DataTree<Aggregate>.Snapshot aggregateTree,
                DataTree<object>.Snapshot dataTree)
            {
                AggregateTree = aggregateTree;
                DataTree = dataTree;
            }
        }

        /// <summary>
        /// Builds the report context (data sets plus expression context) for a report and its
        /// parameters; it is called for the main report and for each subreport evaluation.
        /// </summary>
        private readonly ReportContextFn _makeContext;
        /// <summary>
        /// Allocates ids for scopes whose execution context does not already carry one.
        /// </summary>
        private readonly Func<int> _nextScopeId;

        /// <summary>
        /// makeContext is invoked here with no parameters only to expose the data sets for
        /// preprocessing; GetAggregateTree later calls it again to build the context it evaluates
        /// against.
        /// </summary>
        public static Result Run(
            Def.Report report,
            ReportContextFn makeContext,
            IExpressionContext ctx,
            InteractiveSortState sortState = null)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));

            var pair = Preprocessor.Process(report, makeContext(report, ctx, new DataParameter[0]).DataSets);

            // The aggregate definition must be evaluated first, because DataTreeGenerator consumes
            // the resulting aggregate tree.
            var aggregateTree = GetAggregateTree(pair.Aggregate, makeContext, ctx);

            var dataTreeRegion = DataTreeGenerator.Generate(pair.Result, pair.Aggregate, aggregateTree, sortState, ctx, makeContext);
            return new Result(
                new DataTree<Aggregate>.Snapshot(pair.Aggregate, aggregateTree.Scope),
                new DataTree<object>.Snapshot(pair.Result, dataTreeRegion.Scope));
        }

        /// <summary>
        /// Evaluates against in-memory record sets instead of a context factory, so _makeContext is
        /// null here and the report-level data set filter in MakeReportRegionFn is not applied.
        /// </summary>
        public static DataTree<object>.DataRegion Run(
            Def.Report report,
            Dictionary<string, IEnumerable<Record>> dataset)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));

            var pair = Preprocessor.Process(report, null);

            // The fixed source gives every freshly allocated scope id in this overload the value
            // 1.
            var processor = new DataProcessor(null, () => 1);

            var fn = processor.MakeSimpleRegionFn(null, pair.Aggregate);

            // Lookups ignore case, so keys that differ only in case make ToDictionary throw an
            // ArgumentException.
            var data = dataset.ToDictionary(t => t.Key, t => new RecordSet(t.Value, null), StringComparer.InvariantCultureIgnoreCase);

            // Unknown data set names resolve to null rather than throwing.
            RecordSet MakeDataSetFn(string name)
            {
                return data.TryGetValue(name, out var recordSet) ? recordSet : null;
            }

            var dataSets = new RecordSetProvider(MakeDataSetFn, null, null);

            // The root data is the first record set in dictionary enumeration order; an empty
            // dataset dictionary makes First throw an InvalidOperationException.
            var aggregateTree = fn(new ExecutionContext(dataSets, data.Values.First(), null, null));

            var dataTreeRegion = DataTreeGenerator.Generate(pair.Result, pair.Aggregate, aggregateTree, null, null, null);
            return dataTreeRegion;
        }

        /// <summary>
        /// The counter-based id source starts at 1. The root context has no data sets and an empty
        /// record set, because MakeReportFn replaces them with the ones from makeContext.
        /// </summary>
        internal static DataTree<Aggregate>.DataRegion GetAggregateTree(
            Def.Report report,
            ReportContextFn makeContext,
            IExpressionContext ctx)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));

            var processor = new DataProcessor(makeContext);

            return processor.MakeReportFn(null, report)(new ExecutionContext(null, RecordSet.Empty, ctx, null));
        }

        /// <summary>
        /// When no id source is given, each processor counts 1, 2, 3… through a local captured in
        /// its own closure.
        /// </summary>
        private DataProcessor(ReportContextFn makeContext, Func<int> nextScopeId = null)
        {
            _makeContext = makeContext;
            var scopeId = 0;
            _nextScopeId = nextScopeId ?? (() => ++scopeId);
        }

        private delegate DataTree<Aggregate>.DataRegion RegionFn(ExecutionContext ctx);

        private delegate DataTree<Aggregate>.Scope ScopeFn(ExecutionContext ctx);

        private delegate int IndexFn<T>(T member);

        /// <summary>
        /// The current data set is passed down so that nested definitions compile against it; a
        /// nested DataSet region receives the current one as its parent. Any region kind not listed
        /// gets a plain header scope with no groups.
        /// </summary>
        private RegionFn MakeRegionFn(Def.DataSet dataSet, Def.Region def, Def.DataSet parentDataSet)
        {
            switch (def)
            {
                case Def.List list:
                    return MakeListFn(dataSet, list, parentDataSet);
                case Def.Tablix tablix:
                    return MakeTablix(dataSet, tablix, parentDataSet);
                case Def.Subreport subreport:
                    return MakeSubreportFn(dataSet, subreport);
                case Def.DataSet dataSetDef:
                    return MakeDataSetFn(dataSetDef, dataSet);
                default:
                    return MakeSimpleRegionFn(dataSet, def);
            }
        }

        /// <summary>
        /// Definitions are compiled once. At run time the list filters its data, then groups,
        /// filters and sorts the groups, and drops groups without records. The surviving records
        /// are merged so that header aggregates see only grouped data.
        /// </summary>
        private RegionFn MakeListFn(Def.DataSet dataSet, Def.List def, Def.DataSet parentDataSet = null)
        {
            var scopeFn = MakeScopeFn(dataSet, def.Content);
            var groupScopeFn = MakeScopeFn(dataSet, def.GroupContent);
            var listFilter = Filters.MakeRegionFilter(def, dataSet, parentDataSet);

            var sortFn = MakeSortFn(dataSet, def);

            return exc =>
            {
                var data = Filters.Apply(exc, listFilter);

                var members = sortFn(data).Where(d => d.Data.Any());

                // Records are concatenated in member order; for example, two groups of 3 and 2
                // records give a header context of 5 records.
                data = MergeContexts(members, data.DataSets, data.ExpressionContext);

                return new DataTree<Aggregate>.List(scopeFn(data), () =>
                {
                    var scopes = members.Select(member => groupScopeFn(member));

                    // With no surviving groups, one group scope is still produced over the merged,
                    // now empty, data so that empty groups render.
                    if (def.HandleEmptyGroups && !scopes.Any())
                        scopes = new[] {groupScopeFn(data)};

                    return scopes.MemoizeList();
                }, def.Name);
            };
        }

        /// <summary>
        /// Groups, applies the group filter, and sorts. When the group content holds exactly one
        /// nested list that has regions, each group is first narrowed to the records that survive
        /// that nested list's grouping, which recurses through deeper lists.
        /// </summary>
        private static Func<ExecutionContext, IEnumerable<ExecutionContext>> MakeSortFn(Def.DataSet dataSet, Def.List def)
        {
            var groupFn = GroupingImpl.MakeFn(dataSet, def.Group, def.HandleEmptyGroups);
            var groupFilter = Filters.MakeGroupFilter(def.Group, def.GroupContent, dataSet);
            var sort = SortingImpl.MakeFn(def.Sort, def.GroupContent, dataSet);

            return exc =>
            {
                var members = groupFilter(groupFn(exc));

                var lists = def.GroupContent.Regions.OfType<Def.List>().ToArray();
                if (lists.Length == 1 && lists[0].GroupContent.Regions.Any())
                {
                    // The nested sort function is rebuilt for each member each time this runs.
                    members = members.Select(d => MergeContexts(MakeSortFn(dataSet, lists[0])(d), exc.DataSets, exc.ExpressionContext)).ToArray();
                }

                return sort(members);
            };
        }

        /// <summary>
        /// The merged context carries no scope id, so the next scope built from it allocates a
        /// fresh id.
        /// </summary>
        private static ExecutionContext MergeContexts(IEnumerable<ExecutionContext> contexts, RecordSetProvider dataSets,
            IExpressionContext expressionContext) =>
            new ExecutionContext(dataSets, new RecordSet(contexts.SelectMany(ctx => ctx.Data), null), expressionContext, null);

        /// <summary>
        /// Filters the incoming data and builds one header scope with an empty group array.
        /// </summary>
        private RegionFn MakeSimpleRegionFn(Def.DataSet dataSet, Def.Region def)
        {
            var scopeFn = MakeScopeFn(dataSet, def.Content);
            var filter = Filters.MakeRegionFilter(def, dataSet);

            return exc =>
            {
                var data = Filters.Apply(exc, filter);

                return new DataTree<Aggregate>.List(scopeFn(data), new DataTree<Aggregate>.Scope[0], def.Name);
            };
        }

        /// <summary>
        /// An empty content yields a scope built with a null context, which the empty-cell branch
        /// of MakeScopeFn tolerates. Otherwise the named data set is fetched from the provider and
        /// filtered by the definition's own filter.
        /// </summary>
        private RegionFn MakeDataSetFn(Def.DataSet def, Def.DataSet parentDataSet)
        {
            var scopeFn = MakeScopeFn(def, def.Content, parentDataSet);

            if (def.Content.IsEmpty)
                return a => new DataTree<Aggregate>.List(scopeFn(null), new DataTree<Aggregate>.Scope[0], def.Name);

            var filter = Filters.MakeRegionFilter(def, def);

            return exc =>
            {
                var ds = exc.DataSets.GetDataSet(def.Name);
                var data = Filters.Apply(exc.MakeContext(ds, null), filter);

                return new DataTree<Aggregate>.List(scopeFn(data), new DataTree<Aggregate>.Scope[0], def.Name);
            };
        }

        private RegionFn MakeReportFn(Def.DataSet dataSet, Def.Report def)
        {
            var fn = MakeReportRegionFn(dataSet, def);

            return exc =>
            {
                // The incoming data sets are ignored; the report context supplies data sets and
                // root data, and no parameters are passed.
                var rc = _makeContext(def, exc.ExpressionContext, new DataParameter[0]);
                return fn(rc, null);
            };
        }

        /// <summary>
        /// The returned function takes an optional outer execution context, which becomes the
        /// parent so that subreport evaluation can reach the enclosing context.
        /// </summary>
        private Func<ReportContext, ExecutionContext, DataTree<Aggregate>.DataRegion> MakeReportRegionFn(Def.DataSet dataSet, Def.Report def)
        {
            var regionFn = MakeSimpleRegionFn(dataSet, def);
            return (rc, ctx) =>
            {
                var exc = new ExecutionContext(rc.DataSets, rc.DataSets.Data, rc.ExpressionContext, ctx);
                if (rc.DataSets.Data != null)
                {
                    // Only the first DataSet region of the report content contributes a filter;
                    // FirstOrDefault passes null when the report has none.
                    var fltr = Filters.MakeRegionFilter(def.Content.Regions.Where(region => region is Def.DataSet).FirstOrDefault(), null);
                    exc = Filters.Apply(exc, fltr);
                }

                return  regionFn(exc);
            };
        }

        /// <summary>
        /// Parameter expressions are compiled once against the outer data set and evaluated for
        /// each execution context.
        /// </summary>
        private RegionFn MakeSubreportFn(Def.DataSet dataSet, Def.Subreport def)
        {
            var scopeFn = MakeScopeFn(dataSet, def.Content);

            var cc = EvalEx.MakeCompileContext(dataSet);

            var parameters = def.Parameters.Select(p => new { p.Name, Eval = Eval.Compile(p.Value, cc) }).ToArray();

            // A report name starting with "$" compiles inside the outer data set; other names
            // compile with no data set.
            var dataSetName = def.Report.Name.StartsWith("$") ? dataSet : null;
            var reportFn = MakeReportRegionFn(dataSetName, def.Report);

            return exc =>
            {
                var parms = parameters.Select(p => new DataParameter(p.Name, p.Eval(exc).ToObject())).ToArray();

                // The header is evaluated outside the try block, so its exceptions propagate,
                // while failures in building or evaluating the subreport yield a header with no
                // child scopes.
                var header = scopeFn(exc);

                try
                {
                    var rc = _makeContext(def.Report, exc.ExpressionContext, parms);

                    var result = reportFn(rc, exc);
                    return new DataTree<Aggregate>.List(header, new[] { result.Scope }, null);
                } catch (Exception)
                {
                    return new DataTree<Aggregate>.List(header, new DataTree<Aggregate>.Scope[0], null);
                }
            };
        }

        /// <summary>
        /// An empty or missing cell gives a scope with no fields and tolerates a null context.
        /// Otherwise fields and child regions are compiled once, and each child region runs in a
        /// context derived from ctx that carries this scope's id.
        /// </summary>
        private ScopeFn MakeScopeFn(Def.DataSet dataSet, Def.Content cell, Def.DataSet parentDataSet = null)
        {
            if (cell == null || cell.IsEmpty)  return ctx => new DataTree<Aggregate>.Scope(null, ctx?.ScopeId ?? _nextScopeId());
            var cc = EvalEx.MakeCompileContext(dataSet);

            var fields = AggregateImpl.MakeFn(cc, cell.Fields);
            var regions = cell.Regions.Select(r => MakeRegionFn(dataSet, r, parentDataSet)).ToArray();

            return ctx =>
            {
                var id = ctx.ScopeId ?? _nextScopeId();
                return new DataTree<Aggregate>.Scope(fields(ctx), () => regions.Select(fn => fn(ctx.MakeContext(id))).ToArray(), id);
            };
        }

        /// <summary>
        /// Keeps the records whose Index appears in both sets; for example, row indexes {1,2,5} and
        /// column indexes {2,5,7} give {2,5}.
        /// </summary>
        private static RecordSet MakeCellData(RecordSet rowMember, RecordSet colMember)
        {
            var rows = rowMember.Records.ToReadOnlyList();
            var columns = colMember.Records.ToReadOnlyList();

            return new RecordSet(rows.Intersect(columns, t => t.Index).Select(p => p).ToArray(), null);
        }

        private delegate IEnumerable<TxMember> MakeMembersFn(RecordSet data);

        /// <summary>
        /// DefIndex numbers leaf definitions into the body rows or cells and is -1 for a
        /// collection.
        /// </summary>
        private struct TxMemberInfo
        {
            public int DefIndex;
            public bool IsCollection;
            public ScopeFn HeaderFn;
        }

        private sealed class TxMember
        {
            /// <summary>
            /// Once ensures that children are computed a single time per member, whatever data
            /// later calls pass.
            /// </summary>
            public static TxMember Create(TablixImpl.IdFn<TxMember> idFn, TxMemberInfo def, RecordSet data, MakeMembersFn makeMembers) =>
                new TxMember(idFn, def, data, Once(makeMembers));

            public readonly RecordSet Data;
            public readonly int DefIndex;
            public readonly bool IsCollection;
            public readonly ScopeFn Header;
            public readonly MakeMembersFn MakeMembers;

            public readonly TablixImpl.IdFn<TxMember> IdFn;

            private int _id = -1;

            /// <summary>
            /// Collections, and members whose definition index is -1, are not leaves and take no
            /// id.
            /// </summary>
            public bool IsLeaf => !IsCollection && DefIndex >= 0;

            /// <summary>
            /// The id is computed through IdFn on first access and then cached; a negative result
            /// is not cached and is recomputed.
            /// </summary>
            public int Id
            {
                get
                {
                    if (!IsLeaf) return -1;
                    if (_id < 0)
                        _id = IdFn(this);
                    return _id;
                }
            }

            public IEnumerable<TxMember> Members => MakeMembers(Data);

            private TxMember(TablixImpl.IdFn<TxMember> idFn, TxMemberInfo def, RecordSet data, MakeMembersFn makeMembers)
            {
                Data = data;
                DefIndex = def.DefIndex;
                Header = def.HeaderFn;
                IsCollection = def.IsCollection;
                IdFn = idFn;
                MakeMembers = makeMembers;
            }

            /// <summary>
            /// The header scope covers the member's data and inherits the incoming scope id.
            /// Children run in a context carrying the header's id, or null when there is no header,
            /// as with collections.
            /// </summary>
            public DataTree<Aggregate>.TablixMember MakeMember(ExecutionContext ctx)
            {
                var header = Header?.Invoke(ctx.MakeContext(Data, ctx.ScopeId));
                var childCtx = ctx.MakeContext(header?.Id);

                return new DataTree<Aggregate>.TablixMember(
                    header,
                    IsCollection,
                    Id,
                    () => MakeMembers(Data).Select(m => m.MakeMember(childCtx)).MemoizeList());
            }
        }

        /// <summary>
        /// Compiles the corner, the members and the body cells once. At run time it filters and
        /// sorts the data, builds the member trees, and pairs leaf row and column members to pick
        /// body cell functions.
        /// </summary>
        private RegionFn MakeTablix(Def.DataSet dataSet, Def.Tablix tablix, Def.DataSet parentDataSet = null)
        {
            var cornerFn = MakeScopeFn(dataSet, tablix.Content);
            var tablixFilter = Filters.MakeRegionFilter(tablix, dataSet, parentDataSet);
            var sortFn = SortingImpl.MakeFn(tablix.Sorts, null, dataSet);

            // Rows and columns get separate counters, so leaf definitions on each axis are
            // numbered 0, 1, 2… in the order MakeMember visits them.
            IndexFn<Def.TablixMember> MakeIndexFn()
            {
                var index = 0;
                return member => member.IsLeaf() ? index++ : -1;
            }

            var colFns = MakeMembers(dataSet, tablix.ColumnMembers, MakeIndexFn());
            var rowFns = MakeMembers(dataSet, tablix.RowMembers, MakeIndexFn());

            var bodyFns = tablix.Body
                .Select(row => new {row, cells = row.Cells.Select(cell => MakeScopeFn(dataSet, cell)).ToArray()})
                .Select(a => a.cells)
                .ToArray();

            // Any grouped column member at any depth makes cells use row/column intersections;
            // otherwise cells use the row member's data.
            var is2D = tablix.ColumnMembers.Flatten(t => t.Members).Any(t => t.Group != null);

            return exc =>
            {
                exc = Filters.Apply(exc, tablixFilter);

                exc = SortingImpl.Apply(exc, sortFn);

                var corner = cornerFn(exc);
                var rootCtx = exc.MakeContext(corner.Id);

                // Declared before the leaf functions because those closures read them later, while
                // creating the members needs the id functions built from them.
                TxMember[] columnMembers = null;
                TxMember[] rowMembers = null;

                var getColumnLeafs = TablixImpl.GetLeafsFn(
                    () => columnMembers,
                    m => m.IsLeaf,
                    m => m.Members,
                    false);
                var getRowLeafs = TablixImpl.GetLeafsFn(
                    () => rowMembers,
                    m => m.IsLeaf,
                    m => m.Members,
                    true);

                var colId = TablixImpl.MakeIdFn(getColumnLeafs);
                var rowId = TablixImpl.MakeIdFn(getRowLeafs);

                columnMembers = colFns.Select(fn => fn(rootCtx, colId)).ToArray();
                rowMembers = rowFns.Select(fn => fn(rootCtx, rowId)).ToArray();

                var columnsData = columnMembers.Select(m => m.MakeMember(rootCtx)).ToArray();
                var rowsData = rowMembers.Select(m => m.MakeMember(rootCtx)).ToArray();

                // Leaf header ids come from the materialized members; leaf members always have a
                // header, because their HeaderFn comes from MakeScopeFn.
                var colScopes = TablixImpl.GetLeafsFn(
                    () => columnsData,
                    m => m.Id >= 0,
                    m => m.Members,
                    false)().Select(m => m.Header.Id);

                var rowScopes = TablixImpl.GetLeafsFn(
                    () => rowsData,
                    m => m.Id >= 0,
                    m => m.Members,
                    true)().Select(m => m.Header.Id);

                var rootScopeId = corner.Id;

                // When the row leaf's scope equals the corner's, the cell takes the column's id,
                // and the reverse; otherwise null lets the cell allocate a fresh id.
                int? GetScopeId(int rowScopeId, int colScopeId)
                {
                    if (rowScopeId == rootScopeId) return colScopeId;
                    if (colScopeId == rootScopeId) return rowScopeId;
                    return null;
                }

                // Leaf members are zipped with their scope ids; columns are materialized once,
                // while rows stream, and DefIndex selects the body row and the cell within it.
                IEnumerable<DataTree<Aggregate>.TablixRow> GetRowsData()
                {
                    var columns = getColumnLeafs().ZipEx(colScopes, (m, c) => new {Member = m, ScopeId = c}).ToArray();

                    var rows = getRowLeafs().ZipEx(rowScopes, (m, c) => new {Member = m, ScopeId = c});

                    return from rowLeaf in rows
                        let rowMember = rowLeaf.Member
                        let rowMemberData = is2D ? rowMember.Data : null
                        let cells = from column in columns
                            let columnMember = column.Member
                            let row = bodyFns[rowMember.DefIndex]
                            let cellFn = row[columnMember.DefIndex]
                            let data = is2D ? MakeCellData(rowMemberData, columnMember.Data) : rowMember.Data
                            let cell = cellFn(exc.MakeContext(data, GetScopeId(rowLeaf.ScopeId, column.ScopeId)))
                            select cell
                        select new DataTree<Aggregate>.TablixRow(cells.ToArray());
                }

                return new DataTree<Aggregate>.Tablix(corner, columnsData, rowsData, GetRowsData, tablix.Name);
            };
        }

        /// <summary>
        /// A grouped member becomes a collection without id or header whose children are the
        /// grouped, filtered and sorted groups of the construction context; the data argument is
        /// ignored. A static member optionally sorts its data and shares it with its children.
        /// </summary>
        private MemberFn MakeMember(Def.DataSet dataSet, Def.TablixMember def, IndexFn<Def.TablixMember> idx)
        {
            var isDynamic = def.Group != null;

            var groupFn = GroupingImpl.MakeFn(dataSet, def.Group, false);
            var filter = Filters.MakeGroupFilter(def.Group, def.Header, dataSet);
            var sort = SortingImpl.MakeFn(def.Sort, def.Header, dataSet);
            var childFns = MakeMembers(dataSet, def.Members, idx);

            // Children are compiled before idx(def), so nested leaf definitions receive their
            // indexes before this one.
            var memberDef = new TxMemberInfo { DefIndex = idx(def), HeaderFn = MakeScopeFn(dataSet, def.Header) };
            var collectionDef = new TxMemberInfo {DefIndex = -1, IsCollection = true};

            return (ctx, idFn) =>
            {
                if (isDynamic)
                    return TxMember.Create(
                        null,
                        collectionDef,
                        null,
                        data => sort(filter(groupFn(ctx)))
                            .Select(member => TxMember.Create(idFn, memberDef, member.Data, d => childFns.Select(fn => fn(ctx.MakeContext(d, null), idFn)))));

                if (def.Sort != null && def.Sort.Any()) ctx = SortingImpl.Apply(ctx, sort);
                return TxMember.Create(idFn, memberDef, ctx.Data, d => childFns.Select(fn => fn(ctx, idFn)));
            };
        }

        private MemberFn[] MakeMembers(Def.DataSet dataSet, IEnumerable<Def.TablixMember> members, IndexFn<Def.TablixMember> idx) =>
            members.Select(m => MakeMember(dataSet, m, idx)).ToArray();

        private delegate TxMember MemberFn(ExecutionContext ctx, TablixImpl.IdFn<TxMember> idFn);

        /// <summary>
        /// The first call's result is memoized and returned for every later call, whatever argument
        /// is passed; clearing fn releases the captured closure.
        /// </summary>
        private static MakeMembersFn Once(MakeMembersFn fn)
        {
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
    }
}
