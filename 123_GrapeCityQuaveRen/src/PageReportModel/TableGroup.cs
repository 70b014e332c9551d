using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// TableGroup defines how the data in the table is grouped. Grouping information transfers to cells contained in Header and Footer.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TableGroup : ReportComponent, IReportComponentContainer, IValidateable, IScopeDefinition
    {
        /// <summary>
        /// Gets or sets the Grouping.
        /// </summary>
        public Grouping Grouping { get; set; } = new Grouping();
        /// <summary>
        /// Gets or sets the Visibility setting.
        /// </summary>
        public Visibility Visibility { get; set; } = new Visibility();
        /// <summary>
        /// Gets or sets whether orphaned footers of the group should be prevented from printing.
        /// </summary>
        public bool PreventOrphanedFooter { get; set; } = true;

        /// <summary>
        /// Initializes new instance of TableGroup.
        /// </summary>
        public TableGroup()
            : base()
        {
            // The default header and footer get this group as Parent so Components lists them.
            // Replacements get it through SetParent.
            _header.Parent = this;
            _footer.Parent = this;
        }

        readonly SortByCollection _sorting = new SortByCollection();
        /// <summary>
        /// Gets the collection of SortBy defining how the groups are sorted. 
        /// AR can sort by different name Value in the same data set, AR has no way in the table datum or group to specify which name to sort by.
        /// AR does not support sorting by row subtotals or column subtotals, and does not support sorting by any cell contents.
        /// </summary>
        public SortByCollection Sorting
        {
            get { return _sorting; }
        }

        Header _header = new Header();
        /// <summary>
        /// Gets or sets the Header for this TableGroup. The header of the group typically contains cells providing summary information which is displayed first when showing a portion of a report. 
        /// If specified but empty (ie does not contain any Header.TableRows), then the group header is considered to not be present.
        /// </summary>
        public Header Header
        {
            get { return _header; }
            set { _header = this.SetParent(value); }
        }

        Footer _footer = new Footer();
        /// <summary>
        /// Gets or sets the Footer for the TableGroup.The footer of the group typically contains subtotals displayed last when showing a portion of a report.
        /// If specified but empty (ie does not contain any Footer.TableRows), then the group footer is considered to not be present.
        /// </summary>
        public Footer Footer
        {
            get { return _footer; }
            set { _footer = this.SetParent(value); }
        }

        private T SetParent<T>(T item) where T : ReportComponent
        {
            if (item != null)
                item.Parent = this;
            return item;
        }
        /// <summary>
        /// ReportComponentCollection containing Header and Footer
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                var list = new List<IReportComponent>();
                if (_header != null && _header.Parent != null)
                    list.Add(_header);
                if (_footer != null && _footer.Parent != null)
                    list.Add(_footer);
                return new ReportComponentCollection(list.ToArray());
            }
        }

        /// <summary>
        /// Gets or sets whether tablix rows in group must be kept together.
        /// </summary>
        public bool KeepTogether { get; set; }
        /// <summary>
        /// Gets or sets whether orphaned headers of the group should be prevented from printing.
        /// </summary>
        public bool PreventOrphanedHeader { get; set; }

        string IScopeDefinition.ScopeName
        {
            // Empty name when Grouping is null.
            get { return Grouping == null ? string.Empty : Grouping.Name; }
        }

        IScopeDefinition IScopeDefinition.ParentScope
        {
            // Parent scope is the previous group in the table. The first group's parent is the
            // table itself. Example: for groups [A, B], B gives A and A gives the table. Outside a
            // table the result is null.
            get
            {
                var parent = Parent as Table;
                if (parent != null)
                {
                    int myGroupIndex = parent.TableGroups != null ? parent.TableGroups.IndexOf(this) : -1;
                    if (myGroupIndex > 0)
                        return parent.TableGroups[myGroupIndex - 1];
                }
                return parent;
            }
        }

        /// <summary>
        /// The next group comes first, then scope-defining items from this group's header and
        /// footer rows. Groups therefore form a chain below the table.
        /// </summary>
        IEnumerable IScopeDefinition.ChildScopes
        {
            get
            {
                var result = new List<IScopeDefinition>();
                var nextTableGroup = GetNextTableGroup();
                if (nextTableGroup != null)
                {
                    result.Add(nextTableGroup);
                }
                foreach (var child in ((IScopeDefinition)this).ReportItemsInScope)
                {
                    if (child is IScopeDefinition)
                        result.Add(child as IScopeDefinition);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the group after this one in the owning table, or null for the last group or when
        /// Parent is not a Table.
        /// </summary>
        private TableGroup GetNextTableGroup()
        {
            TableGroup result = null;
            var parent = Parent as Table;
            if (parent != null)
            {
                int index = parent.TableGroups.IndexOf(this) + 1;
                if (index >= 0 && index < parent.TableGroups.Count)
                {
                    result = parent.TableGroups[index];
                }
            }

            return result;
        }

        IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get
            {
                List<ReportItem> result = new List<ReportItem>();
                // A null Header or Footer, which their setters accept, contributes no items.
                if (Header != null)
                foreach (var reportItem in TableRowCollection.ReportItemsFromTableRows(Header.TableRows))
                {
                    result.Add(reportItem);
                }
                if (Footer != null)
                foreach (var reportItem in TableRowCollection.ReportItemsFromTableRows(Footer.TableRows))
                {
                    result.Add(reportItem);
                }
                return result;
            }
        }

        /// <inheritdoc />
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var entries = new List<ValidationEntry>();
            // Error when the grouping is missing, unnamed, or has no usable expression (same rule
            // as IsNullOrEmptyGroupExpression). Otherwise the grouping runs its own checks.
            if (Grouping == null || string.IsNullOrEmpty(Grouping.Name) || IsNullOrEmptyGroupExpression())
            {
                var ex = ValidationReportException.MissingRequiredElement(this.GetType().Name, "Grouping");
                entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }
            else if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0 || Grouping.Filters.Count > 0)
            {
                entries.AddRange(Grouping.Validate(context));
            }
            // Visibility is optional; sorting is always validated.
            if (Visibility != null)
                entries.AddRange(Visibility.Validate(context));
            entries.AddRange(_sorting.Validate(context));
            return entries.ToArray();
        }

        private bool IsNullOrEmptyGroupExpression()
        {
            // Empty means no grouping, no expressions, or a single empty-string expression.
            return Grouping == null || (Grouping.GroupExpressions.Count == 0 ||
                    (Grouping.GroupExpressions.Count == 1 && Grouping.GroupExpressions[0].IsEmptyString));
        }

        internal ExpressionInfo[] GetExpressions()
        {
            // Order: hidden expression (EmptyString when Visibility is null), sort expressions,
            // grouping, header, footer. Nulls are kept here; Table.GetExpressions removes them
            // after collecting.
            return new[] { Visibility?.Hidden ?? ExpressionInfo.EmptyString }.Concat(Sorting.Select(s => s.SortExpression)).Concat(Grouping?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>()).Concat(Header?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>()).Concat(Footer?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>()).ToArray();
        }
    }
}
