/*
 * Reads and writes a page header or footer. The same model type serves both, so the writer takes
 * its element name from the manager's context stack. Reading fills Height, Style, ReportItems and
 * the two print flags. Writing emits Height, then the flags via alqs with manager defaults, then
 * ReportItems and Style through their surrogates.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization extensions for PageHeaderFooter
	/// </summary>
	internal sealed class PageHeaderFooterSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.PageHeaderFooter>
	{

		public PageHeaderFooterSerializer(RdlManager manager) : base(manager, "PageHeaderFooter") { }

		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.PageHeaderFooter element)
		{
			this.alqa(reader, element,
				(PageHeaderFooter pageHeaderFooter, ReportXmlReader r, ElementSurrogate<PageHeaderFooter> surr) =>
				{
					switch (r.LocalName)
					{
						case "Height":
							pageHeaderFooter.Height = alpy(r, 0, 160);
							break;

						case "Style":
							pageHeaderFooter.Style = surr.ReadSurrogateByType<Style>(r);
							break;

						case "ReportItems":
							// Read items are added to the existing collection rather than
							// replacing it, so a model that already holds items keeps them.
							pageHeaderFooter.ReportItems.AddRange(surr.ReadSurrogate<System.Collections.Generic.ICollection<ReportItem>>("ReportItems", r));
							break;

						case "PrintOnFirstPage":
							pageHeaderFooter.PrintOnFirstPage = r.Read(pageHeaderFooter.PrintOnFirstPage);
							break;

						case "PrintOnLastPage":
							pageHeaderFooter.PrintOnLastPage = r.Read(pageHeaderFooter.PrintOnLastPage);
							break;

						default:
							return false;
					}

					return true;
				});
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.PageHeaderFooter pageHeaderFooter)
		{
			string pageHeader;
			// Before writing, the caller must push the element name as a string onto
			// Manager.Context. The name is popped here, so each push serves exactly one write. If
			// the stack is empty or its top is not a string, a warning is logged, the context is
			// left untouched, and the generic name PageHeaderFooter is used instead.
			if (Manager.Context.Count > 0 && Manager.Context.Peek() is String)
			{
				pageHeader = Manager.Context.Pop().ToString();
			}
			else
			{
				Manager.RegisterWarning("PageHeaderFooterSurrogate: Unable to detect if the element is a page header or footer.");
				pageHeader = ElementName;
			}

			writer.WriteStartElement(pageHeader);
			writer.WriteElementString("Height", pageHeaderFooter.Height);

			// Each flag is passed to alqs together with its default from Manager.Defaults, first
			// run through alqq.
			alqs(writer, "PrintOnFirstPage", pageHeaderFooter.PrintOnFirstPage, alqq(Manager.Defaults.PrintOnFirstPageDefault));
			alqs(writer, "PrintOnLastPage", pageHeaderFooter.PrintOnLastPage, alqq(Manager.Defaults.PrintOnLastPageDefault));

			WriteSurrogate(pageHeaderFooter.ReportItems, "ReportItems", writer);

			this.WriteSurrogate(pageHeaderFooter.Style, "Style", writer);

			writer.WriteEndElement();
		}
	}
}
