using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	/// <summary>
	/// Writes a container's items: inside an element named after the container when its output is Output, straight
	/// into the parent when ContentsOnly. The base of the rectangle, list, fixed page and subreport renderers.
	/// </summary>
	internal class ReportItemContainerRenderer : ReportItemXmlRenderer
	{
		protected virtual IEnumerable<IReportItem> GetItems(IReportItem reportItem)
		{
			return (reportItem as IReportItemContainer)?.ReportItems ?? Enumerable.Empty<IReportItem>();
		}

		/// <summary>
		/// Writes the container's contents inside its element.
		/// </summary>
		protected virtual DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			return context.RenderChildren(GetItems(reportItem));
		}

		public override DataElementOutputResults GetRenderResultHint(XmlExportContext context, IReportItem reportItem)
		{
			if (reportItem.DataElementOutput == DataElementOutput.NoOutput)
				return DataElementOutputResults.NoContent;
			if (reportItem.DataElementOutput == DataElementOutput.Output)
				return DataElementOutputResults.Default;
			// ContentsOnly: what the items give.
			return GetItems(reportItem).Aggregate(DataElementOutputResults.NoContent, (result, item) => result | context.GetRenderResultHint(item));
		}

		public override DataElementOutputResults Render(XmlExportContext context, IReportItem reportItem)
		{
			if (reportItem.DataElementOutput == DataElementOutput.NoOutput)
				return DataElementOutputResults.NoContent;
			if (reportItem.DataElementOutput == DataElementOutput.ContentsOnly)
				return context.RenderChildren(GetItems(reportItem));

			context.Writer.WriteStartElement(reportItem.DataElementName);
			var result = RenderContents(context, reportItem);
			context.Writer.WriteEndElement();
			return result | DataElementOutputResults.XmlElement;
		}
	}

	internal sealed class RectangleXmlRenderer : ReportItemContainerRenderer
	{
	}

	/// <summary>
	/// A list writes one element a content (its rows), named after the content, holding the content's items.
	/// </summary>
	internal sealed class ListXmlRenderer : ReportItemContainerRenderer
	{
		protected override IEnumerable<IReportItem> GetItems(IReportItem reportItem)
		{
			return ((IList)reportItem).Contents.SelectMany(content => content.ReportItems);
		}

		protected override DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			var result = DataElementOutputResults.NoContent;
			foreach (var content in ((IList)reportItem).Contents)
			{
				context.Cancel.ThrowIfCancellationRequested();
				context.Writer.WriteStartElement(((IReportItem)content).DataElementName);
				result |= context.RenderChildren(content.ReportItems);
				context.Writer.WriteEndElement();
			}
			return result;
		}
	}

	/// <summary>
	/// A fixed page writes its pages, each a Page element with the page's items, in a Contents element.
	/// </summary>
	internal sealed class FixedPageRenderer : ReportItemContainerRenderer
	{
		protected override IEnumerable<IReportItem> GetItems(IReportItem reportItem)
		{
			return ((IFixedPage)reportItem).Contents.SelectMany(content => content.Pages).SelectMany(page => page.ReportItems);
		}

		protected override DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			var result = DataElementOutputResults.NoContent;
			context.Writer.WriteStartElement("Contents");
			foreach (var page in ((IFixedPage)reportItem).Contents.SelectMany(content => content.Pages))
			{
				context.Cancel.ThrowIfCancellationRequested();
				context.Writer.WriteStartElement("Page");
				result |= context.RenderChildren(page.ReportItems);
				context.Writer.WriteEndElement();
			}
			context.Writer.WriteEndElement();
			return result;
		}
	}

	/// <summary>
	/// A subreport writes its report as a Report element (nothing when no report is attached).
	/// </summary>
	internal sealed class SubreportXmlRenderer : ReportItemContainerRenderer
	{
		protected override IEnumerable<IReportItem> GetItems(IReportItem reportItem)
		{
			return ((ISubreport)reportItem).Report?.Body.ReportItems ?? Enumerable.Empty<IReportItem>();
		}

		protected override DataElementOutputResults RenderContents(XmlExportContext context, IReportItem reportItem)
		{
			var report = ((ISubreport)reportItem).Report;
			if (report == null)
				return DataElementOutputResults.NoContent;
			Text.Page.XmlExport.RenderReport(context, report, "Report");
			return DataElementOutputResults.Default;
		}
	}
}
