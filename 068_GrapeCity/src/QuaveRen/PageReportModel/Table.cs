using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a visible region that contains other report items.
	/// </summary>
	[ResourceDisplayName("TableDisplayName")]
	[ToolboxItem(false)]
	public sealed class Table : DataRegion, IReportComponentContainer
	{
		#region Fields (11)

		private int _frozenRows;
		private int _frozenColumns;
		private readonly TableColumnCollection _tableColumns = new TableColumnCollection();
		private Header _header = new Header();
		private readonly TableGroupCollection _tableGroups = new TableGroupCollection();
		private Details _details = new Details();
		private Footer _footer = new Footer();
		private string _detailDataElementName = "";
		private string _detailDataCollectionName = "";
		private DataElementOutput _detailDataElementOutput = DataElementOutput.Output;
		private bool _preventOrphanedFooter = true;

		#endregion

		#region Constructors (1)

		/// <summary>
		/// Represents a visible region that contains other report items.
		/// </summary>
		public Table()
		{
			// Every group added later has its Parent set to this table by the handler.
			_tableGroups.ItemAdded += _tableGroups_ItemAdded;

			// The default header, footer and details are parented here because their setters,
			// which normally do this, are bypassed by the field initializers.
			_header.Parent = this;
			_footer.Parent = this;
			_details.Parent = this;
		}

		#endregion

		#region Properties (14)

		/// <summary>
		/// Gets or sets the number of frozen table header rows. The default value is 0.
		/// </summary>
		public int FrozenRows
		{
			get
			{
				return _frozenRows;
			}
			set
			{
				Validator2.ValidateInteger(value);

				_frozenRows = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of frozen table header columns. The default value is 0.
		/// </summary>
		public int FrozenColumns
		{
			get
			{
				return _frozenColumns;
			}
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
		/// Gets a list of <see cref="TableColumn"/> objects in this table region. 
		/// </summary>
		public TableColumnCollection TableColumns
		{
			get { return _tableColumns; }
		}

		/// <summary>
		/// Gets or sets a <see cref="Header"/> object in this table region.
		/// </summary>
		public Header Header
		{
			get
			{
				return _header;
			}
			set
			{
				_header = value;

			    // Null is allowed and leaves the table without a header. Components, expressions
			    // and scopes all treat it as absent.
			    if(_header != null)
				    _header.Parent = this;
			}
		}

		/// <summary>
		/// Gets a list of nested table groups <see cref="TableGroup"/> in this table region.
		/// </summary>
		public TableGroupCollection TableGroups
		{
			get { return _tableGroups; }
		}

		/// <summary>
		/// Gets or sets a <see cref="Details"/> object for the details rows in this table.
		/// </summary>
		public Details Details
		{
			get
			{
				return _details;
			}
			set
			{
				_details = value;

			    if(_details != null)
				    _details.Parent = this;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="Footer"/> object for the footer rows in this table region.
		/// </summary>
		public Footer Footer
		{
			get
			{
				return _footer;
			}
			set
			{
				_footer = value;

			    if(_footer != null)
				    _footer.Parent = this;
			}
		}


		/// <summary>
		/// Gets or sets an expression that evaluates the name of the data element in the data result set that corresponds to one row of data in this table region.
		/// </summary>
		public string DetailDataElementName
		{
			get
			{
				return _detailDataElementName;
			}
			set
			{
				// Null is stored as an empty string, so readers never see null.
				_detailDataElementName = value ?? "";
			}
		}

		/// <summary>
		/// Gets or sets an expression that evaluates the name of the data element in the data result set that corresponds to the collection of child data elements of the data element corresponding to one row of data.
		/// </summary>
		public string DetailDataCollectionName
		{
			get
			{
				return _detailDataCollectionName;
			}
			set
			{
				_detailDataCollectionName = value ?? "";
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether to output the data element specified by DetailDataElementName.
		/// </summary>
		public DataElementOutput DetailDataElementOutput
		{
			get
			{
				return _detailDataElementOutput;
			}
			set
			{
				Validator2.ValidateEnum(value, typeof(DataElementOutput));

				_detailDataElementOutput = value;
			}
		}

		/// <summary>
		/// When true render detail rows as needed to fill the entire page. 
		/// </summary>
		internal bool FillPage { get; set; }

		/// <summary>
		/// When true with FillPage renders footer at bottom of the Table. 
		/// </summary>
		public bool RepeatToFill { get; set; }

		/// <summary>
		/// When true table footer will be moved to the new page leaving maximum number fo Details rows on previous page.
		/// </summary>
		public bool PreventOrphanedFooter
		{
			get { return _preventOrphanedFooter; }
			set
			{
				// The guard does not change the outcome, since assigning the same value has the
				// same effect.
				if(_preventOrphanedFooter != value)
				{
					_preventOrphanedFooter = value;
				}
			}
		}

		/// <summary>
		/// Gets the collection of controls contained within the report item object.
		/// </summary>
		public ReportComponentCollection Components
		{
			// A new array is built on each read, so adding to the returned collection does not
			// change the table. Header, details and footer are included only while they still have
			// a parent. Groups are always included, in collection order.
			get
			{
				List<IReportComponent> reportItems = new List<IReportComponent>();
				
				if (_header != null && _header.Parent != null)
				{
					reportItems.Add(_header);
				}

				for (int i = 0; i < _tableGroups.Count; i++)
				{
					reportItems.Add(_tableGroups[i]);
				}

				if (_details != null && _details.Parent != null)
				{
					reportItems.Add(_details);
				}

				if (_footer != null && _footer.Parent != null)
				{
					reportItems.Add(_footer);
				}

				return new ReportComponentCollection(reportItems.ToArray());
			}
		}

		#endregion

		#region Methods (4)

		/// <summary>
		/// Checks this item for any issues and returns an array of validation entries.
		/// </summary>
		/// <param name="context">The context parameters for validation.</param>
		/// <returns>The array of entries with information about any issues.</returns>
		/// <exception cref="ArgumentNullException">Exception occurs if context is null.</exception>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> entries = new List<ValidationEntry>();
			int colCount = TableColumns.Count;
			// A table with no columns is an error, but validation carries on so that every problem
			// is reported in one pass.
			if (colCount == 0)
			{
				var message = String.Format(Resources.NoCountZero, "Table", "TableColumns");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			// The no-rows error is raised only when header, footer and details are all missing or
			// empty. Any one of them having rows is enough.
			if (Header == null || Header.TableRows.Count == 0)
			{
				if (Footer == null || Footer.TableRows.Count == 0)
				{
					if (Details == null || Details.TableRows.Count == 0)
					{
						var message = String.Format(Resources.NoRows, Name);
						entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
					}
				}
			}

			// With no detail rows, a page break on a group only does anything if some group has
			// header or footer rows. Otherwise an information entry is added, not an error.
			if (Details == null || Details.TableRows.Count == 0)
			{
				//check if group header footer
				var pageBreak = false;
				var headreFooter = false;
				foreach (var g in TableGroups)
				{
					if (g.Grouping.PageBreakAtEnd || g.Grouping.PageBreakAtStart)
					{
						pageBreak = true;
					}
					if ((g.Header != null && g.Header.TableRows.Count > 0) ||
						(g.Footer != null && g.Footer.TableRows.Count > 0))
					{
						headreFooter = true;
					}
				}
				if (pageBreak && !headreFooter)
				{
					string message = String.Format(Resources.PageBreakOnNonDetailGroupsOfCollapsedTable, Name);
					entries.Add(new ValidationEntry(Severity.Information, message, new InvalidOperationException(message), this));
				}
			}

			colCount = TableColumns.Count;
			if (Details != null)
			{
				foreach (TableRow detailRow in Details.TableRows)
				{
					entries.AddRange(detailRow.Validate(context));

					// Only rows whose direct cell count differs from the column count are checked
					// further, by summing spans; a matching count is accepted without looking at
					// spans.
					if (colCount != detailRow.TableCells.Count)
					{
						int cols = 0;
						foreach (TableCell cell in detailRow.TableCells)
						{
							// ColSpan 0 is counted as one column. Example: three columns with
							// cells of span 1 and 2 give 1 + 2 = 3 and pass.
							if (cell.ColSpan == 0 || cell.ColSpan == 1)
								cols++;
							else
								cols += cell.ColSpan;
						}

						if (cols != colCount)
						{
							var message = String.Format(Resources.RowCellNoDontMatchTableColumnNo, Name);
							entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
						}
					}
				}

				if (Details.Grouping != null)
				{
					// A detail grouping with expressions must also have a name. A grouping with no
					// expressions, or a single empty one, is skipped whether or not it is named.
					if (Details.Grouping.Name.Length == 0 && !IsNullOrEmptyGroupExpression())
					{
						var message = String.Format(Resources.DetailsGroupCannotTBeNull, Name);
						entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
					}
					else if (Details.Grouping.Name.Length > 0 && !IsNullOrEmptyGroupExpression())
					{
						entries.AddRange(Details.Grouping.Validate(context));
					}
				}
			}

			// A running value in the details needs a named detail grouping; a missing grouping is
			// reported the same way as an unnamed one.
			if (ExpressionValidator.HasRunningValue(Details) && (Details.Grouping == null || Details.Grouping.Name.Length == 0))
			{
				var message = String.Format(Resources.RunningValueHandlerNeedsDetailGroup, Name);
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			// When the table starts a new section, every grouping that also sets NewSection is
			// reported as information, along with any orphaned associated group name.
			if (NewSection)
			{
				//NewSection AssociatedGroup orphaned
				var assocGroup = ExpressionValidator.GetAssociatedOrphanedGroupName(this);
				if (!string.IsNullOrEmpty(assocGroup))
				{
					var message = String.Format(Resources.TableHasNewSectionOrphanedNewSectionGroup, Name, assocGroup);
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}

				if (Details != null && Details.Grouping != null && Details.Grouping.NewSection)
				{
					var message = String.Format(Resources.TableHasNewSectionGroup, Name, Details.Grouping.Name);
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}

				foreach (var tg in _tableGroups)
				{
					var g = tg.Grouping;
					if (g.NewSection)
					{
						var message = String.Format(Resources.TableHasNewSectionGroup, Name, g.Name);
						entries.Add(new ValidationEntry(Severity.Information, message, this));
					}
				}
			}
			else
			{
				// Without NewSection on the table itself, each NewSection grouping (the detail
				// grouping plus the table groups) is counted, and more than one produces an
				// information entry rather than an error.
				var cnt = Details != null && Details.Grouping != null && Details.Grouping.NewSection ? 1 : 0;
				foreach (var tg in _tableGroups)
				{
					if (tg.Grouping != null && tg.Grouping.NewSection)
					{
						cnt++;
					}
				}

				if (cnt > 1)
				{
					var message = String.Format(Resources.MultipleGroupNewSections, Name);
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}
			}

			// Page breaks on a table nested in a tablix are reported as information only.
			if (ExpressionValidator.IsInTablix(this) && (PageBreakAtEnd || PageBreakAtStart))
			{
				string message = string.Format(Resources.PageBreaksBetweenTableAndDetailGroupsInTablix, GetType(), Name);
				entries.Add(new ValidationEntry(Severity.Information, message, this));
			}

			// Base validation is appended last, so table-specific entries come first in the
			// result.
			entries.AddRange(base.Validate(context));

			return entries.ToArray();
		}

		/// <summary>
		/// Returns true when there is no details, no grouping, no expressions, or exactly one
		/// expression that is an empty string. Two or more expressions always count as non-empty,
		/// even if every one is empty.
		/// </summary>
		bool IsNullOrEmptyGroupExpression()
		{
			if (Details != null)
			{
				if (Details.Grouping != null)
				{
					if (Details.Grouping.GroupExpressions.Count == 0)
						return true;
					if (Details.Grouping.GroupExpressions.Count == 1)
						return Details.Grouping.GroupExpressions[0].IsEmptyString;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the expressions associated with this element.
		/// </summary>
		/// <returns>An array of expression information objects</returns>
		public override ExpressionInfo[] GetExpressions()
		{
			return GetAllExpressions()
							.Where(x => x != null)
							.ToArray();
		}

		private IEnumerable<ExpressionInfo> GetAllExpressions()
		{
			// The order is base, header, details, footer, groups, then column visibility. A null
			// header, details or footer contributes nothing instead of throwing.
			return base.GetExpressions()
				.Concat((Header == null) ? Enumerable.Empty<ExpressionInfo>() : Header.GetExpressions())
				.Concat((Details == null) ? Enumerable.Empty<ExpressionInfo>() : Details.GetExpressions())
				.Concat((Footer == null) ? Enumerable.Empty<ExpressionInfo>() : Footer.GetExpressions())
				.Concat(TableGroups.Select(t => t.GetExpressions())
					.Aggregate(new List<ExpressionInfo>(), (l, e) => { l.AddRange(e); return l; }))
				.Concat(TableColumns.Select(t => t.Visibility != null ? t.Visibility.Hidden : null)
					.Aggregate(new List<ExpressionInfo>(), (l, e) => { l.Add(e); return l; }))
				.Where(x => x != null);
		}

		#endregion

		/// <summary>
		/// Gets the child scopes for this scope.
		/// </summary>
		public override IEnumerable ChildScopes
		{
			get
			{
				var result = new List<IScopeDefinition>();
				if (Details != null)
				{
					result.Add(Details);
				}
				if (TableGroups.Count > 0)
				{
					// Only the first table group is added. Deeper groups are expected to be
					// reached through that group's own child scopes.
					result.Add(TableGroups[0]);
				}
				// Items from header and footer rows that are scopes themselves are added after
				// details and groups.
				result.AddRange(ReportItemsInScope.OfType<IScopeDefinition>());

				return result;
			}
		}

		/// <summary>
		/// Gets the report items of the table header and footer rows.
		/// </summary>
		public override IEnumerable ReportItemsInScope
		{
			get
			{
				var result = new List<ReportItem>();
				if (Header != null)
				{
					foreach (ReportItem ri in TableRowCollection.ReportItemsFromTableRows(Header.TableRows))
						result.Add(ri);
				}
				if (Footer != null)
				{
					foreach (ReportItem ri in TableRowCollection.ReportItemsFromTableRows(Footer.TableRows))
						result.Add(ri);
				}
				return result;
			}
		}
	}

	/// <summary>
	/// Represents a table cell.
	/// </summary>
	/// <remarks>
	/// Represents a cell of a table region. 
	/// TableCell element itself can not contain paragraphs or lines. Instead, it can contain one report item, which in turn, 
	/// can contain paragraphs and other report items.
	/// In RDL, cells within rows do not have to be explicitly defined. If a cell is missing, the row definition is assumed 
	/// to contain the minimum number of cells of table column definitions. If a row defines more cells than 
	/// the number of table column definitions, empty columns are assumed. 
	/// The ColSpan and RowSpan elements makes the cell span multiple adjacent cells.
	/// </remarks>
	[ToolboxItem(false)]
	public sealed class TableCell : ReportComponentContainer, IValidateable
	{
		/// <summary>
		/// Gets or sets the automatic merge mode of the cell.
		/// </summary>
		public MergePolicy AutoMergeMode { get; set; }

		#region Fields (2)

		/// <summary>
		/// Spans start at 1. The setters reject values below 1, so a span of 0 can only come from
		/// outside these setters.
		/// </summary>
		private int _colspan = 1;
		private int _rowspan = 1;

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Represents a table cell.
		/// </summary>
		public TableCell()
		{
		}

		#endregion Constructors

		#region Properties (2)

		/// <summary>
		/// Gets or sets the number of adjacent cells to the right of this table cell that are covered by this table cell. 
		/// The value must be between 1 and the number of columns in the table.
		/// </summary>
		/// <value>The number of adjacent cells to the right of this table cell that are covered by this table cell. 
		/// The value must be between 1 and the number of columns in the table.</value>
		/// <exception cref="ArgumentOutOfRangeException">Exception occurs if value is less than 1 or greater than <see cref="Int32.MaxValue"/>.</exception>
		public int ColSpan
		{
			get
			{
				return _colspan;
			}
			set
			{
				Validator2.ValidateInteger(value, 1, Int32.MaxValue);

				_colspan = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of adjacent cells below this table cell that are covered by this table cell. 
		/// The value must 1 or greater.
		/// </summary>
		/// <value>The number of adjacent cells below this table cell that are covered by this table cell. 
		/// The value must 1 or greater.</value>
		/// <exception cref="ArgumentOutOfRangeException">Exception occurs if value is less than 1 or greater than <see cref="Int32.MaxValue"/>.</exception>
		public int RowSpan
		{
			get
			{
				return _rowspan;
			}
			set
			{
				Validator2.ValidateInteger(value, 1, Int32.MaxValue);

				_rowspan = value;
			}
		}

		#endregion Properties

		#region Methods (1)

		/// <summary>
		/// Checks this item for any issues and returns an array of validation entries.
		/// </summary>
		/// <param name="context">The context parameters for validation.</param>
		/// <returns>The array of entries with information about any issues.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			var entries = new List<ValidationEntry>();

			// A cell must hold exactly one report item. Both an empty cell and a cell with several
			// items are errors.
			if (ReportItems.Count != 1)
			{
				string message = Resources.MaxOneChildReportItems;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			return entries.ToArray();
		}

		#endregion Methods
	}

	/// <summary>
	/// Describes the structure and behavior of a column in a table region.
	/// </summary>
	public sealed class TableColumn
	{
		#region Fields (2)

		private Length _width;
		/// <summary>
		/// Each column starts with its own Visibility instance. The setter accepts null.
		/// </summary>
		private Visibility _visibility = new Visibility();

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Describes the structure and behavior of a column in a table region.
		/// </summary>
		public TableColumn()
		{
		}

		#endregion Constructors

		#region Properties (3)

		/// <summary>
		/// Gets or sets the width of the table column.
		/// </summary>
		public Length Width
		{
			get
			{
				return _width;
			}
			set
			{
				Validator2.ValidateLength(value);

				_width = value;
			}
		}

		/// <summary>
		/// Gets or sets a Visibility element that defines properties for hiding and displaying the table column.
		/// </summary>
		public Visibility Visibility
		{
			get
			{
				return _visibility;
			}
			set
			{
				_visibility = value;
			}
		}

		/// <summary>
		/// Determines whethere the header repeat on page break
		/// </summary>
		public bool FixedHeader
		{
			get;
			set;
		}

		#endregion Properties
	}
}
