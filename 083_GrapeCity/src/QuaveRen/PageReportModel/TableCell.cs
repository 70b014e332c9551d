using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies settings for a cell in the <see cref="Table"/> table.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TableCell : ReportComponentContainer, IValidateable
	{
		/// <summary>
		/// Gets or sets a value indicating whether the value in this cell automatically merges with the previous cell if the values are the same.
		/// </summary>
		public bool AutoMerge { get; set; }

		/// <summary>
		/// A new cell spans only its own column until ColSpan is set.
		/// </summary>
		private int _colspan = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="TableCell"/> object.
		/// </summary>
		public TableCell()
		{
		}

		/// <summary>
		/// Gets or sets the number of columns to merge, including this column.
		/// </summary>
		/// <value>Minimum value: 1.</value>
		/// <exception cref="ArgumentOutOfRangeException"/>
		public int ColSpan
		{
			get => _colspan;
			set
			{
				// Setting a value below 1 is rejected before the field changes, so a failed
				// assignment leaves the previous span in place.
				ValidationUtils.ValidateInteger(value, 1, int.MaxValue);
				_colspan = value;
			}
		}

		/// <summary>
		/// Validates instance of <see cref="TableCell"/> object.
		/// </summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");

			List<ValidationEntry> list = new List<ValidationEntry>();

			// A cell holds at most one report item; an empty cell is a valid placeholder.
			if (ReportItems.Count > 1)
			{
				string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidTableCellReportItems);
				// The entry carries an exception only as a description; Validate reports problems
				// through the returned array and does not throw for them.
				list.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			return list.ToArray();
		}
	}
}
