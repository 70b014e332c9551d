/*
 * Holds a hidden flag and label data for a slider; the model constructor wraps the model's label
 * data in a new LabelData, while the other takes ready values.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal class Slider : ISlider
	{
		public Slider(PageReportModel.Slider slider)
		{
			Hidden = slider.Hidden;
			LabelData = new LabelData(slider.LabelData);
		}
		public Slider(bool hidden, ILabelData labelData)
		{
			Hidden = hidden;
			LabelData = labelData;
		}
		public bool Hidden { get; private set; }
		public ILabelData LabelData { get; private set; }
	}
}
