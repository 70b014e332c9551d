/*
 * Defines immutable, value-compared descriptions of report data regions: filters, sorts, groups,
 * content, and the region types built on the abstract Region (simple regions, data sets, lists,
 * tablixes, reports and subreports). Constructors mostly replace null collections with empty
 * arrays, so members can read Length without null checks. The exceptions are DataSet.FieldNames
 * and the fields the short List constructor leaves unset. Equality is structural: Region.Equals
 * runs the virtual PropertiesEquals, which each subclass extends only after the base check has
 * confirmed both objects have the same runtime type. Arrays are compared in order through
 * EqualityImp, and hash codes XOR member hashes so equal objects hash alike.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine
{
    public static class Definitions
    {
        /// <summary>
        /// Pairs an expression with an operator and one or more value expressions; two filters are
        /// equal only with the same expression, the same operator and the same values in the same
        /// order.
        /// </summary>
        public sealed class Filter : IEquatable<Filter>
        {
            public readonly ExpressionInfo Expression;
            public readonly FilterOperator Operator;
            public readonly ExpressionInfo[] Values;

            public Filter(ExpressionInfo expression, FilterOperator op, ExpressionInfo[] values)
            {
                if (expression == null)
                    throw new ArgumentNullException("expression");
                // Values must hold at least one expression; an empty array raises
                // ArgumentNullException just as null does.
                if (values == null || values.Length == 0)
                    throw new ArgumentNullException("values");
                Expression = expression;
                Operator = op;
                Values = values;
            }

            public bool Equals(Filter other)
            {
                return other != null
                    && Equals(Expression, other.Expression)
                    && Operator == other.Operator
                    && EqualityImp.ArrEq(Values, other.Values);
            }

            public override bool Equals(object other)
            {
                return Equals(other as Filter);
            }

            public override int GetHashCode()
            {
                // Expression is never null here because the constructor rejects null; the
                // operator's integer value is XORed in, so Equal (0) leaves the hash of the other
                // parts unchanged.
                return
                    Expression.GetHashCode()
                    ^ (int) Operator
                    ^ EqualityImp.EvalHashCode(Values);
            }
        }

        /// <summary>
        /// Filter.GetHashCode XORs in each member's integer value, so reordering these members
        /// changes the hash codes of existing filters.
        /// </summary>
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
            BetweenExclusive,
        }

        /// <summary>
        /// An expression with a direction; Expression is required and both properties can only be
        /// set by the constructor.
        /// </summary>
        public sealed class Sort : IEquatable<Sort>
        {
            public Sort(ExpressionInfo expression, SortDirection direction)
            {
                if (expression == null)
                    throw new ArgumentNullException("expression");
                Expression = expression;
                Direction = direction;
            }

            public SortDirection Direction { get; private set; }

            public ExpressionInfo Expression { get; private set; }

            public bool Equals(Sort other)
            {
                return other != null
                    && Equals(Expression, other.Expression)
                    && Equals(Direction, other.Direction);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as Sort);
            }

            public override int GetHashCode()
            {
                // Ascending is 0, so an ascending sort hashes the same as its expression alone;
                // Equals still tells the two directions apart.
                return Expression.GetHashCode() ^ (int) Direction;
            }
        }

        /// <summary>
        /// Treats two parents as equal when IsNullOrEmpty holds for both, even if they are
        /// different objects; otherwise it falls back to static object.Equals.
        /// </summary>
        private static bool ParentEquals(ExpressionInfo parent, ExpressionInfo otherParent)
        {
            if (
                (parent.IsNullOrEmpty()
                 && otherParent.IsNullOrEmpty()
                    ))
            {
                return true;
            }
            return Equals(parent, otherParent);
        }

        public sealed class Group : IEquatable<Group>
        {
            /// <summary>
            /// Empty has an empty name, no expressions, no filters and no parent, because the
            /// constructor turns each null into its empty form.
            /// </summary>
            public static readonly Group Empty = new Group(
                null,
                null,
                null,
                null);

            public readonly string Name;
            public readonly ExpressionInfo[] GroupExpressions;
            public readonly Filter[] Filters;
            public readonly ExpressionInfo Parent;

            /// <summary>
            /// A null name and null arrays become an empty string and empty arrays, so GetHashCode
            /// and the ShouldSerialize methods can use them directly; the arrays passed in are
            /// stored as given, not copied, and Parent may stay null.
            /// </summary>
            public Group(string name, ExpressionInfo[] groupExpressions, Filter[] filters, ExpressionInfo parent=null)
            {
                Name = name ?? string.Empty;
                GroupExpressions = groupExpressions ?? new ExpressionInfo[0];
                Filters = filters ?? new Filter[0];
                Parent = parent;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as Group);
            }

            public bool Equals(Group other)
            {
                return other != null
                       && Equals(Name, other.Name)
                       && EqualityImp.ArrEq(GroupExpressions, other.GroupExpressions)
                       && EqualityImp.ArrEq(Filters, other.Filters)
                    && ParentEquals(Parent, other.Parent)
                    ;
            }

            public override int GetHashCode()
            {
                return
                    Name.GetHashCode()
                    ^ EqualityImp.EvalHashCode(GroupExpressions)
                    ^ EqualityImp.EvalHashCode(Filters)
                    ^ (!Parent.IsNullOrEmpty() ? Parent.GetHashCode() : 0);
            }

            /// <summary>
            /// Hidden from IntelliSense; the ShouldSerialize&lt;Member&gt; naming lets serializers
            /// that honor the pattern omit GroupExpressions when it is empty, and the other
            /// ShouldSerialize methods here work the same way.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeGroupExpressions()
            {
                return GroupExpressions.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeFilters()
            {
                return Filters.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeParent()
            {
                return !Parent.IsNullOrEmpty();
            }
        }

        /// <summary>
        /// Holds the field expressions and nested regions of a scope; both arrays are new copies
        /// made by ToArray and are never null.
        /// </summary>
        public sealed class Content : IEquatable<Content>
        {
            public static readonly Content Empty = new Content(new ExpressionInfo[0], new Region[0]);

            public readonly ExpressionInfo[] Fields;
            public readonly Region[] Regions;

            public Content(IEnumerable<ExpressionInfo> fields, IEnumerable<Region> regions = null)
            {
                Fields = (fields ?? Enumerable.Empty<ExpressionInfo>()).ToArray();
                Regions = (regions ?? Enumerable.Empty<Region>()).ToArray();
            }

            /// <summary>
            /// IsEmpty is computed from the two arrays, so it is kept out of data contract
            /// serialization.
            /// </summary>
            [IgnoreDataMember]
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
            /// Looser than Equals: fields and nested regions are compared in order through
            /// EqualityImp.ArrIsApplicable, so nested regions match by Region.IsApplicable, which
            /// does not compare their filters.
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
                return
                    EqualityImp.EvalHashCode(Fields)
                    ^ EqualityImp.EvalHashCode(Regions);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeFields()
            {
                return Fields.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeRegions()
            {
                return Regions.Length > 0;
            }
        }

        /// <summary>
        /// Base of every region: a name, its content and its filters. Equals(Region) delegates to
        /// the virtual PropertiesEquals, so a comparison through a Region reference still checks
        /// the members a subclass adds.
        /// </summary>
        public abstract class Region : IEquatable<Region>, IIsApplicable<Region>
        {
            public readonly string Name;
            public readonly Content Content;
            public readonly Filter[] Filters;

            protected Region(string name, IEnumerable<Filter> filters, Content content)
            {
                Name = name;
                // Content falls back to the shared Content.Empty, so it is never null and
                // Content.Equals can be called without a check; Name is stored as given and may be
                // null.
                Content = content ?? Definitions.Content.Empty;
                Filters = (filters ?? Enumerable.Empty<Filter>()).ToArray();
            }

            public bool Equals(Region other)
            {
                return PropertiesEquals(other);
            }

            /// <summary>
            /// Applies when the other region has the same runtime type, the same name and
            /// applicable content; filters are not compared, so a region with different filters can
            /// still apply.
            /// </summary>
            public bool IsApplicable(Region other)
            {
                if (other == null)
                    return false;
                if (GetType() != other.GetType())
                    return false;
                return string.Equals(Name, other.Name) 
                    && Content.IsApplicable(other.Content);
            }

            protected virtual bool PropertiesEquals(Region other)
            {
                if (other == null)
                    return false;
                // This exact-type check is what lets subclass overrides cast other to their own
                // type, so they must call this method first and stop when it returns false.
                if (GetType() != other.GetType())
                    return false;
                return string.Equals(Name, other.Name)
                       && Content.Equals(other.Content)
                       && EqualityImp.ArrEq(Filters, other.Filters);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as Region);
            }

            public override int GetHashCode()
            {
                // A null Name is hashed as an empty string, so a null name and an empty name hash
                // alike, while Equals still tells them apart.
                return (Name ?? string.Empty).GetHashCode()
                       ^ Content.GetHashCode()
                       ^ EqualityImp.EvalHashCode(Filters);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeContent()
            {
                return !Content.IsEmpty;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeFilters()
            {
                return Filters.Length > 0;
            }
        }

        /// <summary>
        /// Adds no members; its typed Equals resolves to Region.Equals(Region), which runs
        /// PropertiesEquals.
        /// </summary>
        public sealed class SimpleRegion: Region, IEquatable<SimpleRegion>
        {
            public SimpleRegion(string name, IEnumerable<Filter> filters, Content content)
                : base(name, filters, content)
            { }

            public bool Equals(SimpleRegion other)
            {
                return base.Equals(other);
            }
        }

        public sealed class DataSet : Region, IEquatable<DataSet>
        {
            public readonly string[] FieldNames; 
            public readonly Parameter[] Parameters; 

            /// <summary>
            /// FieldNames is stored as passed and may stay null, while Parameters is always copied
            /// into a non-null array.
            /// </summary>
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

            protected override bool PropertiesEquals(Region other)
            {
                // The casts run only after base.PropertiesEquals has confirmed that other is a
                // DataSet, because && stops at the first false; two null FieldNames arrays compare
                // equal in ArrEq.
                return base.PropertiesEquals(other)
                       && EqualityImp.ArrEq(FieldNames, ((DataSet) other).FieldNames)
                    && EqualityImp.ArrEq(Parameters, ((DataSet)other).Parameters);
            }

            public override int GetHashCode()
            {
                // FieldNames can be null, and EvalHashCode enumerates its argument, so a null
                // array contributes 0 here instead.
                return base.GetHashCode()
                    ^ (FieldNames != null ? EqualityImp.EvalHashCode(FieldNames) : 0)
                    ^ EqualityImp.EvalHashCode(Parameters);
            }
        }

        public sealed class List : Region, IEquatable<List>
        {
            /// <summary>
            /// EmitDefaultValue = true makes data contract serialization write Group even when it
            /// is null.
            /// </summary>
            [DataMember(EmitDefaultValue = true)]
            public readonly Group Group;

            public readonly Sort[] Sort;

            public readonly Content GroupContent;

            public readonly bool HandleEmptyGroups;

            public List(
                string name, Content content, IEnumerable<Filter> filters, Group group,
                IEnumerable<Sort> sort, Content groupContent, bool handleEmptyGroups = false)
                : base(name, filters, content)
            {
                Group = @group;
                // A null sort becomes an empty array and a null group content becomes
                // Content.Empty; Group itself may stay null.
                Sort = (sort ?? new Sort[0]).ToArray();
                GroupContent = groupContent ?? Definitions.Content.Empty;
                HandleEmptyGroups = handleEmptyGroups;
            }

            /// <summary>
            /// This overload leaves Group and Sort null and leaves GroupContent null, so the
            /// members below must handle null.
            /// </summary>
            public List(string name, Content content, IEnumerable<Filter> filters)
                : base(name, filters, content)
            {
            }

            public bool Equals(List other)
            {
                return base.Equals(other);
            }

            protected override bool PropertiesEquals(Region other)
            {
                if (!base.PropertiesEquals(other))
                    return false;
                var otherList = (List) other;
                return Equals(Group, otherList.Group)
                       && (Sort == null || otherList.Sort == null ? Sort == otherList.Sort : Sort.ListEquals(otherList.Sort))
                       && Equals(GroupContent, otherList.GroupContent);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode()
                       ^ (Group != null ? Group.GetHashCode() : 0)
                       ^ (Sort != null ? EqualityImp.EvalHashCode(Sort) : 0)
                       ^ (GroupContent != null ? GroupContent.GetHashCode() : 0);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeSort()
            {
                // Checks for null first because the short constructor leaves Sort unset.
                return Sort != null && Sort.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeGroupContent()
            {
                return GroupContent != null && !GroupContent.IsEmpty;
            }
        }

        /// <summary>
        /// One node of a tablix row or column hierarchy: an optional group, its sorts, a header and
        /// child members. Equality and hashing recurse through Members.
        /// </summary>
        public sealed class TablixMember : IEquatable<TablixMember>
        {
            [DataMember(EmitDefaultValue = true)]
            public readonly Group Group;

            public readonly Sort[] Sort;

            public readonly Content Header;

            public readonly TablixMember[] Members;

            public TablixMember(Group group, IEnumerable<Sort> sort, Content header, IEnumerable<TablixMember> members)
            {
                // Group is the only member left nullable; the collections are copied into non-null
                // arrays and Header falls back to Content.Empty.
                Group = @group;
                Sort = (sort ?? new Sort[0]).ToArray();
                Header = header ?? Content.Empty;
                Members = (members ?? new TablixMember[0]).ToArray();
            }

            public bool Equals(TablixMember other)
            {
                return other != null
                       && Equals(Group, other.Group)
                       && EqualityImp.ArrEq(Sort, other.Sort)
                       && Equals(Header, other.Header)
                       && EqualityImp.ArrEq(Members, other.Members);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as TablixMember);
            }

            public override int GetHashCode()
            {
                return (Group != null ? Group.GetHashCode() : 0)
                       ^ EqualityImp.EvalHashCode(Sort)
                       ^ Header.GetHashCode()
                       ^ EqualityImp.EvalHashCode(Members);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeSort()
            {
                return Sort.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeHeader()
            {
                return !Header.IsEmpty;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeMembers()
            {
                return Members.Length > 0;
            }
        }

        /// <summary>
        /// One body row as an ordered list of cell contents; two rows are equal only when their
        /// cells match position by position.
        /// </summary>
        public sealed class TablixRow : IEquatable<TablixRow>
        {
            public readonly Content[] Cells;
                
            public TablixRow(IEnumerable<Content> cells)
            {
                Cells = (cells ?? Enumerable.Empty<Content>()).ToArray();
            }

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

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeCells()
            {
                return Cells.Length > 0;
            }
        }

        /// <summary>
        /// A region laid out as column and row member hierarchies plus body rows and sorts; all
        /// four collections are copied into non-null arrays.
        /// </summary>
        public sealed class Tablix : Region, IEquatable<Tablix>
        {
            public readonly TablixMember[] ColumnMembers; 
            public readonly TablixMember[] RowMembers; 
            public readonly TablixRow[] Body; 
            public readonly Sort[] Sorts; 
            
            public Tablix(
                string name,
                IEnumerable<Filter> filters,
                IEnumerable<TablixMember> columnMembers,
                IEnumerable<TablixMember> rowMembers,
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

            public bool Equals(Tablix other)
            {
                return base.Equals(other);
            }

            protected override bool PropertiesEquals(Region other)
            {
                if (!base.PropertiesEquals(other))
                    return false;
                var otherTablix = (Tablix) other;
                // Each hierarchy and the body are compared in order, so the same members listed in
                // another order make two tablixes unequal.
                return EqualityImp.ArrEq(ColumnMembers, otherTablix.ColumnMembers)
                       && EqualityImp.ArrEq(RowMembers, otherTablix.RowMembers)
                       && EqualityImp.ArrEq(Body, otherTablix.Body)
                       && EqualityImp.ArrEq(Sorts, otherTablix.Sorts);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode()
                       ^ EqualityImp.EvalHashCode(ColumnMembers)
                       ^ EqualityImp.EvalHashCode(RowMembers)
                       ^ EqualityImp.EvalHashCode(Body)
                       ^ EqualityImp.EvalHashCode(Sorts);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeColumnMembers()
            {
                return ColumnMembers.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeRowMembers()
            {
                return RowMembers.Length > 0;
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeBody()
            {
                return Body.Length > 0;
            }
        }


        /// <summary>
        /// A top-level region that never has filters; the one-argument constructor names it
        /// "report".
        /// </summary>
        public sealed class Report : Region, IEquatable<Report>
        {
            public Report(string name, Content content)
                : base(name, Enumerable.Empty<Filter>(), content)
            {
            }

            public Report(Content content)
                : this("report", content)
            {
            }

            public bool Equals(Report other)
            {
                return base.Equals(other);
            }

            /// <summary>
            /// An overload for Report arguments that reaches Region.IsApplicable, so it matches on
            /// runtime type, name and content.
            /// </summary>
            internal bool IsApplicable(Report other)
            {
                return base.IsApplicable(other);
            }
        }

        /// <summary>
        /// Name is required and must not be empty; Value may be null and is then hashed as 0.
        /// </summary>
        public sealed class Parameter : IEquatable<Parameter>
        {
            public readonly string Name;
            public readonly ExpressionInfo Value;

            public Parameter(string name, ExpressionInfo value)
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name");
                Name = name;
                Value = value; 
            }

            public bool Equals(Parameter other)
            {
                return other != null && Equals(Name, other.Name) && Equals(Value, other.Value);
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

        public sealed class Subreport: Region, IEquatable<Subreport>
        {
            /// <summary>
            /// Definition of subreport that is being rendered in parameterized region;
            /// </summary>
            public readonly Report Report;

            /// <summary>
            /// Subreport parameters.
            /// </summary>
            public readonly Parameter[] Parameters;

            /// <summary>
            /// Wraps the field list in a Content with no regions and passes it to the main
            /// constructor.
            /// </summary>
            public Subreport(string name, Report report, IEnumerable<Parameter> parameters, IEnumerable<ExpressionInfo> fields)
                : this(name, report, parameters, new Content(fields))
            { }

            public Subreport(string name, Report report, IEnumerable<Parameter> parameters, Content content)
                : base(name, Enumerable.Empty<Filter>(), content)
            {
                // A subreport must have a report; its filters are always empty because none are
                // passed to the base.
                if (report == null)
                    throw new ArgumentNullException("report");
                Report = report;
                Parameters = (parameters ?? Enumerable.Empty<Parameter>()).ToArray();
            }

            public bool Equals(Subreport other)
            {
                return base.Equals(other);
            }

            protected override bool PropertiesEquals(Region other)
            {
                if (!base.PropertiesEquals(other))
                    return false;
                var otherSubreport = (Subreport) other;
                // Report is never null here, so its Equals can be called directly; the cast is
                // safe after the base type check.
                return Report.Equals(otherSubreport.Report) && EqualityImp.ArrEq(Parameters, otherSubreport.Parameters);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode() ^ Report.GetHashCode() ^ EqualityImp.EvalHashCode(Parameters);
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            public bool ShouldSerializeParameters()
            {
                return Parameters.Length > 0;
            }
        }


        /// <summary>
        /// Ascending is 0 and Descending is 1; Sort.GetHashCode XORs in these values.
        /// </summary>
        public enum SortDirection
        {
            Ascending,
            Descending
        }
    }
}
