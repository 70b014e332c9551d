/*
 * Reads and writes a PageBreak element with BreakLocation, Disabled and ResetPageNumber. On
 * writing, nothing is emitted without a break location. Disabled and ResetPageNumber are compared
 * by their text form and follow a three-way rule: false is omitted, true is written as lowercase
 * "true", and any other text is written as it stands.
 */
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization extensions for PageBreak
	/// </summary>
	internal sealed class PageBreakSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.PageBreak>
	{

		public PageBreakSerializer(RdlManager manager) : base(manager, "PageBreak") { }

		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.PageBreak pageBreak)
		{
			this.alqa(reader, pageBreak,
				(GrapeCity.QuaveRen.PageReportModel.PageBreak p, ReportXmlReader r, ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.PageBreak> s) =>
				{
					switch (r.LocalName)
					{
						case "BreakLocation":
							p.BreakLocation = ReaderExtensions.ReadEnum<BreakLocation>(r, p.BreakLocation, false);
							break;

						case "Disabled":
							p.Disabled = alpw(r);
							break;

						case "ResetPageNumber":
							p.ResetPageNumber = alpw(r);
							break;

						default:
							return false;
					}

					return true;
				});
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.PageBreak pageBreak)
		{
			// A PageBreak with BreakLocation.None writes nothing at all, not even Disabled or
			// ResetPageNumber. Those settings are therefore not saved when no location is set.
			if (pageBreak.BreakLocation == BreakLocation.None)
			{
				Manager.RegisterVerbose("PageBreak object passing in is empty.");
				return;
			}
			writer.WriteStartElement("PageBreak");

			writer.WriteElementString("BreakLocation", pageBreak.BreakLocation.ToString());

			var disabled = pageBreak.Disabled.ToString();
			// The comparison ignores case and uses the invariant culture. "False" or "FALSE"
			// writes nothing, "True" or "TRUE" becomes "true", and any other text is written
			// unchanged.
			if (string.Compare(disabled, bool.FalseString, true, CultureInfo.InvariantCulture) != 0)
			{
				if (string.Compare(disabled, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
					writer.WriteElementString("Disabled", "true");
				else
					writer.WriteElementString("Disabled", pageBreak.Disabled);
			}

			var resetPageNumber = pageBreak.ResetPageNumber.ToString();
			// ResetPageNumber follows the same three-way rule as Disabled: false is omitted, true
			// is normalized and other text is kept.
			if (string.Compare(resetPageNumber, bool.FalseString, true, CultureInfo.InvariantCulture) != 0)
			{
				if (string.Compare(resetPageNumber, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
					writer.WriteElementString("ResetPageNumber", "true");
				else
					writer.WriteElementString("ResetPageNumber", pageBreak.ResetPageNumber);
			}

			writer.WriteEndElement();
		}
	}
}
