using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines the row properties of a <see cref="Table" />; that is, the rows for each group. A Table must have one or
	/// more <see cref="TableRow" />.
	/// </summary>
	/// <example>
	/// A table example:
	/// <code>
	/// &lt;Table&gt;
	///   &lt;TableGroups&gt;
	///     &lt;TableGroup&gt;
	///       &lt;Grouping&gt;
	///         &lt;GroupExpressions&gt;
	///           &lt;GroupExpression&gt;=Fields!Customers.Value&lt;/GroupExpression&gt;
	///         &lt;/GroupExpressions&gt;
	///       &lt;/Grouping&gt;
	///     &lt;/TableGroup&gt;
	///   &lt;/TableGroups&gt;
	///   &lt;TableColumns&gt;
	///     &lt;TableColumn&gt;
	///       &lt;Width&gt;1in&lt;/Width&gt;
	///     &lt;/TableColumn&gt;
	///   &lt;/TableColumns&gt;
	///   &lt;Header&gt;
	///     &lt;TableRows&gt;
	///       &lt;TableRow&gt;
	///         &lt;Height&gt;0.25in&lt;/Height&gt;
	///         &lt;TableCells&gt;
	///           &lt;TableCell&gt;
	///             &lt;ReportItems&gt;
	///               &lt;Textbox Name="Header"&gt;
	///               . . .
	///               &lt;/Textbox&gt;
	///             &lt;/ReportItems&gt;
	///           &lt;/TableCell&gt;
	///         &lt;/TableCells&gt;
	///       &lt;/TableRow&gt;
	///     &lt;/TableRows&gt;
	///   &lt;/Header&gt;
	///   &lt;Details&gt;
	///     &lt;TableRows&gt;
	///       &lt;TableRow&gt;
	///         &lt;Height&gt;0.25in&lt;/Height&gt;
	///         &lt;TableCells&gt;
	///           &lt;TableCell&gt;
	///             &lt;ReportItems&gt;
	///               &lt;Textbox Name="Detail"&gt;
	///               . . .
	///               &lt;/Textbox&gt;
	///             &lt;/ReportItems&gt;
	///           &lt;/TableCell&gt;
	///         &lt;/TableCells&gt;
	///       &lt;/TableRow&gt;
	///     &lt;/TableRows&gt;
	///   &lt;/Details&gt;
	/// &lt;/Table&gt;
	/// </code>
	/// </example>
	[ToolboxItem(false)]
	public sealed class TableRow : ReportComponent, IReportComponentContainer, IValidateable
	{
		private Length _height;
		Lazy<bool> _canShrink;
		private readonly TableCellCollection _tableCells = new TableCellCollection();
		private Visibility _visibility = new Visibility();
		private Action _action = new Action();

		public TableRow()
		{
			_tableCells.ItemAdded += _tableCells_ItemAdded;

			// With no cells added the row reports false, although All over an empty collection
			// would return true.
			_canShrink = new Lazy<bool>(false);
		}

		private void _tableCells_ItemAdded(object sender, ItemChangeArgs<TableCell> e)
		{
			// Each added cell gets this row as its parent, so the cells never need to set it
			// themselves.
			e.Value.Parent = this;
			// The cached result is rebuilt on every added cell, so the scan runs once, on first
			// read of CanShrink after the last add. Cells removed or changed later, or a text
			// box's CanShrink changed after the first read, leave the cached value stale.
			_canShrink = new Lazy<bool>(() => TableCells.All(x =>
			{
				ReportItem reportItem = x.ReportItems.FirstOrDefault();
				// Only the first report item of each cell counts; a cell with no items or a first
				// item other than a TextBox makes the whole row unable to shrink.
				return reportItem is TextBox textBox && textBox.CanShrink;
			}));
		}

		/// <summary>
		/// {get} - A collection of cells in a row.
		/// </summary>
		/// <example>
		/// <code>
		/// &lt;TableCells&gt;
		///   &lt;TableCell&gt;
		///     &lt;ReportItems&gt;
		///       &lt;Textbox Name="Header1"&gt; . . . &lt;/Textbox&gt;
		///     &lt;/ReportItems&gt;
		///   &lt;/TableCell&gt;
		/// &lt;/TableCells&gt;
		/// </code>
		/// </example>
		public TableCellCollection TableCells
		{
			get
			{
				return _tableCells;
			}
		}

		/// <summary>
		/// {get, set} - 
		/// An expression that specifies the height of the row. The height must be a positive distance measured in points
		/// (pt), centimeters (cm), inches (in), or picas (pc). The height of a row can vary at report run time.
		/// </summary>
		/// <example>
		/// <code>
		/// &lt;Height&gt;.25in&lt;/Height&gt;
		/// </code>
		/// </example>
		public Length Height
		{
			get
			{
				return _height;
			}

			set
			{
				// The value is checked before it is stored, so a rejected length leaves the
				// previous height in place.
				ArgumentValidator.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// {get, set} - Specifies visibility details for the table row.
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
		/// {get, set} - 
		/// An action to take when the user clicks the row. The only allowed action is to display a hyperlink.
		/// </summary>
		public Action Action { get => _action; set => _action = value; }

		/// <summary>
		/// Collection of Report Items:
		/// Rectangle
		/// Chart
		/// CheckBox
		/// List
		/// Image
		/// Line
		/// Subreport
		/// Textbox
		/// Table
		///
		/// This property should be provided for internal use.
		/// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				// A new collection is built on each read, so changes to it do not reach
				// TableCells.
				var list = new List<IReportComponent>();
				for (var i = 0; i < _tableCells.Count; i++)
				{
					list.Add(_tableCells[i]);
				}

				return new ReportComponentCollection(list.ToArray());
			}
		}

		/// <summary>
		/// Validates TableRow. 
		/// </summary>
		/// <param name="context">Validation context</param>
		/// <returns>Collection of validation errors</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			// A null context fails at once rather than being passed down to each cell.
			if (context == null) throw new ArgumentNullException(nameof(context));

			var errors = new List<ValidationEntry>();

			// A row without cells is reported as a missing required element, but validation still
			// continues so cell errors from other rows are collected the same way.
			if (TableCells.Count == 0)
			{
				var exception = ValidationReportException.MissingRequiredElement("TableRow", "TableCells");
				errors.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
			}

			foreach (var cell in TableCells)
			{
				// Cell errors are appended after the row's own error, keeping row-level problems
				// first in the result.
				errors.AddRange(cell.Validate(context));
			}

			return errors.ToArray();
		}

		/// <summary>
		/// {get} 
		/// True if all the cells in the <see cref="TableRow"/> can shrink.
		/// </summary>
		public bool CanShrink => _canShrink.Value;
	}
}
