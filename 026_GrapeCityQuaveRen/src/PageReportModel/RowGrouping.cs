using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents RowGrouping element in the Tablix tree. It contains 
	/// a collection of one or more DynamicRows and a collection of one or
	/// more StaticRows.  
	/// </summary>
	[ToolboxItem(false)]
	public sealed class RowGrouping : ReportComponent, IReportComponentContainer, IScopeDefinition
	{
		/// <summary>
		/// The constructor never sets the width, so it keeps the default Length value until it is
		/// assigned.
		/// </summary>
		private Length _width;
		private DynamicColumnsRows _dynamicRows;
		private StaticRowColumnCollection _staticRow = new StaticRowColumnCollection();
		private bool _fixedHeader = false;
		/// <summary>
		/// Initializes a new instance of the RowGrouping class.
		/// </summary>
		public RowGrouping()
		{
			// Dynamic rows exist from construction and are parented here before anything else can
			// read them.
			_dynamicRows = new DynamicColumnsRows();
			_dynamicRows.Parent = this;
			// Every static row added later is reparented to this grouping by the handler.
			StaticRows.ItemAdded += new ItemAddedHandler<StaticRowColumn>(StaticRows_ItemAdded);
		}

		private void StaticRows_ItemAdded(object sender, ItemEventArgs<StaticRowColumn> e)
		{
			e.Value.Parent = this;
		}

		/// <summary>
		/// Gets or sets the width of the RowGrouping
		/// </summary>
		public Length Width
		{
			get { return _width; }
			set
			{
				Validator2.ValidateLength(value);
				_width = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression to display for the column header 
		/// when it contains DynamicRows. This corresponds to the DynamicRows/Value 
		/// element in the RDL document.
		/// </summary>
		public DynamicColumnsRows DynamicRows
		{
			get { return _dynamicRows; }
			set
			{
				// Null is accepted. A non-null value is reparented to this grouping.
				_dynamicRows = value;
				if (_dynamicRows != null)
					_dynamicRows.Parent = this;
			}
		}

		/// <summary>
		/// Gets or sets the value displayed in 
		/// columnheaders when the RowGrouping is made up of 
		/// one or more columns called StaticRows.
		/// 
		/// This corresponds to the StaticRows to the RDL document
		/// </summary>
		public StaticRowColumnCollection StaticRows
		{
			get { return _staticRow; }
		}

		/// <summary>
		/// Gets all the child components
		/// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				// Static rows come before the dynamic rows' components, and those include any
				// subtotal's components.
				return new ReportComponentCollection(
					StaticRows.Cast<IReportComponent>()
					.Concat(DynamicRows != null ? DynamicRows.Components : new ReportComponentCollection(new IReportComponent[0]))
					.ToArray());
			}
		}

		/// <summary>
		/// Gets or sets if the rows are fixed on page scrolling.
		/// </summary>
		public bool FixedHeader
		{
			get { return _fixedHeader; }
			set { _fixedHeader = value; }
		}

		#region Scope
		string IScopeDefinition.ScopeName
		{
			get
			{
				// The scope name is the dynamic grouping's name, or an empty name when there is no
				// dynamic grouping.
				if (DynamicRows != null && DynamicRows.Grouping != null)
					return DynamicRows.Grouping.Name;
				else
					return "";
			}
		}

		IScopeDefinition IScopeDefinition.ParentScope
		{
			// Only a Matrix parent counts as the parent scope. Any other parent gives null.
			get { return Parent as Matrix; }
		}

		IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				// The next row grouping in the matrix comes first, then any report items in this
				// scope that define scopes themselves.
				ArrayList childScopes = new ArrayList();

				RowGrouping nextGrouping = GetNextGrouping();
				if (nextGrouping != null)
					childScopes.Add(nextGrouping);

				foreach (ReportItem reportItem in ((IScopeDefinition)this).ReportItemsInScope)
					if (reportItem is IScopeDefinition)
						childScopes.Add(reportItem);

				return childScopes;
			}
		}

		/// <summary>
		/// Gets the next grouping for the current one based on 
		/// the rows direction
		/// </summary>
		/// <returns>A RowGrouping</returns>

		RowGrouping GetNextGrouping()
		{
			RowGrouping nextGrouping = null;
			Matrix parentMatrix = Parent as Matrix;
			if (parentMatrix != null)
			{
				// The last grouping in the list has no next grouping. With three groupings, the
				// one at index 1 returns the one at index 2, and the one at index 2 returns null.
				int nextIndex = parentMatrix.RowGroupings.IndexOf(this) + 1;
				if (nextIndex >= 0 && nextIndex < parentMatrix.RowGroupings.Count)
					nextGrouping = parentMatrix.RowGroupings[nextIndex];
			}

			return nextGrouping;
		}

		IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				ArrayList reportItems = new ArrayList();

				// Dynamic rows take priority. Static rows' items are read only when DynamicRows is
				// null.
				if (DynamicRows != null)
					reportItems.AddRange(DynamicRows.ReportItems);

				else if (StaticRows != null && StaticRows.Count > 0)
					foreach (StaticRowColumn staticRow in StaticRows)
						reportItems.AddRange(staticRow.ReportItems);

				return reportItems;
			}
		}
		#endregion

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

			int staticRowsCount = StaticRows.Count;
			// A grouping may not have static rows together with dynamic rows that hold report
			// items.
			if (staticRowsCount > 0 && DynamicRows != null && DynamicRows.ReportItems.Count > 0)
			{
				string message = Resources.InvalidMatrixColumnGrouping;
				entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			if (DynamicRows != null)
				entries.AddRange(DynamicRows.Validate(context));

			return entries.ToArray();
		}
		#endregion
	}

}
