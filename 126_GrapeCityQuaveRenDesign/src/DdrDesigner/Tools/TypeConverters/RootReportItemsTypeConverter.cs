/*
 * Builds a fixed, exclusive drop-down of report item names for a report part. The list holds every
 * body item name across all report sections, minus names already used by report parts.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters
{
    internal sealed class RootReportItemsTypeConverter : ClsNameTypeConverter
	{
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(GetReportItemsNames(context));
		}

		private string[] GetReportItemsNames(ITypeDescriptorContext context)
		{
			var host = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
			// Any instance that is not a report part gets an empty list.
			var reportPart = context.Instance as DesignReportPart;
			if (reportPart != null)
			{
				var collection = reportPart.ParentCollection;
				var report = DesignerHelpers.GetReportFromServiceProvider(host);
				var designer = host.GetDesigner(report) as ReportDesigner;
				// These are the item names already bound by the designer's report parts, skipping
				// parts with no name.
				var inaccessibleItems = designer.DesignerProperties.ReportParts.Where(x => x.Component.ReportItemName != null).Select(x => x.Component.ReportItemName).ToList();
				// Adds names from the part's own collection that are not yet in the list.
				inaccessibleItems.AddRange(collection.Where(x => !inaccessibleItems.Any(y => y == x.Component.ReportItemName)).Select(x => x.Component.ReportItemName));
				// Except also removes duplicate names. For example, with items A, B and C, and B
				// bound by a part, the list is A and C.
				return report.ReportSections.SelectMany(x => x.Body.ReportItems).Select(x => x.Name).Except(inaccessibleItems).ToArray();
			}
			return new string[0];
		}
	}
}
