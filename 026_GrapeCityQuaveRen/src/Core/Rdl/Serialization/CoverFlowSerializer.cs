/*
 * Reads and writes cover flow settings, handing the Slider and NavigationItem children to their
 * own surrogates. Reading assigns each recognized child and returns false for any other element.
 * Writing puts NavigationItem before Slider and leaves out whichever one is null.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CoverFlowSerializer : ElementSurrogate<CoverFlow>
	{
		public CoverFlowSerializer(RdlManager manager) : base(manager, "CoverFlow")
		{
		}

		protected override void ReadContent(ReportXmlReader reader, CoverFlow coverFlow)
		{
			ReadElements(reader, coverFlow,
				(obj, rdr, surr) =>
				{
					// Each child is read in full by its surrogate and assigned, replacing any
					// earlier value if the element repeats.
					switch (rdr.LocalName)
					{
						case "Slider":
							obj.Slider = surr.ReadSurrogate<Slider>(rdr.LocalName, rdr);
							return true;
						case "NavigationItem":
							obj.NavigationItem = surr.ReadSurrogate<NavigationItem>(rdr.LocalName, rdr);
							return true;
					}
					return false;
				},
				null);
		}

		protected override void WriteContent(XmlWriter writer, CoverFlow coverFlow)
		{
			WriteElement(writer, "CoverFlow", coverFlow, (w, cf, surr) =>
			{
				if (cf.NavigationItem != null)
					surr.WriteSurrogate(cf.NavigationItem, "NavigationItem", w);
				if (cf.Slider != null)
					surr.WriteSurrogate(cf.Slider, "Slider", w);
			});
		}
	}
}
