using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine
{
  /// <summary>Provides definitions of the data set.</summary>
  public static class Def
  {
    /// <summary>Operator that applies to filter.</summary>
    public enum FilterOperator
    {
      /// <summary>Equals.</summary>
      Equal,
      /// <summary>Is like (MS SQL server compatible).</summary>
      Like,
      /// <summary>Not equal.</summary>
      NotEqual,
      /// <summary>Is greater than.</summary>
      GreaterThan,
      /// <summary>Is greater than or equal.</summary>
      GreaterThanOrEqual,
      /// <summary>Is less than.</summary>
      LessThan,
      /// <summary>Is less than or equal.</summary>
      LessThanOrEqual,
      /// <summary>Is top n items.</summary>
      TopN,
      /// <summary>Is bottom n items.</summary>
      BottomN,
      /// <summary>Is top n percent.</summary>
      TopPercent,
      /// <summary>Is bottom n percent.</summary>
      BottomPercent,
      /// <summary>In the list of values.</summary>
      In,
      /// <summary>Is between.</summary>
      Between,
      /// <summary>Is not between.</summary>
      NotBetween,
      /// <summary>Is not like (MS SQL server compatible).</summary>
      NotLike,
      /// <summary>Is between exclusive bounds.</summary>
      BetweenExclusive,
    }

    /// <summary>Direction of the sorting.</summary>
    public enum SortDirection
    {
      /// <summary>Ascending.</summary>
      Ascending,
      /// <summary>Descending.</summary>
      Descending
    }

    /// <summary>Filter that is applied to data.</summary>
    public sealed class Filter : IEquatable<Filter>
    {
      /// <summary>Filtered value.</summary>
      public readonly ExpressionInfo Expression;

      /// <summary>Filter comparison operator.</summary>
      public readonly FilterOperator Op;

      /// <summary>FilterConditionCollection values.</summary>
      public readonly ExpressionInfo[] Values;

      /// <summary>Represents filter with specified properties.</summary>
      public Filter(ExpressionInfo expression, FilterOperator op, ExpressionInfo[] values)
      {
        if (expression == null)
          throw new ArgumentNullException("expression");
        // An empty array is rejected as well as null, so every filter carries at least one value;
        // both cases raise ArgumentNullException.
        if (values == null || values.Length==0)
          throw new ArgumentNullException("values");

        this.Expression = expression;
        this.Op = op;
        this.Values = values;
      }

      /// <summary>Equality for filter type is checked (comparison operator, filtered expression and value collection).</summary>
      public bool Equals(Filter other)
      {
        // Values are compared element by element in order, so the same values listed in another
        // order make the filters unequal.
        return other != null && Equals(this.Expression, other.Expression) && this.Op == other.Op && EqualityImp.ArrEq(this.Values, other.Values);
      }

      /// <summary>Now overrides default.</summary>
      public override bool Equals(object other)
      {
        return this.Equals(other as Filter);
      }

      /// <summary>Now overrides default.</summary>
      public override int GetHashCode()
      {
        // XOR of the parts means two filters with the same expression and values but operators
        // whose hash codes cancel can collide; Equals still separates them.
        return this.Expression.GetHashCode() ^ this.Op.GetHashCode() ^ EqualityImp.EvalHashCode(this.Values);
      }
    }

    /// <summary>Sorting definition.</summary>
    public sealed class Sort : IEquatable<Sort>
    {
      /// <summary>Sorted expression.</summary>
      public ExpressionInfo Expression { get; private set; }

      /// <summary>Sorting direction.</summary>
      public SortDirection Direction { get; private set; }

      /// <summary>Represents the order (expression and direction) sorting of the output.</summary>
      public Sort(ExpressionInfo expression, SortDirection direction)
      {
        if (expression == null)
          throw new ArgumentNullException("expression");

        this.Expression = expression;
        this.Direction = direction;
      }

      public bool Equals(Sort other)
      {
        return other != null && Equals(this.Expression, other.Expression) && Equals(this.Direction, other.Direction);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Sort);
      }

      public override int GetHashCode()
      {
        return this.Expression.GetHashCode() ^ this.Direction.GetHashCode();
      }
    }

    /// <summary>Represents grouping definition.</summary>
    public sealed class Group : IEquatable<Group>
    {
      /// <summary>Group name.</summary>
      public readonly String Name;

      /// <summary>
      /// Group expressions. Null or empty collection indicates, that group is flat and has no expressions.
      /// Example of group with two expression: group by Year(Now), Month(Now).
      /// </summary>
      public readonly ExpressionInfo[] GroupExpressions;

      /// <summary>
      /// Item for grouping is selected out of the rows that match filters. Predicates are ANDed together.
      /// Grouping will NOT be performed on rows that don't meet any of filter condition.
      /// </summary>
      public readonly Filter[] Filters;

      /// <summary>
      /// Parent group name. This parenting makes sense, only if item has more than one group.
      /// Then item position in the tree is chosen like this:
      /// 1) If item doesn't have no parent, the tree root is used as parent.
      /// 2) If item have a parent, that parent is searched and used as parent for this item. If no group is found, exception is thrown.
      /// "Parent" feature is similar to HTML layouts, when child can not exist without its parent.
      /// </summary>
      public readonly ExpressionInfo Parent;

      /// <summary>Represents grouping definition with specified properties.</summary>
      public Group(String name, ExpressionInfo[] groupExpressions, Filter[] filters, ExpressionInfo parent = null)
      {
        // Null inputs are normalized to empty here so Equals, GetHashCode and the ShouldSerialize
        // methods never see a null name or array.
        this.Name = name ?? string.Empty;
        this.GroupExpressions = groupExpressions ?? new ExpressionInfo[0];
        this.Filters = filters ?? new Filter[0];
        this.Parent = parent;
      }

      private static bool ParentEquals(ExpressionInfo parent, ExpressionInfo otherParent)
      {
        // A null parent and an empty parent count as the same, matching GetHashCode, which gives 0
        // for both.
        if (parent.IsNullOrEmpty() && otherParent.IsNullOrEmpty())
          return true;

        return Equals(parent, otherParent);
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeGroupExpressions()
      {
        return GroupExpressions.Length > 0;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeFilters()
      {
        return Filters.Length > 0;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeParent()
      {
        return !Parent.IsNullOrEmpty();
      }

      /// <inheritdoc />
      public override bool Equals(object obj)
      {
        return Equals(obj as Group);
      }

      public bool Equals(Group other)
      {
        return other != null && Equals(this.Name, other.Name) && EqualityImp.ArrEq(this.GroupExpressions, other.GroupExpressions)
          && EqualityImp.ArrEq(this.Filters, other.Filters) && ParentEquals(this.Parent, other.Parent);
      }

      public override int GetHashCode()
      {
        // Parent contributes only when not null or empty, so groups that ParentEquals treats as
        // equal also hash alike.
        return this.Name.GetHashCode() ^ EqualityImp.EvalHashCode(this.GroupExpressions) ^ EqualityImp.EvalHashCode(this.Filters) ^ (!this.Parent.IsNullOrEmpty() ? this.Parent.GetHashCode() : 0);
      }

      /// <summary>Empty group.</summary>
      public static readonly Group Empty = new Group(null, null, null, null);
    }

    /// <summary>
    /// Generic item container.
    /// </summary>
    public sealed class Content : IEquatable<Content>
    {
      /// <summary>
      /// Groups content. In most cases, it is a field collection.
      /// Groups are ANDed.
      /// </summary>
      public readonly ExpressionInfo[] Fields;

      /// <summary>Sub-collections</summary>
      public readonly Region[] Regions;

      /// <summary>Represent generic item container with specified fields and regions.</summary>
      public Content(IEnumerable<ExpressionInfo> fields, IEnumerable<Region> regions = null)
      {
        // Both inputs are copied into arrays, so later changes to the passed sequences do not
        // affect this content.
        Fields = (fields ?? Enumerable.Empty<ExpressionInfo>()).ToArray();
        Regions = (regions ?? Enumerable.Empty<Region>()).ToArray();
      }

      /// <summary>Returns true if both Fileds and Regions are empty.</summary>
      [IgnoreDataMember]
      public bool IsEmpty
      {
        get { return this.Fields.Length == 0 && this.Regions.Length == 0; }
      }

      /// <summary>
      /// Check if the fields and regions in both collections are equal.
      /// </summary>
      public bool Equals(Content other)
      {
        return other != null && EqualityImp.ArrEq(Fields, other.Fields) && EqualityImp.ArrEq(Regions, other.Regions);
      }

      ///<summary>IContent is applicable if the fields and regions contained in this are aggregately contained in other </summary>
      internal bool IsApplicable(Content other)
      {
        if (other == null) return false;
        // Fields and regions must match position by position and in count; regions are checked
        // with IsApplicable, other items with Equals.
        return EqualityImp.ArrIsApplicable(Fields, other.Fields) && EqualityImp.ArrIsApplicable(Regions, other.Regions);
      }

      /// <inheritdoc />
      public override bool Equals(object obj)
      {
        return Equals(obj as Content);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        // Because XOR is order-independent, two contents holding the same items in another order
        // hash alike though Equals finds them different.
        return EqualityImp.EvalHashCode(Fields) ^ EqualityImp.EvalHashCode(Regions);
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeFields()
      {
        return Fields.Length > 0;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeRegions()
      {
        return Regions.Length > 0;
      }

      /// <summary>Empty content descriptor.</summary>
      public static readonly Content Empty = new Content(new ExpressionInfo[0], new Region[0]);
    }

    /// <summary>Base class for content definition.</summary>
    public abstract class Region : IEquatable<Region>, IIsApplicable<Region>
    {
      /// <summary>Region name.</summary>
      public readonly String Name;

      /// <summary>Content descriptor.</summary>
      public readonly Content Content;

      /// <summary>Filter expressions.</summary>
      public readonly Filter[] Filters;

      /// <summary>Represents generic content region.</summary>
      protected Region(String name, IEnumerable<Filter> filters, Content content)
      {
        this.Name = name;
        // A null content becomes the shared empty content, so Content is never null on any region.
        this.Content = content ?? Def.Content.Empty;
        this.Filters = (filters ?? Enumerable.Empty<Filter>()).ToArray();
      }

      /// <summary>Checks whether compared Regions have equal properties.</summary>
      /// <returns>True, if the properties of this region equal those of other.</returns>
      public bool Equals(Region other)
      {
        return PropertiesEquals(other);
      }

      /// <summary>determines whether this Region is applicable with the specified and both Name and Content are applicable.</summary>
      /// <param name="other">an <see cref="Region"/> to check</param>
      /// <returns>True if the specified object is not null and both this.Name and this.Content are applicable</returns>
      public bool IsApplicable(Region other)
      {
        if (other == null) return false;
        // A region of another concrete type is never applicable, even with the same name and
        // content.
        if (GetType() != other.GetType()) return false;//if region type is not same, return
        return String.Equals(Name, other.Name) && Content.IsApplicable(other.Content);
      }

      /// <summary>Checks for an equality between a new and self Region.</summary>
      protected virtual bool PropertiesEquals(Region other)
      {
        if (other == null) return false;
        // Subclasses call this first and then cast other to their own type; the type check here
        // makes that cast hold.
        if (GetType() != other.GetType()) return false;//if region type is not same, return
        return string.Equals(Name, other.Name) && Content.Equals(other.Content) && EqualityImp.ArrEq(Filters, other.Filters);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as Region);
      }

      /// <summary>Now overrides default.</summary>
      public override int GetHashCode()
      {
        // Name may be null here, unlike Group, so it is replaced with an empty string before
        // hashing.
        return (Name ?? string.Empty).GetHashCode() ^ Content.GetHashCode() ^ EqualityImp.EvalHashCode(Filters);
      }

      /// <summary>Checks if content is empty</summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeContent()
      {
        return !Content.IsEmpty;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeFilters()
      {
        return Filters.Length > 0;
      }

    }

    /// <summary>Simple region definition with specified properties. Just a copy of the base class without changing the state.</summary>
    public sealed class SimpleRegion : Region, IEquatable<SimpleRegion>
    {
      public SimpleRegion(String name, IEnumerable<Filter> filters, Content content) : base(name, filters, content)
      {
      }

      /// <inheritdoc />
      public bool Equals(SimpleRegion other)
      {
        return base.Equals(other);
      }
    }

    /// <summary>Dataset definition. Holds field subset.</summary>
    public sealed class DataSet : Region, IEquatable<DataSet>
    {
      /// <summary>Indicates which fields are in use.</summary>
      public readonly String[] FieldNames;

      /// <summary>Represents DataSet region with specified properties.</summary>
      public DataSet(String name, IEnumerable<Filter> filters, Content content, String[] fieldNames=null) : base(name, filters, content)
      {
        // Field names may stay null; equality and hashing treat null apart from an empty array.
        this.FieldNames = fieldNames;
      }

      /// <inheritdoc />
      public bool Equals(DataSet other)
      {
        return base.Equals(other);
      }

      ///<summary>Handles DataSet region equality comparison.</summary>
      protected override bool PropertiesEquals(Region other)
      {
        if (!base.PropertiesEquals(other)) return false;

        // The base check already confirmed other is a DataSet, so the cast cannot fail.
        return EqualityImp.ArrEq(FieldNames, ((DataSet)other).FieldNames);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        return base.GetHashCode() ^ (this.FieldNames != null ? EqualityImp.EvalHashCode(this.FieldNames) : 0);
      }
    }

    /// <summary>
    ///   Description of the list composed of group fields and group filters. By changing these properties it is possible
    ///   to achieve different kinds of grouping level in dataset.
    /// </summary>
    public sealed class List : Region, IEquatable<List>
    {
      /// <summary>Grouping field hierarchy.</summary>
      [DataMember(EmitDefaultValue = true)]
      public readonly Group Group;

      /// <summary>Sorting field collection.</summary>
      public readonly Sort[] Sort;

      /// <summary>Group content that allows to define a sublevel hierarchies (next level after the group intervals).</summary>
      public readonly Content GroupContent;

      /// <summary>
      /// If equals to true engine generates additional empty group instance for every Parent groups instance that does not contain intervals.
      /// </summary>
      public readonly bool HandleEmptyGroups;

      /// <summary>Initialize List region with specified properties.</summary>
      public List(String name, Content content, IEnumerable<Filter> filters, Group group, IEnumerable<Sort> sort, Content groupContent, bool handleEmptyGroups=false)
        : base(name, filters, content)
      {
        this.Group = group;
        // Sort and GroupContent are normalized here, but the three-argument constructor leaves
        // Group, Sort and GroupContent null, which is why the hash and serialization checks below
        // test for null.
        this.Sort = Enumerable.ToArray(sort ?? new Sort[0]);
        this.GroupContent = groupContent ?? Content.Empty;
        this.HandleEmptyGroups = handleEmptyGroups;
      }

      /// <summary>Initialize List region with specified properties.</summary>
      public List(String name, Content content, IEnumerable<Filter> filters)
        : base(name, filters, content)
      {
      }

      /// <inheritdoc />
      public bool Equals(List other)
      {
        return base.Equals(other);
      }

      /// <summary>Handles List region equality comparison.</summary>
      ///<param name="other">Any other List object</param>
      protected override bool PropertiesEquals(Region other)
      {
        if (!base.PropertiesEquals(other)) return false;

        List that = (List) other;
        // Eq returns true when both sort arrays are null and false when only one is.
        return Equals(this.Group, that.Group) && this.Sort.Eq(that.Sort) && Equals(GroupContent, that.GroupContent);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        // Each part is null-guarded because a List made by the short constructor has null Group,
        // Sort and GroupContent.
        return base.GetHashCode() ^ (this.Group!=null ? this.Group.GetHashCode() : 0) ^ (this.Sort!=null ? EqualityImp.EvalHashCode(this.Sort) : 0) ^ (GroupContent!=null ? GroupContent.GetHashCode() : 0);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeSort()
      {
        return Sort != null && Sort.Length>0;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeGroupContent()
      {
        // False both for a null group content and for an empty one.
        return GroupContent != null && !GroupContent.IsEmpty;
      }

    }

    /// <summary>Hierarchy of groups within the same level.</summary>
    public sealed class TablixMember : IEquatable<TablixMember>
    {
      /// <summary>Grouping field hierarchy.</summary>
      [DataMember(EmitDefaultValue = true)]
      public readonly Group Group;

      /// <summary>Sorting field collection.</summary>
      public readonly Sort[] Sort;

      /// <summary>Included into the header.</summary>
      public readonly Content Header;

      /// <summary>Child elements.</summary>
      public readonly TablixMember[] Members;

      public TablixMember(Group group, IEnumerable<Sort> sort, Content header, IEnumerable<TablixMember> members)
      {
        this.Group = group;
        // Null sort and members become empty arrays, so Sort, Header and Members are never null
        // here, unlike Group.
        this.Sort = (sort?? new Sort[0]).ToArray();
        this.Header = header ?? Content.Empty;
        this.Members = (members ?? new TablixMember[0]).ToArray();
      }

      public bool Equals(TablixMember other)
      {
        return other!=null && Equals(Group, other.Group) && EqualityImp.ArrEq(Sort, other.Sort) && Equals(Header, other.Header) && EqualityImp.ArrEq(Members, other.Members);
      }

      public override bool Equals(object obj)
      {
        return Equals(obj as TablixMember);
      }

      public override int GetHashCode()
      {
        // Only Group can be null on a member, so it alone is guarded.
        return (this.Group!=null ? this.Group.GetHashCode() : 0) ^ EqualityImp.EvalHashCode(Sort) ^ Header.GetHashCode() ^ EqualityImp.EvalHashCode(Members);
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeSort()
      {
        return Sort.Length>0;
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeHeader()
      {
        return !Header.IsEmpty;
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeMembers()
      {
        return Members.Length>0;
      }

    }

    /// <summary>One row in the body, cross tab.</summary>
    public sealed class TablixRow : IEquatable<TablixRow>
    {
      /// <summary>Body cells. Dimension of this array should be the same as the dimension of TablixMembers index.</summary>
      public readonly Content[] Cells;

      /// <summary>Initialize a new instance of rows in crosstab.</summary>
      public TablixRow(IEnumerable<Content> cells)
      {
        this.Cells = (cells ?? Enumerable.Empty<Content>()).ToArray();
      }

      /// <inheritdoc />
      public bool Equals(TablixRow other)
      {
        return other!=null && EqualityImp.ArrEq(Cells, other.Cells);
      }

      /// <inheritdoc />
      public override bool Equals(object obj)
      {
        return Equals(obj as TablixRow);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        return EqualityImp.EvalHashCode(Cells);
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeCells()
      {
        return Cells.Length > 0;
      }
    }

    /// <summary>Describes cross-tab driver.</summary>
    public sealed class Tablix : Region, IEquatable<Tablix>
    {
      /// <summary>Member children (at the same level) of the Column axis.</summary>
      public readonly TablixMember[] ColumnMembers;

      /// <summary>Member children (at the same level) of the Row axis.</summary>
      public readonly TablixMember[] RowMembers;

      /// <summary>Cells, data bound to the Cross-tab.</summary>
      public readonly TablixRow[] Body;

      /// <summary>Sorting field collection.</summary>
      public readonly Sort[] Sorts;

      /// <summary>
      /// Construct an instance of the Tablix driver with specified properties.
      /// </summary>
      public Tablix(String name, IEnumerable<Filter> filters, IEnumerable<TablixMember> columnMembers, IEnumerable<TablixMember> rowMembers, Content content, IEnumerable<TablixRow> body, IEnumerable<Sort> sorts = null)
        : base(name, filters, content)
      {
        // Every array is normalized to empty, so the equality and hash code below never receive
        // null.
        this.ColumnMembers = (columnMembers ?? new TablixMember[0]).ToArray();
        this.RowMembers = (rowMembers ?? new TablixMember[0]).ToArray();
        Body = (body ?? new TablixRow[0]).ToArray();
        Sorts = (sorts ?? new Sort[0]).ToArray();
      }

      /// <inheritdoc />
      public bool Equals(Tablix other)
      {
        return base.Equals(other);
      }

      /// <inheritdoc />
      protected override bool PropertiesEquals(Region other)
      {
        if(!base.PropertiesEquals(other)) return false;

        Tablix that = (Tablix) other;
        return EqualityImp.ArrEq(this.ColumnMembers, that.ColumnMembers) && EqualityImp.ArrEq(this.RowMembers, that.RowMembers) && EqualityImp.ArrEq(this.Body, that.Body) && EqualityImp.ArrEq(this.Sorts, that.Sorts);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        return base.GetHashCode() ^ EqualityImp.EvalHashCode(this.ColumnMembers) ^ EqualityImp.EvalHashCode(this.RowMembers) ^ EqualityImp.EvalHashCode(this.Body) ^ EqualityImp.EvalHashCode(this.Sorts);
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeColumnMembers()
      {
        return ColumnMembers.Length > 0;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeRowMembers()
      {
        return RowMembers.Length > 0;
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeBody()
      {
        return Body.Length > 0;
      }
    }

    /// <summary>
    /// A report definition is a container for other regions. There are two levels of nesting regions.
    /// First, root contains a set of First level regions: Datasets, lists, crosstabs.
    /// Datasets and crosstabs can't contain other regions. Lists can contain Second level regions.
    /// One Second level region can appear in only one First level region.
    /// Therefore, maximal nesting depth for regions is 2.
    /// </summary>
    public sealed class Report : Region, IEquatable<Report>
    {
      /// <summary>Report region with specified properties.</summary>
      public Report(String name, Content content) : base(name, Enumerable.Empty<Filter>(), content)
      {
      }
      /// <summary>
      /// Create a report instance with <see cref="Region.Name"/> set as "report" and specified input fields.
      /// </summary>
      public Report(Content content) : this("report", content)
      {
      }

      /// <inheritdoc />
      public bool Equals(Report other)
      {
        return base.Equals(other);
      }

      /// <summary>determines whether this Region is applicable with the specified and the name and content are applicable.</summary>
      internal bool IsApplicable(Report other)
      {
        return base.IsApplicable(other);
      }
    }

    /// <summary>Parameter for subreport.</summary>
    public sealed class Parameter : IEquatable<Parameter>
    {
      /// <summary>Parameter name.</summary>
      public readonly String Name;
      /// <summary>Parameter value.</summary>
      public readonly ExpressionInfo Value;

      /// <summary>Represents subreport with specified properties.</summary>
      public Parameter(String name, ExpressionInfo value)
      {
        // An empty name is rejected too, through ArgumentNullException; the value may be null.
        if (String.IsNullOrEmpty(name))
          throw new ArgumentNullException("name");
        this.Name = name;
        this.Value = value;
      }

      /// <inheritdoc />
      public bool Equals(Parameter other)
      {
        return other != null && Equals(this.Name, other.Name) && Equals(this.Value, other.Value);
      }

      /// <inheritdoc />
      public override bool Equals(object obj)
      {
        return Equals(obj as Parameter);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        // A null value contributes 0, matching Equals, where two null values are equal.
        return this.Name.GetHashCode() ^ (this.Value!=null ? this.Value.GetHashCode() : 0);
      }
    }

    /// <summary>Template report for the subreport content.</summary>
    public sealed class Subreport : Region, IEquatable<Subreport>
    {
      /// <summary>Template report.</summary>
      public readonly Report Report;

      /// <summary>Parameter collection.</summary>
      public readonly Parameter[] Parameters;

      /// <summary>Represents subreport with specified properties.</summary>
      public Subreport(String name, Report report, IEnumerable<Parameter> parameters, IEnumerable<ExpressionInfo> fields) : this(name, report, parameters, new Content(fields))
      {
      }

      /// <summary>Represents subreport with specified properties.</summary>
      public Subreport(String name, Report report, IEnumerable<Parameter> parameters, Content content) : base(name, Enumerable.Empty<Filter>(), content)
      {
        // The template report is required; equality and hashing dereference it without a null
        // check.
        if (report == null)
          throw new ArgumentNullException("report");

        this.Report = report;
        this.Parameters = (parameters ?? Enumerable.Empty<Parameter>()).ToArray();
      }

      /// <inheritdoc />
      public bool Equals(Subreport other)
      {
        return base.Equals(other);
      }

      /// <inheritdoc />
      protected override bool PropertiesEquals(Region other)
      {
        if(!base.PropertiesEquals(other)) return false;

        Subreport that = (Subreport) other;
        // The base check already confirmed other is a Subreport, so the cast cannot fail.
        return Report.Equals(that.Report) && EqualityImp.ArrEq(Parameters, that.Parameters);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
        return base.GetHashCode() ^ Report.GetHashCode() ^ EqualityImp.EvalHashCode(Parameters);
      }

      /// <inheritdoc />
      [EditorBrowsable(EditorBrowsableState.Never)]
      public bool ShouldSerializeParameters()
      {
        return Parameters.Length > 0;
      }
    }
  }
}
