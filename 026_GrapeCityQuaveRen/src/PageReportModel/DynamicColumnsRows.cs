using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Represents the DynamicColumns / DynamicRows element
	/// </summary>
	[ToolboxItem(false)]
	public sealed class DynamicColumnsRows : ReportComponentContainer, IRdlContainer
	{
		/// <summary>
		/// Null until a subtotal is assigned. The setter makes this element the subtotal's parent.
		/// </summary>
		private Subtotal _subtotal;
		/// <summary>
		/// Grouping, sorting and visibility start as empty instances, so Validate and
		/// GetExpressions can read them before anything is assigned.
		/// </summary>
		private Grouping _grouping = new Grouping();
		private SortByCollection _sorting = new SortByCollection();
		private Visibility _visibility = new Visibility();

		/// <summary>
		/// Default constructor
		/// </summary>
		public DynamicColumnsRows()
		{
		}

		/// <summary>
		/// Gets or sets the grouping for the dynamic columns.
		/// </summary>
		public Grouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}

		/// <summary>
		/// Gets the members being sorted on for dynamic rows or columns.
		/// </summary>
		public SortByCollection Sorting
		{
			get { return _sorting; }
		}

		/// <summary>
		/// Gets or sets the one subtotal the user can display for 
		/// the dynamic columns or rows.
		/// </summary>        
		public Subtotal Subtotal
		{
			get { return _subtotal; }
			set
			{
				// Assigning null clears the subtotal. Only a non-null value is reparented here.
				_subtotal = value;
				if (_subtotal != null)
				{
					_subtotal.Parent = this;
				}
			}
		}

		/// <summary>
		/// Gets or sets the visibility of the dynamic columns or rows.
		/// </summary>        
		public Visibility Visibility
		{
			get { return _visibility; }
			set { _visibility = value; }
		}

		/// <summary>
		/// Gets all child components
		/// </summary>
		public override ReportComponentCollection Components
		{
			get
			{
				// This element's own components come first, then the subtotal's, so the subtotal's
				// items appear as children of this element.
				var children = new List<IReportComponent>();
				children.AddRange(base.Components);
				if (Subtotal != null) children.AddRange(Subtotal.Components);
				return new ReportComponentCollection(children.ToArray());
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

			int reportItemsCount = ReportItems.Count;
			// Report items need a named grouping, and a named grouping needs exactly one report
			// item. For example, two items under a named grouping raise the second error. An
			// element with no items and no grouping name raises neither error.
			if (reportItemsCount > 0 && (Grouping == null || Grouping.Name.Length == 0))
			{
				string message = string.Format(Resources.MissingRequiredElement, "DynamicColumns/Rows", "Grouping");
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			else if (ReportItems.Count != 1 && Grouping != null && Grouping.Name.Length != 0)
			{
				string message = Resources.InvalidMatrixDynamicRowsColumnsReportItems;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			// Page breaks on a grouping under a column grouping only raise a warning. They do not
			// make the report invalid.
			if (Parent is ColumnGrouping)
			{
				// This model keeps the grouping's page breaks in PageBreak.BreakLocation (the
				// PageBreakAtStart and PageBreakAtEnd flags are folded into it when read).
				if (Grouping.PageBreak != null && Grouping.PageBreak.BreakLocation != BreakLocation.None)
				{
					string message = Resources.MatrixPageBreaksIgnored;
					entries.Add(new ValidationEntry(Severity.Warning, message, this));
				}
			}

			// Validate the Subtotal
			if (Subtotal != null) entries.AddRange(Subtotal.Validate(context));

			// Validate the Grouping
			if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0)
				entries.AddRange(Grouping.Validate(context));

			// Validate the visibility
			entries.AddRange(_visibility.Validate(context));

			// Validate the sorting
			entries.AddRange(_sorting.Validate(context));

			return entries.ToArray();
		}
		#endregion

		#region IExpressionSource Implementation
		/// <summary>
		/// The hidden expression is always first. Sort expressions follow in collection order, then
		/// the grouping's and the subtotal's expressions when they are present.
		/// </summary>
		internal ExpressionInfo[] GetExpressions()
		{
			return new[] { Visibility.Hidden }
				.Concat(Sorting.Select(s => s.SortExpression))
				.Concat(Grouping == null ? Enumerable.Empty<ExpressionInfo>() : Grouping.GetExpressions())
				.Concat(Subtotal == null ? Enumerable.Empty<ExpressionInfo>() : ((IExpressionContainer)Subtotal).GetExpressions())
				.ToArray();
		}
		#endregion
	}

}
