using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Design;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents TableRow element.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TableRow : ReportComponent, IReportComponentContainer
	{
		private readonly TableCellCollection _tableCells = new TableCellCollection();
		private Visibility _visibility = new Visibility();

		/// <summary>
		/// Initializes a new instance of the <see cref="TableRow" /> class.
		/// </summary>
		public TableRow()
		{
			_tableCells.ItemAdded += _tableCells_ItemAdded;
			// A row with no cells reports that it cannot shrink.
			_canShrink = new Lazy<bool>(false);
		}

		private void _tableCells_ItemAdded(object sender, ItemEventArgs<TableCell> e)
		{
			e.Value.Parent = this;
			// Each added cell replaces the lazy value, so the result is computed on first read
			// after the last addition. A cell whose first item is not a TextBox, or that has no
			// items, makes the whole row unable to shrink.
			_canShrink = new Lazy<bool>(() => TableCells.All(x => (x.ReportItems.FirstOrDefault() as TextBox)?.CanShrink ?? false));
		}

		/// <summary>
		/// Gets collection of table cells.
		/// </summary>
		/// <value>
		/// The collection of table cells.
		/// </value>
		public TableCellCollection TableCells => _tableCells;

		private Length _height;
		private Lazy<bool> _canShrink;

		/// <summary>
		/// Gets or sets height.
		/// </summary>
		/// <value>
		/// <see cref="Length"/> height.
		/// </value>
		public Length Height
		{
			get => _height;
			set
			{
				// The value is validated before it is stored, so an invalid length leaves the
				// previous height in place.
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// Gets or sets visibility.
		/// </summary>
		/// <value>
		/// The visibility.
		/// </value>
		public Visibility Visibility
		{
			get => _visibility;
			set => _visibility = value;
		}

		/// <summary>
		/// Gets ReportComponentCollection of TableRow which contains collection of table cells.
		/// </summary>
		/// <value>
		/// Collection of <see cref="ReportComponent"/>.
		/// </value>
		public ReportComponentCollection Components
		{
			get
			{
				List<IReportComponent> children = new List<IReportComponent>();

				for (int i = 0; i < _tableCells.Count; i++)
				{
					children.Add(_tableCells[i]);
				}

				return new ReportComponentCollection(children.ToArray());
			}
		}

		/// <summary>
		/// Validates current <see cref="TableRow"/> object and all its child items.
		/// </summary>
		/// <param name="context">The current <see cref="ValidationContext"/>.</param>
		/// <returns>Collection of <see cref="ValidationEntry"/>.</returns>
		/// <exception cref="ArgumentNullException">The context cannot be null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context is null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			var validationEntries = new List<ValidationEntry>();

			// An empty row is reported as an error, but validation still continues over the cells.
			if (TableCells.Count == 0)
			{
				var mes = string.Format(Resources.RequiredPropertyIsNull, GetType().Name, nameof(TableCells));
				validationEntries.Add(new ValidationEntry(Severity.Error, mes, new InvalidOperationException(mes), this));
			}

			foreach (var tableCell in TableCells)
			{
				validationEntries.AddRange(tableCell.Validate(context));
			}

			return validationEntries.ToArray();
		}

		/// <summary>
		/// Gets value indicating whether the row can shrink.
		/// </summary>
		/// <value>
		/// <c>true</c> if this row can shrink; otherwise, <c>false</c>.
		/// </value>
		public bool CanShrink => _canShrink.Value;
	}
}
