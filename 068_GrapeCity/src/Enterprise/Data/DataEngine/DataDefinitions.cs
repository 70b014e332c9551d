/*
 * Immutable definitions of the data a report needs: filters, sorts and groups, plus Content (field
 * expressions and nested regions) held by a Region hierarchy of lists, tablixes, datasets,
 * subreports and reports. Constructors turn null collections into empty arrays or Content.Empty,
 * so most members can be read without null checks. Equality is structural: arrays are compared
 * element by element through EqualityImp, and hashes are XORs of member hashes. Region subclasses
 * add their own members to equality by overriding PropertiesEquals, which first demands the exact
 * same runtime type. The ShouldSerialize methods report whether a member is non-empty, so
 * serializers that honour that naming pattern can leave empty members out.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Enterprise.Data.DataEngine
{
  using ExpressionEx = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
  using ExpressionExtensions = GrapeCity.Enterprise.Data.Expressions.ExpressionExtensions;

  public static class DataDefinitions
  {
    public enum FilterOperator
    {
      Equal,
      Like,
      NotEqual,
      GreaterThan,
      GreaterThanOrEqual,
      LessThan,
      LessThanOrEqual,
      TopN,
      BottomN,
      TopPercent,
      BottomPercent,
      In,
      Between,
      NotBetween,
      NotLike,
      BetweenExclusive
    }

    public enum SortDirection
    {
      Ascending,
      Descending
    }
    
    #region Filter
    public sealed class Filter : IEquatable<Filter>
    {
      public readonly ExpressionEx Expression;
      public readonly FilterOperator Op;
      /// <summary>
      /// Never null or empty after construction, and compared in order, so the same values listed
      /// in a different order make unequal filters.
      /// </summary>
      public readonly ExpressionEx[] Values;

      /// <summary>
      /// An empty values array is rejected with ArgumentNullException as well, so every filter
      /// carries at least one value expression.
      /// </summary>
      public Filter(ExpressionEx expression, FilterOperator op, ExpressionEx[] values)
      {
        if (expression == null)
          throw new ArgumentNullException(nameof(expression));
        if (values == null || values.Length == 0)
          throw new ArgumentNullException(nameof(values));

        Expression = expression;
        Op = op;
        Values = values;
      }

      /// <summary>
      /// Expression goes through object.Equals, so the expression type's own Equals decides; Values
      /// go through ArrEq, element by element.
      /// </summary>
      public bool Equals(Filter other)
      {
        return other != null
               && object.Equals(Expression, other.Expression)
               && Op == other.Op
               && EqualityImp.ArrEq(Values, other.Values);
      }

      public override bool Equals(object other)
      {
        return Equals(other as Filter);
      }

      public override int GetHashCode()
      {
        // No null check is needed because the constructor rejects a null Expression; Values hash
        // as an XOR that ignores order, which stays consistent with the order-sensitive ArrEq
        // because equal arrays still hash alike.
        return Expression.GetHashCode() ^ (int)Op ^ EqualityImp.EvalHashCode(Values);
      }
    }
    #endregion

    #region ListSort
    public sealed class Sort : IEquatable<Sort>
    {
      public Sort(ExpressionEx expression, SortDirection direction)
      {
        if (expression == null)
          throw new ArgumentNullException(nameof(expression));
        Expression = expression;
        // Direction is not validated, so any integer cast to SortDirection is kept and takes part
        // in equality and hashing.
        Direction = direction;
      }

      public SortDirection Direction { get; private set; }
      public ExpressionEx Expression { get; private set; }

      public bool Equals(Sort other)
      {
        return other != null && object.Equals(Expression, other.Expression) && object.Equals(Direction, other.Direction);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Sort);
      }

      public override int GetHashCode()
      {
        return Expression.GetHashCode() ^ (int)Direction;
      }
    }
    #endregion

    #region ListGroup
    public sealed class Group : IEquatable<Group>
    {
      /// <summary>
      /// Shared group with an empty name, no expressions, no filters and a null parent, all
      /// produced by the constructor's null handling.
      /// </summary>
      public static readonly Group Empty = new Group(null, null, null, null);

      public readonly string Name;
      public readonly ExpressionEx[] GroupExpressions;
      public readonly Filter[] Filters;

      public readonly ExpressionEx Parent;

      /// <summary>
      /// Name, GroupExpressions and Filters are never null afterwards, which GetHashCode and the
      /// ShouldSerialize methods rely on; Parent alone may stay null.
      /// </summary>
      public Group(string name, ExpressionEx[] groupExpressions, Filter[] filters, ExpressionEx parent = null)
      {
        Name = name ?? string.Empty;
        GroupExpressions = groupExpressions ?? new ExpressionEx[0];
        Filters = filters ?? new Filter[0];
        Parent = parent;
      }

      /// <summary>
      /// A null parent and an empty parent count as the same, because
      /// ExpressionExtensions.IsNullOrEmpty is tested on both before falling back to object.Equals.
      /// </summary>
      private static bool ParentEquals(ExpressionEx parent, ExpressionEx otherParent)
      {
        if (ExpressionExtensions.IsNullOrEmpty(parent) && ExpressionExtensions.IsNullOrEmpty(otherParent))
          return true;

        return object.Equals(parent, otherParent);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Group);
      }

      public bool Equals(Group other)
      {
        return other != null && object.Equals(Name, other.Name)
                             && EqualityImp.ArrEq(GroupExpressions, other.GroupExpressions)
                             && EqualityImp.ArrEq(Filters, other.Filters)
                             && ParentEquals(Parent, other.Parent);
      }

      public override int GetHashCode()
      {
        // Parent adds 0 whenever it is null or empty, matching ParentEquals, so two groups that
        // compare equal also hash alike.
        return Name.GetHashCode()
               ^ EqualityImp.EvalHashCode(GroupExpressions)
               ^ EqualityImp.EvalHashCode(Filters)
               ^ ((!ExpressionExtensions.IsNullOrEmpty(Parent)) ? Parent.GetHashCode() : 0);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeGroupExpressions()
      {
        return GroupExpressions.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeFilters()
      {
        return Filters.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeParent()
      {
        return !ExpressionExtensions.IsNullOrEmpty(Parent);
      }
    }
    #endregion

    #region Region

    #region Content
    public sealed class Content : IEquatable<Content>
    {
      /// <summary>
      /// Shared empty content used wherever a null Content is passed to a region, a list's group
      /// content or a tablix member header.
      /// </summary>
      public static readonly Content Empty = new Content(new ExpressionEx[0], new Region[0]);
      public readonly ExpressionEx[] Fields;
      public readonly Region[] Regions;

      /// <summary>
      /// ToArray copies each sequence, so later changes to the caller's collections do not reach
      /// this content; null sequences become empty arrays.
      /// </summary>
      public Content(IEnumerable<ExpressionEx> fields, IEnumerable<Region> regions = null)
      {
        Fields = (fields ?? Enumerable.Empty<ExpressionEx>()).ToArray();
        Regions = (regions ?? Enumerable.Empty<Region>()).ToArray();
      }

      /// <summary>
      /// Kept out of data-contract serialization because it is derived from Fields and Regions.
      /// </summary>
      [System.Runtime.Serialization.IgnoreDataMember]
      public bool IsEmpty
      {
        get { return Fields.Length == 0 && Regions.Length == 0; }
      }

      public bool Equals(Content other)
      {
        return other != null
               && EqualityImp.ArrEq(Fields, other.Fields)
               && EqualityImp.ArrEq(Regions, other.Regions);
      }

      /// <summary>
      /// Like Equals, but elements that implement IIsApplicable&lt;T&gt;, such as Region, are
      /// matched with IsApplicable, so nested regions match on type, name and content only; any
      /// other element falls back to object.Equals.
      /// </summary>
      internal bool IsApplicable(Content other)
      {
        return other != null
               && EqualityImp.ArrIsApplicable(Fields, other.Fields)
               && EqualityImp.ArrIsApplicable(Regions, other.Regions);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Content);
      }

      public override int GetHashCode()
      {
        return EqualityImp.EvalHashCode(Fields) ^ EqualityImp.EvalHashCode(Regions);
      }


      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeFields()
      {
        return Fields.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeRegions()
      {
        return Regions.Length != 0;
      }
    }
    #endregion

    #region Abstract Region
    public abstract class Region : IEquatable<Region>, IIsApplicable<Region>
    {
      /// <summary>
      /// May be null; unlike Group, the name is not normalised, so GetHashCode substitutes an empty
      /// string.
      /// </summary>
      public readonly string Name;
      public readonly Content Content;
      public readonly Filter[] Filters;

      protected Region(string name, IEnumerable<Filter> filters, Content content)
      {
        Name = name;
        Content = content ?? Content.Empty;
        Filters = (filters ?? Enumerable.Empty<Filter>()).ToArray();
      }

      /// <summary>
      /// Routes through the virtual PropertiesEquals, so a derived class widens equality by
      /// overriding that method and calling the base version first.
      /// </summary>
      public bool Equals(Region other)
      {
        return PropertiesEquals(other);
      }

      /// <summary>
      /// Looser than Equals: it needs the same runtime type, the same name and applicable content,
      /// and ignores Filters and every member a subclass adds. For example, two List regions both
      /// named orders with equal content but different Sort arrays are applicable but not equal.
      /// </summary>
      public bool IsApplicable(Region other)
      {
        if (other == null)
          return false;
        if (GetType() != other.GetType())
          return false;
        return string.Equals(Name, other.Name) && Content.IsApplicable(other.Content);
      }

      /// <summary>
      /// The exact type check here is what lets overrides cast other to their own type once
      /// base.PropertiesEquals has returned true.
      /// </summary>
      protected virtual bool PropertiesEquals(Region other)
      {
        if (other == null)
          return false;
        if (GetType() != other.GetType())
          return false;

        return string.Equals(Name, other.Name)
          && this.Content.Equals(other.Content)
          && EqualityImp.ArrEq(this.Filters, other.Filters);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Region);
      }

      public override int GetHashCode()
      {
        // Content is never null after the constructor, so it is hashed directly.
        return (Name ?? string.Empty).GetHashCode()
               ^ (Content.GetHashCode())
               ^ EqualityImp.EvalHashCode(Filters);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeContent()
      {
        return !Content.IsEmpty;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeFilters()
      {
        return Filters.Length != 0;
      }
    }
    #endregion

    #region SimpleRegion
    /// <summary>
    /// Adds no members; equality and hashing are entirely those of Region.
    /// </summary>
    public sealed class SimpleRegion : Region, IEquatable<SimpleRegion>
    {
      public SimpleRegion(string name, IEnumerable<Filter> filters, Content content)
        : base(name, filters, content) { }

      public bool Equals(SimpleRegion other)
      {
        return base.Equals(other);
      }
    }
    #endregion

    #region DataSet
    public sealed class DataSet : Region, IEquatable<DataSet>
    {
      /// <summary>
      /// Not normalised: stays null when not supplied; ArrEq treats null as equal only to null, and
      /// GetHashCode uses 0 for it.
      /// </summary>
      public readonly string[] FieldNames;
      public readonly Parameter[] Parameters;

      public DataSet(string name, IEnumerable<Filter> filters, Content content, string[] fieldNames = null, IEnumerable<Parameter> parameters = null)
        : base(name, filters, content)
      {
        FieldNames = fieldNames;
        Parameters = (parameters ?? Enumerable.Empty<Parameter>()).ToArray();
      }

      public bool Equals(DataSet other)
      {
        return base.Equals(other);
      }

      /// <summary>
      /// The casts rely on base.PropertiesEquals having already confirmed that other is a DataSet;
      /// Parameters are compared in order.
      /// </summary>
      protected override bool PropertiesEquals(Region other)
      {
        return base.PropertiesEquals(other)
               && EqualityImp.ArrEq(this.FieldNames, ((DataSet)other).FieldNames)
               && EqualityImp.ArrEq(this.Parameters, ((DataSet)other).Parameters);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode()
               ^ (FieldNames != null ? EqualityImp.EvalHashCode(FieldNames) : 0)
               ^ EqualityImp.EvalHashCode(Parameters);
      }
    }
    #endregion

    #region List
    public sealed class List : Region, IEquatable<List>
    {
      /// <summary>
      /// A null sort or group content becomes an empty array or Content.Empty; group is stored as
      /// given and may be null.
      /// </summary>
      public List(string name, Content content, IEnumerable<Filter> filters, Group group,
        IEnumerable<Sort> sort, Content groupContent, bool handleEmptyGroups = false)
        : base(name, filters, content)
      {
        this.Group = group;
        this.Sort = (sort ?? new Sort[] { }).ToArray();
        GroupContent = groupContent ?? Content.Empty;
        HandleEmptyGroups = handleEmptyGroups;
      }

      /// <summary>
      /// Leaves Group, Sort and GroupContent null and HandleEmptyGroups false, which is why
      /// equality, hashing and the ShouldSerialize methods of List test those members for null.
      /// </summary>
      public List(string name, Content content, IEnumerable<Filter> filters)
        : base(name, filters, content) { }

      /// <summary>
      /// With EmitDefaultValue set to true, data-contract serialization writes Group even when it
      /// is null.
      /// </summary>
      [System.Runtime.Serialization.DataMember(EmitDefaultValue = true)]
      public readonly Group Group;
      public readonly Sort[] Sort;
      public readonly Content GroupContent;
      public readonly bool HandleEmptyGroups;

      public bool Equals(List other)
      {
        return base.Equals(other);
      }

      /// <summary>
      /// HandleEmptyGroups is neither compared here nor hashed, so two lists that differ only in
      /// that flag are equal. Sort uses Eq, which accepts the null left by the short constructor.
      /// </summary>
      protected override bool PropertiesEquals(Region other)
      {
        if (!base.PropertiesEquals(other))
          return false;

        var that = (List)other;
        return object.Equals(Group, that.Group)
               && EqualityImp.Eq(this.Sort, that.Sort)
               && object.Equals(GroupContent, that.GroupContent);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode()
               ^ (Group != null ? Group.GetHashCode() : 0)
               ^ (Sort != null ? EqualityImp.EvalHashCode(this.Sort) : 0)
               ^ (GroupContent != null ? GroupContent.GetHashCode() : 0);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeSort()
      {
        return this.Sort != null && this.Sort.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeGroupContent()
      {
        return GroupContent != null && !GroupContent.IsEmpty;
      }
    }
    #endregion

    #region Tablix
    #region TablixMember
    /// <summary>
    /// Node of a tablix column or row hierarchy: Members holds child nodes, so equality and hashing
    /// recurse through the whole subtree.
    /// </summary>
    public sealed class TablixMember : IEquatable<TablixMember>
    {
      /// <summary>
      /// Sort, Header and Members are normalised to empty values; Group is kept as given and may be
      /// null.
      /// </summary>
      public TablixMember(Group group, IEnumerable<Sort> sort, Content header, IEnumerable<TablixMember> members)
      {
        this.Group = group;
        this.Sort = (sort ?? new Sort[0]).ToArray();
        Header = header ?? Content.Empty;
        Members = (members ?? new TablixMember[0]).ToArray();
      }

      [System.Runtime.Serialization.DataMember(EmitDefaultValue = true)]
      public readonly Group Group;
      public readonly Sort[] Sort;

      public readonly Content Header;
      public readonly TablixMember[] Members;

      public bool Equals(TablixMember other)
      {
        // ArrEq on Members calls each child's Equals(TablixMember), so the comparison descends the
        // tree to its leaves.
        return other != null
               && object.Equals(this.Group, other.Group)
               && EqualityImp.ArrEq(this.Sort, other.Sort)
               && object.Equals(Header, other.Header)
               && EqualityImp.ArrEq(Members, other.Members);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as TablixMember);
      }

      public override int GetHashCode()
      {
        return (this.Group != null ? this.Group.GetHashCode() : 0)
          ^ EqualityImp.EvalHashCode(this.Sort)
          ^ Header.GetHashCode()
          ^ EqualityImp.EvalHashCode(Members);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeSort()
      {
        return this.Sort.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeHeader()
      {
        return !Header.IsEmpty;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeMembers()
      {
        return Members.Length != 0;
      }
    }
    #endregion

    #region TablixRow
    /// <summary>
    /// One row of tablix body cells, each cell a Content; equality compares the cells in order.
    /// </summary>
    public sealed class TablixRow : IEquatable<TablixRow>
    {
      public TablixRow(IEnumerable<Content> cells)
      {
        Cells = (cells ?? Enumerable.Empty<Content>()).ToArray();
      }

      public readonly Content[] Cells;

      public bool Equals(TablixRow other)
      {
        return other != null
               && EqualityImp.ArrEq(Cells, other.Cells);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as TablixRow);
      }

      public override int GetHashCode()
      {
        return EqualityImp.EvalHashCode(Cells);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeCells()
      {
        return Cells.Length != 0;
      }
    }
    #endregion

    #region Tablix
    /// <summary>
    /// Adds column and row member hierarchies, body rows and its own Sorts, all normalised to
    /// arrays and compared in order on top of the Region members.
    /// </summary>
    public sealed class Tablix : Region, IEquatable<Tablix>
    {
      public Tablix(string name, IEnumerable<Filter> filters,
        IEnumerable<TablixMember> columnMembers, IEnumerable<TablixMember> rowMembers,
        Content content,
        IEnumerable<TablixRow> body,
        IEnumerable<Sort> sorts = null)
        : base(name, filters, content)
      {
        ColumnMembers = (columnMembers ?? new TablixMember[0]).ToArray();
        RowMembers = (rowMembers ?? new TablixMember[0]).ToArray();
        Body = (body ?? new TablixRow[0]).ToArray();
        Sorts = (sorts ?? new Sort[0]).ToArray();
      }

      public readonly TablixMember[] ColumnMembers;
      public readonly TablixMember[] RowMembers;
      public readonly TablixRow[] Body;
      public readonly Sort[] Sorts;

      public bool Equals(Tablix other)
      {
        return base.Equals(other);
      }

      protected override bool PropertiesEquals(Region other)
      {
        if (!base.PropertiesEquals(other))
          return false;
        var that = (Tablix)other;
        return EqualityImp.ArrEq(ColumnMembers, that.ColumnMembers)
               && EqualityImp.ArrEq(RowMembers, that.RowMembers)
               && EqualityImp.ArrEq(Body, that.Body)
               && EqualityImp.ArrEq(Sorts, that.Sorts);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode()
               ^ EqualityImp.EvalHashCode(ColumnMembers)
               ^ EqualityImp.EvalHashCode(RowMembers)
               ^ EqualityImp.EvalHashCode(Body)
               ^ EqualityImp.EvalHashCode(Sorts);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeColumnMembers()
      {
        return ColumnMembers.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeRowMembers()
      {
        return RowMembers.Length != 0;
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeBody()
      {
        return Body.Length != 0;
      }
    }
    #endregion

    #endregion

    #region Report
    /// <summary>
    /// A region with no filters whose equality and applicability come entirely from name and
    /// content; the single-argument constructor names it report.
    /// </summary>
    public sealed class Report : Region, IEquatable<Report>
    {
      public Report(string name, Content content)
        : base(name, Enumerable.Empty<Filter>(), content) { }

      public Report(Content content)
        : this("report", content) { }

      public bool Equals(Report other)
      {
        return base.Equals(other);
      }

      /// <summary>
      /// Internal overload that forwards to Region.IsApplicable, so the same runtime type, name and
      /// content checks apply.
      /// </summary>
      internal bool IsApplicable(Report other)
      {
        return base.IsApplicable(other);
      }
    }
    #endregion

    #region Subreport
    #region Parameter
    public sealed class Parameter : IEquatable<Parameter>
    {
      /// <summary>
      /// An empty name also throws ArgumentNullException; Value may be null and then hashes as 0.
      /// </summary>
      public Parameter(string name, ExpressionEx value)
      {
        if (string.IsNullOrEmpty(name))
          throw new ArgumentNullException(nameof(name));
        Name = name;
        Value = value;
      }

      public readonly string Name;
      public readonly ExpressionEx Value;

      public bool Equals(Parameter other)
      {
        return other != null && object.Equals(Name, other.Name) && object.Equals(Value, other.Value);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Parameter);
      }

      public override int GetHashCode()
      {
        return Name.GetHashCode() ^ (Value != null ? Value.GetHashCode() : 0);
      }
    }
    #endregion

    public sealed class Subreport : Region, IEquatable<Subreport>
    {
      /// <summary>
      /// Wraps the field expressions in a Content with no nested regions; a null fields sequence
      /// gives empty content.
      /// </summary>
      public Subreport(string name, Report report, IEnumerable<Parameter> parameters, IEnumerable<ExpressionEx> fields)
        : this(name, report, parameters, new Content(fields))
      { }

      public Subreport(string name,
        Report report,
        IEnumerable<Parameter> parameters,
        Content content)
        : base(name, Enumerable.Empty<Filter>(), content)
      {
        // Report is required because PropertiesEquals and GetHashCode use it without a null check.
        if (report == null)
          throw new ArgumentNullException(nameof(report));
        this.Report = report;
        Parameters = (parameters ?? Enumerable.Empty<Parameter>()).ToArray();
      }

      public readonly Report Report;
      public readonly Parameter[] Parameters;

      public bool Equals(Subreport other)
      {
        return base.Equals(other);
      }

      protected override bool PropertiesEquals(Region other)
      {
        if (!base.PropertiesEquals(other))
          return false;
        var that = (Subreport)other;
        // Resolves to Report.Equals(Report), which compares through Region: runtime type, name,
        // content and the always-empty filters.
        return Report.Equals(that.Report)
               && EqualityImp.ArrEq(Parameters, that.Parameters);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode() ^ Report.GetHashCode() ^ EqualityImp.EvalHashCode(Parameters);
      }

      [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
      public bool ShouldSerializeParameters()
      {
        return Parameters.Length != 0;
      }
    }
    #endregion

    #endregion
  }
}
