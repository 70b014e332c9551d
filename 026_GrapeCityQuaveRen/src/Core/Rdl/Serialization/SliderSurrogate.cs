using System;
using System.Xml;
using System.Xml.Serialization;

using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Surrogate for serializing an instance of type <see cref="Slider" />.
	/// </summary>
	sealed class SliderSurrogate : ElementSurrogate<Slider>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SliderSurrogate" /> class.
		/// </summary>
		public SliderSurrogate(RdlManager manager)
			: base(manager, "Slider")
		{
		}

		/// <summary>Reads the content of the element.</summary>
		/// <param name="reader">The <see cref="ReportXmlReader" /> that this surrogate will be extracting its properties' values from.</param>
		/// <param name="element">The object instance being deserialized.</param>
		protected override void ReadContent(ReportXmlReader reader, Slider element)
		{
			// No unknown-element handler is passed, so children other than Hidden and LabelData
			// are left to the base reader.
			ReadProperties<Slider>(reader, element, SetDeserializedProperty, null);
		}

		private static bool SetDeserializedProperty(Slider slider, ReportXmlReader reader, ElementSurrogate<Slider> surr)
		{
			switch (reader.LocalName)
			{
				case "Hidden":
					slider.Hidden = reader.ReadBool();
					return true;
				case "LabelData":
					slider.LabelData = surr.ReadSurrogate<LabelData>(reader.LocalName, reader);
					return true;

			}
			return false;
		}

		/// <summary>Writes the properties of the element.</summary>
		/// <param name="writer">The <see cref="XmlWriter" /> that this surrogate will be emitting properties' and properties' values into.</param>
		/// <param name="slider">The object that will be serialized.</param>
		protected override void WriteProperties(XmlWriter writer, Slider slider)
		{
			WriteChildren<Slider>(writer, "Slider", slider,
				(w, s, surr) =>
				{
					if (s.LabelData != null) surr.WriteSurrogate(s.LabelData, "LabelData", w);
					// Hidden is omitted when it equals the manager's default, so files keep only
					// values that differ.
					WriteChild(w, "Hidden", s.Hidden, new Predicate<bool>[] { EqualTo(surr.Manager.Defaults.SliderHiddenDefault) });
				});
		}
	}
}
