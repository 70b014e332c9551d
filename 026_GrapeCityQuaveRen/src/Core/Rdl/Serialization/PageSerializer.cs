/*
 * Reads and writes a Page element holding its report items, its style and the
 * ThrowIfPlaceHoldersEmpty flag. Reading sends child elements through alqa into a lambda, and
 * writing gives alqf a lambda that writes the body.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization extensions for Page
	/// </summary>
	internal sealed class PageSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Page>
	{

		public PageSerializer(RdlManager manager) : base(manager, "Page") { }

		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.Page page)
		{
			this.alqa(reader, page,
				(GrapeCity.QuaveRen.PageReportModel.Page p, ReportXmlReader r, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.Page> s) =>
				{
					switch (r.LocalName)
					{
						case "ReportItems":
							// Read items are added to the page's existing collection instead of
							// replacing it.
							p.ReportItems.AddRange(s.ReadSurrogate<System.Collections.Generic.IList<ReportItem>>("ReportItems", r));
							break;

						case "Style":
							p.Style = s.ReadSurrogateByType<Style>(r);
							break;

						case "ThrowIfPlaceHoldersEmpty":
							p.ThrowIfPlaceHoldersEmpty = r.ReadBool();
							break;

						default:
							return false;
					}

					return true;
				});
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.Page page)
		{
			alqf(writer, ElementName, page,
				(XmlWriter w, Page p, ElementSurrogate<Page> surr) =>
				{

					// ReportItems is written only when the collection is not empty. Style is
					// always handed to its surrogate, whatever its value.
					if (p.ReportItems.Count > 0)
						surr.WriteSurrogate(p.ReportItems, "ReportItems", w);
					
					surr.WriteSurrogate(p.Style, "Style", w);
					
					// The flag is written only when true, as capitalized "True". A false value
					// leaves the element out, and reading parses it with ReadBool.
					if( p.ThrowIfPlaceHoldersEmpty )
                    {
						w.WriteElementString("ThrowIfPlaceHoldersEmpty", "True");
					}
				});
		}
	}
}
