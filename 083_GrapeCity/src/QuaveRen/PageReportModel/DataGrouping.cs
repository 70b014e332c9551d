using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Design;
using System.Globalization;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.Common.UDMTypeDescriptor;
using GrapeCity.Enterprise.Data.Common.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Common;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.QueryDefinition;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The <see cref="DataGrouping"/> class is used to define row or column groups in a custom data region.
    /// </summary>
    public class DataGrouping : IValidateable, IScopeDefinition
    {
        /// <summary>
        /// Owner is assigned only through the constructor and the Owner setter; nothing in this
        /// class reads it during validation or scope lookup.
        /// </summary>
        private IReportComponent _owner;
        // grouping defines the group
        private Grouping _grouping;
        // Sorting for this grouping level
        private SortByCollection _sorting;
        // SubGrouping for this grouping level
        private DataGroupingCollection _subGroupings;
        // ReportItems in this grouping level only
        private ReportItemCollection _reportItems;
        // CustomProperties for this DataGrouping
        private CustomPropertyDefinitionCollection _customProperties;
        // Visibility for this DataGrouping
        private Visibility _visibility;
        // Scope for this DataGrouping.
        private string _scope;
        // Subtotal for this DataGrouping. True if this is a subtotal DataGrouping.
        private bool _subtotal;
        // Static for this DataGrouping.  True if this is a static DataGrouping.
        private bool _static;
        // CustomReportItem that this DataGrouping belongs to, null if not yet added to a DataRowGrouping or DataColumnGrouping.
        private CustomReportItem _parent;

        /// <summary>
        /// Creates a <see cref="DataGrouping"/> object with default values.
        /// </summary>
        /// <remarks>
        /// Use the <see cref="Grouping"/> property to set the name for the grouping.
        /// </remarks>
        public DataGrouping() : this(null, null)
        {
        }

        /// <summary>
        /// Creates a <see cref="DataGrouping"/> object with the specified owner, and scope properties with default values.
        /// </summary>
        internal DataGrouping(IReportComponent owner, string scope)
        {
            // The internal constructor names the Grouping after the scope, so a grouping built
            // with a scope is treated as non-static by Validate; the public constructor passes
            // null for both.
            this._owner = owner;
            this._grouping = new Grouping();
            this._grouping.Name = scope;
            this._sorting = new SortByCollection();
            this._subGroupings = new DataGroupingCollection();
            this._reportItems = new ReportItemCollection();
            this._customProperties = new CustomPropertyDefinitionCollection();
            // Scope and Grouping.Name start out equal but are separate fields, so renaming the
            // Grouping later does not change Scope.
            this._scope = scope;
            this._subtotal = false;
            this._visibility = new Visibility();
            this._static = false;
            // Parent stays null until SetParent is called; the ChildScopes getter dereferences it
            // without a check.
            this._parent = null;
        }

        /// <summary>
        /// Gets or sets the <see cref="IReportComponent"/> that the <see cref="DataGrouping"/> is contained in.
        /// </summary>
        /// <value>The <see cref="IReportComponent"/> that the <see cref="DataGrouping"/> is contained in.</value>
        internal IReportComponent Owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }

        /// <summary>
        /// Gets or sets whether a subtotal is shown on the <see cref="DataGrouping"/>.
        /// </summary>
        /// <value>True if the subtotal for the <see cref="DataGrouping"/> is shown.</value>
        internal bool Subtotal
        {
            get { return this._subtotal; }
            set { this._subtotal = value; }
        }

        /// <summary>
        /// Gets or sets the scope of the <see cref="DataGrouping"/>.
        /// </summary>
        /// <value>The scope of the <see cref="DataGrouping"/>.</value>
        internal string Scope
        {
            get { return this._scope; }
            set { this._scope = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="Grouping"/> that the <see cref="DataGrouping"/> is grouped by.
        /// </summary>
        /// <value>The <see cref="Grouping"/> for grouping in the <see cref="DataGrouping"/>.</value>
        public Grouping Grouping
        {
            get { return this._grouping; }
            set { this._grouping = value; }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="DataGrouping"/> is a static group.
        /// </summary>
        /// <value>True if the <see cref="DataGrouping"/> is a static group.</value>
        public bool Static
        {
            get { return this._static; }
            set { this._static = value; }
        }

        /// <summary>
        /// Gets the report items in this grouping level
        /// </summary>
        public ReportItemCollection ReportItems
        {
            get { return this._reportItems; }
        }

        /// <summary>
        /// Gets the sortings for this grouping level
        /// </summary>
        public SortByCollection Sorting
        {
            get { return this._sorting; }
        }

        /// <summary>
        /// Gets the subgroupings for the groups
        /// </summary>
        public DataGroupingCollection DataGroupings
        {
            get { return this._subGroupings; }
        }

        /// <summary>
        /// Gets the <see cref="CustomPropertyDefinition"/> collection of the <see cref="DataGrouping"/>.
        /// </summary>
        public CustomPropertyDefinitionCollection CustomProperties
        {
            get { return this._customProperties; }
        }

        /// <summary>
        /// Gets the value for the given custom property name or null if the property is not found
        /// </summary>
        internal CustomPropertyDefinition GetProperty(string propertyName, string reportItemName)
        {
            // A non-empty item name switches the lookup to that custom report item's properties
            // only; the grouping's own custom properties are then never searched, even when no
            // item matches.
            if (reportItemName != null &&
                reportItemName.Length > 0)
            {
                // Look for the CustomReportItem in the ReportItems
                foreach (ReportItem reportItem in this.ReportItems)
                {
                    // Items that are not CustomReportItem are skipped, and the item name must
                    // match ordinally, so "Chart1" and "chart1" are different items.
                    CustomReportItem cri = reportItem as CustomReportItem;
                    if (cri != null &&
                        string.CompareOrdinal(cri.Name, reportItemName) == 0)
                    {
                        // Property names compare case-sensitively under the invariant culture, and
                        // the first match wins when names repeat.
                        foreach (CustomPropertyDefinition propertyDef in cri.CustomProperties)
                            if (string.Compare(propertyName, propertyDef.Name, false, CultureInfo.InvariantCulture) == 0)
                                return propertyDef;
                    }
                }
            }
            else
            {
                // Look for the DataGrouping custom property
                foreach (CustomPropertyDefinition propertyDef in this.CustomProperties)
                    if (string.Compare(propertyName, propertyDef.Name, false, CultureInfo.InvariantCulture) == 0)
                        return propertyDef;
            }

            // Null also comes back for a null or empty property name unless a definition's name
            // compares equal to it.
            return null;
        }

        /// <summary>
        /// Gets the <see cref="Visibility"/> for the <see cref="DataGrouping"/>.
        /// </summary>
        /// <value>The <see cref="Visibility"/> for the <see cref="DataGrouping"/>.</value>
        internal Visibility Visibility
        {
            get { return this._visibility; }
        }

#region IDefinition.Parent and related methods
        /// <summary>
        /// Gets the <see cref="CustomReportItem"/> that the <see cref="DataGrouping"/> is contained in.
        /// </summary>
        /// <value>The <see cref="CustomReportItem"/> that the <see cref="DataGrouping"/> is contained in.</value>
        internal CustomReportItem Parent
        {
            get { return this._parent; }
        }

        /// <summary>
        /// Sets the parent <see cref="CustomReportItem"/> that the <see cref="DataGrouping"/> is contained in.
        /// </summary>
        /// <param name="parent">The parent <see cref="CustomReportItem"/>.</param>
        internal void SetParent(CustomReportItem parent)
        {
            this._parent = parent;
        }

        string IScopeDefinition.ScopeName
        {
            get
            {
                // An empty string, not null, stands for a grouping that has no Grouping object.
                if (this.Grouping == null) return "";
                return this.Grouping.Name;
            }
        }

        IScopeDefinition IScopeDefinition.ParentScope
        {
            // The parent scope is the owning CustomReportItem, not the preceding grouping in the
            // same row or column list.
            get { return Parent; }
        }

        System.Collections.IEnumerable IScopeDefinition.ChildScopes
        {
            get
            {
                // If there is a subsequent grouping, we might need to return that. There is only one subgrouping
                // under a grouping in a matrix so we need to find it based on its index in CustomData.DataRowGroupings or CustomData.DataColumnGroupings
                DataGroupingCollection nextCollection;
                // Row groupings are searched first; a grouping found there is never looked for
                // among the column groupings.
                int ourIndex = this.Parent.CustomData.DataRowGroupings.IndexOf(this);
                if (ourIndex >= 0) nextCollection = this.Parent.CustomData.DataRowGroupings;
                else
                {
                    // When the grouping is in neither list the index stays -1 and no child scope
                    // is returned.
                    ourIndex = this.Parent.CustomData.DataColumnGroupings.IndexOf(this);
                    nextCollection = this.Parent.CustomData.DataColumnGroupings;
                }

                DataGrouping next = null;
                if (ourIndex >= 0)
                {
                    // The child scope is the next entry in the same flat list; for example, index
                    // 1 of 3 yields the entry at index 2, and the last entry yields none.
                    ourIndex++;
                    if (ourIndex < nextCollection.Count)
                        next = nextCollection[ourIndex];
                }

                // At most one child scope is returned, and an empty array rather than null when
                // there is none.
                if (next != null) return new IScopeDefinition[] { next };
                return new IScopeDefinition[0];
            }
        }

        System.Collections.IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get { return this.ReportItems; }
        }
#endregion

#region Validate

        /// <summary>
        /// Validates the property values for the <see cref="DataGrouping"/>.
        /// </summary>
        /// <param name="context">A <see cref="ValidationContext"/> containing context information used for validation.</param>
        /// <returns>An array of <see cref="ValidationEntry"/> messages.</returns>
        /// <remarks>
        /// This method validates the property values and also the values for all child objects
        /// so this is the only validation method that needs to be called by external callers.
        /// A static <see cref="GrapeCity.QuaveRen.PageReportModel.DataGrouping"/> cannot have a Name
        /// or group expressions in its <see cref="Grouping"/>. This is explicitly checked.
        /// </remarks>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // A null context throws before anything is checked, so callers always get either an
            // array or an exception.
            if (context == null) throw new ArgumentNullException("context");

            ArrayList list = new ArrayList();

            // Is it a grouped or a "Static" DataGrouping?
            if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0)
            {
                // A Grouping with a name or any group expression counts as grouped, so marking it
                // Static as well is reported as an error.
                if (Static)
                {
                    // Static DataGroupings cannot have a Grouping on them.
                    string text = DdrResources.GetString(DdrResources.ResourceKey.
                        InvalidCustomDataDataGrouping);
                    list.Add(new ValidationEntry(Severity.Error, text,
                                                 new InvalidOperationException(text), this));
                }
            }

            // Validate the child sub-DataGroupings in the grouping
            foreach (DataGrouping subGrouping in DataGroupings)
            {
                // Sub-groupings are validated recursively with the same context, so their entries
                // come before those of this grouping's sortings and items.
                list.AddRange(subGrouping.Validate(context));
            }

            // Validate the child sortings in the grouping
            foreach (SortBy sorting in Sorting)
            {
                list.AddRange(sorting.Validate(context));
            }

            // Validate the child report items in the grouping
            foreach (ReportItem reportItem in this.ReportItems)
            {
                // Each report item is pushed onto the component stack while it validates, so its
                // entries can be tied to that item.
                context.ComponentStack.Push(reportItem);
                try
                {
                    list.AddRange(reportItem.Validate(context));
                }
                finally
                {
                    // The pop sits in finally so the stack stays balanced even when an item's
                    // validation throws.
                    context.ComponentStack.Pop();
                }
            }

            // Validate the child Grouping object if it isn't static
            if (Grouping.Name.Length > 0 || Grouping.GroupExpressions.Count > 0)
                list.AddRange(Grouping.Validate(context));

            // Entries come back in the order added: static error, sub-groupings, sortings, report
            // items, then the Grouping's own entries.
            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
#endregion
    }
}
