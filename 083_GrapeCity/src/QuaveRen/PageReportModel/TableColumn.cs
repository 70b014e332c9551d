using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Validation;
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies the definition of a column in a report table.
	/// </summary>
	public sealed class TableColumn
	{
		private Length _width;
		/// <summary>
		/// Every column starts with its own Visibility instance, so Visibility is not null unless
		/// null is assigned.
		/// </summary>
		private Visibility _visibility = new Visibility();

		/// <summary>
		/// Initializes a new instance of the <see cref="TableColumn"/> class.
		/// </summary>
		public TableColumn()
		{

		}

		/// <summary>
		/// Gets or sets the width of the column.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public Length Width
		{
			get => _width;
			set
			{
				// The width is checked before it is stored, so a rejected value leaves the old
				// width unchanged.
				ValidationUtils.ValidateLength(value);
				_width = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the column is hidden or visible.
		/// </summary>
		public Visibility Visibility
		{
			get => _visibility;
			// This setter has no check, so null can be assigned here.
			set => _visibility = value;
		}

		/// <summary>
		/// Gets or sets whether the column header is fixed to the first column
		/// if the report is destined for a web control that supports this property.
		/// </summary>
		public bool FixedHeader { get; set; }
	}
}
