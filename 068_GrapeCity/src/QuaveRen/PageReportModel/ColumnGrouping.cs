using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{

	/// <summary>
	/// Represents static and dynamic column definitions for a matrix.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class ColumnGrouping : ReportComponent, IReportComponentContainer, IValidateable, IScopeDefinition
	{
		private Length _height;
		private DynamicColumnsRows _dynamicColumns;
		/// <summary>
		/// Groupings start with an empty static column collection and a dynamic columns object
		/// whose parent is this grouping.
		/// </summary>
		private StaticRowColumnCollection _staticColumns = new StaticRowColumnCollection();
		private bool _fixedHeader;

		/// <summary>
		/// Initializes a new instance of the ColumnGrouping class.
		/// </summary>
		public ColumnGrouping()
		{
			_dynamicColumns = new DynamicColumnsRows();
			_dynamicColumns.Parent = this;
			// Static columns added later get their parent set; the matching handler is attached
			// only once, here in the constructor.
			StaticColumns.ItemAdded += StaticColumns_ItemAdded;
		}

		private void StaticColumns_ItemAdded(object sender, ItemEventArgs<StaticRowColumn> e)
		{
			e.Value.Parent = this;
		}

		/// <summary>
		/// Gets or sets the optional height used when rendering each of the cells of the column grouping.
		/// </summary>
		public Length Height
		{
			get => _height;
			set
			{
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// Gets or sets the optional dynamic columns of the column grouping.
		/// </summary>
		public DynamicColumnsRows DynamicColumns
		{
			get => _dynamicColumns;
			set
			{
				_dynamicColumns = value;
				if (_dynamicColumns != null)
				{
					_dynamicColumns.Parent = this;
				}
			}
		}

		/// <summary>
		/// Gets a static column or dynamic column cell of the column grouping.
		/// </summary>
		public StaticRowColumnCollection StaticColumns => _staticColumns;
		
		/// <summary>
		/// Gets the report items directly contained in the namespace of the current instance.
		/// </summary>
		/// <value>The collection of the all report items.</value>
		public ReportComponentCollection Components => new ReportComponentCollection(StaticColumns.Cast<IReportComponent>()
				.Concat(DynamicColumns != null ? DynamicColumns.Components.Cast<IReportComponent>() : Enumerable.Empty<IReportComponent>()).ToArray());

		/// <summary>
		/// Gets or sets a Boolean that specifies a column group will be pinned and not scroll when the report is rendered.
		/// </summary>
		public bool FixedHeader
		{
			get => _fixedHeader;
			set => _fixedHeader = value;
		}

		#region IScopeDefinition Members

		/// <summary>
		/// Gets the unique name in the report by which this grouping is referenced.
		/// </summary>
		string IScopeDefinition.ScopeName => DynamicColumns == null ? "" : DynamicColumns.Grouping == null ? "" : DynamicColumns.Grouping.Name;
		
		IScopeDefinition IScopeDefinition.ParentScope => Parent as Matrix;

		/// <summary>
		/// Returns a collection of report items that are child scopes of this data region.
		/// </summary>
		/// <returns>A collection of the child region's report items.</returns>
		IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				ArrayList childScopes = new ArrayList();

				// The chain continues to the next column grouping, so from the first grouping
				// every later one can be reached.
				ColumnGrouping c = GetNextGrouping();
				if (c != null)
					childScopes.Add(c);

				foreach (ReportItem reportItem in ((IScopeDefinition)this).ReportItemsInScope)
				{
					if (reportItem is IScopeDefinition)
						childScopes.Add(reportItem);

				}
				return childScopes;
			}
		}

		private ColumnGrouping GetNextGrouping()
		{
			ColumnGrouping retval = null;
			for (Matrix matrix = Parent as Matrix; matrix != null; matrix = (Matrix)matrix.Parent)
			{
				// IndexOf returns -1 when this grouping is not found, so adding 1 gives 0; the
				// index < 0 test can never pass and is not what stops the search, so an unlisted
				// grouping would get the first grouping.
				int index = matrix.ColumnGroupings.IndexOf(this) + 1;
				if (index < 0) break;
				if (index >= matrix.ColumnGroupings.Count) break;
				retval = matrix.ColumnGroupings[index];
				// The loop always stops after the first matrix; it never walks further up to outer
				// matrices.
				break;
			}
			return retval;
		}

		/// <summary>
		/// Returns a collection of report items that are directly in this scope.
		/// </summary>
		/// <returns>A collection of the report items.</returns>
		IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				ArrayList reportItems = new ArrayList();
				// When DynamicColumns is set, its items are used and static columns are ignored.
				if (DynamicColumns != null)
					reportItems.AddRange(DynamicColumns.ReportItems);
				// We only want to collect StaticColumn, if there are some
				else if (StaticColumns != null && StaticColumns.Count > 0)
				{
					foreach (StaticRowColumn staticColumn in StaticColumns)
					{
						reportItems.AddRange(staticColumn.ReportItems);
					}
				}
				return reportItems;
			}
		}
		#endregion

		/// <summary>
		/// Verifies if the component can be correctly rendered.
		/// </summary>
		/// <param name="context">The validate context.</param>
		/// <returns>The array of validation entries.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			var validationEntries = new List<ValidationEntry>();

			int staticColumnCount = StaticColumns.Count;

			// When a grouping has static columns, its dynamic columns must hold no report items.
			if (staticColumnCount > 0 && DynamicColumns != null)
			{
				// DynamicColumns can not have any report items
				if (DynamicColumns.ReportItems.Count > 0)
				{
					string errMsg = Rdl.AssemblyResources.Resources.InvalidDynamicColumnCells;
					validationEntries.Add(new ValidationEntry(Severity.Error, errMsg, new InvalidOperationException(errMsg), this));
				}
			}

			// Dynamic columns are validated only when they carry report items or a named grouping;
			// an empty placeholder is skipped.
			if (DynamicColumns != null && (DynamicColumns.ReportItems.Count > 0 || (DynamicColumns.Grouping != null && DynamicColumns.Grouping.Name.Length > 0)))
				validationEntries.AddRange(DynamicColumns.Validate(context));

			return validationEntries.ToArray();
		}
	}
}
