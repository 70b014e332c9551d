/*
 * Maps a Slider to a Slider element with optional Hidden and LabelData children. Reading feeds
 * each child to ReadSliderProp through ReadNode, and writing goes through WriteNode with a lambda.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class SliderSurrogate : SurrogateBase<Slider>
	{
		public SliderSurrogate(Manager manager) : base(manager, "Slider")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Slider slider)
		{
			ReadNode(reader, slider, ReadSliderProp);
		}

		private static bool ReadSliderProp(Slider slider, ManagedXmlReader reader, SurrogateBase<Slider> surr)
		{
			switch (reader.LocalName)
			{
				case "Hidden":
					slider.Hidden = reader.ReadBool();
					return true;
				case "LabelData":
					// LabelData is read by the surrogate registered for that type, under the
					// current element name.
					slider.LabelData = surr.ReadUsingSurrogate<LabelData>(reader.LocalName, reader);
					return true;
			}
			return false;
		}

		protected override void WriteElement(XmlWriter writer, Slider slider)
		{
			WriteNode(writer, "Slider", slider, (w, s, surr) =>
			{
				if (s.LabelData != null)
					surr.WriteUsingSurrogate(s.LabelData, "LabelData", w);
				// Hidden is written only when the check built from the manager's
				// SliderHiddenDefault accepts the value.
				WriteIf(w, "Hidden", s.Hidden, IsNotDefault(surr.Manager.Defaults.SliderHiddenDefault));
			});
		}
	}
}
