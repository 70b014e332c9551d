/*
 * Reads and writes a NavigationItem element, which carries a nested ReportItem and a
 * ReportItemReference string. Reading sends child elements to a lambda through alqa and reads the
 * nested ReportItem through the surrogate system. Writing asks the manager for a surrogate for the
 * ReportItem object, then writes the reference string after it.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization extensions for NavigationItem
	/// </summary>
	internal sealed class NavigationItemSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.NavigationItem>
	{

		public NavigationItemSerializer(RdlManager manager) : base(manager, "NavigationItem") { }

		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.NavigationItem navigationItem)
		{
			alqa(reader, navigationItem,
				(GrapeCity.QuaveRen.PageReportModel.NavigationItem item, ReportXmlReader r, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.NavigationItem> surr) =>
				{
					switch (r.LocalName)
					{
						case "ReportItem":
							{
								// The nested element is read through a surrogate keyed by its
								// local name. If that read fails, an error naming the namespace
								// and element is registered and the previous ReportItem is kept.
								// The lambda still returns true, so the element counts as handled.
								var reportItem = surr.ReadSurrogate<ReportItem>(r.LocalName, r);
								if (reportItem == null)
								{
									surr.Manager.RegisterError("ReportItem deserialization failed for element: [{0}].", surr.NamespaceURI + ":" + r.LocalName);
									break;
								}
								item.ReportItem = reportItem;
								break;
							}
						case "ReportItemReference":
							item.ReportItemReference = r.ReadString();
							break;
						default:
							return false;
					}

					return true;
				}
			);
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.NavigationItem navigationItem)
		{
			alqf(writer, "NavigationItem", navigationItem,
				(XmlWriter w, NavigationItem item, ElementSurrogate<NavigationItem> surr) =>
				{
					if (item.ReportItem != null)
					{
						// When no surrogate is found, nothing is written for the item and the
						// method goes straight on to the reference.
						var surrogate = surr.Manager.Surrogates.GetSurrogate(item.ReportItem);
						surrogate?.Write(item.ReportItem, w);
					}
					// ReportItemReference is written every time, whether or not a ReportItem was
					// written and even when the string is null or empty.
					w.WriteElementString("ReportItemReference", item.ReportItemReference);
				});
		}
	}
}
