/*
 * Keeps the report's part list in step with designer wrappers and creates new parts from report
 * items. Creating a part first needs body items and then items not yet used by an existing part.
 * It then asks each free item's designer in turn to build a part, returning the first one that
 * succeeds and throwing a distinct error for each way this can fail.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DesignReportPartsCollection : DesignCollection<ReportPart, DesignReportPart>
	{
		private readonly Report _report;

		public DesignReportPartsCollection(Report report, ReportPartsCollection reportParts)
		{
			_report = report;
			Initialize(reportParts);
		}
		public override DesignReportPart CreateDesigner(ReportPart item)
		{
			return new DesignReportPart(item, this);
		}

        protected override ReportPart CreateItem(Type type)
        {
            // Fails early when every section's body is empty, which also covers a report with no
            // sections.
            if (_report.ReportSections.All(x => x.Body.ReportItems.Count == 0))
            {
                throw new InvalidOperationException(CommonResources.CantAddReportPartDuetoReportIsEmpty);
            }
            // An item is free when no existing part names it as its ReportItemName, so each report
            // item backs at most one part created here.
            var partReportElements = _report.ReportSections.SelectMany(x => x.Body.ReportItems)
                .Where(x => !this.Any(part => part.Component.ReportItemName == x.Name))
                .ToList();
            if (!partReportElements.Any())
            {
                throw new InvalidOperationException(CommonResources.CantAddReportPartDueToThereAreNoFreeItems);
            }

            // The designer for each item is looked up through the report's container, taken as the
            // design surface.
            var host = _report.Container as Win.Internal.DesignSurface;
            foreach (var item in partReportElements)
            {
                // Items whose designer reports the action as unsupported or failed are skipped,
                // and the loop moves on to the next free item.
                var status = (host.GetDesigner(item) as ReportItemDesigner).CreateReportPart(new object[0], out var result);
                if (status.IsSupported && !status.HasExecutionErrors)
                    // the only way to get a selected result item (via enumerator)
                    foreach (var r in result)
                        return (ReportPart)r;
            }
            // Reached only when every free item was skipped.
            throw new InvalidOperationException(CommonResources.CantAddReportPartBecauseThereAreNoSupportedItems);
        }
    }
}
