/*
 * Reads and writes a PlayAxis element that holds a DockingOption string and an optional Slider.
 * Reading passes child elements to a lambda through alqa. Writing emits DockingOption first, then
 * the Slider through its surrogate when one is present.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// XML serialization extensions for PlayAxis
	/// </summary>
	internal sealed class PlayAxisSerializer : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.PlayAxis>
	{

		public PlayAxisSerializer(RdlManager manager) : base(manager, "PlayAxis") { }

		protected override void ReadContent(ReportXmlReader reader, GrapeCity.QuaveRen.PageReportModel.PlayAxis playAxis)
		{
			alqa(reader, playAxis,
				(PlayAxis value, ReportXmlReader r, ElementSurrogate<PlayAxis> surr) =>
				{
					switch (r.LocalName)
					{
						case "Slider":
							// The Slider is read through a surrogate keyed by the element name.
							// The result is assigned even when null, which replaces any existing
							// slider.
							value.Slider = surr.ReadSurrogate<Slider>(r.LocalName, r);
							break;
						case "DockingOption":
							value.DockingOption = r.ReadString();
							break;
						default:
							return false;
					}

					return true;
				});
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, GrapeCity.QuaveRen.PageReportModel.PlayAxis playAxis)
		{
			writer.WriteStartElement("PlayAxis");
			// DockingOption is written every time, even when null or empty, while Slider is
			// skipped when null.
			writer.WriteElementString("DockingOption", playAxis.DockingOption);

			if (playAxis.Slider != null)
			{
				this.WriteSurrogate(playAxis.Slider, "Slider", writer);
			}

			writer.WriteEndElement();
		}
	}
}
