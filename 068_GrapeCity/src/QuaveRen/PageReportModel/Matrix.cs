using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a matrix consisting of two-dimensional data area bounded on the left and top by groups. 
	/// </summary>
	[ResourceDisplayName("MatrixDisplayName")]
	[ToolboxItem(false)]
	public sealed class Matrix : DataRegion, IReportComponentContainer
	{
		/// <summary>
		/// Default element name given to each cell; the setter for CellDataElementName turns null
		/// into an empty string, so this default is not restored by assigning null.
		/// </summary>
		internal static readonly string CellDataElementNameDefault = "Cell";
		private LayoutDirection _layoutDirection = default(LayoutDirection);
		private int _groupsBeforeRowHeader;
		/// <summary>
		/// Created eagerly so Corner is never null for a new matrix; ChildScopes, Validate and
		/// GetExpressions read Corner without a null check, although the setter accepts null.
		/// </summary>
		private Corner _corner = new Corner();
		private readonly ColumnGroupingCollection _columnGroupings = new ColumnGroupingCollection();
		private readonly RowGroupingCollection _rowGroupings = new RowGroupingCollection();
		private readonly MatrixRowCollection _matrixRows = new MatrixRowCollection();
		private readonly MatrixColumnCollection _matrixColumns = new MatrixColumnCollection();
		private string _cellDataElementName = Matrix.CellDataElementNameDefault;
		private DataElementOutput _cellDataElementOutput = DataElementOutput.Output;

		/// <summary>
		/// Initializes a new instance of the Matrix class. 
		/// </summary>
		public Matrix()
		{
			// The constructor sets the corner's parent directly because the Corner setter, which
			// would do it, is bypassed when the field is initialised.
			_corner.Parent = this;
			// Only rows and groupings added after this point get their parent set; MatrixColumns
			// has no handler, so columns are never reparented here.
			MatrixRows.ItemAdded += MatrixRows_ItemAdded;
			ColumnGroupings.ItemAdded += ColumnGroupings_ItemAdded;
			RowGroupings.ItemAdded += RowGroupings_ItemAdded;
		}

		private void MatrixRows_ItemAdded(object sender, ItemEventArgs<MatrixRow> e)
		{
			e.Value.Parent = this;
		}

		private void ColumnGroupings_ItemAdded(object sender, ItemEventArgs<ColumnGrouping> e)
		{
			e.Value.Parent = this;
		}

		private void RowGroupings_ItemAdded(object sender, ItemEventArgs<RowGrouping> e)
		{
			e.Value.Parent = this;
		}

		/// <summary>
		/// Gets or sets corner of the Matrix.
		/// </summary>
		/// <value>Corner of Matrix.</value>
		public Corner Corner
		{
			get => _corner;
			set
			{
				_corner = value;
				if (_corner != null)
				{
					_corner.Parent = this;
				}
			}
		}

		/// <summary>
		/// Gets a collection of ColumnGrouping instances defining grouping for columns.
		/// </summary>
		/// <value>An instance of the ColumnGroupingCollection class.</value>
		public ColumnGroupingCollection ColumnGroupings => _columnGroupings;

		/// <summary>
		/// Gets a collection of RowGrouping instances defining grouping for rows.
		/// </summary>
		/// <value>An instance of the RowGroupingCollection class.</value>
		public RowGroupingCollection RowGroupings => _rowGroupings;

		/// <summary>
		/// Gets a collection of MatrixRow instances defining the data area.
		/// </summary>
		/// <value>An instance of the MatrixRowCollection class.</value>
		public MatrixRowCollection MatrixRows => _matrixRows;

		/// <summary>
		/// Gets a collection of MatrixColumns instances defining the data area.
		/// </summary>
		/// <value>An instance of the MatrixColumnCollection class.</value>
		public MatrixColumnCollection MatrixColumns => _matrixColumns;

		/// <summary>
		/// Gets or sets the direction of the layout. 
		/// </summary>
		public LayoutDirection LayoutDirection
		{
			get => _layoutDirection;
			set
			{
				Validator2.ValidateEnum(value, typeof(LayoutDirection));
				_layoutDirection = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of groups displayed in the row headers.
		/// </summary>
		/// <value>
		/// The number of groups displayed in the row headers.
		/// </value>
		public int GroupsBeforeRowHeaders
		{
			get => _groupsBeforeRowHeader;
			set
			{
				Validator2.ValidateInteger(value);
				_groupsBeforeRowHeader = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the element used in the code generating XHTML. 
		/// </summary>
		public string CellDataElementName
		{
			get => _cellDataElementName;
			set => _cellDataElementName = value ?? "";
		}

		/// <summary>
		/// Gets or sets whether an element is created in the code generating XHTML. 
		/// </summary>
		public DataElementOutput CellDataElementOutput
		{
			get => _cellDataElementOutput;
			set
			{
				Validator2.ValidateEnum(value, typeof(DataElementOutput));
				_cellDataElementOutput = value;
			}
		}

		/// <summary>
		/// Gets the report items directly contained in the namespace of the current instance.
		/// </summary>
		/// <value>The collection of the all report items.</value>
		public ReportComponentCollection Components
		{
			get
			{
				// The corner is listed first and only while it is attached; a corner whose Parent
				// was cleared is left out of the components.
				var corner = Corner != null && Corner.Parent != null
					 ? Enumerable.Empty<IReportComponent>().Concat(new[] { Corner })
					 : Enumerable.Empty<IReportComponent>();

				// The order is corner, rows, row groupings, column groupings, and callers walking
				// Components see them in that order.
				return new ReportComponentCollection(
					corner.Concat(MatrixRows.Cast<IReportComponent>())
						.Concat(RowGroupings.Cast<IReportComponent>())
						.Concat(ColumnGroupings.Cast<IReportComponent>()).ToArray());
			}
		}

		/// <summary>
		/// Returns a collection of report items that are child scopes of this data region.
		/// </summary>
		/// <returns>A collection of the child region's report items.</returns>
		public override IEnumerable ChildScopes
		{
			get
			{
				var childScopes = new ArrayList();

				// Only the corner's first report item is checked, since Corner.Validate allows
				// exactly one item.
				var corner = Corner.ReportItems.Count;
				if (corner > 0 && Corner.ReportItems[0] as IScopeDefinition != null)	// if corner contains a scope
					childScopes.Add(Corner.ReportItems[0]);
				// Only the first row grouping and the first column grouping are direct child
				// scopes; each grouping then exposes the next one through its own ChildScopes,
				// giving a chain rather than a flat list.
				if (RowGroupings.Count > 0)
					childScopes.Add(RowGroupings[0]);

				// add column groups
				if (ColumnGroupings.Count > 0)
					childScopes.Add(ColumnGroupings[0]);

				// Scoped items found in the corner, the cells or the groupings are added as well,
				// so the corner's first item can appear twice.
				foreach (var reportItem in ReportItemsInScope)
				{
					if (reportItem is IScopeDefinition)
						childScopes.Add(reportItem);
				}
				return childScopes;
			}
		}

		/// <summary>
		/// Returns a collection of report items that are directly in this scope.
		/// </summary>
		/// <returns>A collection of the report items.</returns>
		public override IEnumerable ReportItemsInScope
		{
			get
			{
				var reportItems = new ArrayList();

				// Items are collected in a fixed order: corner, then the cells row by row, then
				// row groupings, then column groupings.
				if (Corner != null) reportItems.AddRange(Corner.ReportItems);

				foreach (MatrixRow row in MatrixRows)
				{
					foreach (MatrixCell cell in row.MatrixCells)
						reportItems.AddRange(cell.ReportItems);
				}
				foreach (RowGrouping rowGrouping in RowGroupings)
				{
					// The loop goes through the interface because ReportItemsInScope is
					// implemented explicitly on the grouping types.
					IScopeDefinition scope = rowGrouping;
					foreach (ReportItem reportItem in scope.ReportItemsInScope)
					{
						reportItems.Add(reportItem);
					}
				}
				foreach (ColumnGrouping columnGrouping in ColumnGroupings)
				{
					IScopeDefinition scope = columnGrouping;
					foreach (ReportItem reportItem in scope.ReportItemsInScope)
					{
						reportItems.Add(reportItem);
					}
				}
				return reportItems;
			}
		}

		/// <summary>
		/// Verifies if the component can be correctly rendered.
		/// </summary>
		/// <param name="context">The validate context.</param>
		/// <returns>The array of validation entries.</returns>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			var validationEntries = new List<ValidationEntry>();

			// There must be at least one column grouping
			if (ColumnGroupings.Count == 0)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.GroupingsMinimum, "Matrix", "ColumnGroupings");
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			// There must be at least one row grouping
			if (RowGroupings.Count == 0)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.GroupingsMinimum, "Matrix", "RowGroupings");
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			// There must be at least one MatrixRow
			if (MatrixRows.Count == 0)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.GroupingsMinimum, "Matrix", "MatrixRows");
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			// There must be at least one MatrixColumns
			if (MatrixColumns.Count == 0)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.GroupingsMinimum, "Matrix", "MatrixColumns");
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			// The number of static columns across all groupings decides how many MatrixColumns and
			// cells per row are needed; for example, groupings with 2 and 0 static columns require
			// at least 2 columns.
			int totalColumns = 0;
			int staticColGroups = 0;
			bool staticionOrderError = false;
			foreach (ColumnGrouping columnGrouping in ColumnGroupings)
			{
				totalColumns += columnGrouping.StaticColumns.Count;

				// Count the number of static column groups
				if (columnGrouping.StaticColumns.Count > 0)
					staticColGroups++;

				// The flag reports the ordering error once, even when three or more groupings
				// define static columns.
				if (!staticionOrderError && staticColGroups > 1)
				{
					string errMsg = string.Format(Rdl.AssemblyResources.Resources.StaticColumnGroupingOrderError, Name);
					validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
					staticionOrderError = true;
				}
			}
			// With static columns, extra MatrixColumns are allowed: fewer than the total is an
			// error, but more is not.
			if (totalColumns > 0 && MatrixColumns.Count < totalColumns)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.StaticColumnCountMismatchSuperMatrixColumns, Name);
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}
			// Without static columns, exactly one MatrixColumn is required.
			if (totalColumns == 0 && MatrixColumns.Count != 1)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.NoStaticColumnMismatchSuperMatrixColumns, Name);
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			int totalRows = 0;
			int staticRowGroups = 0;
			// The same flag is reused for rows, so it must be reset here or a column error would
			// hide the row error.
			staticionOrderError = false;
			foreach (RowGrouping rowGrouping in RowGroupings)
			{
				totalRows += rowGrouping.StaticRows.Count;

				// Count the number of static row groups
				if (rowGrouping.StaticRows.Count > 0)
					staticRowGroups++;
				if (staticRowGroups > 1 && !staticionOrderError)
				{
					string errMsg = string.Format(Rdl.AssemblyResources.Resources.StaticRowGroupingOrderError, Name);
					validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
					staticionOrderError = true;
				}
			}
			// Rows are stricter than columns: the number of MatrixRows must equal the static row
			// total exactly, for example 3 static rows need exactly 3 MatrixRows.
			if (totalRows > 0 && MatrixRows.Count != totalRows)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.StaticRowCountMismatchSuperMatrixRows, Name);
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}
			if (totalRows == 0 && MatrixRows.Count != 1)
			{
				string errMsg = string.Format(Rdl.AssemblyResources.Resources.NoStaticRowMismatchSuperMatrixRows, Name);
				validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
			}

			// Each row is checked on its own, so a matrix with several short rows reports one
			// entry per row.
			if (totalColumns > 0)
			{
				foreach (MatrixRow row in MatrixRows)
				{
					if (row.MatrixCells.Count < totalColumns)
					{
						string errMsg = string.Format(Rdl.AssemblyResources.Resources.StaticRowCellCountMismatch, Name);
						validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
					}
				}
			}

			// When the matrix itself starts a new section, page-break expressions and group-level
			// sections only produce information entries, not errors.
			if (NewSection)
			{
				string expression = ExpressionValidator.GetPageBreakExpression(this);
				if (!string.IsNullOrEmpty(expression))
				{
					string errMsg = string.Format(Rdl.AssemblyResources.Resources.PageBreakBoundIfPaginationSet, Name, expression);
					validationEntries.Add(new ValidationEntry(Severity.Information, errMsg, this));
				}

				foreach (RowGrouping rowGrouping in _rowGroupings)
				{
					// This assumes each row grouping has DynamicRows with a Grouping; a null there
					// would throw here.
					Grouping g = rowGrouping.DynamicRows.Grouping;
					if (g.NewSection)
					{
						string errMsg = string.Format(Rdl.AssemblyResources.Resources.PageBreakAtBeginningPaginationSet, Name, g.Name);
						validationEntries.Add(new ValidationEntry(Severity.Information, errMsg, this));
					}
				}
			}
			else
			{
				// Without a section on the matrix, more than one row grouping starting a new
				// section is flagged once, not once per grouping.
				var newSectionCount = 0;
				foreach (RowGrouping rowGrouping in _rowGroupings)
				{
					if (rowGrouping.DynamicRows.Grouping.NewSection)
						newSectionCount++;
				}
				if (newSectionCount > 1)
				{
					string errMsg = string.Format(Rdl.AssemblyResources.Resources.DefinedPageBreaksMultipleTimes, Name);
					validationEntries.Add(new ValidationEntry(Severity.Information, errMsg, this));
				}
			}

			// The page-break message is only produced when the validator considers start and end
			// breaks applicable to this region.
			if (ExpressionValidator.IsBeginningOrEndBreakApplicable(this))
			{
				if (PageBreakAtEnd || PageBreakAtStart)
				{
					var expression = string.Format(
						Rdl.AssemblyResources.Resources.PageBreakWarning,
						GetType(),
						Name);
					validationEntries.Add(new ValidationEntry(Severity.Information, expression, this));
				}
			}

			// Corner entries come before the base class entries; Corner must not be null at this
			// point.
			validationEntries.AddRange(Corner.Validate(context));
			validationEntries.AddRange(base.Validate(context));
			return validationEntries.ToArray();
		}

		/// <summary>
		/// Gets an array of expressions used in report.
		/// </summary>
		/// <returns>
		/// Array of ExpressionInfo objects.
		/// </returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// Expressions are gathered from the base region, then from each row grouping's dynamic
			// rows, then from each column grouping's dynamic columns; null entries are dropped at
			// the end.
			return base.GetExpressions()
				.Concat(
					RowGroupings.Cast<RowGrouping>()
						.Select(t => t.DynamicRows.GetExpressions())
						.Aggregate(new List<ExpressionInfo>(), (l, e) =>
						{
							l.AddRange(e);
							return l;
						})
				)
				.Concat(
					ColumnGroupings.Cast<ColumnGrouping>()
						.Select(t => t.DynamicColumns.GetExpressions())
						.Aggregate(new List<ExpressionInfo>(), (l, e) =>
						{
							l.AddRange(e);
							return l;
						})
				).Where(x => x != null).ToArray();
		}
	}
}
