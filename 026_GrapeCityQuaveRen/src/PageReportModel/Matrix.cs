using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// Defines the contents of a matrix data region.
    /// </summary>
    /// <remarks>
    /// Matrices are nested tablixes defined by one or more data grouping fields.
    /// Groupings are presented side by side (columns) or one above the other (row).
    /// Cells created at the intersection of two values are grouped by that combination of values.
    /// </remarks>
    [ToolboxItem(false)]
    [ResourceDisplayName("MatrixDisplayName")]
    public sealed class Matrix : DataRegion, IReportComponentContainer
    {
        internal static readonly string CellDataElementNameDefault = "Cell";

        Corner _corner = new Corner();
        readonly ColumnGroupingCollection _columnGroupings = new ColumnGroupingCollection();
        readonly RowGroupingCollection _rowGroupings = new RowGroupingCollection();
        readonly MatrixRowCollection _matrixRows = new MatrixRowCollection();
        readonly MatrixColumnCollection _matrixColumns = new MatrixColumnCollection();
        LayoutDirection _layoutDirection;
        int _groupsBeforeRowHeader;
        string _cellDataElementName = CellDataElementNameDefault;
        DataElementOutput _cellDataElementOutput = DataElementOutput.Output;

        /// <summary>
        /// Initializes a new instance of the <see cref="Matrix"/> class.
        /// </summary>
        public Matrix()
        {
            // The corner created here does not pass through the Corner setter, so its parent is
            // set directly.
            _corner.Parent = this;
            // must attach event so that when MatrixRows added - we set MatrixRow.Parent = this
            MatrixRows.ItemAdded += new CollectionItemAddedHandler<MatrixRow>(this.MatrixRows_ItemAdded);
            ColumnGroupings.ItemAdded += new CollectionItemAddedHandler<ColumnGrouping>(this.ColumnGroupings_ItemAdded);
            RowGroupings.ItemAdded += new CollectionItemAddedHandler<RowGrouping>(this.RowGroupings_ItemAdded);
        }

        /// <summary>
        /// Items added to MatrixRows get this matrix as parent; Components and scope lookups rely
        /// on Parent being set.
        /// </summary>
        private void MatrixRows_ItemAdded(object sender, ItemChangeArgs<MatrixRow> e)
        {
            e.Value.Parent = this;
        }

        private void ColumnGroupings_ItemAdded(object sender, ItemChangeArgs<ColumnGrouping> e)
        {
            e.Value.Parent = this;
        }

        private void RowGroupings_ItemAdded(object sender, ItemChangeArgs<RowGrouping> e)
        {
            e.Value.Parent = this;
        }

        /// <summary>
        /// Gets or sets the contents of the upper left (topmost row, leftmost column) of a matrix.
        /// </summary>
        /// <value>The topmost and leftmost cell on a matrix.</value>
        public Corner Corner
        {
            get { return _corner; }
            set
            {
                // A null corner is accepted and stored, but ChildScopes dereferences Corner
                // without a null check.
                _corner = value;
                if (_corner != null)
                    _corner.Parent = this;
            }
        }

        /// <summary>
        /// Gets the list of column groups that group matrix data into columns.
        /// </summary>
        /// <value>A collection of groups that represent columns on a matrix.</value>
        public ColumnGroupingCollection ColumnGroupings
        {
            get { return _columnGroupings; }
        }

        /// <summary>
        /// Gets the list of row groups that group matrix data into rows.
        /// </summary>
        /// <value>A collection of groups that represent rows on a matrix.</value>
        public RowGroupingCollection RowGroupings
        {
            get { return _rowGroupings; }
        }

        /// <summary>
        /// Gets the collection of static rows for a matrix.
        /// </summary>
        /// <value>A collection of rows on a matrix.</value>
        public MatrixRowCollection MatrixRows
        {
            get { return _matrixRows; }
        }

        /// <summary>
        /// Gets the collection of static columns for a matrix.
        /// </summary>
        /// <value>A collection of columns on a matrix.</value>
        public MatrixColumnCollection MatrixColumns
        {
            get { return _matrixColumns; }
        }

        /// <summary>
        /// Gets or sets whether values in the static columns  are accumulated left to right
        /// or right to left.
        /// </summary>
        public LayoutDirection LayoutDirection
        {
            get { return _layoutDirection; }
            set
            {
                Validator2.ValidateEnum(value, typeof(LayoutDirection));
                _layoutDirection = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of row group cells that can appear before adding column group cells.
        /// </summary>
        public int GroupsBeforeRowHeaders
        {
            get { return _groupsBeforeRowHeader; }
            set
            {
                Validator2.ValidateInteger(value);
                _groupsBeforeRowHeader = value;
            }
        }

        /// <summary>
        /// Gets or sets the user-defined name for cell instances.
        /// </summary>
        public string CellDataElementName
        {
            get { return _cellDataElementName; }
            set { _cellDataElementName = value ?? ""; }
        }

        /// <summary>
        /// Gets or sets how the renderer should handle cell instance data.
        /// </summary>
        public DataElementOutput CellDataElementOutput
        {
            get { return _cellDataElementOutput; }
            set
            {
                Validator2.ValidateEnum(value, typeof(DataElementOutput));
                _cellDataElementOutput = value;
            }
        }

        /// <summary>
        /// Gets a collection of report items that immediately belong to the report items container.
        /// </summary>
        /// <value>A collection of report items contained in the matrix.</value>
        public ReportComponentCollection Components
        {
            get
            {
                // The corner is listed only while it is non-null and attached to a parent.
                var corner = Corner != null && Corner.Parent != null ? new IReportComponent[] { Corner } : new IReportComponent[] { };
                // Order is corner, matrix rows, row groupings, then column groupings; a new
                // collection is built on every read.
                return new ReportComponentCollection(corner.Concat(MatrixRows.Cast<IReportComponent>()).Concat(RowGroupings.Cast<IReportComponent>()).Concat(ColumnGroupings.Cast<IReportComponent>()).ToArray());
            }
        }

        /// <summary>
        /// Gets an enumerator that exposes an iterator over a collection containing all instances in the matrix's children collection.
        /// </summary>
        public override IEnumerable ChildScopes
        {
            get
            {
                var list = new ArrayList();
                // Only the first corner item can open a child scope, and only if it defines a
                // scope itself.
                if (Corner.ReportItems.Count > 0 && Corner.ReportItems[0] is IScopeDefinition)
                    list.Add(Corner.ReportItems[0]);

                // Only the outermost row grouping is listed; each grouping is expected to expose
                // the next one as its own child scope, as ColumnGrouping does.
                if (RowGroupings.Count > 0)
                    list.Add(RowGroupings[0]);

                if (ColumnGroupings.Count > 0)
                    list.Add(ColumnGroupings[0]);

                // Corner items, cells and grouping items that define a scope are also listed as
                // direct child scopes.
                foreach (ReportItem item in ReportItemsInScope)
                {
                    if (item is IScopeDefinition)
                        list.Add(item);
                }

                return list;
            }
        }

        /// <summary>
        /// Gets a collection of all report items immediately belonging to a matrix.
        /// </summary>
        /// <value>All items contained within the matrix.</value>
        public override IEnumerable ReportItemsInScope
        {
            get
            {
                var list = new ArrayList();
                // Corner, cell, row grouping and column grouping items are gathered in that order;
                // an empty collection adds nothing.
                if (Corner != null)
                    list.AddRange(Corner.ReportItems); // columnHeaders
                foreach (var matrixRow in MatrixRows)
                    foreach (var matrixCell in matrixRow.MatrixCells)
                        list.AddRange(matrixCell.ReportItems); // cells
                foreach (RowGrouping rowGrouping in RowGroupings)
                    foreach (ReportItem item in ((IScopeDefinition)rowGrouping).ReportItemsInScope)
                        list.Add(item); // RowGroupings include RowHeaders, Dynamic Rows, Static Rows
                foreach (ColumnGrouping columnGrouping in ColumnGroupings)
                    foreach (ReportItem item in ((IScopeDefinition)columnGrouping).ReportItemsInScope)
                        list.Add(item); // ColumnGroupings include Column Headers, Dynamic Columns, Static Columns
                return list;
            }
        }
        #region IValidateable
        /// <summary>
        /// Validate the object.
        /// </summary>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new System.ArgumentNullException("context");

            var errors = new List<ValidationEntry>();

            // The total of static columns across all column groupings; zero means no grouping
            // declares static columns.
            int dynamicColumnCount = 0;
            foreach (ColumnGrouping columnGrouping in ColumnGroupings)
            {
                // Three groupings with 0, 2 and 0 static columns give a count of 2.
                dynamicColumnCount += columnGrouping.StaticColumns.Count;
            }

            int dynamicRowCount = 0;
            foreach (RowGrouping rowGrouping in RowGroupings )
            {
                dynamicRowCount += rowGrouping.StaticRows.Count;
            }

            // The four required-element checks do not stop validation; every error is collected
            // and returned together.
            if (ColumnGroupings.Count == 0)
            {
                string message = string.Format(Resources.MissingRequiredElement, "Matrix", "ColumnGroupings");
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            if (RowGroupings.Count == 0)
            {
                string message = string.Format(Resources.MissingRequiredElement, "Matrix", "RowGroupings");
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            if (MatrixRows.Count == 0)
            {
                string message = string.Format(Resources.MissingRequiredElement, "Matrix", "MatrixRows");
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            if (MatrixColumns.Count == 0)
            {
                string message = string.Format(Resources.MissingRequiredElement, "Matrix", "MatrixColumns");
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // Counts the groupings that have static columns; only one is allowed, so the loop
            // stops at the second.
            int totalGroupsWithStaticColumns = 0;

            foreach (ColumnGrouping columnGrouping in ColumnGroupings)
            {
                if (columnGrouping.StaticColumns.Count > 0)
                    totalGroupsWithStaticColumns++;

                if (totalGroupsWithStaticColumns > 1)
                {
                    string message = string.Format(Resources.InvalidMatrixMultipleStaticColumnGroupings, Name);
                    errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
                    // The break keeps this error from being reported more than once.
                    break;
                }
            }

            // Matrix columns may outnumber static columns but may not be fewer: 2 static columns
            // need at least 2 matrix columns.
            if (dynamicColumnCount > 0 && MatrixColumns.Count < dynamicColumnCount)
            {
                string message = string.Format(Resources.InvalidMatrixMatrixColumnStaticColumn, Name);
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // Without static columns exactly one matrix column is required, and zero also fails
            // here on top of the missing-element error.
            if (dynamicColumnCount == 0 && MatrixColumns.Count != 1)
            {
                string message = string.Format(Resources.InvalidMatrixMustBeOneMatrixColumn, Name);
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // The counter is reused for row groupings and has the same single-grouping rule.
            totalGroupsWithStaticColumns = 0;

            foreach (RowGrouping rowGrouping in RowGroupings)
            {
                if (rowGrouping.StaticRows.Count > 0)
                    totalGroupsWithStaticColumns++;

                if (totalGroupsWithStaticColumns > 1 )
                {
                    string message = string.Format(Resources.InvalidMatrixMultipleStaticRowGroupings, Name);
                    errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
                    break;
                }
            }

            // Rows are checked more strictly than columns: the matrix row count must equal the
            // static row count exactly.
            if (dynamicRowCount > 0 && MatrixRows.Count != dynamicRowCount)
            {
                string message = string.Format(Resources.InvalidMatrixMatrixRowStaticRow, Name);
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));

            }

            if (dynamicRowCount == 0 && MatrixRows.Count != 1)
            {
                string message = string.Format(Resources.InvalidMatrixMustBeOneMatrixRow, Name);
                errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }


            // Each matrix row must have at least as many cells as there are static columns, and
            // each short row adds its own error.
            if (dynamicColumnCount > 0)
            {
                foreach (MatrixRow matrixRow in MatrixRows)
                {
                    if (matrixRow.MatrixCells.Count < dynamicColumnCount)
                    {
                        string message = string.Format(Resources.InvalidMatrixMustBeOneMatrixCell, Name);
                        errors.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
                    }
                }
            }


            // report recommendations about NewSection or PageBreakAtEnd properties since they might be invalid in particular place
            if (this.NewSection)
            {
                // A non-empty result names an enclosing grouping that already starts a new
                // section.
                var ancestorGrouping = ReportValidationHelpers.GetNewSectionNameFromContainer(this);
                if (!string.IsNullOrEmpty(ancestorGrouping))
                {
                    var message = string.Format(Resources.ChildDataRegionHasNewSectionSet, Name, ancestorGrouping);
                    errors.Add(new ValidationEntry(Severity.Information, message, this));
                }

                foreach (RowGrouping rowGrouping in _rowGroupings)
                {
                    // DynamicRows and its Grouping are dereferenced without null checks here and
                    // in the loop below.
                    Grouping rowDynamicGrouping = rowGrouping.DynamicRows.Grouping;
                    if (rowDynamicGrouping.NewSection)
                    {
                        var message = string.Format(Resources.ChildGroupHasNewSectionSet, Name, rowDynamicGrouping.Name);
                        errors.Add(new ValidationEntry(Severity.Information, message, this));
                    }
                }
            }
            else
            {
                // When the matrix does not start a new section, one row grouping may do so, but
                // two or more give a hint.
                int dynamicCount = 0;
                foreach (RowGrouping rowGrouping in _rowGroupings)
                {
                    if (rowGrouping.DynamicRows.Grouping.NewSection)
                        dynamicCount++;
                }
                if (dynamicCount > 1)
                {
                    var message = string.Format(Resources.SeveralGroupsHasNewSectionSet, Name);
                    errors.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }

            // Page break settings on a matrix inside a fixed page give only a hint that they are
            // ignored.
            if (ReportValidationHelpers.IsInsideFixedPage(this) && (this.PageBreakAtEnd || this.PageBreakAtStart))
            {
                string message = string.Format(Resources.PageBreaksIgnored, this.GetType(), Name);
                errors.Add(new ValidationEntry(Severity.Information, message, this));
            }

            // Corner errors are added before the base class entries, so the order of the returned
            // array follows these calls.
            if (Corner != null)
                errors.AddRange(Corner.Validate(context));
            errors.AddRange(base.Validate(context));
            return errors.ToArray();
        }
        #endregion

        /// <summary>
        /// Adds the expressions of every dynamic row and dynamic column grouping to the base set
        /// and drops null entries.
        /// </summary>
        public override ExpressionInfo[] GetExpressions()
        {
            return base.GetExpressions()
                .Concat(RowGroupings.Cast<RowGrouping>()
                .Select(t => t.DynamicRows.GetExpressions()).Aggregate(new List<ExpressionInfo>(), (l, e) => { l.AddRange(e); return l; }))
                .Concat(ColumnGroupings.Cast<ColumnGrouping>()
                .Select(t => t.DynamicColumns.GetExpressions()).Aggregate(new List<ExpressionInfo>(), (l, e) => { l.AddRange(e); return l; }))
                .Where(x => x != null)
                .ToArray();
        }
    }
}
