using System;
using System.Collections.Generic;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Definition.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents an element of a <see cref="Matrix"/> that contain components that define the contents of a single cell.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public sealed class MatrixCell : ReportComponentContainer, IValidateable
    {
        /// <summary>
        /// Creates an instance of MatrixCell.
        /// </summary>
        public MatrixCell()
        {
        }

        /// <summary>
        /// Creates an instance of MatrixCell and sets the specified report items.
        /// </summary>
        public MatrixCell(IEnumerable<ReportItem> items)
        {
            // AddRange goes through ReportItems, so the one-item rule is not enforced here; it
            // surfaces only in Validate.
            ReportItems.AddRange(items);
        }

        /// <summary>
        /// Validates a MatrixCell and returns an array of validation entries.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            var entries = new List<ValidationEntry>();

            // A matrix cell must hold exactly one report item; an empty cell fails just like a
            // crowded one.
            if (ReportItems.Count != 1)
            {
                var message = DdrResources.GetString(
                    DdrResources.ResourceKey.InvalidMatrixCellReportItems);
                entries.Add(new ValidationEntry(Severity.Error, message,
                    new InvalidOperationException(message), this));
            }

            // Page breaks on data regions nested in a cell do not block saving; they only produce
            // an Information entry.
            if (ContextualValidationTools.ContainsDataRegionPageBreaks(this))
            {
                var message = DdrResources.GetString(DdrResources.ResourceKey.MatrixCellPageBreaksIgnored);
                entries.Add(new ValidationEntry(Severity.Information, message,
                    new InvalidOperationException(message), this));
            }

            // Both checks run independently, so the array may hold zero, one or two entries.
            return entries.ToArray();
        }
    }
}
