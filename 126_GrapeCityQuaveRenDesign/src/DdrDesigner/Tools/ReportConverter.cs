/*
 * Turns a page report into a master-report definition and returns it as XML text. It removes old
 * IsMaster and MasterReport custom properties, whatever their case. It strips ContentPlaceHolder
 * custom items from the item collections of each section's header, footer and body, and adds
 * IsMaster set to True. It clears the report parts before saving.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise;
using System.IO;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal static class ReportConverter
	{
		public static string ConvertCplToMaster(PageReport report)
		{
			// ToList copies the matches first, so removing them does not modify the collection
			// being enumerated.
			foreach (var cp in report.Report.CustomProperties.Where(cp => cp.Name.ToLowerInvariant() == "ismaster" || cp.Name.ToLowerInvariant() == "masterreport").ToList())
				report.Report.CustomProperties.Remove(cp);

			foreach (var reportSection in report.Report.ReportSections)
			{
				if (reportSection.Page.PageHeader != null)
					RemoveContentPlaceHolders(reportSection.Page.PageHeader.ReportItems);
				if (reportSection.Page.PageFooter != null)
					RemoveContentPlaceHolders(reportSection.Page.PageFooter.ReportItems);
				RemoveContentPlaceHolders(reportSection.Body.ReportItems);
			}

			report.Report.CustomProperties.Add(new CustomPropertyDefinition("IsMaster", (ExpressionInfo)"True"));
			report.Report.ReportParts?.Clear();
			return SaveToString(report);
		}

		private static void RemoveContentPlaceHolders(this ReportItemCollection reportItemCollection)
		{
			// Only items held directly in this collection are checked; nested items are left
			// unchanged.
			foreach (var item in reportItemCollection.Where(item => (item as CustomReportItem)?.Type == "ContentPlaceHolder").ToList())
				reportItemCollection.Remove(item);
		}

		public static string SaveToString(this PageReport definition)
		{
			var sw = new StringWriter();
			XmlWriter writer = new XmlTextWriter(sw);
			definition.Save(writer);
			return sw.ToString();
		}
	}
}
