using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Definition;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel.Generated;
using GrapeCity.QuaveRen.PageReportModel.SharedModel.Serialization;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// A member on an edge of a tablix. Each member has its own definition. Nested members are represented in the XML as nested <see cref="TablixMember"/> elements or by a <see cref="Grouping"/>.
	/// </summary>
	/// <remarks>
	/// The membership of the <see cref="TablixMember"/> type allows more than just static membership.
	/// It is possible to create members that are represented by definition time groups such as, static, dynamic, and recursive groups. 
	/// </remarks>
	[ToolboxItem(false)]
	public sealed class TablixMember : ReportComponent, IReportComponentContainer, IValidateable, IScopeDefinition
	{
		string _dataElementName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="TablixMember"/> type.
		/// </summary>
		public TablixMember()
		{
			// Collections are created up front so that Sorting, CustomProperties and TablixMembers
			// are non-null on a new member. Sorting, CustomProperties and TablixMembers have
			// private setters, so they stay non-null.
			CustomProperties = new CustomPropertyDefinitionCollection();
			DataElementOutput = DataElementOutput.Auto;
			//Default value for KeepWithGroup Property is None
			KeepWithGroup = KeepWithGroup.None;
			Sorting = new SortByCollection();
			Visibility = new Visibility();
			// The member passes itself to its child collection as owner.
			TablixMembers = new TablixItems<TablixMember>(this);
		}

		/// <summary>
		/// Gets or sets the associated grouping definition.
		/// </summary>
		public Grouping Grouping { get; set; }

		/// <summary>
		/// Gets the associated sorting definition.
		/// </summary>
		public SortByCollection Sorting { get; private set; }

		/// <summary>
		/// Gets or sets the object containing visibility information for the <see cref="TablixMember"/>.
		/// </summary>
		public Visibility Visibility { get; set; }

		/// <summary>
		/// Collection of <see cref="TablixMember"/> types.
		/// </summary>
		public TablixItems<TablixMember> TablixMembers { get; private set; }

		/// <summary>
		/// Gets or sets the associated header object.
		/// </summary>
		public TablixHeader TablixHeader { get; set; }

		/// <summary>
		/// Gets the collection of custom properties for the associated grouping.
		/// </summary>
		public CustomPropertyDefinitionCollection CustomProperties { get; private set; }

		/// <summary>
		/// Gets or sets a bool value that indicates if the size of this TablixMember is known independent of the content of grouping entities
		/// </summary>
		public bool FixedData { get; set; }

		/// <summary>
		/// Gets or sets a bool value that indicates whether to hide the tablix item if all grouping entities are empty
		/// </summary>
		public bool HideIfNoRows { get; set; }

		/// <summary>
		/// Gets or sets the keep members of a group together on a rendered page
		/// </summary>
		public KeepWithGroup KeepWithGroup { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether to repeat the grouping entities that this member defines on new pages. True indicates the grouping entities repeat on new pages. Default is false.
		/// </summary>
		public bool RepeatOnNewPage { get; set; }

		/// <summary>
		/// Internal bool value that indicates whether this tablixMember is a total element
		/// </summary>
		internal bool IsExtraTotal { get; set; }

		/// <summary>
		/// Internal length value to rescale ExtraTotal element's size
		/// </summary>
		internal Length? ExtraTotalSize { get; set; }

		/// <summary>
		/// Internal boolean to track span less than 1 issues. A member is 'ZeroSpan' if groupSize is 0 or hasn't been calculated yet (hierarchy changed)
		/// </summary>
		internal bool IsZeroSpan { get; set; }

		/// <summary>
		/// Gets or sets the name used to represent the member instance in the data.
		/// </summary>
		public string DataElementName
		{
			get
			{
				if (IsDataElementNameSpecified())
					return this._dataElementName;

				// With no explicit name, this falls back to the grouping name, then to the header
				// report item's DataElementName, and otherwise yields null, so callers must handle
				// a null result.
				return this.GetDefaultName();
			}
			set
			{
				this._dataElementName = value;
			}
		}

		/// <summary>
		/// Null and empty both count as unspecified, so assigning an empty string restores the
		/// default name rather than storing a blank.
		/// </summary>
		internal bool IsDataElementNameSpecified() => !string.IsNullOrEmpty(this._dataElementName);

		internal string GetDefaultName()
		{
			if (this.Grouping != null)
				return this.Grouping.Name;
			if (this.TablixHeader != null && this.TablixHeader.CellContents != null && this.TablixHeader.CellContents.ReportItem != null)
				return this.TablixHeader.CellContents.ReportItem.DataElementName;
			return null;
		}

		/// <summary>
		/// Gets or sets a value specifying whether to include the member or instance(s) in XML output.
		/// </summary>
		public DataElementOutput DataElementOutput { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether to keep all the items in this subtree on a page
		/// when the item at the top of the subtree is moved to the next page instead of splitting the subtree.
		/// </summary>
		public bool KeepTogether { get; set; }

		/// <summary>
		/// Performs context dependant validation for a report component. The context object
		/// is used during validation to retrieve additional information about the assembly
		/// containing the component being validated.
		/// </summary>
		/// <param name="context">A <see cref="ValidationContext"/>that is the context for validation. For
		/// example, this can be used to hold the definition of the data source to determine
		/// if the required data fields are in the data source.</param>
		public new ValidationEntry[] Validate(ValidationContext context)
		{
			// Validation only checks the data element name. Nested members and the header are not
			// validated here.
			if (context == null)
				throw new ArgumentNullException("context");

			var entries = new ArrayList();

			// An empty effective name is an error only when a header report item exists. A member
			// with no grouping and no header item may have no name at all.
			if (string.IsNullOrEmpty(this.DataElementName))
			{
				if (this.TablixHeader != null && this.TablixHeader.CellContents != null && this.TablixHeader.CellContents.ReportItem != null)
					entries.Add(new ValidationEntry(Severity.Error, DdrResources.GetString(DdrResources.ResourceKey.InvalidDataElementName), this));
			}
			else
			{
				// An explicit or derived name must be a valid CLR identifier. A grouping name that
				// fails this rule therefore makes the member fail validation even though no name
				// was set here.
				if (!ContextualValidationTools.IsValidCLRIdentifier(this.DataElementName))
					entries.Add(new ValidationEntry(Severity.Error, DdrResources.GetString(DdrResources.ResourceKey.InvalidDataElementName), this));
			}

			return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
		}

		/// <summary>
		/// Gets all direct children of this report component.
		/// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				var components = new ArrayList();

				// Children are returned with the header first and then the nested members in
				// collection order. A new collection is built on every access.
				if (this.TablixHeader != null)
					components.Add(this.TablixHeader);
				if (this.TablixMembers != null)
					components.AddRange(this.TablixMembers.ToArray());

				var componentArray = (IReportComponent[])components.ToArray(typeof(IReportComponent));

				return new ReportComponentCollection(componentArray);
			}
		}

		string IScopeDefinition.ScopeName
		{
			get
			{
				// A member without a grouping is static and has no scope name of its own, so it
				// reports an empty string rather than null.
				if (this.Grouping == null)
					return "";
				return this.Grouping.Name;
			}
		}

		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				IReportComponentContainer parent = this.Parent;
				// Climbs past containers that are not scopes, such as cells or collections, until
				// it reaches the nearest enclosing scope. It returns null when no ancestor is a
				// scope.
				while (!(parent is IScopeDefinition) && parent != null)
				{
					parent = parent.Parent;
				}

				return parent as IScopeDefinition;
			}
		}

		IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				// Child scopes list the nested members first, then the header report item when
				// that item is itself a scope. Consumers see that order.
				ArrayList childScopes = new ArrayList();

				if (this.TablixMembers != null)
				{
					foreach (TablixMember member in this.TablixMembers)
					{
						childScopes.Add(member);
					}
				}

				IEnumerable reportItemsInScope = ((IScopeDefinition)this).ReportItemsInScope;
				foreach (ReportItem item in reportItemsInScope)
				{
					if (item is IScopeDefinition)
						childScopes.Add(item);
				}

				return childScopes;
			}
		}

		IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				// Only the header's single report item counts as being in this scope. The result
				// is an empty array, never null, so callers can enumerate it without checks.
				if (this.TablixHeader != null && this.TablixHeader.CellContents != null && this.TablixHeader.CellContents.ReportItem != null)
					return new ReportItem[] { this.TablixHeader.CellContents.ReportItem };
				else
					return new ReportItem[] { };
			}
		}
	}
}
