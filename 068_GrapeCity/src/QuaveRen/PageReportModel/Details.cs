using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Design;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents Details element in Table.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class Details : ReportComponent, IReportComponentContainer, IScopeDefinition
	{
		private readonly TableRowCollection _tableRows = new TableRowCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="Details"/> class.
		/// </summary>
		public Details()
		{
			// Rows added to the details section are parented to it.
			_tableRows.ItemAdded += _tableRows_ItemAdded;
		}

		private void _tableRows_ItemAdded(object sender, ItemEventArgs<TableRow> e)
		{
			e.Value.Parent = this;
		}

		/// <summary>
		/// Gets collection of TableRows.
		/// </summary>
		/// <value>
		/// The collection of <see cref="TableRows"/>.
		/// </value>
		public TableRowCollection TableRows => _tableRows;

		private Grouping _grouping = new Grouping();
		private readonly SortByCollection _sorting = new SortByCollection();
		private Visibility _visibility = new Visibility();

		/// <summary>
		/// Gets or sets grouping.
		/// </summary>
		/// <value>
		/// A <see cref="Grouping"/> object representing grouping of detail records.
		/// </value>
		public Grouping Grouping
		{
			get => _grouping;
			set => _grouping = value;
		}

		/// <summary>
		/// Gets collection of sorting.
		/// </summary>
		public SortByCollection Sorting => _sorting;

		/// <summary>
		/// Gets or sets visibility.
		/// </summary>
		public Visibility Visibility
		{
			get => _visibility;
			set => _visibility = value;
		}

		/// <summary>
		/// Gets ReportComponentCollection of Details.
		/// </summary>
		/// <value>
		/// The collection of <see cref="ReportComponent" />.
		/// </value>
		public ReportComponentCollection Components
		{
			// These are the report items of every cell, flattened row by row and then cell by
			// cell. The rows and cells themselves are not included.
			get
			{
				List<ReportItem> children = new List<ReportItem>();

				for (int i = 0; i < _tableRows.Count; i++)
				{
					TableRow row = _tableRows[i];
					for (int c = 0; c < row.TableCells.Count; c++)
					{
						TableCell cell = row.TableCells[c];
						children.AddRange(cell.ReportItems);
					}
				}

				IReportComponent[] value = children.ToArray();
				return new ReportComponentCollection(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether all items in the group should be kept together on one page.
		/// </summary>
		/// <value>
		/// <c>true</c> if all items in the group should be keep together on one page; otherwise, <c>false</c>.
		/// </value>
		public bool KeepTogether { get; set; }

		string IScopeDefinition.ScopeName => Grouping == null ? string.Empty : Grouping.Name;

		/// <summary>
		/// The details section sits inside the innermost group, which is the last one in the
		/// collection; with no groups, its parent scope is the table.
		/// </summary>
		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				var table = Parent as Table;
				if (table!=null)
				{
					if (table.TableGroups != null)
					{
						if (table.TableGroups.Count > 0)
						{
							return table.TableGroups[table.TableGroups.Count - 1];
						}
					}
				}
				return table;
			}
		}

		/// <summary>
		/// Only report items that define a scope are children here, because details has no nested
		/// groups of its own.
		/// </summary>
		System.Collections.IEnumerable IScopeDefinition.ChildScopes => ((IScopeDefinition)this).ReportItemsInScope.OfType<IScopeDefinition>();

		System.Collections.IEnumerable IScopeDefinition.ReportItemsInScope => TableRowCollection.ReportItemsFromTableRows(TableRows);

		/// <summary>
		/// Validates current <see cref="Details" /> object and all its child items.
		/// </summary>
		/// <param name="context">The current <see cref="ValidationContext" />.</param>
		/// <returns>Collection of <see cref="ValidationEntry" />.</returns>
		/// <exception cref="ArgumentNullException">The context cannot be null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// Only visibility is validated here; the grouping, the sort expressions and the rows
			// are not checked by this method.
			if (context == null) throw new ArgumentNullException(nameof(context));
			List<ValidationEntry> validationEntries = new List<ValidationEntry>();

			validationEntries.AddRange(_visibility.Validate(context));

			return validationEntries.ToArray();
		}

		/// <summary>
		/// Grouping is dereferenced without a null check here, unlike in TableGroup, so it must be
		/// non-null when expressions are collected.
		/// </summary>
		internal Enterprise.Data.Expressions.ExpressionInfo[] GetExpressions() =>
			Sorting.Select(s => s.SortExpression)
				.Concat(TableRows.Select(t => t.Visibility.Hidden))
				.Concat(new Enterprise.Data.Expressions.ExpressionInfo[] { Visibility.Hidden })
				.Concat(Grouping.GetExpressions())
				.ToArray();
	}
}
