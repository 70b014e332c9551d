using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a table group.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TableGroup : ReportComponent, IReportComponentContainer, IScopeDefinition
	{
		#region Fields
		/// <summary>
		/// Grouping, header, footer and visibility start out non-null but can be set to null by
		/// their setters. The code below checks some of them for null and uses others directly.
		/// </summary>
		private Grouping _grouping = new Grouping();
		private readonly SortByCollection _sorting = new SortByCollection();
		private Header _header = new Header();
		private Footer _footer = new Footer();
		private Visibility _visibility = new Visibility();
		/// <summary>
		/// Orphaned footers are prevented by default, while KeepTogether defaults to false.
		/// </summary>
		private bool _preventOrphanedFooter = true;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TableGroup" /> class.
		/// </summary>
		public TableGroup()
		{
			// The default header and footer must point back to this group, or Components would
			// leave them out.
			_header.Parent = this;
			_footer.Parent = this;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the grouping.
		/// </summary>
		/// <value>The grouping.</value>
		public Grouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}

		/// <summary>
		/// Gets the sorting.
		/// </summary>
		/// <value>The sorting.</value>
		public SortByCollection Sorting
		{
			get { return _sorting; }
		}

		/// <summary>
		/// Gets or sets the header.
		/// </summary>
		/// <value>The header.</value>
		public Header Header
		{
			get { return _header; }
			set
			{
				_header = value;
				if (_header != null)
					_header.Parent = this;
			}
		}

		/// <summary>
		/// Gets or sets the footer.
		/// </summary>
		/// <value>The footer.</value>
		public Footer Footer
		{
			get { return _footer; }
			set
			{
				_footer = value;
				if (_footer != null)
					_footer.Parent = this;
			}
		}

		/// <summary>
		/// Gets or sets the visibility.
		/// </summary>
		/// <value>The visibility.</value>
		public Visibility Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Gets the components.
		/// </summary>
		/// <value>The components.</value>
		public ReportComponentCollection Components
		{
			get
			{
				List<IReportComponent> tableRows = new List<IReportComponent>();
				// A header or footer is listed only while its Parent is set; the property setters
				// assign Parent, so detaching one by clearing its Parent hides it from this list.
				if (_header != null)
				{
					if (_header.Parent != null)
						tableRows.Add(_header);
				}
				if (_footer != null && _footer.Parent != null)
					tableRows.Add(_footer);
				return new ReportComponentCollection(tableRows.ToArray());
			}
		}

		public bool KeepTogether { get; set; }

		public bool PreventOrphanedFooter
		{
			get { return _preventOrphanedFooter; }
			set
			{
				if (_preventOrphanedFooter != value)
				{
					_preventOrphanedFooter = value;
				}
			}
		}

		#endregion

		#region Implementations of IScopeDefinition

		string IScopeDefinition.ScopeName => Grouping == null ? string.Empty : Grouping.Name;

		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				var table = Parent as Table;
				while (table != null)
				{
					// return next higher tablegroup inside the table if it exists; otherwise return the table
					if (table.TableGroups != null)
					{
						var thisIdx = table.TableGroups.IndexOf(this);
						// Only a group after the first has a parent group; the first group (index
						// 0) and a group not found in the table (index -1) both fall through to
						// the table as parent scope.
						if (thisIdx > 0)
						{
							return table.TableGroups[thisIdx - 1];
						}
					}
					// A TableGroup whose parent is not a Table gets a null parent scope; the loop
					// body always returns, so it never runs more than once.
					return table;
				}
				return null;
			}
		}

		IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				var childScopes = new List<IScopeDefinition>();
				// add next tablegroup if it exists
				TableGroup nextGroup = GetNextTableGroup();
				if (nextGroup != null)
				{
					childScopes.Add(nextGroup);
				}
				// check the report items within table group
				foreach (ReportItem reportItem in ((IScopeDefinition)this).ReportItemsInScope)
				{
					if (reportItem is IScopeDefinition)
						childScopes.Add(reportItem as IScopeDefinition);
				}
				return childScopes;
			}
		}

		/// <summary>
		/// Looks up the group after this one in the parent table's TableGroups; returns null when
		/// the parent is not a Table or this is the last group.
		/// </summary>
		private TableGroup GetNextTableGroup()
		{
			TableGroup nextGroup = null;
			var table = Parent as Table;
			while (table != null)
			{
				// IndexOf returns -1 when this group is not in the collection, so adding 1 gives 0
				// and the first group of the table would be returned as the next group.
				var thisIdx = table.TableGroups.IndexOf(this) + 1;
				if (thisIdx >= 0)
				{
					// The last group has no next group, so it gets null and its child scopes come
					// only from the report items in its header and footer.
					if (thisIdx < table.TableGroups.Count)
					{
						nextGroup = table.TableGroups[thisIdx];
					}
				}
				break;
			}
			return nextGroup;
		}

		IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				var reportItems = new List<ReportItem>();
				// A header or footer that was set to null contributes no report items.
				if (Header != null) foreach (var reportItem in TableRowCollection.ReportItemsFromTableRows(Header.TableRows)) reportItems.Add(reportItem);
				if (Footer != null) foreach (var reportItem in TableRowCollection.ReportItemsFromTableRows(Footer.TableRows)) reportItems.Add(reportItem);
				return reportItems;
			}
		}

		#endregion

		#region Implementations of IValidateable
		/// <summary>
		/// Performs the Validation.
		/// </summary>
		/// <param name="context">The validation context.</param>
		/// <returns>Validation entries.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			var entries = new List<ValidationEntry>();
			// A missing grouping, an empty name, or no usable group expression all give the same
			// single missing-element error, and the grouping's own validation is skipped for them.
			if (Grouping == null
				|| string.IsNullOrEmpty(Grouping.Name) || IsNullOrEmptyGroupExpression())
			{
				var message = string.Format(Resources.MissingRequiredElement, "TableGroup", "Grouping");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			else if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0 || Grouping.Filters.Count > 0)
			{
				entries.AddRange(Grouping.Validate(context));
			}
			entries.AddRange(_visibility.Validate(context));
			entries.AddRange(_sorting.Validate(context));

			return entries.ToArray();
		}

		/// <summary>
		/// True when there is no grouping, no group expression, or exactly one that is an empty
		/// string; two or more expressions count as set even if all are empty.
		/// </summary>
		private bool IsNullOrEmptyGroupExpression()
		{
			if (Grouping != null)
			{
				if (Grouping.GroupExpressions.Count == 0)
					return true;
				if (Grouping.GroupExpressions.Count == 1)
					return Grouping.GroupExpressions[0].IsEmptyString;
				return false;
			}
			return true;
		}
		#endregion
		#region Expression Handling
		internal ExpressionInfo[] GetExpressions()
		{
			// Expressions are listed in a fixed order: visibility, sort expressions, grouping,
			// header rows, then footer rows. A null grouping, header or footer adds nothing.
			return new[] { Visibility.Hidden }.Concat(Sorting.Select(s => s.SortExpression))
				.Concat(Grouping?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
				.Concat(Header?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
				.Concat(Footer?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
				.ToArray();
		}
		#endregion
	}

	/// <summary>
	/// Represents a table row.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TableRow : ReportComponent, IReportComponentContainer
	{
		#region Fields
		private Length _height;
		private readonly TableCellCollection _tableCells = new TableCellCollection();
		private Lazy<bool> _canShrink;
		private Visibility _visibility = new Visibility();

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TableRow" /> class.
		/// </summary>
		public TableRow()
		{
			_tableCells.ItemAdded += _tableCells_ItemAdded;
			// A row with no cells cannot shrink; the check that looks at cells is only installed
			// once a cell is added.
			_canShrink = new Lazy<bool>(() => false);
		}

		private void _tableCells_ItemAdded(object sender, ItemEventArgs<TableCell> e)
		{
			// Adding a cell takes it over by setting its Parent to this row.
			e.Value.Parent = this;
			// The shrink check is rebuilt on each added cell and evaluated lazily, so it sees
			// every cell present at the first read of CanShrink. Cells added after that first read
			// still replace the cached result.
			_canShrink = new Lazy<bool>(() => TableCells.All(x => (x.ReportItems.FirstOrDefault() as TextBox)?.CanShrink == true));
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the <see cref="TableCellCollection" /> with each
		/// <see cref="TableCell" /> defined for the detail cell
		/// in the <see cref="TableColumn" /> being rendered.
		/// </summary>
		/// <value>The table cells.</value>
		public TableCellCollection TableCells => _tableCells;

		/// <summary>
		/// Gets or sets the row height.
		/// </summary>
		/// <value>The height.</value>
		/// <exception cref="ArgumentNullException">If value is null.</exception>
		/// <exception cref="FormatException">If value format is wrong.</exception>
		/// <exception cref="ArgumentOutOfRangeException">If value is not positive.</exception>
		public Length Height
		{
			get { return _height; }
			set
			{
				// Validator2 rejects null, badly formatted and non-positive lengths before the
				// field changes, so a failed set leaves the old height in place.
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// Gets or sets the visibility.
		/// </summary>
		/// <value>The visibility.</value>
		public Visibility Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}
		#endregion

		#region Implementation of IReportComponentContainer

		/// <summary>
		/// Gets the components.
		/// </summary>
		/// <value>The components.</value>
		public ReportComponentCollection Components
		{
			get
			{
				var tableCells = new List<IReportComponent>();
				for (int index = 0; index < _tableCells.Count; index++)
				{
					TableCell item = _tableCells[index];
					tableCells.Add(item);
				}
				return new ReportComponentCollection(tableCells.ToArray());
			}
		}
		#endregion

		#region Implementation of IValidateable
		/// <summary>
		/// Performs validation.
		/// </summary>
		/// <param name="context">The validation context.</param>
		/// <returns>Validation entries array.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			var entries = new List<ValidationEntry>();
			// A row with no cells is reported as an error, but validation goes on so the entries
			// from every cell are still collected.
			if (TableCells.Count == 0)
			{
				var message = string.Format(Resources.MissingRequiredElement, "TableRow", "TableCells");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			foreach (var cell in TableCells)
			{
				entries.AddRange(cell.Validate(context));
			}
			return entries.ToArray();
		}

		/// <summary>
		/// True only when every cell's first report item is a TextBox with CanShrink set; an empty
		/// cell or any other item type makes the whole row false.
		/// </summary>
		public bool CanShrink => _canShrink.Value;
		#endregion
	}

	/// <summary>
	/// Represents header and footer of the <see cref="Table"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class HeaderFooter : ReportComponent, IReportComponentContainer
	{
		#region Fields

		private readonly TableRowCollection _tableRows = new TableRowCollection();
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="HeaderFooter" /> class.
		/// </summary>
		internal HeaderFooter()
		{
			// Every row added to a header or footer gets that header or footer as its Parent.
			_tableRows.ItemAdded += _tableRows_ItemAdded;
		}

		private void _tableRows_ItemAdded(object sender, ItemEventArgs<TableRow> e) => e.Value.Parent = this;
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the collection that contains a list of rows in the header or footer.
		/// </summary>
		/// <value>A <see cref="TableRowCollection" /> that contains a list of rows in the header or footer.</value>
		public TableRowCollection TableRows => _tableRows;

		/// <summary>
		/// Gets or sets whether or not the header or footer is visible on each page of the report when a table traverses two generated pages.
		/// </summary>
		/// <value><see langword="true" /> to display the header or footer on each page of the report when a table traverses two generated pages; <see langword="false" /> to display the table header or footer only on the first generated page.</value>
		public bool RepeatOnNewPage
		{
			get; set;
		}
		#endregion

		#region Implementations of IReportComponentContainer

		/// <summary>
		/// Gets the <see cref="ReportComponentCollection"/> of children components.
		/// </summary>
		/// <value>The report component collection.</value>
		public ReportComponentCollection Components
		{
			get
			{
				// Returns the report items inside the cells, flattened row by row and cell by
				// cell, not the rows themselves.
				List<ReportItem> reportItems = new List<ReportItem>();
				for (int index = 0; index < _tableRows.Count; index++)
				{
					TableRow row = _tableRows[index];
					for (int i = 0; i < row.TableCells.Count; i++)
					{
						TableCell cell = row.TableCells[i];
						reportItems.AddRange(cell.ReportItems);
					}
				}
				var reportComponents = reportItems.ToArray();
				return new ReportComponentCollection(reportComponents);
			}
		}
		#endregion

		#region Implementations of IValidateable
		/// <summary>
		/// Performs validation.
		/// </summary>
		/// <param name="context">The validation context.</param>
		/// <returns>Validation entries array.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			var entries = new List<ValidationEntry>();
			foreach (var row in TableRows)
			{
				entries.AddRange(row.Validate(context));
			}
			return entries.ToArray();
		}
		#endregion

		#region Expression Handling
		internal ExpressionInfo[] GetExpressions()
		{
			// Gives one entry per row, in row order, namely each row's Hidden expression.
			return TableRows.Select(t => t.Visibility.Hidden).ToArray();
		}
		#endregion
	}

	/// <summary>
	/// Represents the footer of the <see cref="Table"/>.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Footer : HeaderFooter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Footer" /> class.
		/// </summary>
		public Footer()
		{
		}

		/// <summary>
		/// Gets or sets a whether the footer is positioned at the bottom of the table, below blank space added for fixed height.
		/// </summary>
		/// <value><see langword="true" /> to position the footer at the bottom of the table, below blank space added for fixed height; <see langword="false" /> to position the table footer below the last row. The default value is <see langword="false" />.</value>
		public bool PrintAtBottom { get; set; }
	}

	/// <summary>
	/// Represents the header of the <see cref="Table"/>.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Header : HeaderFooter
	{
		/// <summary>
		/// Inializes a new instance of the <see cref="Header" /> class.
		/// </summary>
		public Header()
		{
		}

		/// <summary>
		/// Gets or sets whether or not the header is fixed or floating.
		/// </summary>
		/// <value><see langword="true" /> to fixes the header row and prevents it from scrolling with the data rows; otherwise, <see langword="false" />. The default value is <see langword="false" />.</value>
		public bool FixedHeader { get; set; }


	}

	/// <summary>
	/// Represents the details associated with the <see cref="Table" />.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Details : ReportComponent, IReportComponentContainer, IScopeDefinition
	{
		#region Fields
		private readonly TableRowCollection _tableRows = new TableRowCollection();
		private Grouping _grouping = new Grouping();
		private readonly SortByCollection _sorting = new SortByCollection();
		private Visibility _visibility = new Visibility();
		#endregion
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Details" /> class.
		/// </summary>
		public Details()
		{
			_tableRows.ItemAdded += _tableRows_ItemAdded;
		}

		private void _tableRows_ItemAdded(object sender, ItemEventArgs<TableRow> e) => e.Value.Parent = this;
		#endregion
		#region Public Properties
		/// <summary>
		/// Gets the collection that contains a list of rows in the body of the table.
		/// </summary>
		/// <value>A <see cref="TableRowCollection" /> that contains a list of rows in the body of the table.</value>
		public TableRowCollection TableRows => _tableRows;

		/// <summary>
		/// Gets or sets the grouping of the detail rows.
		/// </summary>
		/// <value>The grouping.</value>
		public Grouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}

		/// <summary>
		/// Gets the sorting.
		/// </summary>
		/// <value>The sorting.</value>
		public SortByCollection Sorting
		{
			get { return _sorting; }
		}

		/// <summary>
		/// Gets or sets the visibility.
		/// </summary>
		/// <value>The visibility.</value>
		public Visibility Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}
		#endregion

		#region Implementations of IReportComponentContainer

		/// <summary>
		/// Gets the <see cref="ReportComponentCollection"/> of children components.
		/// </summary>
		/// <value>The report component collection.</value>
		public ReportComponentCollection Components
		{
			get
			{
				List<ReportItem> reportItems = new List<ReportItem>();
				for (int index = 0; index < _tableRows.Count; index++)
				{
					TableRow row = _tableRows[index];
					for (int i = 0; i < row.TableCells.Count; i++)
					{
						TableCell cell = row.TableCells[i];
						reportItems.AddRange(cell.ReportItems);
					}
				}
				var reportComponents = reportItems.ToArray();
				return new ReportComponentCollection(reportComponents);
			}
		}

		public bool KeepTogether { get; set; }
		#endregion
		#region Implementation of IValidateable
		/// <summary>
		/// Performs validation.
		/// </summary>
		/// <param name="context">The validation context.</param>
		/// <returns>Validation entries array.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}
			var entries = new List<ValidationEntry>();
			// Only visibility is checked; rows, grouping and sorting are not validated here.
			entries.AddRange(_visibility.Validate(context));
			return entries.ToArray();
		}
		#endregion

		#region Implementations of IScopeDefinition

		string IScopeDefinition.ScopeName => Grouping == null ? string.Empty : Grouping.Name;
		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				var table = Parent as Table;
				while (table != null)
				{ // return last tablegroup inside the table if it exists; otherwise return the table
					if (table.TableGroups != null)
					{
						if (table.TableGroups.Count > 0)
						{
							return table.TableGroups[table.TableGroups.Count - 1];
						}
					}
					return table;
				}
				// Details that are not placed in a Table have no parent scope.
				return null;
			}
		}

		/// <summary>
		/// Details have no nested table group, so their child scopes are only the scoped report
		/// items in their rows.
		/// </summary>
		IEnumerable IScopeDefinition.ChildScopes => ((IScopeDefinition)this).ReportItemsInScope.OfType<IScopeDefinition>();

		IEnumerable IScopeDefinition.ReportItemsInScope => TableRowCollection.ReportItemsFromTableRows(TableRows);

		#endregion
		#region Expression Handling
		internal ExpressionInfo[] GetExpressions()
		{
			// The order here differs from TableGroup: sort expressions, row visibility, Details
			// visibility, then grouping expressions.
			return Sorting.Select(s => s.SortExpression)
				.Concat(TableRows.Select(t => t.Visibility.Hidden))
				.Concat(new[] { Visibility.Hidden })
				.Concat(Grouping?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>()).ToArray();
		}
		#endregion
	}

	/// <summary>
	/// Collection of <see cref="TableCell" /> objects.
	/// </summary>
	[Serializable]
	public sealed class TableCellCollection : ItemCollection<TableCell>
	{
		internal TableCellCollection() { }
	}

	/// <summary>
	/// Collection of <see cref="TableColumn" /> objects.
	/// </summary>
	[Serializable]
	public sealed class TableColumnCollection : Collection<TableColumn>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TableColumnCollection" /> class.
		/// </summary>
		public TableColumnCollection() { }

		/// <summary>
		/// Adds a range of <see cref="TableColumn" /> objects to the collection.
		/// </summary>
		/// <param name="collection">Column collection</param>
		public void AddRange(IEnumerable<TableColumn> collection)
		{
			// A null range is ignored, so nothing is added and no error is raised.
			if (collection != null)
			{
				foreach (TableColumn tableColumn in collection)
					Add(tableColumn);
			}
		}
	}

	/// <summary>
	/// Collection of <see cref="TableGroup" /> objects.
	/// </summary>
	[Serializable]
	public sealed class TableGroupCollection : ItemCollection<TableGroup>
	{
		internal TableGroupCollection() { }
	}

	/// <summary>
	/// Represents a Table of Contents.
	/// </summary>
	[ToolboxItem(false)]
	[ResourceDisplayName("TocDisplayName")]
	public sealed class TableOfContents : ReportItem
	{
		/// <summary>
		/// Provides default values for the <see cref="TableOfContents" />.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Max table of contents level.
			/// </summary>
			public const string MaxLevel = "0";

			/// <summary>
			/// Page break at start.
			/// </summary>
			public const bool PageBreakAtStart = false;

			/// <summary>
			/// Page break at end.
			/// </summary>
			public const bool PageBreakAtEnd = false;
		}

		#region Fields

		private Length _fixedHeight;

		/// <summary>
		/// A new table of contents always starts with one level named Level1.
		/// </summary>
		private readonly List<TableOfContentsLevel> _levels = new List<TableOfContentsLevel>
		{
			new TableOfContentsLevel
			{
				Name = "Level1"
			}
		};
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TableOfContents" /> class.
		/// </summary>
		public TableOfContents()
		{
			PageBreakAtStart = TableOfContents.Defaults.PageBreakAtStart;
			PageBreakAtEnd = TableOfContents.Defaults.PageBreakAtEnd;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the <see cref="TableOfContentsLevel" /> collection.
		/// </summary>
		/// <value>The levels.</value>
		public IList<TableOfContentsLevel> Levels => _levels;

		/// <summary>
		/// Gets or sets the page break at start.
		/// </summary>
		/// <value>The page break at start.</value>
		[DefaultValue(false)]
		public bool PageBreakAtStart { get; set; }

		/// <summary>
		/// Gets or sets the page break at end.
		/// </summary>
		/// <value>The page break at end.</value>
		[DefaultValue(false)]
		public bool PageBreakAtEnd { get; set; }

		/// <summary>
		/// Gets or sets the name of overflow.
		/// </summary>
		/// <value>The name of the overflow.</value>
		public string OverflowName { get; set; }

		/// <summary>
		/// Gets or sets the height of the fixed.
		/// </summary>
		/// <value>The height of the fixed.</value>
		public Length FixedHeight
		{
			get { return _fixedHeight; }
			set
			{
				// FixedHeight goes through the same length check as TableRow.Height.
				Validator2.ValidateLength(value);
				_fixedHeight = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents a table of contents level.
	/// </summary>
	public sealed class TableOfContentsLevel
	{
		/// <summary>
		/// Provides default values for the <see cref="TableOfContentsLevel" />.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Label.
			/// </summary>
			public const string Label = "=DocumentMap.Label & Chr(9) & DocumentMap.PageNumber";

			/// <summary>
			/// Leading char.
			/// </summary>
			public const string LeadingChar = "";

			/// <summary>
			/// Text indent.
			/// </summary>
			public const string TextIndent = "0.5in";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableOfContentsLevel" /> class.
		/// </summary>
		public TableOfContentsLevel()
		{
			Style = new Style();
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the data element name.
		/// </summary>
		/// <value>The name of the data element.</value>
		public string DataElementName { get; set; }

		/// <summary>
		/// Gets or sets the style.
		/// </summary>
		/// <value>The style.</value>
		public Style Style { get; set; }
	}

	/// <summary>
	/// Collection of <see cref="TableRow" /> objects.
	/// </summary>
	[Serializable]
	public sealed class TableRowCollection : ItemCollection<TableRow>
	{
		internal TableRowCollection() { }

		/// <summary>
		/// Flattens rows into their cells' report items while keeping row order and cell order, and
		/// evaluates lazily on enumeration.
		/// </summary>
		internal static IEnumerable<ReportItem> ReportItemsFromTableRows(IEnumerable<TableRow> rows)
		{
			return rows.SelectMany(row => row.TableCells, (row, cell) => new
			{
				row,
				cell
			}).SelectMany(b => b.cell.ReportItems.Cast<ReportItem>(), (b, ri) => ri);
		}
	}
}
