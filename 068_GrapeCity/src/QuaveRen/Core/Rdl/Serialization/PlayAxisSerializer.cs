using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Holds methods and properties to support serializing and deserializing objects of
	/// type <see cref="PlayAxis"/>.
	/// </summary>
	internal sealed class PlayAxisSerializer : ReportElementSerializer<PlayAxis>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlayAxisSerializer"/> class.
		/// </summary>
		public PlayAxisSerializer(SerializationContext manager)
			: base(manager, "PlayAxis")
		{
		}

		/// <summary>
		/// Reads and deserializes an object of type <see cref="PlayAxis"/>.
		/// </summary>
		/// <param name="reader">
		/// The <see cref="NamespaceMappingXmlReader"/> object that contains the RDL definition.
		/// </param>
		/// <param name="playAxis">
		/// An instance of <see cref="PlayAxis"/> to hold the deserialized state.
		/// </param>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, PlayAxis playAxis)
		{
			ReadAttributesAndChildren(reader, playAxis, (p, r, s) =>
			{
				switch (r.LocalName)
				{
					case "Slider":
						// If the slider cannot be read, the property receives whatever wuv
						// returns. No error is recorded here, unlike the navigation item reader.
						p.Slider = s.ReadSurrogateNamed<Slider>(r.LocalName, r);
						break;

					case "DockingOption":
						p.DockingOption = r.ReadString();
						break;

					default:
						return false;
				}

				return true;
			});
		}

		/// <summary>
		/// Serializes an instance of <see cref="PlayAxis"/>.
		/// </summary>
		/// <param name="writer">
		/// The <see cref="XmlWriter"/> used to write the RDL file.
		/// </param>
		/// <param name="playAxis">
		/// The <see cref="PlayAxis"/> object to be serialized.
		/// </param>
		protected override void WriteItemContent2(XmlWriter writer, PlayAxis playAxis)
		{
			writer.WriteStartElement("PlayAxis");

			// DockingOption is written even when it is null or empty.
			writer.WriteElementString("DockingOption", playAxis.DockingOption);

			// A missing slider is simply left out of the output.
			if (playAxis.Slider != null)
			{
				WriteSurrogateNamed(playAxis.Slider, "Slider", writer);
			}

			writer.WriteEndElement();
		}
	}
}
