using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// Define column group we can place matrix cells in
    /// </summary>
    [ToolboxItem(false)]
    public sealed class ColumnGrouping : ReportComponent, IReportComponentContainer, IValidateable, IScopeDefinition
    {
        Length _height;
        DynamicColumnsRows _dynamicColumns;
        readonly StaticRowColumnCollection _staticColumns = new StaticRowColumnCollection();

        /// <summary>
        /// Create a column group instance
        /// </summary>
        public ColumnGrouping()
        {
            // A new grouping always starts with a dynamic columns object already attached as its
            // child.
            _dynamicColumns = new DynamicColumnsRows();
            _dynamicColumns.Parent = this;

            // must attach event so that when StaticColumn added - we set StaticColumn.Parent = this
            StaticColumns.ItemAdded += new CollectionItemAddedHandler<StaticRowColumn>(this.StaticColumns_ItemAdded);
        }

        /// <summary>
        /// Items added to StaticColumns get this grouping as parent, which their scope lookups rely
        /// on.
        /// </summary>
        void StaticColumns_ItemAdded(object sender, ItemChangeArgs<StaticRowColumn> e)
        {
            e.Value.Parent = this;
        }

        /// <summary>
        /// Gets or sets the height of the group header.
        /// </summary>
        public Length Height
        {
            get { return _height; }
            set
            {
                Validator2.ValidateLength(value);
                _height = value;
            }
        }

        /// <summary>
        /// Gets or sets the dynamically generated data columns for this grouping level.
        /// </summary>
        public DynamicColumnsRows DynamicColumns
        {
            get { return _dynamicColumns; }
            set
            {
                // Null is accepted; ScopeName, ReportItemsInScope and Components handle it.
                _dynamicColumns = value;
                if (_dynamicColumns != null)
                    _dynamicColumns.Parent = this;
            }
        }

        /// <summary>
        /// Gets the static columns.
        /// </summary>
        /// <value>The static columns.</value>
        public StaticRowColumnCollection StaticColumns
        {
            get { return _staticColumns; }
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <value>The components.</value>
        public ReportComponentCollection Components
        {
            get
            {
                // Static columns come before the dynamic column components in the returned
                // collection.
                return new ReportComponentCollection(StaticColumns.Cast<IReportComponent>().Concat(DynamicColumns != null ? DynamicColumns.Components.Cast<IReportComponent>() : Enumerable.Empty<IReportComponent>()).ToArray());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [fixed header]. Duplicate a group's headers on each page when the table is rendered to a paginated format.
        /// </summary>
        public bool FixedHeader { get; set; }

        #region IScopeDefinition

        string IScopeDefinition.ScopeName
        {
            // With no dynamic columns or no grouping, the scope name is an empty string.
            get { return DynamicColumns == null || DynamicColumns.Grouping == null ? "" : DynamicColumns.Grouping.Name; }

        }

        IScopeDefinition IScopeDefinition.ParentScope
        {
            // Null when the grouping is not attached to a Matrix.
            get { return Parent as Matrix; }
        }

        IEnumerable IScopeDefinition.ChildScopes
        {
            get
            {
                var arrayList = new ArrayList();
                // The next column grouping in the matrix is treated as nested in this one, so the
                // scope chain follows the collection order.
                ColumnGrouping columnGrouping = GetNextGrouping();
                if (columnGrouping != null)
                {
                    arrayList.Add(columnGrouping);
                }
                foreach (ReportItem item in ((IScopeDefinition)this).ReportItemsInScope)
                {
                    if (item is IScopeDefinition)
                        arrayList.Add(item);
                }
                return arrayList;
            }
        }

        ColumnGrouping GetNextGrouping()
        {
            Matrix matrix = Parent as Matrix;
            if (matrix != null)
            {
                // IndexOf gives -1 for a detached grouping, so index becomes 0; the lower bound
                // check therefore never fails, and such a grouping would return the first
                // grouping.
                var index = matrix.ColumnGroupings.IndexOf(this) + 1;
                // For the last grouping, index equals Count and null is returned.
                if (index >= 0 && index < matrix.ColumnGroupings.Count)
                {
                    return matrix.ColumnGroupings[index];

                }
            }
            return null;
        }
        IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get
            {
                var arrayList = new ArrayList();
                // Dynamic column items come first, then the items of each static column in
                // collection order.
                if (DynamicColumns != null)
                    arrayList.AddRange(DynamicColumns.ReportItems);

                if (StaticColumns != null && StaticColumns.Count > 0)
                {
                    foreach (var staticColumn in StaticColumns)
                    {
                        arrayList.AddRange(staticColumn.ReportItems);
                    }
                }
                return arrayList;
            }
        }

        #endregion

        #region IValidateable
        /// <summary>
        /// Validate the object.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new System.ArgumentNullException("context");

            var errors = new List<ValidationEntry>();

            int staticColumnCount = StaticColumns.Count;

            // A grouping cannot have static columns and dynamic column report items at the same
            // time.
            if (staticColumnCount > 0 && DynamicColumns != null && DynamicColumns.ReportItems.Count > 0)
            {
                string message = Resources.InvalidMatrixColumnGrouping;
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // Dynamic columns are validated only when they hold items or a named grouping, so an
            // empty placeholder gives no errors. A grouping with a null Name throws on Length.
            if (DynamicColumns != null && (DynamicColumns.ReportItems.Count > 0 || (DynamicColumns.Grouping != null && DynamicColumns.Grouping.Name.Length > 0)))
            {
                errors.AddRange(DynamicColumns.Validate(context));
            }

            return errors.ToArray();
        }
        #endregion

    }
}
