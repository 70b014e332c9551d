using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;


namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

#if EXPOSE_EXPRESSION_PROVIDER
		/// <include file="Documentation/doc.xml" path="doc/elements[@name='RowGrouping']/*" />
#endif
	[ToolboxItem(false)]
	public sealed class RowGrouping : ReportComponent, IReportComponentContainer, IScopeDefinition
	{
		private Length _width;
		private DynamicColumnsRows _dynamicRows;
		private StaticRowColumnCollection _staticRow = new StaticRowColumnCollection();
		private bool _fixedHeader;

		/// <include file="Documentation/doc.xml" path="doc/RowGrouping()/*" />
		public RowGrouping() : base()
		{
			_dynamicRows = new DynamicColumnsRows();
			_dynamicRows.Parent = this;
			this.StaticRows.ItemAdded += new CollectionItemAddedHandler<StaticRowColumn>(StaticRows_ItemAdded);
		}

		private void StaticRows_ItemAdded(object sender, ItemChangeArgs<StaticRowColumn> e)
		{
			e.Value.Parent = this;
		}

		/// <include file="Documentation/doc.xml" path="doc/Width/*" />
		public Length Width
		{
			get { return _width; }
			set 
			{ 
				ArgumentValidator.ValidateLength(value); 
				_width = value; 
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/DynamicRows/*" />
		public DynamicColumnsRows DynamicRows
		{
			get { return _dynamicRows; }
			set 
			{ 
				_dynamicRows = value;
				if (_dynamicRows != null)
					_dynamicRows.Parent = this;
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/StaticRows/*" />
		public StaticRowColumnCollection StaticRows
		{
			get { return _staticRow; }
		}

		/// <include file="Documentation/doc.xml" path="doc/Components/*" />
		public ReportComponentCollection Components
		{
			get 
			{
				return new ReportComponentCollection(StaticRows.Cast<IReportComponent>().Concat(DynamicRows != null ? DynamicRows.Components : new ReportComponentCollection(new IReportComponent[0])).ToArray());
			}
		}

		/// <include file="Documentation/doc.xml" path="doc/FixedHeader/*" />
		public bool FixedHeader
		{
			get { return _fixedHeader; }
			set { _fixedHeader = value; }
		}

		string IScopeDefinition.ScopeName
		{
			get 
			{
				if (this.DynamicRows == null || this.DynamicRows.Grouping == null)
					return "";
				return this.DynamicRows.Grouping.Name; 
			}
		}

		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				return Parent as Matrix;
			}
		}

		System.Collections.IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				System.Collections.ArrayList items = new System.Collections.ArrayList();
				RowGrouping group = GetNextGrouping();
				if (group != null)
					items.Add(group);

				foreach (ReportItem item in ((IScopeDefinition)this).ReportItemsInScope)
				{
					if (item is IScopeDefinition)
						items.Add(item);
				}

				return items;
			}
		}

		private RowGrouping GetNextGrouping()
		{
			RowGrouping group = null;

			if (Parent as Matrix != null)
			{
				int i = ((Matrix)Parent).RowGroupings.IndexOf(this) + 1;
				if (i >= 0 && i < ((Matrix)Parent).RowGroupings.Count)
					group = ((Matrix)Parent).RowGroupings[i];
			}
			
			return group;
		}

		System.Collections.IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				System.Collections.ArrayList items = new System.Collections.ArrayList();

				if (this.DynamicRows != null)
				{
					items.AddRange(DynamicRows.ReportItems);
				}
				else if (this.StaticRows != null)
				{
					if (this.StaticRows.Count > 0)
					{
						foreach (StaticRowColumn static_row in this.StaticRows)
						{
							items.AddRange(static_row.ReportItems);
						}
					}
				}
				
				return items;

			}
		}

		/// <include file="Documentation/doc.xml" path="doc/Validate/*" />
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			List<ValidationEntry> entries = new List<ValidationEntry>();

			if (this.StaticRows.Count > 0)
			{
				if (this.DynamicRows != null && this.DynamicRows.ReportItems.Count > 0)
				{
					string Message = AssemblyResources.Resources.eng;
					entries.Add(new ValidationEntry(Severity.Error, Message, new System.InvalidOperationException(Message), this));
				}
			}

			if (this.DynamicRows != null)
				entries.AddRange(this.DynamicRows.Validate(context));

			return entries.ToArray();
		}
	}
}
