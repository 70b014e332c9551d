/*
 * A report item of a custom type that carries free-form XML, custom properties, an alternate item,
 * child items and optional CustomData. Assigning CustomData turns it into a data region, and only
 * then does it take part in scoping: it names itself, finds its nearest scoped ancestor and
 * exposes its first row and column groupings and in-scope items. Child items added get this item
 * as their parent and clear the sorted flag. Validate combines a required-type check, NewSection
 * checks over groupings and the XML, CustomData and designer validation, and the base checks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[ToolboxItem(false)]
	public sealed class CustomReportItem : ReportItem, IRdlContainer, IReportComponent, IComponent, IDisposable, IReportComponentContainer, IScopeDefinition
	{
		private ReportItem _altReportItem;

		private CustomPropertyDefinitionCollection _customProperties;

		private CustomData _customData;

		private string _innerXml = "";

		private string _type = "";

		private IDesignerHost _designerHost;

		/// <summary>
		/// Cleared on every added child and passed by reference to RomUtils.SortReportItems, which
		/// can update it.
		/// </summary>
		private bool _sorted;

		private ReportItemCollection _reportItems = new ReportItemCollection();

		public string InnerXml
		{
			get
			{
				return _innerXml;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_innerXml = value;
			}
		}

		public string Type
		{
			get
			{
				return _type;
			}
			set
			{
				if (value == _type)
				{
					return;
				}
				if (value == null)
				{
					value = "";
				}
				_type = value;
			}
		}

		public ReportItem AltReportItem
		{
			get
			{
				return _altReportItem;
			}
			set
			{
				_altReportItem = value;
			}
		}

		/// <summary>
		/// Created on first read; GetExpressions checks the field directly, so a collection never
		/// read adds no expressions.
		/// </summary>
		public CustomPropertyDefinitionCollection CustomProperties
		{
			get
			{
				if (_customProperties == null)
				{
					_customProperties = new CustomPropertyDefinitionCollection();
				}
				return _customProperties;
			}
		}

		public CustomData CustomData
		{
			get
			{
				return _customData;
			}
			set
			{
				_customData = value;
			}
		}

		public ReportItemCollection ReportItems => _reportItems;

		public CustomReportItem()
		{
			ReportItems.ItemAdded += ReportItems_ItemAdded;
			ReportItems.ItemRemoved += ReportItems_ItemRemoved;
		}

		public void SortReportItems()
		{
			// The removal handler is detached while sorting and attached again afterwards. The
			// collection is passed by reference and may be replaced, so the reattachment goes to
			// whatever collection the field holds after the call.
			_reportItems.ItemRemoved -= ReportItems_ItemRemoved;
			RomUtils.SortReportItems(ReportItems_ItemAdded, ref _reportItems, ref _sorted);
			_reportItems.ItemRemoved += ReportItems_ItemRemoved;
		}

		ReportComponentCollection IReportComponentContainer.Components
		{
			get
			{
				// A snapshot: later changes to ReportItems are not reflected in the returned
				// collection.
				IReportComponent[] array = ReportItems.ToArray();
				return new ReportComponentCollection(array);
			}
		}

		/// <summary>
		/// An item counts as a data region only while CustomData is non-null.
		/// </summary>
		public bool IsDataRegion => _customData != null;

		string IScopeDefinition.ScopeName
		{
			get
			{
				if (!IsDataRegion)
				{
					return "";
				}
				return Name;
			}
		}

		IScopeDefinition IScopeDefinition.ParentScope
		{
			get
			{
				// Walks up the Parent chain and returns the nearest ancestor that is a scope; null
				// when this is not a data region or no such ancestor exists.
				IScopeDefinition result = null;
				if (IsDataRegion)
				{
					IReportComponent parent = base.Parent;
					while (parent != null)
					{
						IScopeDefinition scopeDefinition;
						if ((scopeDefinition = parent as IScopeDefinition) != null)
						{
							return scopeDefinition;
						}
						parent = parent.Parent;
					}
				}
				return result;
			}
		}

		IEnumerable IScopeDefinition.ChildScopes
		{
			get
			{
				ArrayList scopes = new ArrayList();
				if (IsDataRegion)
				{
					// Only the first grouping of each collection is a direct child. Deeper levels
					// come from DataGrouping.ChildScopes, which adds the next grouping in the same
					// collection: for row groupings [A, B, C], this item yields A, A yields B, B
					// yields C.
					if (CustomData.DataRowGroupings.Count > 0)
					{
						scopes.Add(CustomData.DataRowGroupings[0]);
					}
					if (CustomData.DataColumnGroupings.Count > 0)
					{
						scopes.Add(CustomData.DataColumnGroupings[0]);
					}
				}
				// ReportItemsInScope is empty for a non-data region, so such an item has no child
				// scopes.
				foreach (ReportItem item in ((IScopeDefinition)this).ReportItemsInScope)
				{
					if (item is IScopeDefinition)
					{
						scopes.Add(item);
					}
				}
				return scopes;
			}
		}

		IEnumerable IScopeDefinition.ReportItemsInScope
		{
			get
			{
				if (IsDataRegion)
				{
					ArrayList items = new ArrayList();
					// In scope are the direct child items plus the report items of every cell in
					// every data row; report items held by groupings are not included.
					items.AddRange((ICollection)ReportItems);
					foreach (DataRow dataRow in CustomData.DataRows)
					{
						foreach (DataCell dataCell in dataRow.DataCells)
						{
							items.AddRange((ICollection)dataCell.ReportItems);
						}
					}
					return items;
				}
				return new ReportItem[0];
			}
		}

		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			ArrayList arrayList = new ArrayList();
			// A missing Type is the only error raised here; the NewSection checks below add
			// information entries only.
			if (Type.Length == 0)
			{
				string message = string.Format(Resources.MissingRequiredElement, "CustomReportItem", "Type");
				Exception innerException = new InvalidOperationException(message);
				arrayList.Add(new ValidationEntry(Severity.Error, message, innerException, this));
			}
			// For a data region with NewSection set, the container's NewSection name, each
			// grouping's items and every flagged Group in the XML are reported. Otherwise one
			// entry appears only when more than one Group is flagged: two flagged groups give one
			// entry, one gives none.
			if (IsDataRegion && ReportValidationHelpers.HasNewSectionXml(this))
			{
				string text = ReportValidationHelpers.GetNewSectionNameFromContainer(this);
				if (!string.IsNullOrEmpty(text))
				{
					string message2 = string.Format(Resources.ChildDataRegionHasNewSectionSet, Name, text);
					arrayList.Add(new ValidationEntry(Severity.Information, message2, this));
				}
				ValidateGrouping(CustomData.DataRowGroupings, arrayList);
				ValidateGrouping(CustomData.DataColumnGroupings, arrayList);
				GetNewSectionGroupsCount(arrayList);
			}
			else if (GetNewSectionGroupsCount(null) > 1)
			{
				string message3 = string.Format(Resources.SeveralGroupsHasNewSectionSet, Name);
				arrayList.Add(new ValidationEntry(Severity.Information, message3, this));
			}
			if (CustomData != null)
			{
				arrayList.AddRange(CustomData.Validate(context));
			}
			// Null when no designer is found or it is not IValidateable, so nothing is added.
			ValidationEntry[] array = PerformCustomValidation(context);
			if (array != null)
			{
				arrayList.AddRange(array);
			}
			// Base entries come last, after the custom and designer entries.
			arrayList.AddRange(base.Validate(context));
			return (ValidationEntry[])arrayList.ToArray(typeof(ValidationEntry));
		}

		/// <summary>
		/// Uses the designer host's designer for this item when the item is sited, otherwise
		/// RetrieveItemDesigner.
		/// </summary>
		private ValidationEntry[] PerformCustomValidation(ValidationContext context)
		{
			IValidateable validateable;
			if (DesignerHost != null)
			{
				validateable = DesignerHost.GetDesigner(this) as IValidateable;
			}
			else
			{
				validateable = RetrieveItemDesigner() as IValidateable;
			}
			if (validateable != null)
			{
				return validateable.Validate(context);
			}
			return null;
		}

		private IDesigner RetrieveItemDesigner()
		{
			return null;
		}

		private IDesigner FindReportComponentDesigner(IReportComponentContainer container, IDesignerHost designerHost)
		{
			if (designerHost == null)
			{
				Trace.TraceWarning("DesignerHost is null");
				return null;
			}
			if (container == null)
			{
				return null;
			}
			foreach (object component in container.Components)
			{
				IDesigner designerFromItem = GetDesignerFromItem(designerHost, component as ReportItem);
				if (designerFromItem != null)
				{
					return designerFromItem;
				}
				IReportComponentContainer childContainer = component as IReportComponentContainer;
				designerFromItem = FindReportComponentDesigner(childContainer, designerHost);
				if (designerFromItem != null)
				{
					return designerFromItem;
				}
				CustomReportItem customReportItem;
				if ((customReportItem = component as CustomReportItem) != null && customReportItem.CustomData != null)
				{
					designerFromItem = FindDesignerInGroupings(customReportItem.CustomData.DataRowGroupings, designerHost) ?? FindDesignerInGroupings(customReportItem.CustomData.DataColumnGroupings, designerHost);
					if (designerFromItem != null)
					{
						return designerFromItem;
					}
				}
			}
			return null;
		}

		private IDesigner FindDesignerInGroupings(DataGroupingCollection groupings, IDesignerHost designerHost)
		{
			IDesigner result = null;
			if (groupings == null)
			{
				return result;
			}
			foreach (DataGrouping grouping in groupings)
			{
				foreach (ReportItem reportItem in grouping.ReportItems)
				{
					result = GetDesignerFromItem(designerHost, reportItem);
					if (result != null)
					{
						return result;
					}
				}
				result = FindDesignerInGroupings(grouping.DataGroupings, designerHost);
				if (result != null)
				{
					return result;
				}
			}
			return result;
		}

		private IDesigner GetDesignerFromItem(IDesignerHost designerHost, ReportItem reportItem)
		{
			if (reportItem != null && string.Compare(reportItem.Name, Name, ignoreCase: false, CultureInfo.InvariantCulture) == 0)
			{
				return designerHost.GetDesigner(reportItem);
			}
			return null;
		}

		/// <summary>
		/// Parses InnerXml and counts Group elements anywhere below the root that have a direct
		/// NewSection child. When entries is non-null, one information entry naming the group, or
		/// an empty name when the Name attribute is missing, is added per counted group. Empty or
		/// malformed XML gives 0, with a trace warning for malformed XML.
		/// </summary>
		private int GetNewSectionGroupsCount(ArrayList entries)
		{
			if (string.IsNullOrEmpty(_innerXml))
			{
				return 0;
			}
			XmlDocument xmlDocument = new XmlDocument();
			// No resolver is set, so external entities and DTDs referenced by the XML are not
			// fetched.
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.LoadXml(_innerXml);
			}
			catch (XmlException ex)
			{
				Trace.TraceWarning("The configuration of CRI is invalid : " + ex.Message);
				return 0;
			}
			XmlNodeList elementsByTagName = xmlDocument.DocumentElement.GetElementsByTagName("Group");
			int num = 0;
			int i = 0;
			for (int count = elementsByTagName.Count; i < count; i++)
			{
				XmlNode xmlNode = elementsByTagName[i];
				if (xmlNode["NewSection"] != null)
				{
					num++;
					if (entries != null)
					{
						string message = string.Format(Resources.ChildGroupHasNewSectionSet, Name, xmlNode.Attributes["Name"]?.Value ?? "");
						entries.Add(new ValidationEntry(Severity.Information, message, this));
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Depth-first over each grouping and its subgroupings, adding an information entry
		/// whenever a grouping's report items carry a NewSection name.
		/// </summary>
		private void ValidateGrouping(DataGroupingCollection groups, ArrayList entries)
		{
			if (groups == null)
			{
				return;
			}
			for (int i = 0; i < groups.Count; i++)
			{
				DataGrouping dataGrouping = groups[i];
				string text = ReportValidationHelpers.GetNewSectionNameFromItems(dataGrouping.ReportItems);
				if (!string.IsNullOrEmpty(text))
				{
					string message = string.Format(Resources.ChildDataRegionHasNewSectionSet, Name, text);
					entries.Add(new ValidationEntry(Severity.Information, message, this));
				}
				ValidateGrouping(dataGrouping.DataGroupings, entries);
			}
		}

		/// <summary>
		/// Looked up from the site on first use and cached; while the item is unsited this stays
		/// null and the lookup is retried on each access.
		/// </summary>
		private IDesignerHost DesignerHost
		{
			get
			{
				if (_designerHost == null && base.Site != null)
				{
					_designerHost = base.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}
				return _designerHost;
			}
		}

		private void ReportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
		{
			_sorted = false;
			e.Value.Parent = this;
		}

		private void ReportItems_ItemRemoved(object sender, ReportItemCollectionEventArgs e)
		{
		}

		/// <summary>
		/// Appends each custom property's Value after the base expressions in order: with 3 base
		/// expressions and 2 properties the result has 5 items, the properties at indexes 3 and 4.
		/// </summary>
		public override ExpressionInfo[] GetExpressions()
		{
			ExpressionInfo[] expressions = base.GetExpressions();
			if (_customProperties != null && _customProperties.Count > 0)
			{
				ExpressionInfo[] array = new ExpressionInfo[expressions.Length + _customProperties.Count];
				Array.Copy(expressions, array, expressions.Length);
				for (int i = 0; i < _customProperties.Count; i++)
				{
					array[expressions.Length + i] = _customProperties[i].Value;
				}
				return array;
			}
			return expressions;
		}
	}
}
