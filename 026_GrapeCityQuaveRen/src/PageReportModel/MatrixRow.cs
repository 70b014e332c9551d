using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A collection of one or more MatrixCell objects.
	/// Represents one element in the Tablix tree.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class MatrixRow : ReportComponent, IReportComponentContainer
	{
		private Length _height;
		/// <summary>
		/// The field is readonly so that the ItemAdded subscription made in the constructor stays
		/// attached to the one collection this row owns.
		/// </summary>
		private readonly MatrixCellCollection _matrixCells;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MatrixRow()
		{
			_matrixCells = new MatrixCellCollection();
			// Cells added by any route that raises ItemAdded get this row as their parent.
			_matrixCells.ItemAdded += MatrixCellsItemAddedHandler;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="height"></param>
		/// <param name="cells"></param>
		public MatrixRow(Length height, IEnumerable<MatrixCell> cells)
			: this()
		{
			// Chaining to the default constructor subscribes the handler before AddRange, so the
			// initial cells are also parented here. The height is stored directly and does not go
			// through ValidateLength.
			_height = height;
			_matrixCells.AddRange(cells);
		}

		private void MatrixCellsItemAddedHandler(object sender, ItemEventArgs<MatrixCell> e)
		{
			// Null event arguments and null cells are ignored instead of throwing.
			if (e != null && e.Value != null)
				(e.Value).Parent = this;
		}

		/// <summary>
		/// Gets or sets the height of a row in Matrix.
		/// </summary>
		public Length Height
		{
			get { return _height; }
			set
			{
				Validator2.ValidateLength(value);
				_height = value;
			}
		}

		/// <summary>
		/// Gets the collection of MatrixCell for this MatrixRow
		/// </summary>
		public MatrixCellCollection MatrixCells
		{
			get { return _matrixCells; }
		}

		/// <summary>
		/// Gets all child components
		/// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				IReportComponent[] items = MatrixCells.ToArray();
				return new ReportComponentCollection(items);
			}
		}

		#region Methods
		/// <summary>
		/// Validate the tree element.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>The validation status at the element</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();

			// Only a row with no cells is an error. The cell count is not compared with the number
			// of columns here.
			if (MatrixCells.Count == 0)
			{
				string message = Resources.InvalidMatrixRowNoCells;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			return entries.ToArray();
		}
		#endregion
	}
}
