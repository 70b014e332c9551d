/*
 * Represents one cell of a matrix as a container of report items that can check its own shape.
 * Validate requires exactly one report item and reports an error otherwise. It also adds an
 * informational entry when ReportComponentChecks finds a page break in a data region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

    /// <include file="Documentation/doc.xml" path="doc/elements[@name='MatrixCell']/*" />
    [ToolboxItem(false)]
    public sealed class MatrixCell : ReportComponentContainer, IRdlContainer
    {
        /// <include file="Documentation/doc.xml" path="doc/MatrixCell()/*" />
        public MatrixCell()
        {
        }

        /// <include file="Documentation/doc.xml" path="doc/MatrixCell(System.Collections.Generic.IEnumerable{GrapeCity.QuaveRen.PageReportModel.ReportItem})/*" />
        public MatrixCell(IEnumerable<ReportItem> items) : this()
        {
            // The given items are appended to the ReportItems collection inherited from the
            // container base.
            ReportItems.AddRange(items);
        }

        /// <include file="Documentation/doc.xml" path="doc/Validate/*" />
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            List<ValidationEntry> entries = new List<ValidationEntry>();

            // Zero items and two or more items both fail, because a cell must hold exactly one.
            if (this.ReportItems.Count != 1)
            {
                string Message = AssemblyResources.Resources.enf;
                entries.Add(new ValidationEntry(Severity.Error, Message, new System.InvalidOperationException(Message), this));
            }

            // This entry has Information severity, which is lower than the Error severity of the
            // count check above.
            if (ReportComponentChecks.HasPageBreakInDataRegion(this))
            {
                string Message = AssemblyResources.Resources.epw;
                entries.Add(new ValidationEntry(Severity.Information, Message, new System.InvalidOperationException(Message), this));
            }

            // The array is empty when both checks pass.
            return entries.ToArray();
        }
    }
}
