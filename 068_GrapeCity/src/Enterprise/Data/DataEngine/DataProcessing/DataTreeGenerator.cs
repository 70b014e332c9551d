/*
 * Turns a tree of precomputed aggregates into a tree of evaluated report values, in two phases.
 * First, Generate walks the report definition once and compiles it into nested delegates for
 * regions, scopes, members and cells, recording in each CompileContext which aggregate indexes
 * need running totals. Then the top region function runs on an EvalContext wrapping the aggregate
 * tree. Each EvalContext links to its parent, its previous sibling and, for tablix cells, a column
 * context, and these links drive running values, Previous lookups, levels and recursive
 * aggregates. Groups, nested regions, tablix members and rows are produced lazily through
 * callbacks and memoized, so the order of enumeration decides when contexts are built and running
 * totals accumulate. An optional InteractiveSortState reorders groups and members before the
 * definition's own filters and sorts run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
    using Aggregate = DataTree<Aggregates.Aggregate>;

    /// <summary>
    /// Holds only the interactive sort state and the subreport context factory; per-definition
    /// state lives in the delegates it compiles.
    /// </summary>
    internal sealed class DataTreeGenerator
    {
        /// <summary>
        /// When null, groups and members keep their aggregate-tree order, apart from hierarchy,
        /// filters and definition sorts.
        /// </summary>
        private readonly InteractiveSortState _interactiveSort;
        /// <summary>
        /// Called for subreport regions with the subreport definition and its evaluated parameters;
        /// the ExpressionContext it returns becomes the App of the subreport's root context.
        /// </summary>
        private readonly ReportContextFn _makeContext;

        private DataTreeGenerator(InteractiveSortState interactiveSort, ReportContextFn makeContext)
        {
            _interactiveSort = interactiveSort;
            _makeContext = makeContext;
        }

        /// <summary>
        /// `original` is walked alongside `report` and must mirror it node for node. It supplies
        /// the content that interactive sorts are matched against and the detail-group test for
        /// tablix members.
        /// </summary>
        public static DataTree<object>.DataRegion Generate(
            DataDefinitions.Report report,
            DataDefinitions.Report original,
            Aggregate.DataRegion tree,
            InteractiveSortState interactiveSort = null,
            IExpressionContext ctx = null,
            ReportContextFn makeContext = null)
        {
            // The root CompileContext has no parent and the root EvalContext has neither parent
            // nor previous, so the top scope seeds running values from its own aggregates.
            return new DataTreeGenerator(interactiveSort, makeContext)
                .MakeRegionFn(new CompileContext(), report, original)(new EvalContext(tree, null, expressionContext: ctx));
        }

        /// <summary>
        /// Dispatches on the concrete region type and casts `original` to that same type, so it
        /// must be the matching node of the parallel definition.
        /// </summary>
        private RegionFn MakeRegionFn(CompileContext compileContext, DataDefinitions.Region region, DataDefinitions.Region original)
        {
            var list = region as DataDefinitions.List;
            if (list != null)
                return MakeListFn(compileContext, list, (DataDefinitions.List) original);
            var tablix = region as DataDefinitions.Tablix;
            if (tablix != null)
                return MakeTablixFn(compileContext, tablix, (DataDefinitions.Tablix) original);
            var subreport = region as DataDefinitions.Subreport;
            if (subreport != null)
                return MakeSubreportFn(compileContext, subreport, (DataDefinitions.Subreport) original);
            return MakeSimpleRegionFn(compileContext, region, original);
        }

        private RegionFn MakeListFn(CompileContext compileContext, DataDefinitions.List def, DataDefinitions.List original)
        {
            var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);
            // Group content is compiled in a child CompileContext. Running values it registers
            // therefore belong to the group items, and GetRunningValue arguments can reach the
            // list's own context through Parent.
            var itemCompileContext = new CompileContext(compileContext);
            var itemFn = MakeScopeFn(itemCompileContext, def.GroupContent, original.GroupContent);
            // A group with no group expressions counts as a detail group. Its interactive sorts
            // are those with an empty scope name; other groups take sorts whose scope equals the
            // group name.
            var isDetail = def.Group != null && def.Group.GroupExpressions.Length == 0;
            var filterFn = MakeFilterFn(compileContext, def.Group);
            var sortFn = MakeSortFn(compileContext, def.Sort);
            // When non-null, levelFn returns pairs whose Key is a level and whose Value is a
            // group; those pairs replace the group order and fill the level array below.
            var levelFn = HierarchyImpl.MakeFn<Aggregate.Scope>(def.Group);
            // No group work happens up front; the callback below builds the group list only when
            // the list's groups are requested.
            return ctx =>
            {
                var region = (Aggregate.List) ctx.Region;
                return new DataTree<object>.List(
                    scopeFn(ctx),
                    () =>
                    {
                        var groups = region.Groups;
                        if (_interactiveSort != null)
                        {
                            // Sorts are collected from this context and its ancestors and matched
                            // against the fields of the original group content.
                            var sort = ctx.GetSort(_interactiveSort, original.GroupContent);
                            if (sort != null)
                            {
                                groups = (!isDetail
                                    ? DataTreeSort.Apply(groups.ToArray(), sort.Where(s => s.SortExpressionScope == def.Group.Name).ToArray())
                                    : DataTreeSort.Apply(groups.ToArray(), sort.Where(s => string.IsNullOrEmpty(s.SortExpressionScope)).ToArray())).ToReadOnlyList();
                            }
                        }

                        // indexes stays null for flat groups, which gives every context level 0
                        // and leaves GetDescendants unset.
                        int[] indexes = null;

                        if (levelFn != null)
                        {
                            var ll = levelFn(groups, t => t).ToList();
                            groups = ll.Select(p => p.Value).Memoize();
                            indexes = ll.Select(p => p.Key).ToArray();
                        }

                        // Interactive sort and hierarchy reorder the aggregate groups before
                        // contexts exist, so Previous links follow that order; definition filters
                        // and sorts then act on the contexts themselves.
                        var contexts = MakeContexts(ctx, groups, indexes, itemCompileContext.ScopeRunningValues);
                        contexts = sortFn(filterFn(contexts));
                        // itemFn runs for each context only as the memoized sequence is
                        // enumerated.
                        return contexts.Select(c => itemFn(c)).Memoize();
                    },
                    region.Name);
            };
        }

        /// <summary>
        /// Lazily builds one context per group, each chained to the one before through Previous so
        /// its constructor can carry running values forward. scopeRunningValues reaches only the
        /// first context; later ones take the set from their previous sibling.
        /// </summary>
        private static IEnumerable<EvalContext> MakeContexts(EvalContext parent,
            Collections.IReadOnlyList<Aggregate.Scope> items, int[] levels, HashSet<int> scopeRunningValues)
        {
            EvalContext current = null;
            var index = 0;
            foreach (var item in items)
            {
                var level = levels != null ? levels[index] : 0;
                var ctx = new EvalContext(item, parent, current, null, null, scopeRunningValues) {Level = level};
                if (levels != null)
                {
                    // Copying index into idx gives each closure its own value; capturing index
                    // itself would make every closure see the value left after the loop.
                    int idx = index;
                    ctx.GetDescendants = () => GetDescendants(items, levels, idx);
                }
                yield return ctx;
                current = ctx;
                index++;
            }
        }

        /// <summary>
        /// Yields the items right after index whose level is deeper, stopping at the first item at
        /// the same or a shallower level. With levels [0,1,2,1,0] and index 0 it yields items 1, 2
        /// and 3.
        /// </summary>
        private static IEnumerable<Aggregate.Scope> GetDescendants(Collections.IReadOnlyList<Aggregate.Scope> items, int[] levels, int index)
        {
            var level = levels[index];
            for (var i = index + 1; i < items.Count && levels[i] > level; i++)
                yield return items[i];
        }

        private RegionFn MakeSubreportFn(CompileContext compileContext, DataDefinitions.Subreport def, DataDefinitions.Subreport original)
        {
            var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);
            // The subreport's own definition is compiled in a child CompileContext under the
            // host's.
            var reportFn = MakeRegionFn(new CompileContext(compileContext), def.Report, original.Report);
            return ctx =>
            {
                var region = (Aggregate.List) ctx.Region;
                var scope = scopeFn(ctx);
                DataTree<object>.Scope[] groups = null;
                // Only the first group of the host list feeds the subreport. With no group, the
                // returned list has a null group array.
                var groupScope = region.Groups.FirstOrDefault();
                if (groupScope != null)
                {
                    // Parameter expressions are compiled and evaluated against the host context on
                    // each run, then handed to the context factory by name.
                    var pars = def.Parameters.Select(p => new {p.Name, Eval = ExpressionEvaluation.Eval.Compile(p.Value)}).ToArray()
                        .Select(p => new DataParameter(p.Name, p.Eval(ctx).ToObject())).ToArray();
                    var subctx = _makeContext(def.Report, pars);
                    // The host group's scope becomes the scope of a new list with no groups, so
                    // the subreport's root region reads its aggregates. That root context has no
                    // parent and uses the subreport's expression context.
                    var subList = new Aggregate.List(groupScope, (Aggregate.Scope[])null);
                    var items = reportFn(new EvalContext(subList, null, expressionContext: subctx.ExpressionContext));
                    // The subreport region is returned as a single group holding the region's top
                    // scope.
                    groups = new[] {items.Scope};
                }
                return new DataTree<object>.List(scope, groups, ctx.Region.Name);
            };
        }

        /// <summary>
        /// Regions that are not lists, tablixes or subreports only evaluate their content and
        /// return an empty group array.
        /// </summary>
        private RegionFn MakeSimpleRegionFn(CompileContext compileContext, DataDefinitions.Region def, DataDefinitions.Region original)
        {
            var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);
            return ctx => new DataTree<object>.List(scopeFn(ctx), new DataTree<object>.Scope[0],
                ctx.Region.Name);
        }

        /// <summary>
        /// Without a group or without filters it returns Filters.Empty. Otherwise each filter's
        /// expressions become a field function evaluated on each candidate context.
        /// </summary>
        private FilterFn<EvalContext> MakeFilterFn(CompileContext compileContext, DataDefinitions.Group grp)
        {
            return grp == null || grp.Filters.Length == 0
                ? Filters.Empty
                : Filters.Make(grp.Filters, f => MakeFieldsFn(compileContext, f));
        }

        /// <summary>
        /// All sort expressions are compiled into one field function whose values follow the order
        /// of `sort`. That function is handed to SortingImpl.MakeFn together with the sort
        /// definitions.
        /// </summary>
        private SortFn<EvalContext> MakeSortFn(CompileContext compileContext, DataDefinitions.Sort[] sort)
        {
            if (sort == null || sort.Length == 0)
                return Filters.Empty;
            var fieldFn = MakeFieldsFn(compileContext, sort.Select(s => s.Expression));
            return SortingImpl.MakeFn(sort, fieldFn);
        }

        /// <summary>
        /// Reuses the scope machinery for loose expressions: they are wrapped in a content node,
        /// and the scope's values come back as Variants in expression order.
        /// </summary>
        private Filters.EvalFn<EvalContext> MakeFieldsFn(CompileContext compileContext, IEnumerable<ExpressionInfo> fields)
        {
            var content = new DataDefinitions.Content(fields);
            var scopeFn = MakeScopeFn(compileContext, content, content);
            return ctx => scopeFn(ctx).Values.Select(Variant.FromObject).ToArray();
        }

        private ScopeFn MakeScopeFn(
            CompileContext compileContext,
            DataDefinitions.Content content,
            DataDefinitions.Content original,
            List<ScopeCellAggregateKey> cellRunningValues = null)
        {
            // Empty content still yields a scope carrying the aggregate scope's Id, but with null
            // values and no regions.
            if (content == null || content.IsEmpty)
                return ctx => new DataTree<object>.Scope(null, ctx.Scope.Id);

            // Compiling the fields also registers running-value indexes in compileContext and its
            // ancestors, and cell references in cellRunningValues. All of this happens while
            // Generate builds the delegates, before any context is evaluated.
            var fieldFns = content.Fields
                .Select(f => CompileField(compileContext, f, cellRunningValues))
                .ToArray();

            // Each nested region gets a child CompileContext, and the definition's regions are
            // walked in step with the original's regions.
            var regionFns = content.Regions.ZipEx(original.Regions, (r1, r2) => MakeRegionFn(new CompileContext(compileContext), r1, r2)).ToArray();


            return ctx =>
            {
                // Only a context with no Previous seeds its RunningValues here from its own
                // aggregates; later siblings got theirs in the EvalContext constructor. For
                // registered indexes {2, 5}, a first sibling stores Scope.Values[2] and
                // Scope.Values[5].
                if (ctx.Previous == null)
                    foreach (var rv in compileContext.RunningValues)
                    {
                        var agg = ctx.Scope.Values[rv];
                        ctx.RunningValues.Add(rv, agg);
                    }

                // Field values are evaluated now. Nested regions are built only when the scope's
                // region callback runs, each on a new context whose parent is this one.
                var values = fieldFns.Select(fn => fn(ctx).ToObject()).ToArray();
                return new DataTree<object>.Scope(values, () => regionFns
                    .ZipEx(ctx.Scope.Regions, (fn, r) => fn(new EvalContext(r, ctx, scopeRunningValues: compileContext.ScopeRunningValues))).ToArray(), ctx.Scope.Id);
            };
        }

        /// <summary>
        /// Walks the expression for running-value calls as a side effect, then returns the
        /// evaluator for that expression.
        /// </summary>
        private static EvalFn CompileField(CompileContext compileContext, ExpressionInfo expression, IList<ScopeCellAggregateKey> cellRunningValues)
        {
            Compile(compileContext, expression, cellRunningValues);
            return ExpressionEvaluation.Eval.Compile(expression);
        }

        private static void Compile(CompileContext compileContext, ExpressionInfo expression, IList<ScopeCellAggregateKey> cellRunningValues)
        {
            if (expression == null)
                return;
            var func = expression as FunctionExpressionInfo;
            // GetRunningValue takes constant aggregate indexes, innermost scope first. Argument i
            // is registered on the CompileContext i levels up, and all but the last are also
            // marked as scope running values. For GetRunningValue(3, 7), index 3 enters this
            // context's RunningValues and ScopeRunningValues, and 7 only the parent's
            // RunningValues. Its arguments are not searched further.
            if (func != null && func.Qualifier == null && func.MethodName == "GetRunningValue")
            {
                var ctx = compileContext;
                var grp = func.Arguments.Select(a => Convert.ToInt32(a.EvalConst(), CultureInfo.InvariantCulture)).ToArray();
                for (var i = 0; i < grp.Length; i++)
                {
                    var ind = grp[i];
                    ctx.RunningValues.Add(ind);
                    if (i < grp.Length - 1)
                        ctx.ScopeRunningValues.Add(ind);
                    ctx = ctx.Parent;
                }
            }
            else if (func != null && func.Qualifier == null && func.MethodName == "GetCellRunningValue" && cellRunningValues != null)
            {
                // The first three constants are the aggregate index and the row and column scope
                // distances. The key also records this cell's body row, body column and tablix
                // name, so each cell gets its own key.
                var args = func.Arguments.Select(a => Convert.ToInt32(a.EvalConst(), CultureInfo.InvariantCulture)).ToArray();
                cellRunningValues.Add(new ScopeCellAggregateKey(args[0], args[1], args[2], compileContext.Row, compileContext.Column, compileContext.Name));

                // Further arguments name running values of scopes outside the tablix. They are
                // registered as both running and scope running values, starting at the tablix's
                // parent CompileContext and moving one level outward per argument.
                if (args.Length > 3)
                {
                    if (compileContext.Tablix != null)
                    {
                        var ctx = compileContext.Tablix.Parent;
                        foreach (var ind in func.Arguments.Skip(3).Select(a => Convert.ToInt32(a.EvalConst(), CultureInfo.InvariantCulture)).ToArray())
                        {
                            ctx.RunningValues.Add(ind);
                            ctx.ScopeRunningValues.Add(ind);
                            ctx = ctx.Parent;
                        }
                    }
                }
            }
            else if (func != null)
            {
                // Any other function is searched through its qualifier and every argument;
                // compound and cast expressions below are searched through their operands.
                Compile(compileContext, func.Qualifier, cellRunningValues);
                foreach (var arg in func.Arguments)
                    Compile(compileContext, arg, cellRunningValues);
            }

            var cmp = expression as CompoundExpressionInfo;
            if (cmp != null)
            {
                Compile(compileContext, cmp.InfoLeft, cellRunningValues);
                Compile(compileContext, cmp.InfoRight, cellRunningValues);
            }

            var cast = expression as IntrinsicCastExpressionInfo;
            if (cast != null)
                Compile(compileContext, cast.Value, cellRunningValues);
        }

        /// <summary>
        /// Cell content collects its GetCellRunningValue references into runningValues at compile
        /// time. At run time those references are combined into the cell context before the fields
        /// are evaluated, because evaluation reads CellRunningValues.
        /// </summary>
        private ScopeFn MakeCellFn(CompileContext compileContext, DataDefinitions.Content content, DataDefinitions.Content original)
        {
            var runningValues = new List<ScopeCellAggregateKey>();
            var scopeFn = MakeScopeFn(compileContext, content, original, runningValues);
            return ctx =>
            {
                RunningValueImpl.CombineCellRunningValues(ctx, runningValues);
                return scopeFn(ctx);
            };
        }

        private RegionFn MakeTablixFn(CompileContext compileContext, DataDefinitions.Tablix def, DataDefinitions.Tablix original)
        {
            // Each axis has its own counter handing out 0, 1, 2 and so on to leaf member
            // definitions in the order MakeMemberFn visits them, a member before its children.
            // That number becomes DefIndex and selects the body row or cell function, so leaf
            // order must match the body layout.
            var colIndexFn = MakeMemberIndexFn();
            var rowIndexFn = MakeMemberIndexFn();

            var scopeFn = MakeScopeFn(compileContext, def.Content, original.Content);
            var columnFns = MakeMemberFns(compileContext, def.ColumnMembers, original.ColumnMembers, colIndexFn);
            var rowFns = MakeMemberFns(compileContext, def.RowMembers, original.RowMembers, rowIndexFn);
            // bodyFns[i][j] is the function for body row i, cell j. Each cell's CompileContext
            // records that position, the tablix name and the tablix's own CompileContext for outer
            // running values.
            var bodyFns = def.Body.ZipEx(original.Body, (i, row1, row2) =>
                row1.Cells.ZipEx(row2.Cells, (j, cell1, cell2) =>
                    MakeCellFn(new CompileContext(compileContext) {Row = i, Column = j, Tablix = compileContext, Name = def.Name}, cell1, cell2)).ToArray()).ToArray();

            return ctx =>
            {
                // The leaf and id functions read these variables through closures, so they see the
                // member arrays assigned a few lines below.
                TxMember[] columnMembers = null;
                TxMember[] rowMembers = null;
                var getColumnLeafs = TablixImpl.GetLeafsFn(
                    () => columnMembers,
                    m => m.IsLeaf,
                    m => m.Members);
                var getRowLeafs = TablixImpl.GetLeafsFn(
                    () => rowMembers,
                    m => m.IsLeaf,
                    m => m.Members,
                    true);
                var columnIdFn = TablixImpl.MakeIdFn(getColumnLeafs);
                var rowIdFn = TablixImpl.MakeIdFn(getRowLeafs);
                var tablix = (Aggregate.Tablix) ctx.Region;
                var scope = scopeFn(ctx);
                // Top members get contexts whose parent is the tablix context; their children and
                // the body rows come later through callbacks.
                columnMembers = columnFns.ZipEx(tablix.ColumnMembers, (fn, m) => fn(new EvalContext(m, ctx), columnIdFn)).ToArray();
                rowMembers = rowFns.ZipEx(tablix.RowMembers, (fn, m) => fn(new EvalContext(m, ctx), rowIdFn)).ToArray();

                return new DataTree<object>.Tablix(
                    scope,
                    columnMembers.Select(m => m.MakeMember()).ToArray(),
                    rowMembers.Select(m => m.MakeMember()).ToArray(),
                    () =>
                    {
                        // Rows are built only when requested, and each row leaf is paired with the
                        // full list of column leafs.
                        var columnLeafs = getColumnLeafs().ToList();
                        return getRowLeafs().Select(rowMember => MakeRow(tablix, rowMember, columnLeafs, bodyFns));
                    },
                    def.Name);
            };
        }

        /// <summary>
        /// Cell i of a row uses the column leaf at position i. The aggregate cell comes from that
        /// leaf's AggregateId, and the compiled function from the DefIndex of both leafs. Each cell
        /// context has the row member as parent, the previous cell as Previous and the column
        /// member as Column, so running values carry from left to right.
        /// </summary>
        private static DataTree<object>.TablixRow MakeRow(
            Aggregate.Tablix tablix, TxMember rowMember, IList<TxMember> columnLeafs, ScopeFn[][] bodyFns)
        {
            var source = tablix.Body[rowMember.AggregateId];
            var cells = new DataTree<object>.Scope[source.Cells.Length];
            EvalContext prevCell = null;
            for (var i = 0; i < source.Cells.Length; i++)
            {
                var col = columnLeafs[i];
                var ectx = new EvalContext(source.Cells[col.AggregateId], rowMember.Context, prevCell, col.Context);
                cells[i] = bodyFns[rowMember.DefIndex][col.DefIndex](ectx);
                prevCell = ectx;
            }

            return new DataTree<object>.TablixRow(cells);
        }

        /// <summary>
        /// Evaluates a region definition against a context whose Region and Scope come from the
        /// aggregate tree.
        /// </summary>
        private delegate DataTree<object>.DataRegion RegionFn(EvalContext ctx);

        private delegate DataTree<object>.Scope ScopeFn(EvalContext ctx);

        /// <summary>
        /// Builds one tablix member node; idFn assigns ids to leaf members on that member's axis.
        /// </summary>
        private delegate TxMember MemberFn(EvalContext ctx, TablixImpl.IdFn<TxMember> idFn);

        private delegate IEnumerable<TxMember> MakeMembersFn();

        /// <summary>
        /// Runs fn at most once and keeps its memoized result. Clearing fn afterwards drops the
        /// reference to the delegate and to whatever it captured.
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

        /// <summary>
        /// Sibling member definitions are compiled in order with child CompileContexts, and all of
        /// them share the axis counter idx.
        /// </summary>
        private MemberFn[] MakeMemberFns(CompileContext compileContext, IEnumerable<DataDefinitions.TablixMember> members,
            IEnumerable<DataDefinitions.TablixMember> original, MemberIndexFn idx)
        {
            return members.ZipEx(original, (m1, m2) => MakeMemberFn(new CompileContext(compileContext), m1, m2, idx))
                .ToArray();
        }

        private MemberFn MakeMemberFn(CompileContext compileContext, DataDefinitions.TablixMember def, DataDefinitions.TablixMember original, MemberIndexFn idx)
        {
            // The index is taken before children are compiled, so leafs are numbered parent first.
            // Non-leaf definitions get -1.
            var defIndex = idx(def);
            var filterFn = MakeFilterFn(compileContext, def.Group);
            var sortFn = MakeSortFn(compileContext, def.Sort);
            var headerFn = MakeScopeFn(compileContext, def.Header, original.Header);
            var membersFn = MakeMemberFns(compileContext, def.Members, original.Members, idx).ToArray();
            var levelFn = HierarchyImpl.MakeFn<Aggregate.TablixMember>(def.Group);
            // The detail test is read from the original definition and, as in lists, decides which
            // interactive sorts apply.
            var isDetail = original.Group.IsDetail();
            return (ctx, idFn) =>
            {
                var member = ctx.Member;
                // A collection stands for a dynamic group. It becomes a node with no header and no
                // id, whose members are the group instances.
                if (member.IsCollection)
                {
                    MakeMembersFn makeMembers = () =>
                    {
                        var members = member.Members;
                        if (_interactiveSort != null)
                        {
                            var sort = ctx.GetSort(_interactiveSort, original.Header);
                            if (sort != null)
                            {
                                members = (!isDetail
                                    ? DataTreeSort.Apply(members.ToArray(), sort.Where(s => s.SortExpressionScope == def.Group.Name).ToArray())
                                    : DataTreeSort.Apply(members.ToArray(), sort.Where(s => string.IsNullOrEmpty(s.SortExpressionScope)).ToArray())).ToReadOnlyList();
                            }
                        }

                        int[] indexes = null;

                        if (levelFn != null)
                        {
                            var ll = levelFn(members, m => m.Header).ToList();
                            members = ll.Select(p => p.Value).Memoize();
                            indexes = ll.Select(p => p.Key).ToArray();
                        }

                        // Instance contexts get the collection context's parent as their parent,
                        // so instances sit directly under the enclosing member or tablix context,
                        // chained through Previous.
                        var memberContexts = MakeContexts(ctx.Parent, members, indexes);
                        memberContexts = sortFn(filterFn(memberContexts));
                        // prevCell is shared by every instance of this collection. A child
                        // context's Previous is therefore the last child context created for any
                        // instance, and running values continue across instances in creation
                        // order.
                        EvalContext prevCell = null;
                        return memberContexts.Select(mx => new {mx, mx.Member}).Select(a => TxMember.Create(a.mx, headerFn(a.mx), false, defIndex, a.Member.Id, idFn,
                            () => membersFn.ZipEx(a.Member.Members, (fn, t) => fn(prevCell = new EvalContext(t, a.mx, prevCell), idFn))));
                    };
                    // Collections get DefIndex and aggregate id -1, so they are never leafs and
                    // their Id stays -1.
                    return TxMember.Create(ctx, null, true, -1, -1, idFn, makeMembers);
                }
                else
                {
                    // A static member evaluates its header on its own context and builds its
                    // children with that context as parent, with no Previous links between them.
                    var header = headerFn(ctx);
                    return TxMember.Create(ctx, header, false, defIndex, member.Id, idFn, () => membersFn.ZipEx(member.Members, (fn, m) => fn(new EvalContext(m, ctx), idFn)));
                }
            };
        }

        /// <summary>
        /// Chains contexts as the list overload does, but passes no scope running-value set.
        /// ScopeRunningValues is therefore null along the whole chain, and CombineRunningValues
        /// accumulates every running value the chain carries.
        /// </summary>
        private static IEnumerable<EvalContext> MakeContexts(EvalContext parent,
            Collections.IReadOnlyList<Aggregate.TablixMember> members, int[] levels)
        {
            EvalContext current = null;
            var index = 0;
            foreach (var member in members)
            {
                var level = levels != null ? levels[index] : 0;
                var ctx = new EvalContext(member, parent, current) {Level = level};
                if (levels != null)
                {
                    int idx = index;
                    ctx.GetDescendants = () => GetDescendants(members, levels, idx);
                }
                yield return ctx;
                current = ctx;
                index++;
            }
        }

        /// <summary>
        /// Works like the list version but yields each member's header scope, which is what
        /// recursive aggregates combine.
        /// </summary>
        private static IEnumerable<Aggregate.Scope> GetDescendants(Collections.IReadOnlyList<Aggregate.TablixMember> members, int[] levels, int index)
        {
            var level = levels[index];
            for (var i = index + 1; i < members.Count && levels[i] > level; i++)
                yield return members[i].Header;
        }

        /// <summary>
        /// Each call returns -1 for a non-leaf definition and the next number for a leaf; calls on
        /// a leaf, a group and a leaf give 0, -1 and 1.
        /// </summary>
        private static MemberIndexFn MakeMemberIndexFn()
        {
            var index = 0;
            return member =>
            {
                if (!DefExtensions.IsLeaf(member))
                    return -1;
                return index++;
            };
        }

        /// <summary>
        /// Intermediate tablix member node. It keeps the evaluation context and the indexes needed
        /// to place body cells, and MakeMember later turns it into an output member.
        /// </summary>
        private class TxMember
        {
            public static TxMember Create(EvalContext context, DataTree<object>.Scope header, bool isCollection, int defIndex, int aggregateId, TablixImpl.IdFn<TxMember> idFn,
                MakeMembersFn makeMembers)
            {
                return new TxMember(context, header, isCollection, defIndex, aggregateId, idFn, Once(makeMembers));
            }

            /// <summary>
            /// Cached id, -1 until a leaf's Id is first read.
            /// </summary>
            private int _id = -1;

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

            public readonly EvalContext Context;

            public readonly MakeMembersFn MakeMembers;

            public readonly DataTree<object>.Scope Header;

            public bool IsLeaf
            {
                get { return !IsCollection && DefIndex >= 0; }
            }

            public readonly bool IsCollection;

            /// <summary>
            /// DefIndex selects the compiled body row or cell function, and AggregateId selects the
            /// aggregate body row or cell; both are -1 for collections.
            /// </summary>
            public readonly int DefIndex;
            public readonly int AggregateId;

            /// <summary>
            /// A leaf gets its id from IdFn on first read and caches it; non-leafs report -1.
            /// </summary>
            public int Id
            {
                get
                {
                    if (!IsLeaf)
                        return -1;
                    if (_id < 0)
                        _id = IdFn(this);
                    return _id;
                }
            }

            public readonly TablixImpl.IdFn<TxMember> IdFn;

            /// <summary>
            /// Each read calls MakeMembers, which Create wrapped in Once, so children are built
            /// once and then reused.
            /// </summary>
            public IEnumerable<TxMember> Members
            {
                get { return MakeMembers(); }
            }

            /// <summary>
            /// Converts this node to the output member, with children converted lazily and
            /// memoized.
            /// </summary>
            public DataTree<object>.TablixMember MakeMember()
            {
                return new DataTree<object>.TablixMember(Header, IsCollection, Id,
                    () => Members.Select(m => m.MakeMember()).Memoize());
            }
        }

        /// <summary>
        /// Compile-time scope node that mirrors the nesting of regions, group items and members;
        /// Compile walks Parent to register running values on outer scopes.
        /// </summary>
        private class CompileContext
        {
            /// <summary>
            /// A child inherits its parent's body Row and Column but not Tablix or Name, which
            /// MakeTablixFn sets on cell contexts.
            /// </summary>
            public CompileContext(CompileContext parent = null)
            {
                Parent = parent;
                if (parent == null)
                    return;
                Row = parent.Row;
                Column = parent.Column;
            }

            public CompileContext Parent { get; private set; }

            public CompileContext Tablix { get; set; }

            public string Name { get; set; }

            public int Row { get; set; }

            public int Column { get; set; }

            /// <summary>
            /// Indexes whose running value keeps accumulating across siblings instead of restarting
            /// from each sibling's own aggregate. The set is handed to the EvalContexts built for
            /// this scope.
            /// </summary>
            public readonly HashSet<int> ScopeRunningValues = new HashSet<int>();

            /// <summary>
            /// Indexes that a context of this scope seeds from its own aggregates when it has no
            /// Previous.
            /// </summary>
            public readonly HashSet<int> RunningValues = new HashSet<int>();
        }

        /// <summary>
        /// Run-time position in the aggregate tree. It holds the aggregate scope being evaluated,
        /// links to its parent, previous sibling and column context, and per-context running-value
        /// tables.
        /// </summary>
        private class EvalContext : IAggregateContext, IContext
        {
            public readonly EvalContext Parent;

            public readonly EvalContext Column;

            public readonly EvalContext Previous;

            public readonly Aggregate.DataRegion Region;

            public readonly Aggregate.Scope Scope;

            public readonly Aggregate.TablixMember Member;

            public readonly HashSet<int> ScopeRunningValues;

            public EvalContext(Aggregate.Scope scope, EvalContext parent, EvalContext previous = null,
                EvalContext column = null, IExpressionContext expressionContext = null, HashSet<int> scopeRunningValues = null)
            {
                Scope = scope;
                Parent = parent;
                Previous = previous;
                Column = column;
                // A child without its own expression context uses its parent's, so a subreport's
                // context reaches everything below its root.
                if (expressionContext == null && parent != null)
                    App = parent.App;
                else
                    App = expressionContext;

                // A sibling takes its scope running-value set from the previous sibling, so only
                // the first context of a chain needs the set passed in.
                ScopeRunningValues = previous != null ? previous.ScopeRunningValues : scopeRunningValues;

                // Running values are combined at construction from whatever the previous context's
                // table holds at that moment. A first sibling's table is filled only when a scope
                // function runs on it.
                RunningValueImpl.CombineRunningValues(this);
            }

            public EvalContext(Aggregate.DataRegion region, EvalContext parent, EvalContext previous = null, IExpressionContext expressionContext = null, HashSet<int> scopeRunningValues = null)
                : this(region.Scope, parent, previous, expressionContext: expressionContext, scopeRunningValues: scopeRunningValues)
            {
                Region = region;
            }

            /// <summary>
            /// Member contexts evaluate the member's header scope.
            /// </summary>
            public EvalContext(Aggregate.TablixMember member, EvalContext parent, EvalContext previous = null)
                : this(member.Header, parent, previous)
            {
                Member = member;
            }

            /// <summary>
            /// Hierarchy level set by MakeContexts; 0 for non-hierarchical groups.
            /// </summary>
            public int Level;

            IAggregateContext IAggregateContext.Parent
            {
                get { return Parent; }
            }

            IAggregateContext IAggregateContext.Previous
            {
                get { return Previous; }
            }

            /// <summary>
            /// Set only for contexts built with a level array; yields the aggregate scopes nested
            /// under this one in the hierarchy.
            /// </summary>
            public Func<IEnumerable<Aggregate.Scope>> GetDescendants;

            /// <summary>
            /// Each read builds new contexts for every group of every nested region, casting each
            /// region to a list, with no Previous links.
            /// </summary>
            public IEnumerable<EvalContext> Children
            {
                get
                {
                    return Scope.Regions
                        .SelectMany(r => ((Aggregate.List) r).Groups
                            .Select(g => new EvalContext(g, this)))
                        .Memoize();
                }
            }

            /// <summary>
            /// Always returns RecordSet.Empty.
            /// </summary>
            public RecordSet Data
            {
                get { return RecordSet.Empty; }
            }

            public IExpressionContext App { get; private set; }

            public IAggregateContext FindPrevious(PathItem[] path)
            {
                var res = PreviousImpl.FindPrevious(this, path);
                // With an empty path and no match, climbs to the nearest ancestor that has a
                // previous sibling, counting levels, then steps into that sibling's last child
                // once per level. If only the grandparent has a previous sibling, distance is 2,
                // and two descents reach this context's depth. An empty child list stops a step
                // early.
                if (res == null && path.Length == 0)
                {
                    EvalContext current = null;
                    var distance = 1;
                    for (var ctx = Parent; ctx != null; ctx = ctx.Parent)
                    {
                        current = ctx.Previous;
                        if (current != null)
                            break;
                        distance++;
                    }
                    if (current != null)
                    {
                        for (; distance > 0; distance--)
                        {
                            if (current.Children != null && current.Children.Any())
                                current = current.Children.Last();
                        }
                        return current;
                    }
                }
                return res;
            }

            /// <summary>
            /// Running aggregate per index for this context, combined with earlier siblings
            /// according to ScopeRunningValues.
            /// </summary>
            public readonly Dictionary<int, Aggregates.Aggregate> RunningValues = new Dictionary<int, Aggregates.Aggregate>();

            /// <summary>
            /// This cell's running values, keyed by aggregate index and the row and column scope
            /// distances.
            /// </summary>
            public readonly Dictionary<CellAggregateKey, Aggregates.Aggregate> CellRunningValues = new Dictionary<CellAggregateKey, Aggregates.Aggregate>();

            /// <summary>
            /// Running state kept on a scope context and shared by the cells that refer to it,
            /// keyed by the full cell reference.
            /// </summary>
            public readonly Dictionary<ScopeCellAggregateKey, Aggregates.Aggregate> ScopeCellRunningValues = new Dictionary<ScopeCellAggregateKey, Aggregates.Aggregate>();

            /// <summary>
            /// Axis 0 starts from this context and any other axis from the column context, and
            /// `parent` counts steps up. If that lands on nothing or on an empty scope, the result
            /// is the nearest non-zero level up the column chain, or 0 when there is no column.
            /// </summary>
            public Variant GetLevel(int parent, int axis)
            {
                var scope = axis == 0 ? this : Column;
                for (; scope != null && parent-- > 0; scope = scope.Parent)
                {
                }
                if (scope == null || scope.Scope.IsEmpty)
                    return Column == null ? Variant.Zero : new Variant(GetColumnLevel());
                return new Variant(scope.Level);
            }

            private int GetColumnLevel()
            {
                var level = Column.Level;
                for (var s = Column.Parent; level == 0 && s != null; level = s.Level, s = s.Parent) { }
                return level;
            }

            /// <summary>
            /// Climbs as GetLevel does. When recursive and the target has descendants, its own
            /// aggregate is combined with the same index from each descendant, so a node with two
            /// descendants combines three aggregates.
            /// </summary>
            public Variant GetAggregate(int index, int parent, int axis, bool recursive)
            {
                var scope = axis == 0 ? this : Column;
                for (; scope != null && parent-- > 0; scope = scope.Parent)
                {
                }
                if (scope == null || scope.Scope == null)
                    return Variant.Null;
                var agg = scope.Scope.Values[index];
                if (recursive && scope.GetDescendants != null)
                    agg = scope.GetDescendants().Aggregate(agg, (a, b) => a.Combine(b.Values[index]));
                return agg.GetValue();
            }

            /// <summary>
            /// Climbs `parent` levels, then reads a region-level aggregate from the nested region
            /// at position `region` of that scope.
            /// </summary>
            public Variant GetRegionAggregate(int index, int parent, int region)
            {
                var scope = this;
                for (; scope != null && parent-- > 0; scope = scope.Parent)
                {
                }
                if (scope == null || scope.Scope == null)
                    return Variant.Null;
                return scope.Scope.Regions[region].Scope.Values[index].GetValue();
            }

            /// <summary>
            /// Reads this context's table directly; an index not registered during compilation
            /// makes the dictionary lookup throw.
            /// </summary>
            public Aggregates.Aggregate GetRunningValue(int index)
            {
                return RunningValues[index];
            }

            public Variant GetRunningValue(int[] aggregates)
            {
                return RunningValueImpl.GetRunningValue(this, aggregates);
            }

            public Variant GetCellRunningValue(int[] data)
            {
                return RunningValueImpl.GetCellRunningValue(this, data);
            }

            public DataTreeSort[] GetSort(InteractiveSortState store, DataDefinitions.Content details)
            {
                if (store == null || store.Count == 0)
                    return null;
                var descriptions = new HashSet<ExpressionInfo>();
                var sort = new List<DataTreeSort>();
                // Walks from this context outward, so when one sort expression is stored at
                // several levels the innermost one wins.
                for (var ctx = this; ctx != null; ctx = ctx.Parent)
                {
                    var srt = store.Get(ctx.Scope.Id);
                    if (srt != null)
                    {
                        foreach (var s in srt)
                        {
                            var agg = AggregateHelper.Describe(s.SortExpression as FunctionExpressionInfo);
                            // A sort applies if its expression is not an aggregate, names no
                            // scope, or names the same scope the sort was issued for.
                            if (agg == null || !agg.IsScopeSpecified || agg.ScopeName == s.SortExpressionScope)
                            {
                                if (!descriptions.Contains(s.SortExpression))
                                {
                                    // Plain expressions and aggregates without arguments are found
                                    // with IndexOfListField. Otherwise a field must call the same
                                    // aggregate function with an equal first argument, and sorts
                                    // matching no field are dropped.
                                    var index = agg == null || agg.Arguments == null || !agg.Arguments.Any()
                                        ? details.IndexOfListField(s.SortExpression)
                                        : Array.FindIndex(details.Fields, fld =>
                                        {
                                            var agg4Field = fld as FunctionExpressionInfo;
                                            return agg4Field != null && agg4Field.MethodName == AggregateFunctions.Name(agg.Func) && agg4Field.Arguments.Any()
                                                                           ? agg4Field.Arguments[0].Equals(agg.Arguments[0])
                                                                           : false;
                                        });
                                    if (index >= 0)
                                    {
                                        sort.Add(new DataTreeSort(s.SortExpressionScope, index, s.Direction));
                                        descriptions.Add(s.SortExpression);
                                    }
                                }
                            }
                        }
                    }
                }
                // null, not an empty array, tells callers there is nothing to apply.
                return sort.Count == 0 ? null : sort.ToArray();
            }
        }

        private static class PreviousImpl
        {
            public static IAggregateContext FindPrevious(EvalContext current, PathItem[] path)
            {
                // Climbs path.Length levels, recording group key values on the way, and steps to
                // that ancestor's previous sibling. It then descends along the reversed path,
                // choosing nested regions by index and groups whose key values equal the recorded
                // ones. Any missing step returns null.
                var searchKeys = new List<List<Variant>>();
                var scope = FindParent(current, path, ref searchKeys);
                if (scope == null)
                    return null;
                scope = scope.Previous;
                if (scope == null)
                    return null;
                // Keys were recorded from the inside out; reversing both keys and path lines up
                // searchKeys[i] with path[i] on the way down.
                searchKeys.Reverse();

                path = Enumerable.Reverse(path).ToArray();

                var evalCtx = scope;
                var targetDataScope = scope.Scope;
                var targetList = scope.Region as Aggregate.List;
                for (var i = 0; i < path.Length; i++)
                {
                    var p = path[i];
                    if (p.IsRegion)
                    {
                        if (targetDataScope == null)
                            return null;
                        targetList = targetDataScope.Regions.ElementAtOrDefault(p.Indexes[0]) as Aggregate.List;
                        if (targetList == null)
                            return null;
                        evalCtx = new EvalContext(targetList, evalCtx);
                    }
                    else
                    {
                        if (targetList == null)
                            return null;
                        targetDataScope = targetList.Groups.FirstOrDefault(g =>
                        {
                            // Each candidate group gets a temporary context so its key values are
                            // read the same way the recorded keys were.
                            var ctx = new EvalContext(g, evalCtx);
                            var kkk = p.Indexes.Select(t => ctx.Scope.Values[t].GetValue()).ToArray();
                            return EqualityImp.ArrEq(kkk, searchKeys[i].ToArray());
                        });
                        if (targetDataScope == null)
                            return null;
                        evalCtx = new EvalContext(targetDataScope, evalCtx);
                    }
                }
                return targetDataScope != null ? (IAggregateContext) evalCtx : null;
            }

            /// <summary>
            /// Each path item moves one parent up. Group items record the current scope's values at
            /// the item's indexes, and region items record an empty list so positions stay aligned.
            /// </summary>
            private static EvalContext FindParent(EvalContext scope, IEnumerable<PathItem> path, ref List<List<Variant>> prevKeys)
            {
                foreach (var p in path)
                {
                    if (scope == null)
                        break;
                    var keys = new List<Variant>();
                    if (!p.IsRegion)
                        keys.AddRange(p.Indexes.Select(t => scope.Scope.Values[t].GetValue()));
                    prevKeys.Add(keys);

                    scope = scope.Parent;
                }
                return scope;
            }
        }

        private static class RunningValueImpl
        {
            public static Variant GetRunningValue(EvalContext scope, int[] aggregateIndexes)
            {
                if (aggregateIndexes.Length == 0)
                    return Variant.Null;
                // The first index is this context's own running value. Indexes from the second to
                // the next-to-last each move one parent up and add that ancestor's previous
                // sibling's running value, which continues the total from earlier parent groups.
                // For [a, b, c], b is read from the parent's previous sibling and c is not read;
                // with one or two indexes only a is used.
                var res = scope.GetRunningValue(aggregateIndexes[0]);
                var ctx = scope.Parent;
                foreach (var prevInd in aggregateIndexes.Take(Math.Max(aggregateIndexes.Length - 1, 1)).Skip(1))
                {
                    var prevvalue = ctx.Previous != null ? ctx.Previous.GetRunningValue(prevInd) : null;
                    ctx = ctx.Parent;
                    if (prevvalue != null)
                        res = res != null ? res.Combine(prevvalue) : prevvalue;
                }

                return res != null ? res.GetValue() : Variant.Null;
            }

            /// <summary>
            /// data holds the cell key (index, row distance, column distance) followed by outer
            /// running-value indexes. Those outer indexes are read from previous siblings, starting
            /// at the outermost tablix's parent context and moving one level up per index, and then
            /// combined with this cell's own running value.
            /// </summary>
            public static Variant GetCellRunningValue(EvalContext scope, int[] data)
            {
                var ctx = scope;
                Aggregates.Aggregate result = null;

                ctx = GetLastTablixContext(ctx);
                ctx = ctx.Parent;
                if (ctx != null)
                {
                    foreach (var prevInd in data.Skip(3))
                    {
                        var prevvalue = ctx.Previous != null ? ctx.Previous.GetRunningValue(prevInd) : null;
                        ctx = ctx.Parent;
                        if (prevvalue != null)
                            result = result != null ? result.Combine(prevvalue) : prevvalue;
                    }
                }

                if (result == null)
                    return scope.CellRunningValues[new CellAggregateKey(data[0], data[1], data[2])].GetValue();
                return result.Combine(scope.CellRunningValues[new CellAggregateKey(data[0], data[1], data[2])]).GetValue();
            }

            /// <summary>
            /// For each index the previous context carries, the new context either adds its own
            /// aggregate to the previous total, when the index is in ScopeRunningValues or the set
            /// is null, or restarts from its own aggregate. With a summing aggregate, a previous
            /// total of 10 and an own value of 4 give 14 in the first case and 4 in the second.
            /// </summary>
            public static void CombineRunningValues(EvalContext ctx)
            {
                // A first context has nothing to combine, so MakeScopeFn seeds it instead.
                if (ctx.Previous == null)
                    return;


                foreach (var pair in ctx.Previous.RunningValues)
                {
                    if (ctx.ScopeRunningValues == null || ctx.ScopeRunningValues.Contains(pair.Key))
                    {
                        var first = pair.Value;
                        var second = ctx.Scope.Values[pair.Key];
                        var res = first.Combine(second);
                        ctx.RunningValues.Add(pair.Key, res);
                    }
                    else
                    {
                        var ctxVal = ctx.Scope.Values[pair.Key];
                        ctx.RunningValues.Add(pair.Key, ctxVal);
                    }
                }

            }

            /// <summary>
            /// Each reference keeps its state on a scope context: the row member that many levels
            /// up, the column member when a column distance is given (this takes precedence), or
            /// else the outermost tablix context. The first cell to use it seeds it with its own
            /// aggregate, and each later cell combines the stored total with its own value and
            /// writes it back, so totals follow cell build order.
            /// </summary>
            public static void CombineCellRunningValues(EvalContext ctx, IEnumerable<ScopeCellAggregateKey> cellRunningValues)
            {
                foreach (var reference in cellRunningValues)
                {
                    EvalContext scopeContext = null;
                    if (reference.RowScopeDistance > -1)
                    {
                        scopeContext = FindCellScope(ctx.Parent, reference.RowScopeDistance);
                    }
                    if (reference.ColScopeDistance > -1)
                    {
                        scopeContext = FindCellScope(ctx.Column, reference.ColScopeDistance);
                    }
                    if (scopeContext == null)
                    {
                        scopeContext = GetLastTablixContext(ctx);
                    }

                    if (scopeContext.ScopeCellRunningValues.ContainsKey(reference))
                    {
                        var currentKey = new CellAggregateKey(reference);
                        // A cell that already holds this key keeps it, so a reference repeated
                        // within one cell's content is combined only once.
                        if (!ctx.CellRunningValues.ContainsKey(currentKey))
                        {
                            //Combines the values of the previous scope by the same aggregate target and current value
                            var val = scopeContext.ScopeCellRunningValues[reference].Combine(ctx.Scope.Values[reference.Index]);
                            ctx.CellRunningValues.Add(currentKey, val);
                            scopeContext.ScopeCellRunningValues[reference] = val;
                        }
                    }
                    else
                    {
                        var currentVal = ctx.Scope.Values[reference.Index];
                        ctx.CellRunningValues.Add(new CellAggregateKey(reference), currentVal);
                        scopeContext.ScopeCellRunningValues.Add(reference, currentVal);
                    }
                }
            }

            private static EvalContext GetLastTablixContext(EvalContext ctx)
            {
                EvalContext res = null;
                var curCtx = ctx;
                //Climbs up to the root scope to find the outermost tablix that it's contained in in the datatree.
                while (curCtx.Parent != null)
                {
                    curCtx = curCtx.Parent;
                    if (curCtx.Region is Aggregate.Tablix)
                    {
                        res = curCtx;
                    }
                }
                return res;
            }

            /// <summary>
            /// Distance 0 returns the starting context; each further step moves one parent up.
            /// </summary>
            private static EvalContext FindCellScope(EvalContext nearestContext, int distance)
            {
                var res = nearestContext;
                for (var i = 0; i < distance; i++)
                    res = res.Parent;

                return res;
            }
        }

        /// <summary>
        /// Identifies one GetCellRunningValue reference, meaning what it aggregates and from which
        /// scope, together with the body cell and tablix that use it. With default struct equality
        /// all six fields take part in dictionary lookups, so the same reference in two cells keeps
        /// two separate totals.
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

        private struct CellAggregateKey
        {
            public CellAggregateKey(int index, int row, int col)
            {
                Index = index;
                Row = row;
                Column = col;
            }

            /// <summary>
            /// Row and Column here hold the scope distances, not body positions, matching the key
            /// GetCellRunningValue builds from its first three arguments.
            /// </summary>
            public CellAggregateKey(ScopeCellAggregateKey scopeCellAggregateKey)
            {
                Index = scopeCellAggregateKey.Index;
                Row = scopeCellAggregateKey.RowScopeDistance;
                Column = scopeCellAggregateKey.ColScopeDistance;
            }
            public int Index;
            public int Row;
            public int Column;
        }

        /// <summary>
        /// Returns a definition's leaf index on its axis, or -1.
        /// </summary>
        private delegate int MemberIndexFn(DataDefinitions.TablixMember member);
    }
}
