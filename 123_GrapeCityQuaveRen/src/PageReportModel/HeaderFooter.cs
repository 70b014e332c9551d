/*
 * Shared base for the table header and footer bands, which hold only rows. Added rows are parented
 * to the band, and Components gathers the report items of every cell. Validate merges each row's
 * own validation, and GetExpressions returns one hidden expression per row. Footer and Header each
 * add one flag of their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ToolboxItem(false)]
    public class HeaderFooter : ReportComponent, IReportComponentContainer
    {
        private readonly TableRowCollection _tableRows = new TableRowCollection();

        /// <summary>
        /// Internal, so only types in this assembly can derive from it; Header and Footer supply
        /// the public constructors.
        /// </summary>
        internal HeaderFooter() : base ()
        {
            _tableRows.ItemAdded += OnAdd;
        }

        private void OnAdd(object sender, ItemChangeArgs<TableRow> e)
        {
            e.Value.Parent = this;
        }

        public TableRowCollection TableRows => _tableRows;

        public bool RepeatOnNewPage { get; set; }

        /// <summary>
        /// Rebuilt on each read from rows, then cells, in order.
        /// </summary>
        public ReportComponentCollection Components
        {
            get
            {
                // Child report items can be found within the header or footer via the rows/cells.
                var cRI = new List<ReportItem>();
                for (var i = 0; i < _tableRows.Count; i++)
                {
                    var row = _tableRows[i];
                    for (var j = 0; j < row.TableCells.Count; j++)
                    {
                        var cell = row.TableCells[j];
                        cRI.AddRange(cell.ReportItems);
                    }
                }
                var arrRC = cRI.ToArray();
                return new ReportComponentCollection(arrRC);
            }
        }

        /// <summary>
        /// Entries come back grouped by row, in row order; a band with no rows returns an empty
        /// array.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var validationEntries = new List<ValidationEntry>();
            foreach (TableRow tableRow in TableRows)
            {
                validationEntries.AddRange(tableRow.Validate(context));
            }

            return validationEntries.ToArray();
        }

        internal ExpressionInfo[] GetExpressions()
        {
            // A row without visibility contributes ExpressionInfo.EmptyString, so the result has
            // exactly one entry per row.
            return TableRows.Select(t => t.Visibility?.Hidden ?? ExpressionInfo.EmptyString).ToArray();
        }
    }

    [ToolboxItem(false)]
    public sealed class Footer : HeaderFooter
    {
        public Footer()
        {
        }

        public bool PrintAtBottom { get; set; }
    }

    [ToolboxItem(false)]
    public sealed class Header : HeaderFooter
    {
        public Header()
        {
        }

        public bool FixedHeader { get; set; }
    }
}
