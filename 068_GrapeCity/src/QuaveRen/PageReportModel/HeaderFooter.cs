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
	/// Represents Header and Footer elements of Table.
	/// </summary>
	[ToolboxItem(false)]
	public class HeaderFooter : ReportComponent, IReportComponentContainer
	{
		private readonly TableRowCollection _tableRows = new TableRowCollection();

		/// <summary>
		/// The constructor is internal, so only the Header and Footer subclasses in this assembly
		/// create instances.
		/// </summary>
		internal HeaderFooter()
		{
			_tableRows.ItemAdded += _tableRows_ItemAdded;
		}

		/// <summary>
		/// Rows added to a header or footer are parented to it.
		/// </summary>
		private void _tableRows_ItemAdded(object sender, ItemEventArgs<TableRow> e)
		{
			e.Value.Parent = this;
		}

		/// <summary>
		/// Gets collection of TableRows.
		/// </summary>
		/// <value>
		/// The collection of <see cref="TableRow"/>.
		/// </value>
		public TableRowCollection TableRows => _tableRows;

		/// <summary>
		/// Gets or sets a value indicating whether to repeat header or footer on new page split.
		/// </summary>
		/// <value>
		/// <c>true</c> if should repeat header or footer on new page split; otherwise, <c>false</c>.
		/// </value>
		public bool RepeatOnNewPage { get; set; }

		/// <summary>
		/// Gets ReportComponentCollection of Header or Footer (this method is only for internal use.
		/// Use Header and Footer TableRows property to work with Header and Footer content).
		/// </summary>
		/// <value>
		/// Collection of <see cref="ReportComponent"/>.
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
		/// Validates current <see cref="HeaderFooter" /> object and all its child items.
		/// </summary>
		/// <param name="context">The current <see cref="ValidationContext" />.</param>
		/// <returns>Collection of <see cref="ValidationEntry" />.</returns>
		/// <exception cref="ArgumentNullException">The context cannot be null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException(nameof(context));

			List<ValidationEntry> validationEntries = new List<ValidationEntry>();
			foreach (TableRow item in TableRows)
			{
				validationEntries.AddRange(item.Validate(context));
			}

			return validationEntries.ToArray();
		}

		internal Enterprise.Data.Expressions.ExpressionInfo[] GetExpressions()
		{
			// This returns one Hidden expression per row, in row order; the header or footer has
			// no other expressions of its own.
			return TableRows.Select(t => t.Visibility.Hidden).ToArray();
		}
	}
}
