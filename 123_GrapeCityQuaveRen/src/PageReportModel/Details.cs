/*
 * Represents the detail band of a table, which owns the detail rows, an optional grouping, sort
 * expressions and a visibility setting. Rows added to its row collection are parented to this band
 * through the ItemAdded handler. Components and the scope members walk those rows' cells to reach
 * the report items inside them. As a scope, the band reports its grouping's name and sits under
 * the table's last group, or under the table itself when there are no groups. GetExpressions
 * flattens every expression the band carries into one array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public sealed class Details : ReportComponent, IReportComponentContainer, IScopeDefinition
    {
        private readonly TableRowCollection _tableRows = new TableRowCollection();

        /// <summary>
        /// Starts as an empty Grouping, but the setter accepts null; ScopeName and GetExpressions
        /// both check for that case.
        /// </summary>
        private Grouping _grouping = new Grouping();

        private readonly SortByCollection _sorting = new SortByCollection();

        /// <summary>
        /// The setter accepts null; GetExpressions falls back to ExpressionInfo.EmptyString when it
        /// is missing.
        /// </summary>
        private Visibility _visibility = new Visibility();

        public Details() : base()
        {
            // The handler is hooked once here, so each row that the collection reports through
            // ItemAdded gets this band as its Parent.
            _tableRows.ItemAdded += OnAdd;
        }

        private void OnAdd(object sender, ItemChangeArgs<TableRow> e)
        {
            e.Value.Parent = this;
        }

        public TableRowCollection TableRows => _tableRows;

        public Grouping Grouping
        {
            get { return _grouping;}
            set { _grouping = value; }
        }

        public SortByCollection Sorting => _sorting;

        public Visibility Visibility
        {
            get { return _visibility;}
            set { _visibility = value; }
        }

        /// <summary>
        /// Builds a new collection on every read by walking rows, then cells, in order. For
        /// example, two rows with three cells and one cell, each cell holding one item, yield four
        /// items.
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                // Child report items can be found within the detail via the rows/cells.
                var cRI = new List<ReportItem>();
                for (var i=0; i<_tableRows.Count; i++) {
                    var row = _tableRows[i];
                    for (var j=0; j<row.TableCells.Count; j++) {
                        var cell = row.TableCells[j];
                        cRI.AddRange(cell.ReportItems);
                    }
                }
                var arrRC = cRI.ToArray();
                return new ReportComponentCollection(arrRC);
            }
        }

        public bool KeepTogether { get; set; }

        #region IScopeDefinition Implementation

        /// <summary>
        /// Returns an empty string when Grouping is null; otherwise returns the grouping's own
        /// name.
        /// </summary>
        string IScopeDefinition.ScopeName
        {
            get 
            {
                if (this.Grouping == null)
                    return string.Empty;
                else
                    return this.Grouping.Name;
            }
        } 

        /// <summary>
        /// Only a Table parent with at least one group yields a group; for example, three groups
        /// give TableGroups[2]. A parent that is not a Table makes the cast produce null, and null
        /// is returned.
        /// </summary>
        IScopeDefinition IScopeDefinition.ParentScope
        {
            get
            {
                // The parent scope for details is the last group in the table.
                Table table = this.Parent as Table;
                if (table != null)
                {
                    if (table.TableGroups != null)
                    {
                        if (table.TableGroups.Count > 0)
                            return table.TableGroups[table.TableGroups.Count - 1];
                    }
                }

                return table;
            }
        }

        /// <summary>
        /// Filters the items from ReportItemsInScope down to those that are themselves scopes.
        /// </summary>
        IEnumerable IScopeDefinition.ChildScopes
        {
            get { return ((IScopeDefinition)this).ReportItemsInScope.OfType<IScopeDefinition>(); }
        }

        /// <summary>
        /// The same cell items that Components gathers, but produced lazily.
        /// </summary>
        IEnumerable IScopeDefinition.ReportItemsInScope
        {
            get { return TableRowCollection.ReportItemsFromTableRows(this.TableRows); }
        }

        #endregion

        /// <summary>
        /// Only the band's own visibility is checked; the rows are not visited here.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var validationEntries = new List<ValidationEntry>();
            validationEntries.AddRange(_visibility.Validate(context));

            return validationEntries.ToArray();
        }

        /// <summary>
        /// The order is sort expressions, one hidden expression per row, the band's own hidden
        /// expression, then the grouping's expressions. A missing visibility gives
        /// ExpressionInfo.EmptyString, so each row keeps its slot. With two sorts and three rows,
        /// the first six entries are fixed before any grouping entries.
        /// </summary>
        internal ExpressionInfo[] GetExpressions()
        {
            return Sorting.Select(s => s.SortExpression)
                .Concat(TableRows.Select(t => t.Visibility?.Hidden ?? ExpressionInfo.EmptyString))
                .Concat(new[] {Visibility?.Hidden ?? ExpressionInfo.EmptyString})
                .Concat(Grouping?.GetExpressions() ?? Enumerable.Empty<ExpressionInfo>())
                .ToArray();
        }
    }
}
