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
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// A container defining a group of related report items. Items are placed as tables cells in the designer,
    /// the styling of items is done by selecting a range of cells and setting a property for that range.
    /// Table differs from the Matrix container in the respect that the table supports visible columns, provides more control of headers, footers and grouping.
    /// </summary>
    [DisplayNameKey("TableDisplayName")]
    [ToolboxItem(false)]
    public sealed class Table : DataRegion, IReportComponentContainer
    {
        /// <summary>
        /// Gets or sets whether orphaned footers of the table should be prevented from printing.
        /// </summary>
        public bool PreventOrphanedFooter { get; set; } = true;

        /// <summary>
        /// Initializes new instance of Table.
        /// </summary>
        public Table()
            : base()
        {
            // Every group added later gets this table as Parent; TableGroup scope navigation casts
            // Parent to Table and finds nothing without it. The default sections get Parent here
            // so Components lists them.
            _tableGroups.ItemAdded += _tableGroups_ItemAdded;
            _header.Parent = this;
            _footer.Parent = this;
            _details.Parent = this;
        }
        private int _frozenRows;
        /// <summary>
        /// Gets or sets a constant whose value specifies the number of rows to freeze at the top of the table on each page.
        /// </summary>
        public int FrozenRows
        {
            get { return _frozenRows; }
            set { _frozenRows = ArgumentValidator.ValidateInteger(value); }
        }
        private int _frozenColumns;
        /// <summary>
        /// Gets or sets the number of columns to freeze at the top of the table on each page.
        /// </summary>
        public int FrozenColumns
        {
            get { return _frozenColumns; }
            set { _frozenColumns = ArgumentValidator.ValidateInteger(value); }
        }
        /// <summary>
        /// Handler for TableGroups.ItemAdded. It runs once per added group and overwrites any
        /// Parent the group already had.
        /// </summary>
        private void _tableGroups_ItemAdded(object sender, ItemChangeArgs<TableGroup> e)
        {
            e.Value.Parent = this;
        }

        readonly TableColumnCollection _tableColumns = new TableColumnCollection();
        /// <summary>
        /// Gets the collection defining the individual table columns.
        /// </summary>
        public TableColumnCollection TableColumns
        {
            get { return _tableColumns; }
        }

        Header _header = new Header();
        /// <summary>
        /// Gets or sets the table header. Table header contains settings for the header row, group header rows are described in TableGroup.
        /// </summary>
        public Header Header
        {
            get { return _header; }
            set { _header = this.SetParent(value); }
        }

        /// <summary>
        /// Null passes through unchanged, so assigning null to Header, Details or Footer removes
        /// that section. Validate and GetExpressions treat a null section as one with no rows.
        /// </summary>
        private T SetParent<T>(T item) where T : ReportComponent
        {
            if (item != null)
                item.Parent = this;
            return item;
        }

        readonly TableGroupCollection _tableGroups = new TableGroupCollection();
        /// <summary>
        /// Gets the collection of table groups. Table groups define the row grouping for the table, there must be at least one table group.
        /// </summary>
        public TableGroupCollection TableGroups
        {
            get { return _tableGroups; }
        }

        Details _details = new Details();
        /// <summary>
        /// Gets or sets the details. Details describe how each published record is to be displayed as a row in a table. The details must contain one TableRow.
        /// Detail can be sorted and grouped.
        /// </summary>
        public Details Details
        {
            get { return _details; }
            set { _details = this.SetParent(value); }
        }

        Footer _footer = new Footer();
        /// <summary>
        /// Gets or sets the footer. The footer defines the data displayed in the AR footer if any.
        /// </summary>
        public Footer Footer
        {
            get { return _footer; }
            set { _footer = this.SetParent(value); }
        }

        private string _detailDataElementName = "";
        /// <summary>
        /// Gets or sets the name for each published XML element. Name is Item if unspecified.
        /// </summary>
        public string DetailDataElementName
        {
            get { return _detailDataElementName; }
            // Null is stored as "", so readers never see null.
            set { _detailDataElementName = value ?? ""; }
        }

        private string _detailDataCollectionName = "";
        /// <summary>
        /// Gets or sets the name for the XML element containing the published detail records.
        /// </summary>
        public string DetailDataCollectionName
        {
            get { return _detailDataCollectionName; }
            // Null is stored as "", as for DetailDataElementName.
            set { _detailDataCollectionName = value ?? ""; }
        }

        private DataElementOutput _detailDataElementOutput = DataElementOutput.Output;
        /// <summary>
        /// Gets or sets the XML output for detail records. Can be Element, Attribute, CData or NoOutput. If unspecified, Element is assumed.
        /// </summary>
        public DataElementOutput DetailDataElementOutput
        {
            get { return _detailDataElementOutput; }
            set { _detailDataElementOutput = ArgumentValidator.Validate<DataElementOutput>(value); }
        }

        internal bool FillPage { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating in the inner dimension whether fill the remaining space of the container with empty rows. If not set, the detail rows are repeated until
        /// the container is filled.
        /// </summary>
        [Obsolete("This property is obsolete. Use RepeatBlankRows instead.")]
        public bool RepeatToFill
        {
            // True only when RepeatBlankRows is not None. Setting true switches None to FillPage
            // but keeps any other non-None mode; setting false always resets to None.
            get { return RepeatBlankRows != RepeatBlankRows.None; }
            set
            {
                if (value && RepeatBlankRows == RepeatBlankRows.None)
                    RepeatBlankRows = RepeatBlankRows.FillPage;
                if (!value && RepeatBlankRows != RepeatBlankRows.None)
                    RepeatBlankRows = RepeatBlankRows.None;
            }
        }
        /// <summary>
        /// Gets or sets a flag indicating in the inner dimension whether fill the remaining space of the container with empty rows.
        /// </summary>
        public RepeatBlankRows RepeatBlankRows { get; set; }
        /// <summary>
        /// Gets or sets whether orphaned headers of the table should be prevented from printing.
        /// </summary>
        public bool PreventOrphanedHeader { get; set; }
        /// <summary>
        /// ReportComponentCollection containing all inner report components without row and column headers
        /// </summary>
        public ReportComponentCollection Components
        {
            // Order is header, groups in list order, details, footer. A section is listed only
            // while its Parent is set; groups are always listed.
            get
            {
                var list = new List<IReportComponent>();
                if (_header != null && _header.Parent != null)
                    list.Add(_header);
                for (int i = 0; i < _tableGroups.Count; i++)
                {
                    list.Add(_tableGroups[i]);
                }
                if (_details != null && _details.Parent != null)
                    list.Add(_details);
                if (_footer != null && _footer.Parent != null)
                    list.Add(_footer);
                return new ReportComponentCollection(list.ToArray());
            }
        }
        /// <inheritdoc />
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var entries = new List<ValidationEntry>();

            // A table with no columns is an error, whatever rows it has.
            if (TableColumns.Count == 0)
            {
                var ex = ValidationReportException.MissingRequiredElement(this.GetType().Name, "TableColumns");
                entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }
            // Error only when all three sections are null or have no rows. One non-empty section
            // is enough.
            if ((Header == null || Header.TableRows.Count == 0) && (Footer == null || Footer.TableRows.Count == 0) && (Details == null || Details.TableRows.Count == 0))
            {
                var message = string.Format(Resources.InvalidTableControlNoSections, Name);
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }

            // Without detail rows, a group page break has nothing to split unless some group has
            // header or footer rows. In that case one information entry reports the breaks as
            // ignored, however many groups set them.
            if (Details == null || Details.TableRows.Count == 0)
            {
                bool hasBreakLocation = false;
                bool hasHeaderOrFooter = false;
                foreach (TableGroup tg in TableGroups)
                {
                    if (tg.Grouping.PageBreak.BreakLocation != BreakLocation.None)
                        hasBreakLocation = true;
                    if ((tg.Header != null && tg.Header.TableRows.Count > 0) ||
                         (tg.Footer != null && tg.Footer.TableRows.Count > 0))
                        hasHeaderOrFooter = true;
                }
                if (hasBreakLocation && !hasHeaderOrFooter)
                {
                    var message = string.Format(Resources.TableGroupingPageBreaksIgnored, Name);
                    entries.Add(new ValidationEntry(Severity.Information, message, new InvalidOperationException(message), this));
                }
            }

            if (Details != null && Details.Grouping != null)
            {
                // Detail grouping with expressions but no name is an error. With both, the
                // grouping validates itself. With no usable expression, nothing is reported, named
                // or not.
                if (Details.Grouping.Name.Length == 0 && !IsNullOrEmptyGroupExpression())
                {
                    var message = string.Format(Resources.InvalidTableDetailGrouping, Name);
                    entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }
                else if (Details.Grouping.Name.Length > 0 && !IsNullOrEmptyGroupExpression())
                {
                    entries.AddRange(Details.Grouping.Validate(context));
                }
            }

            // While the table itself starts a new section, each child data region or group that
            // also sets NewSection gets an information entry.
            if (NewSection)
            {
                var groupName = ReportComponentChecks.GetFirstNewSectionNameInContainer(this);
                if (!string.IsNullOrEmpty(groupName))
                {
                    var message = string.Format(Resources.ChildDataRegionHasNewSectionSet, Name, groupName);
                    entries.Add(new ValidationEntry(Severity.Information, message, this));
                }
                if (Details != null && Details.Grouping != null && Details.Grouping.NewSection)
                {
                    var message = string.Format(Resources.ChildGroupHasNewSectionSet, Name, Details.Grouping.Name);
                    entries.Add(new ValidationEntry(Severity.Information, message, this));
                }

                foreach (TableGroup tableGroup in TableGroups)
                {
                    var tableGroupGrouping = tableGroup.Grouping;
                    if (tableGroupGrouping.NewSection)
                    {
                        var message = string.Format(Resources.ChildGroupHasNewSectionSet, Name, tableGroupGrouping.Name);
                        entries.Add(new ValidationEntry(Severity.Information, message, this));
                    }
                }
            }
            else
            {
                // Otherwise NewSection is counted over the detail grouping and all groups.
                // Example: details plus one group set gives 2, so one notice; a single one gives
                // no entry.
                int counter = ((Details != null && Details.Grouping != null && Details.Grouping.NewSection) ? 1 : 0);

                foreach (TableGroup tableGroup in TableGroups)
                {
                    if (tableGroup.Grouping != null && tableGroup.Grouping.NewSection)
                        counter++;
                }

                if (counter > 1)
                {
                    var message = string.Format(Resources.SeveralGroupsHasNewSectionSet, Name);
                    entries.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }

            // Page breaks on a table inside a fixed page give a notice, not an error.
            if (ReportComponentChecks.IsInFixedPage(this) && (PageBreakAtEnd || PageBreakAtStart))
            {
                var message = string.Format(Resources.PageBreaksIgnored, this.GetType(), Name);
                entries.Add(new ValidationEntry(Severity.Information, message, this));
            }

            // Base-class entries come after this table's own entries.
            entries.AddRange(base.Validate(context));
            return entries.ToArray();
        }

        /// <summary>
        /// Empty means no details, no grouping, no expressions, or exactly one expression that is
        /// the empty string. Two empty-string expressions do not count as empty.
        /// </summary>
        private bool IsNullOrEmptyGroupExpression()
        {
            return Details == null || Details.Grouping == null ||
                    (Details.Grouping.GroupExpressions.Count == 0 ||
                    (Details.Grouping.GroupExpressions.Count == 1 && Details.Grouping.GroupExpressions[0].IsEmptyString));
        }

        /// <inheritdoc />
        public override ExpressionInfo[] GetExpressions()
        {
            // Order: base, header, details, footer, each group's expressions, one hidden
            // expression per column, then MaxDetailsPerPage. A column without Visibility or Hidden
            // gives ExpressionInfo.EmptyString. Nulls, such as an unset MaxDetailsPerPage, are
            // dropped at the end.
            return base.GetExpressions()
                .Concat(Header?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(Details?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(Footer?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
                .Concat(TableGroups.Select(t => t.GetExpressions()).Aggregate(new List<ExpressionInfo>(), (l, e) => { l.AddRange(e); return l; }))
                .Concat(TableColumns.Select(t => t.Visibility?.Hidden ?? ExpressionInfo.EmptyString)
                    .Aggregate(new List<ExpressionInfo>(), (l, e) => { l.Add(e); return l; }))
                .Concat(new[] { MaxDetailsPerPage })
                .Where(x => x != null)
                .ToArray();
        }

        /// <summary>
        /// Gets or sets the max rows count that is printed on a page. Only valid for this Table.
        /// </summary>
        public ExpressionInfo MaxDetailsPerPage { get; set; }
        /// <inheritdoc />
        public override IEnumerable ChildScopes
        {
            // Only the first group is a direct child scope. Later groups are reached through each
            // group's own ChildScopes, one after another. Scope items from the table header and
            // footer follow.
            get
            {
                var result = new List<IScopeDefinition>();
                if (Details != null)
                {
                    result.Add(Details);
                }
                if (TableGroups.Count > 0)
                {
                    result.Add(TableGroups[0]);
                }
                result.AddRange(ReportItemsInScope.OfType<IScopeDefinition>());
                return result;
            }
        }

        /// <inheritdoc />
        public override IEnumerable ReportItemsInScope
        {
            // Only items in the table header and footer rows. Detail rows are not included, and
            // group header and footer items belong to their TableGroup's scope.
            get
            {
                List<ReportItem> result = new List<ReportItem>();
                if (Header != null)
                {
                    foreach (var reportItem in TableRowCollection.ReportItemsFromTableRows(Header.TableRows))
                    {
                        result.Add(reportItem);
                    }
                }

                if (Footer != null)
                {
                    foreach (var reportItem in TableRowCollection.ReportItemsFromTableRows(Footer.TableRows))
                    {
                        result.Add(reportItem);
                    }
                }
                return result;
            }
        }
    }
}
