using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Data.Internal;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// An instance of a report item positioned at the intersection of a MatrixRow 
	/// and a MatrixColumn. Represents an element in the Tablix tree.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class MatrixCell : ReportComponentContainer, IRdlContainer
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public MatrixCell()
		{
		}

		/// <summary>
		/// Get a new Cell, containing a list of all ReportItems
		/// </summary>
		/// <param name="items"></param>
		public MatrixCell(IEnumerable<ReportItem> items)
		{
			// Items are added in enumeration order.
			this.ReportItems.AddRange(items);
		}

		#region Methods
		/// <summary>
		/// Validate the tree element.
		/// </summary>
		/// <param name="context"></param>
		/// <returns>The validation status</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();

			// Each cell must hold exactly one report item. Zero items and two or more items give
			// the same error.
			if (ReportItems.Count != 1)
			{
				string message = Resources.InvalidMatrixCellReportItems;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			// Page breaks inside a cell only produce an information entry. They never make the
			// report invalid.
			if (ReportValidationHelpers.HasPageBreakInDataRegion(this))
			{
				string message = Resources.MatrixCellPageBreaksIgnored;
				entries.Add(new ValidationEntry(Severity.Information, message, new InvalidOperationException(message), this));
			}

			return entries.ToArray();
		}
		#endregion
	}
}
