using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Member of a tablix row or column hierarchy; it may carry a group, a header and child
	/// members, and it acts as a scope.
	/// </summary>
	[ToolboxItem( false )]
	public sealed class TablixMember : ReportComponent, IReportComponentContainer, IValidateable, IScopeDefinition
	{
		/// <summary>
		/// Initializes a new instance of the TablixMember class.
		/// </summary>
		public TablixMember()
		{
			CustomProperties = new CustomPropertyDefinitionCollection();
			DataElementOutput = DataElementOutput.Auto;
			DataElementName = string.Empty;
			KeepWithGroup = KeepWithGroup.None;
			Sorting = new SortByCollection();
			Visibility = new Visibility();
			TablixMembers = new TablixItems<TablixMember>( this );
		}

		/// <summary>
		/// Gets or sets the grouping definition of this tablix member.
		/// </summary>
		public Grouping Grouping { get; set; }

		/// <summary>
		/// Gets the sorting definition of this tablix member.
		/// </summary>
		public SortByCollection Sorting { get; private set; }

		/// <summary>
		/// Gets or sets the visibility definition of this tablix member.
		/// </summary>
		public Visibility Visibility { get; set; }

		/// <summary>
		/// Gets the collection of child tablix members.
		/// </summary>
		public TablixItems<TablixMember> TablixMembers { get; private set; }

		/// <summary>
		/// Gets or sets the header of this tablix member.
		/// </summary>
		public TablixHeader TablixHeader { get; set; }

		/// <summary>
		/// Gets custom property definition collection.
		/// </summary>
		public CustomPropertyDefinitionCollection CustomProperties { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether fixed data.
		/// </summary>
		public bool FixedData { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether hide if no rows.
		/// </summary>
		public bool HideIfNoRows { get; set; }

		/// <summary>
		/// Gets or sets the keep with group.
		/// </summary>
		public KeepWithGroup KeepWithGroup { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether repeat on new page.
		/// </summary>
		public bool RepeatOnNewPage { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this is extra total.
		/// </summary>
		public bool IsExtraTotal { get; set; }

		/// <summary>
		/// Gets or sets the size of extra total.
		/// </summary>
		public Length? ExtraTotalSize { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this is zero span.
		/// </summary>
		public bool IsZeroSpan { get; set; }

		/// <summary>
		/// Gets or sets the name of data element.
		/// </summary>
		public string DataElementName { get; set; }

		/// <summary>
		/// Gets or sets the data element output.
		/// </summary>
		public DataElementOutput DataElementOutput { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether keep together.
		/// </summary>
		public bool KeepTogether { get; set; }

		/// <summary>
		/// Validates the specified context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>list of validation results.</returns>
		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new ArgumentNullException( "context" );
			}

			var validationEntries = new ArrayList();
			// A non-empty data element name must be a valid CLR identifier.
			if( !string.IsNullOrEmpty( DataElementName ) )
			{
				if( !ReportValidationHelpers.IsValidCLRIdentifier( DataElementName ) )
				{
					var message = Resources.InvalidDataElementName;
					validationEntries.Add( new ValidationEntry( Severity.Error, message, this ) );
				}
			}

			return (ValidationEntry[])validationEntries.ToArray( typeof( ValidationEntry ) );
		}

		public ReportComponentCollection Components
		{
			get
			{
				var items = new ArrayList();
				if( TablixHeader != null )
				{
					items.Add( TablixHeader );
				}

				// The child collection is set in the constructor and has a private setter, so this
				// null test never fails.
				if( TablixMembers != null )
				{
					// The header comes first, then the child members in order.
					items.AddRange( TablixMembers.ToArray() );
				}

				return new ReportComponentCollection( (IReportComponent[])items.ToArray( typeof( IReportComponent ) ) );
			}
		}

		string IScopeDefinition.ScopeName
		{
			get
			{
				// A member without a group has an empty scope name.
				if( Grouping == null )
				{
					return "";
				}
				return Grouping.Name;
			}
		}

		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				// Skips non-scope containers such as hierarchies and returns the nearest scope
				// ancestor, or null when none exists.
				IReportComponentContainer parent = Parent;
				while( ! ( parent is IScopeDefinition ) && parent != null )
				{
					parent = parent.Parent;
				}

				return parent as IScopeDefinition;
			}
		}

		System.Collections.IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				// Child scopes are the child members followed by any header report item that is
				// itself a scope.
				ArrayList childScopes = new ArrayList();
				if( TablixMembers != null )
				{
					foreach( TablixMember tablixMember in TablixMembers )
					{
						childScopes.Add( tablixMember );
					}
				}

				foreach( ReportItem reportItem in ( (IScopeDefinition)this ).ReportItemsInScope )
				{
					if( reportItem is IScopeDefinition )
					{
						childScopes.Add( reportItem );
					}
				}

				return childScopes;
			}
		}

		System.Collections.IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				// Only the single report item in the header contents is in this member's scope;
				// otherwise the result is empty.
				if( TablixHeader != null && TablixHeader.CellContents != null && TablixHeader.CellContents.ReportItem != null )
				{
					return new ReportItem[] { TablixHeader.CellContents.ReportItem };
				}
				return new ReportItem[ 0 ];
			}
		}
	}
}
