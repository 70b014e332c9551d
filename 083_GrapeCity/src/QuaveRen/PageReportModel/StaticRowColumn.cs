using System;
using System.Collections.Generic;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ReportsCore.Design;
using DdrResources = GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.QuaveRen.ReportsCore.Definition.Components;
using GrapeCity.QuaveRen.Common;
namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents an element of a <see cref="Matrix"/> that can contain components. Defines a fixed header row or column.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public sealed class StaticRowColumn : ReportComponentContainer, IValidateable
    {
        /// <summary>
        /// Creates an instance of <see cref="StaticRowColumn"/>.
        /// </summary>
        public StaticRowColumn()
        {
        }

        /// <summary>
        /// Validates a StaticRowColumn and returns an array of validation entries.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // A null context is rejected up front, even though nothing below reads it.
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            var entries = new List<ValidationEntry>();

            // A static header row or column must hold exactly one report item; zero items and two
            // or more items both fail.
            if (ReportItems.Count != 1)
            {
                var message = DdrResources.GetString(
                    DdrResources.ResourceKey.InvalidMatrixStaticRowColumnReportItems);
                // An Error entry is recorded rather than thrown, so a caller gets every problem
                // from a single Validate pass.
                entries.Add(new ValidationEntry(Severity.Error, message,
                    new InvalidOperationException(message), this));
            }

            // With a single item the array is empty, never null.
            return entries.ToArray();
        }
    }
}
