/*
 * Splits a report definition into two parallel trees, returned as a Pair: an Aggregate tree and a
 * Result tree. ProcessRegion walks the regions recursively and creates an AggregateScope for each
 * region, group and tablix cell. The content, group, sort and group-filter helpers each return a
 * pair. Aggregate-free sorts and group filters stay in the Aggregate slot, while expressions
 * containing aggregates go through ExpressionProcessor.RequestExpression into the Result slot.
 * Aggregate-side fields come from scope.MakeFields(), read only after that scope's children,
 * groups and sorts have been processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
    internal static class Preprocessor
    {
        /// <summary>
        /// Holds the two halves produced for one definition node. The default value has both halves
        /// null, which the helpers return for null input.
        /// </summary>
        public struct Pair<T>
        {
            public readonly T Aggregate;
            public readonly T Result;
            public Pair(T aggregate, T result)
            {
                Aggregate = aggregate;
                Result = result;
            }
        }

        private static class Pair
        {
            public static Pair<T> New<T>(T aggregate, T result)
            {
                return new Pair<T>(aggregate, result);
            }

            /// <summary>
            /// Upcasts both halves to Def.Region so every branch of ProcessRegion can return the
            /// same Pair&lt;Def.Region&gt; type, since the struct is not covariant.
            /// </summary>
            public static Pair<Def.Region> Of<T>(T aggregate, T result) where T : Def.Region
            {
                return new Pair<Def.Region>(aggregate, result);
            }
        }

        /// <summary>
        /// Holds per-tablix state: leaf index counters, leaf column scopes and processed body rows.
        /// None of it is reset, so each instance serves a single Build call, and ProcessRegion
        /// creates a new one for every tablix.
        /// </summary>
        private class TablixImpl
        {
            private readonly Def.Tablix _tablix;
            private delegate int MemberIndexFn(Def.TablixMember member);
            private readonly MemberIndexFn _rowIdx;
            private readonly MemberIndexFn _columnIdx;

            /// <summary>
            /// Filled in leaf-column order while column members are processed. ProcessRowMember
            /// pairs entry i with body cell i of each leaf row.
            /// </summary>
            private readonly List<AggregateScope> _leafColumnScopes = new List<AggregateScope>();
            private readonly List<Row> _body = new List<Row>();
            private class Row
            {
                public readonly Pair<Def.Content>[] Cells;
                public Row(Pair<Def.Content>[] cells) { Cells = cells; }
            }

            private class Member
            {
                public readonly AggregateScope Scope;
                public readonly Pair<Def.Content> Content;
                public readonly Member[] Members;
                private readonly Pair<Def.Group> _group;
                private readonly Pair<Def.Sort[]> _sort;

                /// <summary>
                /// Group and sort are only processed when the member has a group. Otherwise both
                /// stay default pairs, so the generated members get null group and sort.
                /// </summary>
                public Member(AggregateScope scope, Def.TablixMember def, Pair<Def.Content> content, Member[] members)
                {
                    Scope = scope;
                    Content = content;
                    Members = members;
                    if (def.Group != null)
                    {
                        _group = ProcessGroup(scope, def.Group);
                        _sort = ProcessSort(scope, def.Sort);
                    }
                }

                public Def.TablixMember MakeAggregateMember()
                {
                    // Rebuilds the header's aggregate fields from the scope after the group, sort
                    // and child members have also used this scope.
                    var content = CompleteContent(Scope, Content.Aggregate);
                    return new Def.TablixMember(_group.Aggregate, _sort.Aggregate, content, Members.Select(m => m.MakeAggregateMember()));
                }

                public Def.TablixMember MakeResultMember()
                {
                    return new Def.TablixMember(_group.Result, _sort.Result, Content.Result, Members.Select(m => m.MakeResultMember()));
                }
            }

            public TablixImpl(Def.Tablix tablix)
            {
                _tablix = tablix;
                _rowIdx = MakeIdxFn();
                _columnIdx = MakeIdxFn();
            }

            /// <summary>
            /// Each call makes an independent counter captured by the closure. Leaves get 0, 1, 2…
            /// in the order they are asked, and non-leaves get -1. For columns A (children A1, A2)
            /// and B, the calls run A1=0, A2=1, A=-1, B=2, because children are processed before
            /// their parent asks.
            /// </summary>
            private static MemberIndexFn MakeIdxFn()
            {
                int index = 0;
                return (Def.TablixMember member) => member.IsLeaf() ? index++ : -1;
            }

            public Pair<Def.Region> Build(AggregateScope parent, int index)
            {
                // The tablix scope has no data provider factory. Unlike other regions, it is not
                // looked up in the parent's Regions list.
                var scope = new AggregateScope(_tablix, parent, index, null);
                var content = ProcessContent(scope, _tablix.Content);
                // Region filters are kept unchanged on the Aggregate tablix only. The Result
                // tablix gets null filters.
                var filter = _tablix.Filters;
                var sort = ProcessSort(scope, _tablix.Sorts);
                // Columns must be processed before rows, because ProcessRowMember reads
                // _leafColumnScopes, which only the column pass fills.
                var columnMembers = _tablix.ColumnMembers.Select(m => ProcessColumnMember(scope, m)).ToArray();
		        // Row members also fill _body through ProcessRowMember. The lazy _body selections
		        // below are read from that filled list.
		        var rowMembers = _tablix.RowMembers.Select(m => ProcessRowMember(scope, m)).ToArray();
                return Pair.Of(
                    new Def.Tablix(
                        _tablix.Name, filter, columnMembers.Select(p => p.MakeAggregateMember()),
                        rowMembers.Select(p => p.MakeAggregateMember()),
                        CompleteContent(scope, content.Aggregate),
                        _body.Select(r => new Def.TablixRow(r.Cells.Select(t => t.Aggregate))),
                        sort.Aggregate),
                    new Def.Tablix(
                        _tablix.Name, null, columnMembers.Select(p => p.MakeResultMember()),
                        rowMembers.Select(p => p.MakeResultMember()), content.Result,
                        _body.Select(r => new Def.TablixRow(r.Cells.Select(t => t.Result))), sort.Result)
                );
            }

            private Member ProcessColumnMember(AggregateScope parent, Def.TablixMember member)
            {
                var scope = new AggregateScope(member.Group, parent);
                var content = ProcessContent(scope, member.Header);
                var members = member.Members.Select(m => ProcessColumnMember(scope, m)).ToArray();
                // Only leaf columns are recorded, so the list lines up with the cells of one body
                // row.
                if (_columnIdx(member) >= 0)
                    _leafColumnScopes.Add(scope);
                return new Member(scope, member, content, members);
            }

            private Member ProcessRowMember(AggregateScope parent, Def.TablixMember member)
            {
                var scope = new AggregateScope(member.Group, parent);
                var content = ProcessContent(scope, member.Header);
                var members = member.Members.Select(m => ProcessRowMember(scope, m)).ToArray();
                // A leaf row's index selects its body row. The body is read only when it has rows,
                // so a tablix with members but no body gets no cells.
                var rowIndex = _rowIdx(member);
                if (rowIndex >= 0 && _tablix.Body.Length > 0)
                {
                    var row = _tablix.Body[rowIndex];
                    // Each cell gets its own scope built from the row member's scope and the
                    // matching leaf column scope.
                    var cells = _leafColumnScopes.Select((colScope, i) => ProcessContent(
                        new AggregateScope(string.Empty, scope, colScope), row.Cells[i]
                    ));
                    _body.Add(new Row(cells.ToArray()));
                }
                return new Member(scope, member, content, members);
            }
        }

        private static Pair<Def.Region> ProcessRegion(AggregateScope parent, Def.Region region, int index = 0, RecordSetProvider rsp = null)
        {
            // Tablixes are handled entirely by TablixImpl and do not receive the record set
            // provider.
            var tablix = region as Def.Tablix;
            if (tablix != null)
                return new TablixImpl((Def.Tablix)region).Build(parent, index);

            AggregateScope scope = null;
            // A scope created earlier by the parent's AddRange below is reused by name. With
            // duplicate names, the first match wins.
            if (parent != null)
                scope = parent.Regions.FirstOrDefault(t => t.Name == region.Name);
            if (scope == null)
                scope = new AggregateScope(region, parent, index, rsp != null && rsp.Data != null ? () => rsp.Data.AggregateDataProvider : (Func<IAggregateDataProvider>)null);


            // Child scopes are registered before ProcessContent recurses, so each child's
            // ProcessRegion finds its scope here. Only DataSet children get a provider factory,
            // resolved by name.
            scope.Regions.AddRange(region.Content.Regions.Select((r, i) =>
                new AggregateScope(r, scope, i, rsp != null && r != null && r is Def.DataSet ? () => rsp.GetAggregateDataProvider(r.Name) : (Func<IAggregateDataProvider>)null)));
            var filter = region.Filters;
            var content = ProcessContent(scope, region.Content, rsp);
            var list = region as Def.List;
            if (list != null)
            {
                // The list's group scope is nested under the region scope. Sort, group and group
                // content are all processed against it.
                var lscope = new AggregateScope(list.Group, scope);
                var sort = ProcessSort(lscope, list.Sort);
                var grp = ProcessGroup(lscope, list.Group);
                var innerct = ProcessContent(lscope, list.GroupContent, rsp);
                // The region's aggregate fields are rebuilt after the list group work, replacing
                // those from ProcessContent.
                var content2 = CompleteContent(scope, content.Aggregate);
                return Pair.Of(
                    new Def.List(region.Name, content2, filter, grp.Aggregate,
                        sort.Aggregate, innerct.Aggregate, list.HandleEmptyGroups),
                    new Def.List(region.Name, content.Result, null, grp.Result, sort.Result, innerct.Result, list.HandleEmptyGroups)
                );
            }

            var ds = region as Def.DataSet;
            if (ds != null)
                return Pair.Of(
                    new Def.DataSet(region.Name, filter, content.Aggregate, ds.FieldNames),
                    new Def.DataSet(region.Name, null, content.Result, ds.FieldNames)
                );

            if (region is Def.Report)
                return Pair.Of(
                    new Def.Report(region.Name, content.Aggregate),
                    new Def.Report(region.Name, content.Result));

            var subreport = region as Def.Subreport;
            if (subreport != null)
            {
                // The nested report is processed with no parent and no provider, so its scopes are
                // separate from this one.
                var report = Process(subreport.Report, null);
                // Parameter values are requested in the outer scope for the Result side. The
                // Aggregate side keeps the original parameters.
                var parameters = subreport.Parameters.Select(parameter => new Def.Parameter(parameter.Name, ExpressionProcessor.RequestExpression(scope, parameter.Value))).ToArray();

                return Pair.Of(
                    new Def.Subreport(region.Name, report.Aggregate, subreport.Parameters, CompleteContent(scope, content.Aggregate).Fields),
                    new Def.Subreport(region.Name, report.Result, parameters, content.Result.Fields)
                );
            }
            // Any other region type becomes a SimpleRegion. As elsewhere, the filters stay only on
            // the Aggregate side.
            return Pair.Of<Def.SimpleRegion>(
                new Def.SimpleRegion(region.Name, filter, content.Aggregate),
                new Def.SimpleRegion(region.Name, null, content.Result));
        }

        public static Pair<Def.Report> Process(Def.Report report, RecordSetProvider rsp = null)
        {
            // A null parent makes ProcessRegion create a fresh root scope.
            var p = ProcessRegion(null, report, 0, rsp);
            return new Pair<Def.Report>((Def.Report)p.Aggregate, (Def.Report)p.Result);
        }

        private static Pair<Def.Group> ProcessGroup(AggregateScope scope, Def.Group grp)
        {
            if (grp == null)
                return default(Pair<Def.Group>);

            var filter = ProcessGroupFilter(scope, grp);
            var groupExpressions = grp.GroupExpressions;
            var parentExpression = grp.Parent;
            // Parent expressions are only allowed with exactly one group expression. For example,
            // two group expressions with a Parent set throw InvalidDefinitionException.
            if (!parentExpression.IsNullOrEmpty())
            {
                if (groupExpressions.Length != 1)
                    throw new InvalidDefinitionException("Parent is only allowed if the grouping has exactly one group expression.");

                groupExpressions = new[] { ExpressionProcessor.RequestExpression(scope, groupExpressions[0]) };
                parentExpression = ExpressionProcessor.RequestExpression(scope, parentExpression);
            }
            // The Aggregate group keeps the original expressions and simple filters, with no
            // parent. The Result group gets the requested expressions only when Parent is set, and
            // otherwise the originals.
            var aggrg = new Def.Group(grp.Name, grp.GroupExpressions, filter.Aggregate, null);
            var resultg = new Def.Group(grp.Name, groupExpressions, filter.Result, parentExpression);
            return Pair.New(aggrg, resultg);
        }

        private static Pair<Def.Filter[]> ProcessGroupFilter(AggregateScope scope, Def.Group grp)
        {
            if (grp == null)
                return default(Pair<Def.Filter[]>);

            // Validation runs before any filter is split, so invalid group filters throw before
            // expressions are requested.
            Filters.Validate(grp.Filters, Filters.Scope.Group);
            var result = new List<Def.Filter>();
            var aggregates = new List<Def.Filter>();
            foreach (var filter in grp.Filters)
            {
                // Filters are split by whether they use aggregates. Simple ones go to the
                // Aggregate slot unchanged. Aggregate ones are rebuilt with requested expressions
                // for the Result slot.
                if (IsSimpleFilter(filter))
                    result.Add(filter);
                else
                    aggregates.Add(new Def.Filter(
                        ExpressionProcessor.RequestExpression(scope, filter.Expression),
                        filter.Op,
                        filter.Values.Select(v => ExpressionProcessor.RequestExpression(scope, v)).ToArray()
                    ));
            }
            return Pair.New(result.ToArray(), aggregates.ToArray());
        }

        /// <summary>
        /// A filter is simple when neither its expression nor any of its values contains
        /// aggregates. A filter with no values depends only on its expression.
        /// </summary>
        private static bool IsSimpleFilter(Def.Filter filter)
        {
            return
                !ExpressionProcessor.ContainsAggregates(filter.Expression, true, null)
                && filter.Values.All(e => !ExpressionProcessor.ContainsAggregates(e, true, null));
        }

        /// <summary>
        /// A null sort list gives a pair of null arrays. Otherwise each slot keeps the input order
        /// of its sorts.
        /// </summary>
        private static Pair<Def.Sort[]> ProcessSort(AggregateScope scope, IEnumerable<Def.Sort> sort)
        {
            if (sort == null)
                return default(Pair<Def.Sort[]>);

            var result = new List<Def.Sort>();
            var aggregates = new List<Def.Sort>();
            foreach (var s in sort)
            {
                if (ExpressionProcessor.ContainsAggregates(s.Expression, true, null))
                    aggregates.Add(new Def.Sort(ExpressionProcessor.RequestExpression(scope, s.Expression), s.Direction));
                else
                    result.Add(s);
            }
            return Pair.New(result.ToArray(), aggregates.ToArray());
        }

        private static Pair<Def.Content> ProcessContent(AggregateScope scope, Def.Content content, RecordSetProvider rsp = null)
        {
            if (content == null)
                return default(Pair<Def.Content>);

            // Fields are requested before the child regions are processed. The aggregate field
            // list is then read from MakeFields after both steps.
            var fields = content.Fields.Select(f => ExpressionProcessor.RequestExpression(scope, f)).ToArray();
            var regions = content.Regions.Select((r, i) => ProcessRegion(scope, r, i, rsp)).ToArray();
            return Pair.New(
                new Def.Content(scope.MakeFields(), regions.Select(r => r.Aggregate)),
                new Def.Content(fields, regions.Select(r => r.Result)));
        }

        /// <summary>
        /// Keeps the given content's regions but replaces its fields with the scope's current field
        /// list.
        /// </summary>
        private static Def.Content CompleteContent(AggregateScope scope, Def.Content content)
        {
            return new Def.Content(scope.MakeFields(), content.Regions);
        }
    }
}
