using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A tabular representation of data in a dataset.
    /// </summary>
    [ResourceDisplayName("TableDisplayName"), ToolboxItem(false)]
    public sealed class Table : DataRegion, IReportComponentContainer
    {
        private int _frozenRows;
        private int _frozenColumns;

        /// <summary>
        /// Constructor.
        /// </summary>
		public Table()
            : base()
        {
            // Groups added later get this table as Parent through this handler. The initial
            // sections get it set directly below.
            _tableGroups.ItemAdded += _tableGroups_ItemAdded;
            _header.Parent = this;
            _footer.Parent = this;
            _details.Parent = this;
        }

        /// <summary>
        /// An integer indicating the number of header rows to pin when scrolling.
        /// </summary>
        public int FrozenRows
        {
            get { return _frozenRows; }
            set
            {
                Validator2.ValidateInteger(value);
                _frozenRows = value;
            }
        }

        /// <summary>
        /// An integer indicating the number of columns to pin when scrolling.
        /// </summary>
        public int FrozenColumns
        {
            get { return _frozenColumns; }
            set
            {
                Validator2.ValidateInteger(value);
                _frozenColumns = value;
            }
        }

        private void _tableGroups_ItemAdded(object sender, ItemEventArgs<TableGroup> e)
        {
            e.Value.Parent = this;
        }

        /// <summary>
        /// Collection of <see cref="TableColumn"/>.
        /// </summary>
        private readonly TableColumnCollection _tableColumns = new TableColumnCollection();

        /// <summary>
        /// Collection of <see cref="TableColumn"/>.
        /// </summary>
        public TableColumnCollection TableColumns => _tableColumns;

        /// <summary>
        /// Defines a collection of <see cref="TableRow"/> items that appear before the body of the table.
        /// </summary>
        private Header _header = new Header();

        /// <summary>
        /// Defines a collection of <see cref="TableRow"/> items that appear before the body of the table.
        /// </summary>
        public Header Header
		{
			get { return _header; }
			set
			{
				// A null value is stored as it is. Validation, Components and GetExpressions all
				// treat a null section as empty.
				_header = value;
				if (_header != null)
				{
					_header.Parent = this;
				}
			}
		}

        /// <summary>
        /// Collection of <see cref="TableGroup"/> items.
        /// </summary>
        private readonly TableGroupCollection _tableGroups = new TableGroupCollection();

        /// <summary>
        /// Collection of <see cref="TableGroup"/> items.
        /// </summary>
		public TableGroupCollection TableGroups => _tableGroups;

        /// <summary>
        /// Defines a collection of <see cref="TableRow"/> items that are repeated for each row of data, unless <see cref="Visibility"/> specified otherwise.
        /// </summary>
        private Details _details = new Details();

        /// <summary>
        /// Defines a collection of <see cref="TableRow"/> items that are repeated for each row of data, unless <see cref="Visibility"/> specified otherwise.
        /// </summary>
        public Details Details
		{
			get { return _details; }
			set
			{
				_details = value;
				if (_details != null)
				{
					_details.Parent = this;
				}
			}
		}

        /// <summary>
        /// Defines a collection of <see cref="TableRow"/> items that appear after the body of the table.
        /// </summary>
        private Footer _footer = new Footer();

        /// <summary>
        /// Defines a collection of <see cref="TableRow"/> items that appear after the body of the table.
        /// </summary>
        public Footer Footer
		{
			get { return _footer; }
			set
			{
				_footer = value;
				if (_footer != null)
				{
					_footer.Parent = this;
				}
			}
		}

        private string _detailDataElementName = "";

        /// <summary>
        /// Name for data elements returned by the dataset query. The default name is Details. This element appears under the Fields element under the DataRegion XML node. 
        /// </summary>
        public string DetailDataElementName
        {
            get { return _detailDataElementName; }
            set
            {
                // Null becomes an empty string, so readers never see null.
                if (value == null)
                {
                    value = "";
                }
                _detailDataElementName = value;
            }
        }

        private string _detailDataCollectionName = "";

        /// <summary>
        /// Name for data elements detail grouping. The default name is Items. This element appears under the DataElementName element under the DataRegion XML node.
        /// </summary>
        public string DetailDataCollectionName
        {
            get { return _detailDataCollectionName; }
            set
            {
                if (value == null)
                {
                    value = "";
                }
                _detailDataCollectionName = value;
            }
        }

        private DataElementOutput _detailDataElementOutput = DataElementOutput.Output;
        /// <summary>
        /// Name for output type for the column for grouping elements values. 
        /// </summary>
        public DataElementOutput DetailDataElementOutput
        {
            get { return _detailDataElementOutput; }
            set
            {
                Validator2.ValidateEnum(value, typeof(DataElementOutput));
                _detailDataElementOutput = value;
            }
        }

        internal bool FillPage { get; set; }

        /// <summary>
        /// Whether to collapse empty sections of the table on subsequent pages.  For example, when a report is printed on multiple pages, you might not want to repeat table column headings on subsequent pages.
        /// </summary>
        public bool RepeatToFill { get; set; }

        private bool _preventOrphanedFooter = true;

        /// <summary>
        /// Whether to print table footer on a new page even if there is enough room on the current page. This can prevent orphaned footers.
        /// </summary>
        public bool PreventOrphanedFooter
        {
            get { return _preventOrphanedFooter; }
            set
            {
                // The guard changes nothing beyond skipping a same-value write.
                if (_preventOrphanedFooter != value)
                {
                    _preventOrphanedFooter = value;
                }
            }
        }

		/// <summary>
		/// Collection of the report items inside of the body and row groups headers and footers.
		/// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                List<IReportComponent> components = new List<IReportComponent>();
                // A section goes into the list only while its Parent is set, so a section whose
                // Parent has been cleared is left out. Table groups are always added, in
                // collection order, between the header and the details.
                if (_header != null && _header.Parent != null)
                {
                    components.Add(_header);
                }

                for (int i = 0; i < _tableGroups.Count; i++)
                {
                    components.Add(_tableGroups[i]);
                }

                if (_details != null && _details.Parent != null)
                {
                    components.Add(_details);
                }

                if (_footer != null)
                {
                    if (_footer.Parent != null)
                    {
                        components.Add(_footer);
                    }
                }

                return new ReportComponentCollection(components.ToArray());
            }
        }

		/// <see cref="ValidationEntry"/>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

            var errors = new List<ValidationEntry>();

			// Validate presence of TableColumns
			if (TableColumns.Count == 0)
			{
				string message = string.Format(Resources.MissingRequiredElement, "Table", "TableColumns");
				errors.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

            // This is an error only when all three sections are empty or missing. One non-empty
            // section is enough.
            if ((Header == null || Header.TableRows.Count == 0) &&
                (Footer == null || Footer.TableRows.Count == 0) &&
                (Details == null || Details.TableRows.Count == 0))
            {
                string message = string.Format(Resources.InvalidTableControlNoSections, Name);
                errors.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }


			// PageBreakAtStart/End not supported when no Details rows and only grouping.
            if (Details == null ||
                (Details.TableRows.Count == 0))
            {
                bool foundGroupPageBreak = false;
                bool foundGroupHeaderFooter = false;
                foreach (TableGroup g in TableGroups)
                {
                    if (g.Grouping.PageBreakAtEnd || g.Grouping.PageBreakAtStart)
                        foundGroupPageBreak = true;
                    if ((g.Header != null && g.Header.TableRows.Count > 0) || (g.Footer != null && g.Footer.TableRows.Count > 0))
                        foundGroupHeaderFooter = true;
                }
                if (foundGroupPageBreak && !foundGroupHeaderFooter)
                {
                    string warning = string.Format(Resources.TableGroupingPageBreaksIgnored, Name);
                    errors.Add(new ValidationEntry(Severity.Information, warning, new InvalidOperationException(warning), this));
                }
            }

			// Validate TableRows and TableCells
            int tableColumnCount = TableColumns.Count;
            if (Details != null)
                foreach (TableRow row in Details.TableRows)
                {
                    errors.AddRange(row.Validate(context));
                    // Spans are only summed when the cell count differs from the column count, so
                    // a row with exactly one cell per column is accepted without adding up its
                    // spans.
                    if (tableColumnCount != row.TableCells.Count)
                    {
                        int colSpan = 0;
                        foreach (TableCell cell in row.TableCells)
                        {
                            // A ColSpan of 0 or 1 counts as one column; larger values count their
                            // full width. Example: with 4 columns, cells with spans 2, 1 and 1 add
                            // up to 4 and pass, while spans 2 and 3 add up to 5 and raise an
                            // error.
                            if (cell.ColSpan == 0 || cell.ColSpan == 1)
                                colSpan += 1;
                            else
                                colSpan += cell.ColSpan;
                        }
                        if (colSpan != tableColumnCount)
                        {
                            string message = string.Format(Resources.InvalidNumberOfTableCells, Name);
                            errors.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                        }
                    }
                }
            if (Details?.Grouping != null)
            {
                // A detail grouping with expressions but no name is an error. An unnamed grouping
                // whose expressions are absent, or are a single empty string, raises nothing here.
                if (Details.Grouping.Name.Length == 0 && !IsNullOrEmptyGroupExpression())
                {
                    string message = string.Format(Resources.InvalidTableDetailGrouping, Name);
                    errors.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }

                // The grouping's own validation runs only when it has both a name and a non-empty
                // expression, so an unnamed or expressionless grouping adds no entries of its own.
                if (Details.Grouping.Name.Length > 0 && !IsNullOrEmptyGroupExpression())
                {
                    errors.AddRange(Details.Grouping.Validate(context));
                }
            }

            // A missing detail grouping is reported the same way as an unnamed one.
            if (ReportValidationHelpers.ContainsDataRegionOrOverflowPlaceHolder(Details) && (Details.Grouping == null || Details.Grouping.Name.Length == 0))
            {
                string message = string.Format(Resources.DataRegionWithNoGrouping, Name);
                errors.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }

            string newSectionRuleId;
            // When this table starts a new section itself, an enclosing section container or any
            // group that also sets NewSection yields an information entry. Otherwise, more than
            // one group setting NewSection yields a single entry.
            if (NewSection)
            {
                newSectionRuleId = ReportValidationHelpers.GetNewSectionNameFromContainer(this);
                if (!string.IsNullOrEmpty(newSectionRuleId))
                {
                    var message = string.Format(Resources.ChildDataRegionHasNewSectionSet, Name, newSectionRuleId);
                    errors.Add(new ValidationEntry(Severity.Information, message, this));
                }
                if (Details != null && Details.Grouping != null && Details.Grouping.NewSection)
                {
                    var message = string.Format(Resources.ChildGroupHasNewSectionSet, Name, Details.Grouping.Name);
                    errors.Add(new ValidationEntry(Severity.Information, message, this));
                }
                foreach (TableGroup tableGroup in _tableGroups)
                {
                    var grouping = tableGroup.Grouping;
                    if (grouping.NewSection)
                    {
                        var message = string.Format(Resources.ChildGroupHasNewSectionSet, Name, grouping.Name);
                        errors.Add(new ValidationEntry(Severity.Information, message, this));
                    }
                }
            }
            else
            {
                // The detail grouping and every table group each add one to the count when they
                // set NewSection. Example: detail plus one table group gives 2, which is reported.
                var singleNewSectionsCount = (Details != null && Details.Grouping != null && Details.Grouping.NewSection) ? 1 : 0;
                foreach (TableGroup tableGroup in _tableGroups)
                {
                    if (tableGroup.Grouping != null && tableGroup.Grouping.NewSection)
                    {
                        singleNewSectionsCount++;
                    }
                }
                if (singleNewSectionsCount > 1)
                {
                    string message = string.Format(Resources.SeveralGroupsHasNewSectionSet, Name);
                    errors.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }

            // A table inside a fixed page gets an information entry when it sets its own page
            // breaks.
            if (ReportValidationHelpers.IsInsideFixedPage(this))
            {
                if (PageBreakAtEnd || PageBreakAtStart)
                {
                    string message =
                        string.Format(Resources.PageBreaksIgnored, GetType(), Name);
                    errors.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }

            // Base data region entries come last, after all table-specific entries.
            errors.AddRange(base.Validate(context));
			return errors.ToArray();
		}

        private bool IsNullOrEmptyGroupExpression()
        {
            // The grouping counts as empty when Details, its Grouping or its expression list is
            // missing, or when the only expression is an empty string. Two or more expressions
            // never count as empty.
            if (Details == null ||
                Details.Grouping == null ||
                Details.Grouping.GroupExpressions.Count == 0)
                return true;
            if (Details.Grouping.GroupExpressions.Count == 1)
                return Details.Grouping.GroupExpressions[0].IsEmptyString;
            return false;
        }

        public override ExpressionInfo[] GetExpressions()
        {
            // Order of results: base expressions, header, details, footer, each table group, then
            // each column's Hidden expression. Nulls, including missing Hidden expressions, are
            // dropped at the end.
            var rowExpressions = base.GetExpressions();

            var headerExpressions = this.Header == null ? Enumerable.Empty<ExpressionInfo>() : Header.GetExpressions();
            var bodyExpressions = rowExpressions.Concat(headerExpressions);
            var detailsExpressions = this.Details == null
                ? Enumerable.Empty<ExpressionInfo>()
                : Details.GetExpressions();
            var everything = bodyExpressions.Concat(detailsExpressions);
            var footerExpressions = this.Footer == null ? Enumerable.Empty<ExpressionInfo>() : Footer.GetExpressions();
            return everything.Concat(footerExpressions)
                .Concat(
                    TableGroups.Select(t => t.GetExpressions()).Aggregate(new List<ExpressionInfo>(),
                        (l, e) =>
                        {
                            l.AddRange(e);
                            return l;
                        }))
                .Concat(
                    TableColumns.Select(t => t.Visibility != null ? t.Visibility.Hidden : null).Aggregate(new List<ExpressionInfo>(),
                        (l, e) =>
                        {
                            l.Add(e);

                            return l;
                        })).Where(x => x != null).ToArray();
        }

        public override IEnumerable ChildScopes
        {
            get
            {
                List<IScopeDefinition> result = new List<IScopeDefinition>();
                if (Details != null)
                {
                    result.Add(Details);
                }
                // Only the first table group is added as a child scope. Any further groups are not
                // listed here.
                if (TableGroups.Count > 0)
                {
                    result.Add(TableGroups[0]);
                }
                // Header and footer items that are scopes themselves come after the details and
                // the first group.
                result.AddRange(ReportItemsInScope.OfType<IScopeDefinition>());

                return result;
            }
        }

        public override IEnumerable ReportItemsInScope
        {
            get
            {
                List<ReportItem> items = new List<ReportItem>();

                // Only the header and footer rows are processed here.

                if (this.Header != null)
                {
                    foreach (ReportItem ri in TableRowCollection.ReportItemsFromTableRows(this.Header.TableRows))
                    {
                        items.Add(ri);
                    }
                }

                if (this.Footer != null)
                {
                    foreach (ReportItem ri in TableRowCollection.ReportItemsFromTableRows(this.Footer.TableRows))
                    {
                        items.Add(ri);
                    }
                }

                return items;
            }
        }
    }

    /// <summary>
    /// Defines an individual cell within a <see cref="TableRow">Table Row</see>.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TableCell : ReportComponentContainer, IValidateable
	{
        private MergePolicy _autoMergeMode;
        public MergePolicy AutoMergeMode
        {
            get { return _autoMergeMode; }
            set { _autoMergeMode = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TableCell() : base()
        {
        }

		private int _colspan = 1;
		/// <summary>
		/// How many columns the cell spans.<br/>
		/// Default value is 1. If value provided is out of range, exception should be thrown.<br/>
		/// We cannot throw an exception if the value is greater than the number of columns in its containing table, since <see cref="Table" /> is responsible for validating its contents.<br/>
		/// Validation should warn if combination of Colspan for cells in a table row is greater than the number of table columns.
		/// </summary>
		public int ColSpan
		{
			get { return _colspan; }
			set
			{
				// Values below 1 are rejected here. The check against the table's column count is
				// left to Table.Validate.
				Validator2.ValidateInteger(value, 1, Int32.MaxValue);
				_colspan = value;
			}
		}

		private int _rowspan = 1;
		/// <summary>
		/// How many rows the cell vertically spans.<br/>
		/// Default value is 1. Values less than 1 should raise an exception.
		/// </summary>
		public int RowSpan
		{
			get { return _rowspan; }
			set
			{
				// Values below 1 are rejected. No upper bound is checked against the number of
				// rows.
				Validator2.ValidateInteger(value, 1, Int32.MaxValue);
				_rowspan = value;
			}
		}

		/// <see cref="ValidationEntry"/>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

            var errors = new List<ValidationEntry>();

			// At most one item is allowed; an empty cell is a valid placeholder.
			if (this.ReportItems.Count > 1)
			{
				string message = Resources.InvalidTableCellReportItems;
                errors.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

            return errors.ToArray();
		}
	}

	/// <summary>
	/// Width and visibility of an individual Table Column.
	/// </summary>
	public sealed class TableColumn
	{
		/// <summary>
		/// Constructor
		/// </summary>
        public TableColumn() : base()
        {
        }

        private Length _width;
		/// <summary>
		/// The width of the report item, such as a rectangle or table column.
		/// </summary>
		public Length Width
		{
			get { return _width; }
			set { Validator2.ValidateLength(value);
				_width = value;
			}
		}

        private Visibility _visibility = new Visibility();
		public Visibility Visibility
		{
			get { return _visibility; }
            set { _visibility = value; }
        }

        public bool FixedHeader { get; set; }
	}
}
