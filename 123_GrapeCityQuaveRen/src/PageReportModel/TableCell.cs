using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// A cell in a TableRow that produces a container with one report item.
    /// Style of an individual cell should match one of the panes defined in the Table: TableHeader, TableDetail, TableFooter.
    /// An individual table cell can contain any report item (controls, charts, maps, images), or can be empty.
    /// Specifying an empty cell will create an empty placeholder and adjust the column sizes.
    /// An AR detail cell can contain a Subreport or another Table. There is no requirement for detail cells to have the same content in every row.
    /// AR header and footer cells must contain a single report item and the same report item in the same cell across all rows. 
    /// A table cell should contain at most one report item; to add multiple report items per cell, use a RectangleControl wrapper.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TableCell : ReportComponentContainer, IValidateable
    {
        /// <summary>
        /// Gets or sets the MergePolicy
        /// </summary>
        public MergePolicy AutoMergeMode { get; set; }

        /// <summary>
        /// Default 1: the cell covers only its own column.
        /// </summary>
        private int _colspan = 1;
        /// <summary>
        /// Gets or sets the number of columns spanned by the table cell. Table rendering engine may dynamically adjust the spans if needed.
        /// </summary>
        public int ColSpan
        {
            get { return _colspan; }
            // Accepted range is 1 to int.MaxValue; zero or negative spans are not accepted.
            set { _colspan = ArgumentValidator.ValidateInteger(value, 1, int.MaxValue); }
        }

        private int _rowspan = 1;
        /// <summary>
        /// Gets or sets the number of rows spanned by table cell. Table rendering engine may dynamically adjust the spans if needed.
        /// </summary>
        public int RowSpan
        {
            get { return _rowspan; }
            // Same range as ColSpan: at least 1 row.
            set { _rowspan = ArgumentValidator.ValidateInteger(value, 1, int.MaxValue); }
        }

        /// <inheritdoc />
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            var entries = new List<ValidationEntry>();
            // At most one report item is allowed; an empty cell is a valid placeholder.
            // Several items must go inside one container item.
            if (ReportItems.Count > 1)
            {
                var message = Resources.InvalidTableCellReportItems;
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            return entries.ToArray();
        }
    }
}
