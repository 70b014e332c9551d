using System;
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Represents the StaticColumn \ StaticRow element in the Tablix tree.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class StaticRowColumn : ReportComponentContainer, IRdlContainer
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public StaticRowColumn()
		{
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

			// A static row or column must hold exactly one report item. Zero items and two or more
			// items give the same error.
			if (ReportItems.Count != 1)
			{
				string message =
					Resources.InvalidMatrixStaticRowColumnReportItems;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			// An empty array means no problems were found at this element.
			return entries.ToArray();
		}
		#endregion
	}

}
