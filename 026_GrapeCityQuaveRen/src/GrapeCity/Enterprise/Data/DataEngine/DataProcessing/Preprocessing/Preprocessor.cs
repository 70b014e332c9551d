/*
 * Turns a report definition tree into two parallel trees returned together as a Pair: an Aggregate
 * definition and a Result definition. Process starts at the root, and ProcessRegion walks every
 * region recursively through ProcessContent. Along the way it builds an AggregateScope for each
 * region, list group and tablix member, so ExpressionProcessor.RequestExpression can rewrite
 * fields, parameters, filters and sorts against that scope. Tablixes go through TablixImpl, which
 * numbers leaf members and builds body cells from row and column scopes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Def = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing.Preprocessing
{
  internal static class Preprocessor
  {
    /// <summary>
    /// Holds the two outputs built side by side for each definition part. A default instance has
    /// both halves null, and ProcessGroup, ProcessGroupFilter, ProcessSort and ProcessContent
    /// return one for null input.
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

    static class Pair
    {
      public static Pair<T> New<T>(T aggregate, T result)
      {
        return new Pair<T>(aggregate, result);
      }

      /// <summary>
      /// Widens a pair of any region subtype to Pair&lt;Def.Region&gt;, so every branch of
      /// ProcessRegion returns the same type.
      /// </summary>
      public static Pair<Def.Region> Of<T>(T aggregate, T result) where T : Def.Region
      {
        return new Pair<Def.Region>(aggregate, result);
      }
    }

    /// <summary>
    /// Runs ProcessRegion with no parent scope at index 0 and casts both halves back to Report,
    /// which holds when the root takes the Report branch.
    /// </summary>
    public static Pair<Def.Report> Process(Def.Report report, RecordSetProvider rsp = null)
    {
      var items = ProcessRegion(null, report, 0, rsp);
      return new Pair<Def.Report>((Def.Report)items.Aggregate, (Def.Report)items.Result);
    }

    /// <summary>
    /// Tablixes are delegated to TablixImpl. Other regions are tested in the order List, DataSet,
    /// Report, Subreport, and anything else becomes a SimpleRegion.
    /// </summary>
    static Pair<Def.Region> ProcessRegion(AggregateScope parent, Def.Region region, int index = 0, RecordSetProvider rsp = null)
    {
      if (region is Def.Tablix)
      {
        var tablixEngine=new TablixImpl((Def.Tablix)region);
        return tablixEngine.Build(parent, index);
      }

      
      AggregateScope scope = null;
      if (parent != null)
      {
        // Reuses the child scope that the parent pre-created at the AddRange step below, matched
        // by name; with duplicate names the first match wins.
        scope = parent.Regions.FirstOrDefault(t => t.Name == region.Name);
      }
      // A new scope is created only for the root or an unmatched name; its data provider is
      // fetched lazily from rsp.Data when rsp supplies data.
      if (scope == null)
        scope = new AggregateScope(region, parent, index, rsp?.Data != null ? () => rsp.Data.AggregateDataProvider : (Func<IAggregateDataProvider>)null);
      
      // Scopes for all direct child regions are created before ProcessContent recurses, so each
      // recursive call finds its scope by name. Only DataSet children get a provider, looked up by
      // their region name.
      scope.Regions.AddRange(region.Content.Regions.Select((r, i) => new AggregateScope(r, scope, i, rsp != null && r!=null && r is Def.DataSet ? ()=>rsp.GetAggregateDataProvider(r.Name) : (Func<IAggregateDataProvider>)null)));

      // Region filters go only to the aggregate half; every result half below is built with null
      // filters.
      var filters = region.Filters;
      var content = ProcessContent(scope, region.Content, rsp);
      {
        var list = region as Def.List;
        if (list != null)
        {
          // The list group gets its own child scope, where sort, group and group content are
          // requested. CompleteContent runs on the region scope only after them.
          var listScope = new AggregateScope(list.Group, scope);
          var sort = ProcessSort(listScope, list.Sort);
          var group = ProcessGroup(listScope, list.Group);
          var groupContent = ProcessContent(listScope, list.GroupContent, rsp);
          var complete = CompleteContent(scope, content.Aggregate);
          return Pair.Of(new Def.List(region.Name, complete, filters, group.Aggregate, sort.Aggregate, groupContent.Aggregate, list.HandleEmptyGroups),
            new Def.List(region.Name, content.Result, null, group.Result, sort.Result, groupContent.Result, list.HandleEmptyGroups));
        }
      }
      {
        var dataset = region as Def.DataSet;
        if (dataset != null)
        {
          // Result parameters are rewritten against the scope, while the aggregate half keeps the
          // original parameters.
          var parameters = dataset.Parameters.Select(parameter => new Def.Parameter(parameter.Name, ExpressionProcessor.RequestExpression(scope, parameter.Value))).ToArray();
          return Pair.Of(
            new Def.DataSet(region.Name, filters, CompleteContent(scope, content.Aggregate), dataset.FieldNames, dataset.Parameters),
            new Def.DataSet(region.Name, null, content.Result, dataset.FieldNames, parameters));
        }
      }
      if (region is Def.Report)
      {
        return Pair.Of(
          new Def.Report(region.Name, content.Aggregate),
          new Def.Report(region.Name, content.Result));
      }
      {
        var subreport = region as Def.Subreport;
        if (subreport != null)
        {
          // The nested report is processed as a separate tree without the record set provider;
          // only its parameters are requested in the current scope.
          var r = Process(subreport.Report);
          var parameters = subreport.Parameters.Select(parameter => new Def.Parameter(parameter.Name, ExpressionProcessor.RequestExpression(scope, parameter.Value))).ToArray();
          return Pair.Of(
            new Def.Subreport(region.Name, r.Aggregate, subreport.Parameters, CompleteContent(scope, content.Aggregate).Fields),
            new Def.Subreport(region.Name, r.Result, parameters, content.Result.Fields));
        }
      }

      return Pair.Of(
        new Def.SimpleRegion(region.Name, filters, content.Aggregate),
        new Def.SimpleRegion(region.Name, null, content.Result));
    }

    /// <summary>
    /// Builds one tablix. Its counters and lists accumulate during Build, so an instance serves a
    /// single Build call.
    /// </summary>
    class TablixImpl
    {
      private readonly Def.Tablix _tablix;
      private delegate int MemberIndexFn(Def.TablixMember member);
      /// <summary>
      /// Separate counters for the row and column axes, each giving a leaf member its position
      /// among the leaves of that axis.
      /// </summary>
      private readonly MemberIndexFn _rowIdx;
      private readonly MemberIndexFn _columnIdx;
      
      /// <summary>
      /// Filled while column members are processed and read by ProcessRowMember, which pairs body
      /// cell j with the j-th leaf column scope.
      /// </summary>
      private readonly List<AggregateScope> _leafColumnScopes = new List<AggregateScope>();

      private class Row
      {
        public readonly Pair<Def.Content>[] Cells;

        public Row(Pair<Def.Content>[] cells)
        {
          Cells = cells;
        }
      }

      private readonly List<Row> _body = new List<Row>();


      public TablixImpl(Def.Tablix tablix)
      {
        _tablix = tablix;
        _rowIdx = MakeIdxFn();
        _columnIdx = MakeIdxFn();
      }

      private static MemberIndexFn MakeIdxFn()
      {
        var index = 0;
        // Each returned delegate owns its own counter: non-leaf members get -1 and leaves get 0,
        // 1, 2 in call order. Members call it after their children, so leaves are numbered depth
        // first; for columns A(A1, A2), B this gives A1 0, A2 1, A -1, B 2.
        return member => !member.IsLeaf() ? -1 : index++;
      }

      public Pair<Def.Region> Build(AggregateScope parent, int index)
      {
        var scope = new AggregateScope(_tablix, parent, index);
        var content = ProcessContent(scope, _tablix.Content);
        var filters = _tablix.Filters;
        var sort = ProcessSort(scope, _tablix.Sorts);
        // Columns must be processed before rows, because building body rows needs
        // _leafColumnScopes to be complete.
        var cols = _tablix.ColumnMembers.Select(m => ProcessColumnMember(scope, m)).ToArray();
        var rows = _tablix.RowMembers.Select(m => ProcessRowMember(scope, m)).ToArray();


        return Pair.Of(
          new Def.Tablix(_tablix.Name, filters, cols.Select(p=>p.MakeAggregateMember()), rows.Select(p=>p.MakeAggregateMember()), CompleteContent(scope, content.Aggregate),
          _body.Select(r=>new Def.TablixRow(r.Cells.Select(t=>t.Aggregate))), sort.Aggregate),
          new Def.Tablix(_tablix.Name, null, cols.Select(p=>p.MakeResultMember()), rows.Select(p=>p.MakeResultMember()), content.Result,
            _body.Select(r=>new Def.TablixRow(r.Cells.Select(t=>t.Result))), sort.Result));

      }

      private Member ProcessColumnMember(AggregateScope parent, Def.TablixMember member)
      {
        var memberScope = new AggregateScope(member.Group, parent);
        var content = ProcessContent(memberScope, member.Header);
        var members = member.Members.Select(m => ProcessColumnMember(memberScope, m)).ToArray();

        if (_columnIdx(member) >= 0)
          _leafColumnScopes.Add(memberScope);

        return new Member(memberScope, member, content, members);
      }

      
      private Member ProcessRowMember(AggregateScope parent, Def.TablixMember member)
      {
        var memberScope = new AggregateScope(member.Group, parent);
        var content = ProcessContent(memberScope, member.Header);
        var members = member.Members.Select(m => ProcessRowMember(memberScope, m)).ToArray();
        var i = _rowIdx(member);
        // Only leaf rows produce a body row, taken from Body at the leaf row index; an empty Body
        // yields no rows.
        if (i >= 0 && _tablix.Body.Length > 0)
        {
          var row = _tablix.Body[i];
          // Each cell is processed in a scope built from an empty name, the row member scope and
          // the j-th leaf column scope, with Cells indexed by leaf column position.
          var cells = _leafColumnScopes.Select((colScope,j) => ProcessContent(new AggregateScope(string.Empty, memberScope, colScope), row.Cells[j])).ToArray();
          _body.Add(new Row(cells));
        }
        return new Member(memberScope, member, content, members);

      }


      /// <summary>
      /// Keeps the processed parts of one tablix member, so both output members can be built in
      /// Build after the whole traversal.
      /// </summary>
      private class Member
      {
        public readonly AggregateScope Scope;
        public readonly Pair<Def.Content> Content;
        public readonly Member[] Members;

        private readonly Pair<Def.Group> _group;
        private readonly Pair<Def.Sort[]> _sort;


        public Member(AggregateScope scope, Def.TablixMember def, Pair<Def.Content> content, Member[] members)
        {
          Scope = scope;
          Content = content;
          Members = members;
          // Members without a group keep default pairs, so both output members get a null group
          // and null sort.
          if (def.Group != null)
          {
            _group = ProcessGroup(scope, def.Group);
            _sort = ProcessSort(scope, def.Sort);
          }
        }


        public Def.TablixMember MakeAggregateMember()
        {
          // Aggregate content is completed here, when Build runs after all members and body cells
          // have been processed.
          var content = CompleteContent(Scope, Content.Aggregate);
          return new Def.TablixMember(_group.Aggregate, _sort.Aggregate, content, Members.Select(m => m.MakeAggregateMember()));
        }

        public Def.TablixMember MakeResultMember()
        {
          return new Def.TablixMember(_group.Result, _sort.Result, Content.Result, Members.Select(m => m.MakeResultMember()));
        }
      }
    }

    /// <summary>
    /// Returns a default pair when there is no group. The aggregate group keeps the original
    /// expressions, while the result group gets the requested expressions and parent when Parent is
    /// set.
    /// </summary>
    static Pair<Def.Group> ProcessGroup(AggregateScope scope, Def.Group grp)
    {
      if (grp == null)
        return new Pair<Def.Group>();

      var filters = ProcessGroupFilter(scope, grp);

      var exprs = grp.GroupExpressions;
      var parent = grp.Parent;
      if (!parent.IsNullOrEmpty())
      {
        // A Parent needs exactly one group expression; for example, two expressions with a Parent
        // throw InvalidDefinitionException.
        if (exprs.Length != 1)
          throw new InvalidDefinitionException("Parent is only allowed if the grouping has exactly one group expression.");
        
        exprs = new [] { ExpressionProcessor.RequestExpression(scope, exprs[0]) };
        parent = ExpressionProcessor.RequestExpression(scope, parent);
      }

      var agg = new Def.Group(grp.Name, grp.GroupExpressions, filters.Aggregate);
      var res = new Def.Group(grp.Name, exprs, filters.Result, parent);

      return Pair.New(agg, res);
    }


    /// <summary>
    /// Validates the group filters first. Filters without aggregates go unchanged into the
    /// Aggregate half, and the others are rewritten against the scope into the Result half.
    /// </summary>
    static Pair<Def.Filter[]> ProcessGroupFilter(AggregateScope scope, Def.Group grp)
    {
      if (grp == null)
        return new Pair<Def.Filter[]>();

      Filters.Validate(grp.Filters, Filters.Scope.Group);

      var resultFilters = new List<Def.Filter>();
      var aggregateFilters = new List<Def.Filter>();
      
      foreach (var filter in grp.Filters)
      {
        if (IsSimpleFilter(filter))
          resultFilters.Add(filter);
        else
        {
          aggregateFilters.Add(new Def.Filter(
            ExpressionProcessor.RequestExpression(scope, filter.Expression), filter.Op,
            filter.Values.Select(v => ExpressionProcessor.RequestExpression(scope, v)).ToArray()));
        }
      }

      return Pair.New(resultFilters.ToArray(), aggregateFilters.ToArray());
    }

    

    /// <summary>
    /// A filter is simple when neither its expression nor any of its values contains aggregates; an
    /// empty Values list counts as having none.
    /// </summary>
    static bool IsSimpleFilter(Def.Filter filter)
    {
      return !ExpressionProcessor.ContainsAggregates(filter.Expression, true) && filter.Values.All(e=>!ExpressionProcessor.ContainsAggregates(e, true));
    }

    /// <summary>
    /// Uses the same split as group filters: sorts without aggregates go unchanged into the
    /// Aggregate half, and sorts with aggregates are requested in the scope into the Result half.
    /// Null input yields a default pair.
    /// </summary>
    static Pair<Def.Sort[]> ProcessSort(AggregateScope scope, IEnumerable<Def.Sort> sort)
    {
      if (sort == null)
        return new Pair<Def.Sort[]>();
      var res = new List<Def.Sort>();
      var agg = new List<Def.Sort>();
      
      foreach (var sortInfo in sort)
      {
        if (ExpressionProcessor.ContainsAggregates(sortInfo.Expression, true))
          agg.Add(new Def.Sort(
            ExpressionProcessor.RequestExpression(scope, sortInfo.Expression),sortInfo.Direction));
        else
          res.Add(sortInfo);
      }

      return Pair.New(res.ToArray(), agg.ToArray());
    }


    static Pair<Def.Content> ProcessContent(AggregateScope scope, Def.Content content, RecordSetProvider rsp = null)
    {
      if (content == null)
        return new Pair<Def.Content>();

      // For the result half, each field is requested in the scope. Child regions are processed
      // with their position as index, and the aggregate half then takes its fields from
      // scope.MakeFields after that recursion.
      var fields = content.Fields.Select(f => ExpressionProcessor.RequestExpression(scope, f)).ToArray();
      var regions = content.Regions.Select((r, i) => ProcessRegion(scope, r, i, rsp)).ToArray();

      return Pair.New(
        new Def.Content(scope.MakeFields(), regions.Select(r=>r.Aggregate)), 
        new Def.Content(fields, regions.Select(r=>r.Result)));
    }

    static Def.Content CompleteContent(AggregateScope scope, Def.Content content)
    {
      // Rebuilds the content with a fresh MakeFields call while keeping its regions. Callers run
      // it after groups, sorts and nested content have been processed.
      return new Def.Content(scope.MakeFields(), content.Regions);
    }

    
  }
}
