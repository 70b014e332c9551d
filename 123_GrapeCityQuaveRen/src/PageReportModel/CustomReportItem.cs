using System;
using System.Xml;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Xml.Serialization;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a CustomReportItem.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class CustomReportItem : ReportItem, IRdlContainer, IScopeDefinition
    {
        /* fields */
        string _innerXml = "";
        string _type = "";
        ReportItem _altReportItem = null;
        CustomData _customData = null;
        ReportItemCollection _reportItems = new ReportItemCollection();
        private IDesignerHost _designerHost = null;
        private bool _sorted = false;

        /// <summary>
        /// Accessible description of the custom report item.
        /// </summary>
        public ExpressionInfo AccessibleDescription
        {
            get;
            set;
        } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomReportItem"/> class.
        /// </summary>
        public CustomReportItem()
        {
            this.ReportItems.ItemAdded += new ReportItemCollectionEventHandler(this.ReportItems_ItemAdded);
            this.ReportItems.ItemRemoved += new ReportItemCollectionEventHandler(this.ReportItems_ItemRemoved);
        }
        /// <summary>
        /// String representation of the xml for the child components of the
        /// custom report item
        /// </summary>
        public string InnerXml
        {
            get { return this._innerXml; }
            set 
            {
                // Null is stored as an empty string so the XML parsing code only needs the empty
                // check.
                if (value == null)
                    value = "";
                this._innerXml = value; 
            }
        }

        /// <summary>
        /// CustomReportItem type
        /// </summary>
        public string Type
        {
            get { return this._type; }
            set
            {
                // Null is stored as an empty string, which Validate reports as a missing Type.
                if (value == _type) return;

                if (value == null)
                    value = "";

                this._type = value;
            }
        }

        /// <summary>
        /// ReportItem that is used when rendering Report Items
        /// in environments that don't support the custom report
        /// item type
        /// </summary>
        public ReportItem AltReportItem
        {
            get { return _altReportItem; }
            set {_altReportItem = value;}
        }

        /// <summary>
        /// A CustomData element is used by a custom data extension
        /// to declare information about the data being displayed.
        /// <see cref="CustomData"/>
        /// </summary>
        public CustomData CustomData
        {
            get { return _customData; }
            set { _customData = value; }
        }

        /// <summary>
        /// Report items contained within the custom report item
        /// </summary>
        public ReportItemCollection ReportItems
        {
            get { return _reportItems; }
        }

        /// <summary>
        /// Sorts the report items in the custom report item to
        /// ensure that their in the Left to Right Top to Bottom order
        /// </summary>
        public void SortReportItems()
        {
            // The removal handler is detached while the sort rebuilds the collection, then
            // reattached to whatever collection _reportItems refers to afterwards, which is why
            // the field is passed by ref. The added handler is passed in for the sort helper to
            // wire itself.
            _reportItems.ItemRemoved -= this.ReportItems_ItemRemoved;
            RomUtils.SortReportItems(this.ReportItems_ItemAdded, ref _reportItems, ref _sorted);
            _reportItems.ItemRemoved += this.ReportItems_ItemRemoved;
        }

        #region IReportComponentContainer
        ReportComponentCollection IReportComponentContainer.Components
        {
            get
            {
                IReportComponent[] components = this.ReportItems.ToArray();
                return new ReportComponentCollection(components);
            }
        }

        #endregion

        #region IScopeDefinition Members
        /// <summary>
        /// True if the custom report item is a data region.
        /// </summary>
        public bool IsDataRegion
        {
            get { return (this._customData != null); }
        }

        /// <summary>
        /// The custom report item's scope name is the custom report item name if it is
        /// a data region.
        /// </summary>
        string IScopeDefinition.ScopeName
        {
            // A custom report item defines a scope only when it has CustomData; otherwise its
            // scope name is empty and it has no parent or child scopes.
            get {return IsDataRegion ?  Name : "";}
        }

        /// <summary>
        /// Retrieves the custom report item's parent scope.
        /// </summary>
        IScopeDefinition IScopeDefinition.ParentScope
        {
            get 
            {
                IScopeDefinition parentScope = null;
                if (IsDataRegion)
                {
                    // Uses the nearest ancestor that defines a scope; null when none is found.
                    for (IReportComponent p = this.Parent; p != null; p = p.Parent)
                    {
                        if ((parentScope = p as IScopeDefinition) != null)
                            break;
                    }
                }
                return parentScope;
            }
        }

        /// <summary>
        /// Retrieves the child scopes.
        /// </summary>
        IEnumerable IScopeDefinition.ChildScopes
        {
            get
            {
                ArrayList scopes = new ArrayList();
                if (IsDataRegion)
                {
                    // Only the first row and first column grouping are direct children; deeper
                    // groupings are reached through each grouping's own ChildScopes.
                    if (this.CustomData.DataRowGroupings.Count > 0)
                        scopes.Add(this.CustomData.DataRowGroupings[0]);
                    if (this.CustomData.DataColumnGroupings.Count > 0)
                        scopes.Add(this.CustomData.DataColumnGroupings[0]);
                    foreach (ReportItem item in ((IScopeDefinition)this).ReportItemsInScope)
                        if (item is IScopeDefinition)
                            scopes.Add(item);
                }
                return scopes;
            }
        }

        /// <summary>
        /// Retrieves the report items.
        /// </summary>
        IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get
            {
                // In a data region the scope includes the item's own report items plus every item
                // inside every data cell of every data row.
                if (IsDataRegion)
                {
                    ArrayList items = new ArrayList();
                    items.AddRange(this.ReportItems);
                    foreach (DataRow dataRow in this.CustomData.DataRows)
                        foreach (DataCell dataCell in dataRow.DataCells)
                            items.AddRange(dataCell.ReportItems);
                    return items;
                }
                else
                    return new ReportItem[] {};
            }
        }
        #endregion
        #region IValidatable Members

        /// <summary>
        /// Validates the custom report item.
        /// <see cref="ValidationEntry"/>
        /// <see cref="IValidateable"/>
        /// </summary>
        /// <param name="context">Validation context.</param>
        /// <returns>Validation entities that represent the errors.</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            if (this.Type.Length == 0)
            {
                ValidationReportException exception = ValidationReportException.MissingRequiredElement("CustomReportItem", "Type");
                entries.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
            }

            // With CustomData present, new-section groups are reported individually (entries
            // passed in). Without CustomData, a single information message is given only when more
            // than one such group exists.
            if (IsDataRegion && ReportComponentChecks.HasNewSectionXml(this))
            {
                string newSectionName = ReportComponentChecks.GetFirstNewSectionNameInContainer(this);
                if (!string.IsNullOrEmpty(newSectionName))
                {
                    string message = string.Format(AssemblyResources.Resources.DataReg_Spark_Warn_AggregateInsideCustom, Name, newSectionName);
                    entries.Add(new ValidationEntry(Severity.Information, message, this));
                }
                ValidateGrouping(this.CustomData.DataRowGroupings, entries);
                ValidateGrouping(this.CustomData.DataColumnGroupings, entries);
                // The returned count is discarded here; the call is made for the entries it adds.
                GetNewSectionGroupsCount(entries);
            }
            else if (GetNewSectionGroupsCount(null) > 1)
            {
                string message = string.Format(AssemblyResources.Resources.DataReg_Warn_NewSectionsInsideCustom, Name);
                entries.Add(new ValidationEntry(Severity.Information, message, this));
            }

            if (this.CustomData != null)
                entries.AddRange(this.CustomData.Validate(context));
            // Designer-supplied checks are added after CustomData validation and before base
            // validation; a designer that is missing or not IValidateable adds nothing.
            ValidationEntry[] customValidationEntries = PerformCustomValidation(context);
            if (customValidationEntries != null)
                entries.AddRange(customValidationEntries);
            entries.AddRange(base.Validate(context));

            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }

        private ValidationEntry[] PerformCustomValidation(ValidationContext context)
        {
            IValidateable validateableDesigner;
            // The designer host is looked up through Site on first use and then cached; with no
            // site the fallback designer lookup is used.
            if (DesignerHost != null)
                validateableDesigner = DesignerHost.GetDesigner(this) as IValidateable;
            else
                validateableDesigner = RetrieveItemDesigner() as IValidateable;
            if (validateableDesigner != null)
                return validateableDesigner.Validate(context);
            return null;
        }

        private IDesigner RetrieveItemDesigner()
        {
            return null;
        }

        /// <summary>
        /// Depth-first search: each component is tested, then its nested components, then, for
        /// custom report items with CustomData, their row and column groupings, returning the first
        /// designer found.
        /// </summary>
        private IDesigner FindReportComponentDesigner(IReportComponentContainer container,
                                                       IDesignerHost designerHost)
        {
            if (designerHost == null)
                return null;
            if (container == null)
                return null;

            foreach (IReportComponent comp in container.Components)
            {
                IDesigner designer = this.GetDesignerFromItem(designerHost, comp as ReportItem);
                if (designer != null)
                    return designer;
                IReportComponentContainer containerComp = comp as IReportComponentContainer;
                designer = FindReportComponentDesigner(containerComp, designerHost);
                if (designer != null)
                    return designer;

                CustomReportItem reportItem = comp as CustomReportItem;
                if (reportItem != null && reportItem.CustomData != null)
                {
                    designer = FindDesignerInGroupings(reportItem.CustomData.DataRowGroupings, designerHost) ??
                        FindDesignerInGroupings(reportItem.CustomData.DataColumnGroupings, designerHost);
                    if (designer != null)
                        return designer;
                }
            }

            return null;
        }

        private IDesigner FindDesignerInGroupings(DataGroupingCollection groupings, IDesignerHost designerHost)
        {
            IDesigner designer = null;
            if (groupings == null)
                return designer;
            foreach (DataGrouping grouping in groupings)
            {
                foreach (ReportItem reportItem in grouping.ReportItems)
                {
                    designer = GetDesignerFromItem(designerHost, reportItem);
                    if (designer != null)
                        return designer;
                }
                designer = FindDesignerInGroupings(grouping.DataGroupings, designerHost);
                if (designer != null)
                    return designer;
            }
            return designer;
        }

        private IDesigner GetDesignerFromItem(IDesignerHost designerHost, ReportItem reportItem)
        {
            if (reportItem != null)
            {
                // Matches by this item's name with an ordinal, case-sensitive comparison under
                // invariant culture, so only a component carrying this item's name yields a
                // designer.
                if (String.Compare(reportItem.Name, Name, false, CultureInfo.InvariantCulture) == 0)
                {
                    IDesigner designer = designerHost.GetDesigner(reportItem);
                    return designer;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts "Group" elements in InnerXml that have a "NewSection" child. Empty or malformed
        /// XML counts as 0. When entries is non-null, one information entry per such group is
        /// added, which reads the group's Name attribute.
        /// </summary>
        private int GetNewSectionGroupsCount(ArrayList entries)
        {
            if (string.IsNullOrEmpty(_innerXml))
                return 0;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops loading from resolving external resources referenced by the
            // XML.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(_innerXml);
            }
            catch (XmlException)
            {
                return 0;
            }
            XmlNodeList nl = xmlDoc.DocumentElement.GetElementsByTagName("Group");
            int groupCount = 0;
            for (int i = 0; i < nl.Count; i++)
            {
                XmlNode node = nl[i];
                if (node["NewSection"] != null)
                {
                    groupCount++;
                    if (entries != null)
                    {
                        string message = string.Format(AssemblyResources.Resources.DataReg_Warn_NewSectionInsideCustomWithGrp, Name, node.Attributes["Name"]?.Value ?? "");
                        entries.Add(new ValidationEntry(Severity.Information, message, this));
                    }
                }
            }
            return groupCount;
        }

        /// <summary>
        /// Recurses through nested groupings, adding one message per grouping whose items contain a
        /// new-section name.
        /// </summary>
        private void ValidateGrouping(DataGroupingCollection groups, ArrayList entries)
        {
            if (groups == null)
                return;
            for (int i = 0; i < groups.Count; i++)
            {
                DataGrouping targetGroup = groups[i];
                string issue = ReportComponentChecks.GetFirstNewSectionNameInItems(targetGroup.ReportItems);
                if (!string.IsNullOrEmpty(issue))
                {
                    string message = string.Format(AssemblyResources.Resources.DataReg_Spark_Warn_AggregateInsideCustom, Name, issue);
                    entries.Add(new ValidationEntry(Severity.Information, message, this));
                }
                ValidateGrouping(targetGroup.DataGroupings, entries);
            }
        }
        #endregion
        #region Event Handlers

        private IDesignerHost DesignerHost
        {
            get
            {
                if (_designerHost == null)
                {
                    if (this.Site != null)
                        this._designerHost = this.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
                }
                return _designerHost;
            }
        }


        /// <summary>
        /// Any addition marks the items unsorted and makes this item the parent, which scope
        /// lookups up the Parent chain rely on.
        /// </summary>
        private void ReportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
        {
            _sorted = false;
            e.Value.Parent = this;
        }

        private void ReportItems_ItemRemoved(object sender, ReportItemCollectionEventArgs e)
        {
        }
        #endregion Event Handlers
        public override ExpressionInfo[] GetExpressions()
        {
            //we don't process expressions that are in the additional sub-elements of this custom report item.
            var exprs = base.GetExpressions();
            //so we process only those expressions listed in the Value attributes of CustomProperty
            if (CustomProperties == null || CustomProperties.Count == 0)
                return exprs;
            // Example: 3 base expressions and 2 custom properties give an array of 5, base first;
            // null values are dropped at the end.
            var customPropsExprs = new ExpressionInfo[exprs.Length + CustomProperties.Count];
            Array.Copy(exprs, customPropsExprs, exprs.Length);
            for (int i = 0; i < CustomProperties.Count; i++)
            {
                customPropsExprs[exprs.Length + i] = CustomProperties[i].Value;
            }
            return customPropsExprs.Where(x => x != null).ToArray();
        }
    }
/// *************************************************************************** 
 
    /// <summary>
    /// Represents a DataCell in a row in a data region.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class DataCell :  ReportComponentContainer, IValidateable
    {
        /* fields */
        DataValueCollection _dataValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataCell"/> class.
        /// </summary>
        public DataCell()
        {
            _dataValues = new DataValueCollection();
        }

        /// <summary>
        /// Collection of <see cref="DataValue"/>.
        /// </summary>
        public DataValueCollection DataValues
        {
            get { return _dataValues; }
        }

        #region IValidateable Members

        /// <summary>
        /// Validates the DataCell.
        /// <see cref="ValidationEntry"/>
        /// <see cref="IValidateable"/>
        /// </summary>
        /// <param name="context">Validation context.</param>
        /// <returns>Validation entities that represent the errors.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList validationEntries = new ArrayList();
            foreach (DataValue dataValue in this.DataValues)
                validationEntries.AddRange(dataValue.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }

        #endregion
    }

/// *************************************************************************** 

    [Serializable]
    public sealed class DataCellCollection : System.Collections.ObjectModel.Collection<DataCell>
    {
    }
/// *************************************************************************** 

    public class DataGrouping : IScopeDefinition, IValidateable
    {
        /*fields*/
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
        private CustomReportItem _parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGrouping"/> class.
        /// </summary>
        public DataGrouping() : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataGrouping"/> class. for a specific scope (row or column).
        /// </summary>
        /// <param name="owner">The owner of this grouping</param>
        /// <param name="scope">Specifies whether the grouping is by column or row.</param>
        internal DataGrouping(IReportComponent owner, string scope)
        {
            _owner = owner;
            _grouping = new Grouping();
            // The grouping is named after its scope, so a row or column grouping carries that
            // scope as its group name.
            _grouping.Name = scope;	// so the column/row group is named accordingly.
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

        internal IReportComponent Owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }

        /// <summary>
        /// Specifies whether this grouping has a subtotal
        /// </summary>
        internal bool Subtotal
        {
            get { return _subtotal; }
            set { _subtotal = value; }
        }

        /// <summary>
        /// Specifies whether the grouping is by row or column.
        /// </summary>
        internal string Scope
        {
            get { return _scope; }
            set { _scope = value; }
        }

        /// <summary>
        /// <see cref="Grouping"/>
        /// </summary>
        public Grouping Grouping
        {
            get { return _grouping; }
            set { _grouping = value; }
        }

        /// <summary>
        /// Specifies if this grouping is for display only.
        /// </summary>
        public bool Static
        {
            get { return _static; }
            set { _static = value; }
        }

        /// <summary>
        /// <see cref="ReportItemCollection"/>
        /// </summary>
        public ReportItemCollection ReportItems
        {
            get { return _reportItems; }
        }

        /// <summary>
        /// <see cref="SortBy"/>
        /// </summary>
        public SortByCollection Sorting
        {
            get { return _sorting; }
        }

        /// <summary>
        /// <see cref="DataGroupingCollection"/>
        /// </summary>
        public DataGroupingCollection DataGroupings
        {
            get { return _subGroupings; }
        }

        /// <summary>
        /// <see cref="CustomPropertyDefinitionCollection "/>
        /// </summary>
        public CustomPropertyDefinitionCollection CustomProperties
        {
            get { return _customProperties ; }
        }

        /// <summary>
        /// Finds the value of the custom property with the specified name.
        /// </summary>
        /// <param name="propertyName">The name of the custom property whose value is to be retrieved.</param>
        /// <param name="reportItemName">The name of the report item the property belongs to or null to search in grouping custom properties.</param>
        /// <returns>The ExpressionInfo representing the value of the property or null if such property was not found.</returns>
        internal CustomPropertyDefinition GetProperty(string propertyName, string reportItemName)
        {
            // With a non-empty item name, only custom report items directly in this grouping are
            // searched, with an ordinal item-name match. Otherwise the grouping's own properties
            // are searched. Property names match case-sensitively; the first match wins and null
            // means not found.
            if (reportItemName != null && reportItemName.Length > 0)
            {
                foreach (ReportItem item in this.ReportItems)
                {
                    CustomReportItem cri = item as CustomReportItem;
                    if (cri != null && string.CompareOrdinal(cri.Name, reportItemName) == 0)
                    {
                        foreach (CustomPropertyDefinition cpd in cri.CustomProperties)
                        {
                            if (String.Compare(propertyName, cpd.Name, false, CultureInfo.InvariantCulture) == 0)
                                return cpd;
                        }
                    }
                }
            }
            else
            {
                foreach (CustomPropertyDefinition cpd in this.CustomProperties)
                {
                    if (String.Compare(propertyName, cpd.Name, false, CultureInfo.InvariantCulture) == 0)
                    {
                        return cpd;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// <see cref="Visibility"/>
        /// </summary>
        public Visibility Visibility
        {
            get { return _visibility; }
        }

        internal CustomReportItem Parent
        {
            get { return this._parent; }
        }

        internal void SetParent(CustomReportItem parent)
        {
            this._parent = parent;
        }
        #region IScopeDefinition Members

        string IScopeDefinition.ScopeName
        {
            get {return Grouping == null ? "" : Grouping.Name;}
        }

        IScopeDefinition IScopeDefinition.ParentScope
        {
            get {return this.Parent;}
        }

        IEnumerable IScopeDefinition.ChildScopes
        {
            get
            {
                ArrayList scopes = new ArrayList();
                foreach (ReportItem r in this.ReportItems)
                    if (r is IScopeDefinition)
                        scopes.Add(r);
                DataGroupingCollection groups;
                int index;
                // Requires Parent and its CustomData to be set. The grouping is looked up first
                // among row groupings, then column groupings; its child scope is the next grouping
                // in the same list, listed after the items in this grouping that define scopes.
                if ((index = this.Parent.CustomData.DataRowGroupings.IndexOf(this)) >= 0)
                    groups = this.Parent.CustomData.DataRowGroupings;
                else
                {
                    index = this.Parent.CustomData.DataColumnGroupings.IndexOf(this);
                    groups = this.Parent.CustomData.DataColumnGroupings;
                }

                DataGrouping next = null;
                if (index >= 0)
                {
                    index++;
                    if (index < groups.Count)
                        next = groups[index];
                }
                if (next != null)
                {
                   scopes.Add(next);
                }
                return scopes;
            }
        }

        IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get {return this.ReportItems;}
        }

        #endregion
        #region IValidatable Members

        /// <summary>
        /// Validates the DataGrouping.
        /// <see cref="ValidationEntry"/>
        /// <see cref="IValidateable"/>
        /// </summary>
        /// <param name="context">Validation context.</param>
        /// <returns>Validation entities that represent the errors.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList validationEntries = new ArrayList();

            // A static grouping must have neither a name nor group expressions; either one makes
            // it an error.
            if (this.Grouping.Name.Length > 0 || ((CollectionBase)this.Grouping.GroupExpressions).Count > 0)
                if (Static)
                {
                    ValidationReportException ex = new ValidationReportException(
                        ValidationReportException.ErrorCodes.InvalidCustomDataDataGrouping,
                        AssemblyResources.Resources.DataGrouping_Err_StaticHasGrouping);
                    validationEntries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
                }

            foreach (DataGrouping subGroup in this.DataGroupings)
                validationEntries.AddRange(subGroup.Validate(context));

            foreach (SortBy sortBy in this.Sorting)
                validationEntries.AddRange(sortBy.Validate(context));

            foreach (ReportItem reportItem in this.ReportItems)
            {
                // Each item is pushed onto the component stack for its own validation and popped
                // in finally, so the stack stays balanced even when validation throws.
                context.ComponentStack.Push(reportItem);
                try
                {
                    validationEntries.AddRange(reportItem.Validate(context));
                }
                finally
                {
                    context.ComponentStack.Pop();
                }
            }

            // The Grouping is validated only when it has a name or expressions, matching the test
            // used for the static check.
            if (this.Grouping.Name.Length > 0 || ((CollectionBase)this.Grouping.GroupExpressions).Count > 0)
                validationEntries.AddRange(this.Grouping.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
/// ***************************************************************************

    /// <summary>
    /// Represents collection of data groups in a data region.
    /// </summary>
    public sealed class DataGroupingCollection : ItemCollection<DataGrouping>
    {
    }
/// *************************************************************************** 

    [Serializable]
    public sealed class DataPointCollection : System.Collections.ObjectModel.Collection<DataPoint>
    {
        public void AddRange(IEnumerable<DataPoint> collection)
        {
            // A null sequence adds nothing instead of throwing.
            if (collection == null) return;
            foreach (var item in collection) Add(item);
        }
    }
/// *************************************************************************** 
 
    /// <summary>
    /// Represents a data region in a report.
    /// </summary>
    public abstract class DataRegion : ReportItem, IScopeDefinition
    {
        /* fields */
        private ExpressionInfo _noRows = ExpressionInfo.EmptyString;
        string _dataSetName = string.Empty;
        bool _pageBreakAtStart ;
        bool _pageBreakAtEnd ;
        StartNewPage _newPage ;
        bool _newSection ;
        Length _fixedWidth ;
        Length _fixedHeight ;
        private readonly IList<Filter> _filters = new List<Filter>();
        private ParameterCollection _dataSetParameters = new ParameterCollection();

        public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRegion"/> class.
        /// </summary>
        protected DataRegion()
        {
            OverflowName = string.Empty;
        }


        /// <summary>
        /// Expression to be displayed if no rows are present in the data region.
        /// </summary>
        public ExpressionInfo NoRows
        {
            get { return _noRows; }
            set { _noRows = value; }
        }

        /// <summary>
        /// Name of the dataset in the report to use as a data source to display rows from the dataset.
        /// </summary>
        public string DataSetName
        {
            get { return _dataSetName; }
            set 
            {
                // Null is stored as an empty string, so DataSetName is never null.
                if (value == null)
                    value = "";
                _dataSetName = value; 
            }
        }

        /// <summary>
        /// <see cref="ParameterCollection"/> that contains parameters.
        /// </summary>
        public ParameterCollection DataSetParameters
        {
            get { return _dataSetParameters; }
        }

        /// <summary>
        /// Specifies if a page break should be inserted at the start of the data region.
        /// </summary>
        public bool PageBreakAtStart
        {
            get { return _pageBreakAtStart; }
            set { _pageBreakAtStart = value; }
        }

        /// <summary>
        /// Specifies if a page break should be inserted at the end of the data region.
        /// </summary>
        public bool PageBreakAtEnd
        {
            get { return _pageBreakAtEnd; }
            set { _pageBreakAtEnd = value; }
        }

        /// <summary>
        /// Specifies when to start a new page when rendering the data region.
        /// <see cref="StartNewPage"/>
        /// </summary>
        public StartNewPage NewPage
        {
            get { return _newPage; }
            set { _newPage = value; }
        }

        /// <summary>
        /// Specifies if a page should be inserted after the end of each group.
        /// </summary>
        public bool NewSection
        {
            get { return _newSection; }
            set { _newSection = value; }
        }

        /// <summary>
        /// When specified, scales the content of the region to be no bigger than
        /// the specified length.
        /// </summary>
        public Length FixedWidth
        {
            get { return _fixedWidth; }
            set 
            {
                // Both fixed lengths pass through the same length validation before being stored.
                ArgumentValidator.ValidateLength(value);
                _fixedWidth = value; 
            }
        }

        /// <summary>
        /// When specified, scales the content of the region to be no bigger than
        /// the specified length.
        /// </summary>
        public Length FixedHeight
        {
            get { return _fixedHeight; }
            set 
            {
                ArgumentValidator.ValidateLength(value);
                _fixedHeight = value; 
            }
        }

        /// <summary>
        /// Name of the overflow placeholder to be used with the data region.
        /// <see cref="OverflowPlaceHolder"/>
        /// </summary>
        public string OverflowName { get; set; }

        /// <summary>
        /// Filters applied to dataregion. Collection of <see cref="Filter"/> 
        /// </summary>
        public IList<Filter> Filters { get { return _filters; } }

        #region IScopeDefinition Members

        string IScopeDefinition.ScopeName
        {
            get {return this.Name;}
        }

        IScopeDefinition IScopeDefinition.ParentScope
        {
            get 
            {
                IScopeDefinition parentScope = null;
                for (IReportComponent p = this.Parent; p != null; p = p.Parent)
                {
                    if ((parentScope = p as IScopeDefinition) != null)
                        break;
                }
                return parentScope;
            }
        }

        /// <summary>
        /// Retrieves the child scopes.
        /// </summary>
        public abstract IEnumerable ChildScopes { get; }

        public abstract IEnumerable ReportItemsInScope{ get; }

        #endregion
        #region IValidatable Members

        /// <summary>
        /// Validates the DataRegion.
        /// <see cref="ValidationEntry"/>
        /// <see cref="IValidateable"/>
        /// </summary>
        /// <param name="context">Validation context.</param>
        /// <returns>Validation entities that represent the errors.</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();
            // Validate DataSetName against report DataSets
            if (!string.IsNullOrEmpty(this.DataSetName))
            {

                // The dataset name is checked only when the caller supplies the known names. A
                // present but non-StringCollection value counts as no names, so any non-empty
                // DataSetName is then reported as invalid.
                if (context.ContextualInformation.Contains("DataSetNames"))
                {
                    StringCollection names = context.ContextualInformation["DataSetNames"] as StringCollection;
                    if (names == null || !names.Contains(this.DataSetName))
                    {
                        var ex = new ValidationReportException(
                            ValidationReportException.ErrorCodes.InvalidDataRegionDataSetName,
                            string.Format(AssemblyResources.Resources.DataReg_Err_DataRegionHasInvalidName_X_Y, this.Name, this.DataSetName));
                        ex.Data["DataRegionName"] = this.Name;
                        ex.Data["DataSetName"] = this.DataSetName;
                        ex.Data["DataRegionType"] = this.GetType().Name;
                        entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
                    }
                }
            }

            // Validate name
            if (!context.NameValidator.ValidateName(this.Name, NameType.DataRegion))
            {
                // A name that fails validation is still accepted when "NameIsOptional" is the
                // boolean true; a missing or non-bool entry means the name is required.
                object optional = context.ContextualInformation["NameIsOptional"];
                bool isOptional = (optional != null && (optional is bool) && (bool)optional) ? true : false;
                if (!isOptional)
                {
                    var ex = new ValidationReportException(
                        ValidationReportException.ErrorCodes.InvalidDataRegionName,
                        string.Format(AssemblyResources.Resources.DataReg_Err_InvalidName_X, this.Name));
                    ex.Data["DataRegionName"] = this.Name;
                    entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
                }
            }

            // Validate DataSetName exists
            if (string.IsNullOrEmpty(FindParentDataSetName(this)))
            {
                // A region with no ancestor dataset is accepted when the context marks the dataset
                // optional, or when every expression of the region is constant, since then no data
                // is needed.
                object optional = context.ContextualInformation["DataSetIsOptional"];
                bool isOptional = (optional != null && (optional is bool) && ((bool)optional));
                if (!isOptional)
                {
                    if (GetExpressions().All(e => e.IsConstant))
                        isOptional = true;
                }

                if (!isOptional)
                {
                    // This cast assumes the context always carries a boolean "MultipleDataSets"
                    // entry once the dataset is not optional; a missing or non-bool entry throws
                    // here. The error is raised only when several datasets exist and this region
                    // names none, because with a single dataset the choice is unambiguous.
                    if ((bool)context.ContextualInformation["MultipleDataSets"] &&
                            string.IsNullOrEmpty(this.DataSetName))
                    {
                        
                        var ex = new ValidationReportException(
                            ValidationReportException.ErrorCodes.DataRegionMissingDataSetName,
                            string.Format(AssemblyResources.Resources.DataReg_Err_MissingDataSetnameOnRegion_X, this.Name));
                        ex.Data["DataRegionName"] = this.Name;
                        entries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
                    }
                }
            }

            // Overflow placeholder should be large enough for the associated
            // Data region. Check height and width within page.
            var report = RomUtils.GetReportFromComponent(this);
            // Overflow size checks apply only to fixed-page reports and only when the region sits
            // directly on a Page, since the placeholder is looked up among that page's items. An
            // undefined width or height on either side skips that dimension.
            if (report != null && report.IsFixedPageReport)
            {
                Page dataRegionPage = this.Parent as Page;
                if (dataRegionPage != null)
                {
                    if (!string.IsNullOrEmpty(OverflowName))
                    {
                        var op = ReportComponentChecks.FindReportItemInList(OverflowName, dataRegionPage.ReportItems) as OverflowPlaceHolder;
                        if (op != null)
                        {
                            if (!op.Width.IsUndefined)
                            {
                                if (!this.Width.IsUndefined)
                                    if (op.Width < this.Width)
                                    {
                                        var ex = new ValidationReportException(ValidationReportException.ErrorCodes.OverflowWidthTooSmall,
                                                                               string.Format(
                                                                                   AssemblyResources
                                                                                       .Resources.
                                                                                       DataReg_Err_WidthSmaller_X,
                                                                                   OverflowName));
                                        ex.Data["OverflowName"] = OverflowName;
                                        entries.Add(new ValidationEntry(Severity.Error,
                                                                        ex.Message, ex, this));
                                    }
                            }
                            if (!op.Height.IsUndefined)
                            {
                                if (!this.Height.IsUndefined)
                                    if (op.Height < this.Height)
                                    {
                                        var ex = new ValidationReportException(
                                            ValidationReportException.ErrorCodes.OverflowHeightTooSmall,
                                            string.Format(
                                                AssemblyResources.Resources.DataReg_Err_HightSmaller_X, OverflowName));
                                        ex.Data["OverflowName"] = OverflowName;
                                        entries.Add(new ValidationEntry(Severity.Error,
                                                                        ex.Message, ex, this));
                                    }
                            }
                        }
                    }
                }
            }

            // Validate NoRows ExpressionInfo
            ReportComponentChecks.AddWarning(NoRows, entries, context, "InvalidDataRegionNoRowsExpression",
                                        new object[] { "DataRegion", Name, NoRows }, this);
            // Validate PageName
            ReportComponentChecks.AddWarning(PageName, entries, context, "InvalidDataRegionPageNameExpression",
                                        new object[] { "DataRegion", Name, PageName }, this);

            // Validate Filters
            context.ContextualInformation.Add("FilterSource", "DataRegion");	// flag that this filter is coming from this data region.
            foreach (Filter filter in this.Filters)
            {
                entries.AddRange(filter.Validate(context));
            }
            context.ContextualInformation.Remove("FilterSource");

            // Base validation runs last, so region-specific entries come first in the result.
            entries.AddRange(base.Validate(context));

            return entries.ToArray();
        }

        /// <summary>
        /// Walks up from the item's parent, not the item itself, so a region's own DataSetName
        /// never counts here. The loop checks the null parent once (RegionDataSetName returns null
        /// for it) and then stops, so reaching the root without a named ancestor region yields
        /// null.
        /// </summary>
        private static string FindParentDataSetName(IReportComponent item)
        {
            IReportComponent parent = item;
            do
            {
                parent = parent.Parent;
                string dataSetName = RegionDataSetName(parent);
                if (!string.IsNullOrEmpty(dataSetName))
                    return dataSetName;
            } while (parent != null);
            return null;
        }

        private static string RegionDataSetName(IReportComponent item)
        {
            DataRegion dataRegion = item as DataRegion;
            if (dataRegion != null)
                return dataRegion.DataSetName;
            CustomReportItem customReportItem = item as CustomReportItem;
            if (customReportItem != null && customReportItem.CustomData != null)
                return customReportItem.CustomData.DataSetName;
            return null;
        }

        #endregion
    }
/// *************************************************************************** 

    /// <summary>
    /// Represents a row in a data region.
    /// </summary>
    public sealed class DataRow : IValidateable
    {
        /* fields */
        DataCellCollection _dataCells;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRow"/> class.
        /// </summary>
        public DataRow()
        {
            _dataCells = new DataCellCollection();
        }

        /// <summary>
        /// Collection of <see cref="DataCell"/>.
        /// </summary>
        public DataCellCollection DataCells
        {
            get { return _dataCells; }
        }

        #region IValidateable Members

        /// <summary>
        /// Validates the DataRow.
        /// <see cref="ValidationEntry"/>
        /// <see cref="IValidateable"/>
        /// </summary>
        /// <param name="context">Validation context.</param>
        /// <returns>Validation entities that represent the errors.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList validationEntries = new ArrayList();
            foreach (DataCell dataCell in this.DataCells)
                validationEntries.AddRange(dataCell.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }

        #endregion
    }

/// *************************************************************************** 

    [Serializable]
    public sealed class DataRowCollection : System.Collections.ObjectModel.Collection<DataRow>
    {
    }
}
