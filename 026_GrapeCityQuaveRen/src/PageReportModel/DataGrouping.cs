/*
 * One level of row or column grouping in a custom data region, holding a Grouping definition,
 * sorting, nested groupings, report items, custom properties and visibility. As a scope its parent
 * is the CustomReportItem set through SetParent, and its child scopes are its scope-defining items
 * plus the next grouping in the same parent collection. Validation recurses into subgroupings,
 * sort definitions and items.
 */
using System;
using System.Collections;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public class DataGrouping : IValidateable, IScopeDefinition
	{
		private IReportComponent _owner;

		private Grouping _grouping;

		private SortByCollection _sorting;

		private DataGroupingCollection _subGroupings;

		private ReportItemCollection _reportItems;

		private CustomPropertyDefinitionCollection _customProperties;

		private Visibility _visibility;

		private string _scope;

		private bool _subtotal;

		private bool _static;

		/// <summary>
		/// Set through SetParent; CustomData does so for each row grouping as it is added, and it
		/// stays null until then.
		/// </summary>
		private CustomReportItem _parent;

		internal IReportComponent Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				_owner = value;
			}
		}

		internal bool Subtotal
		{
			get
			{
				return _subtotal;
			}
			set
			{
				_subtotal = value;
			}
		}

		internal string Scope
		{
			get
			{
				return _scope;
			}
			set
			{
				_scope = value;
			}
		}

		public Grouping Grouping
		{
			get
			{
				return _grouping;
			}
			set
			{
				_grouping = value;
			}
		}

		public bool Static
		{
			get
			{
				return _static;
			}
			set
			{
				_static = value;
			}
		}

		public ReportItemCollection ReportItems => _reportItems;

		public SortByCollection Sorting => _sorting;

		public DataGroupingCollection DataGroupings => _subGroupings;

		public CustomPropertyDefinitionCollection CustomProperties => _customProperties;

		public Visibility Visibility => _visibility;

		internal CustomReportItem Parent => _parent;

		/// <summary>
		/// With a non-empty item name, searches the direct CustomReportItem children whose name
		/// matches ordinally and returns that item's first property with a case-sensitive name
		/// match; otherwise searches this grouping's own properties. Returns null when nothing
		/// matches.
		/// </summary>
		internal CustomPropertyDefinition GetProperty(string propertyName, string reportItemName)
		{
			if (reportItemName != null && reportItemName.Length > 0)
			{
				foreach (ReportItem reportItem in ReportItems)
				{
					CustomReportItem customReportItem = reportItem as CustomReportItem;
					if (customReportItem == null)
					{
						continue;
					}
					if (string.CompareOrdinal(customReportItem.Name, reportItemName) == 0)
					{
						foreach (CustomPropertyDefinition customProperty in customReportItem.CustomProperties)
						{
							if (string.Compare(propertyName, customProperty.Name, ignoreCase: false, CultureInfo.InvariantCulture) == 0)
							{
								return customProperty;
							}
						}
					}
				}
			}
			else
			{
				foreach (CustomPropertyDefinition customProperty in CustomProperties)
				{
					if (string.Compare(propertyName, customProperty.Name, ignoreCase: false, CultureInfo.InvariantCulture) == 0)
					{
						return customProperty;
					}
				}
			}
			return null;
		}

		string IScopeDefinition.ScopeName
		{
			get
			{
				// A grouping without a Grouping definition has an empty scope name.
				if (Grouping != null)
				{
					return Grouping.Name;
				}
				return "";
			}
		}

		IScopeDefinition IScopeDefinition.ParentScope => Parent;

		IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				ArrayList scopes = new ArrayList();
				foreach (ReportItem reportItem in ReportItems)
				{
					if (reportItem is IScopeDefinition)
					{
						scopes.Add(reportItem);
					}
				}
				// Needs Parent and its CustomData to be set. Row groupings are searched first,
				// then column groupings: for columns [X, Y], X is not found among rows, is at
				// index 0 among columns, and yields Y at index 1; Y yields nothing because index 2
				// is past the end.
				int num = Parent.CustomData.DataRowGroupings.IndexOf(this);
				DataGroupingCollection dataGroupingCollection;
				if (num >= 0)
				{
					dataGroupingCollection = Parent.CustomData.DataRowGroupings;
				}
				else
				{
					num = Parent.CustomData.DataColumnGroupings.IndexOf(this);
					dataGroupingCollection = Parent.CustomData.DataColumnGroupings;
				}
				DataGrouping dataGrouping = null;
				if (num >= 0)
				{
					num++;
					if (num < dataGroupingCollection.Count)
					{
						dataGrouping = dataGroupingCollection[num];
					}
				}
				if (dataGrouping != null)
				{
					scopes.Add(dataGrouping);
				}
				return scopes;
			}
		}

		IEnumerable IScopeDefinition.ReportItemsInScope => ReportItems;

		/// <summary>
		/// Delegates with a null owner and scope, so Grouping.Name starts as whatever null becomes
		/// on Grouping.
		/// </summary>
		public DataGrouping()
			: this((IReportComponent)null, (string)null)
		{
		}

		internal DataGrouping(IReportComponent owner, string scope)
		{
			_owner = owner;
			_grouping = new Grouping();
			_grouping.Name = scope;
			_sorting = new SortByCollection();
			_subGroupings = new DataGroupingCollection();
			_reportItems = new ReportItemCollection();
			_customProperties = new CustomPropertyDefinitionCollection();
			_scope = scope;
			_subtotal = false;
			_visibility = new Visibility();
			_static = false;
			_parent = null;
		}

		internal void SetParent(CustomReportItem parent)
		{
			_parent = parent;
		}

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			ArrayList arrayList = new ArrayList();
			// A static grouping must have neither a name nor group expressions.
			if ((Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0) && Static)
			{
				string text = Resources.InvalidCustomDataDataGrouping;
				arrayList.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
			}
			foreach (DataGrouping dataGrouping in DataGroupings)
			{
				arrayList.AddRange(dataGrouping.Validate(context));
			}
			foreach (SortBy sorting in Sorting)
			{
				arrayList.AddRange(sorting.Validate(context));
			}
			foreach (ReportItem reportItem in ReportItems)
			{
				// Each item stays on the component stack while it validates, and the finally pops
				// it even when validation throws, keeping the stack balanced.
				context.ComponentStack.Push(reportItem);
				try
				{
					arrayList.AddRange(reportItem.Validate(context));
				}
				finally
				{
					context.ComponentStack.Pop();
				}
			}
			// The Grouping definition is validated only when it has a name or group expressions.
			if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0)
			{
				arrayList.AddRange(Grouping.Validate(context));
			}
			return (ValidationEntry[])arrayList.ToArray(typeof(ValidationEntry));
		}
	}
}
