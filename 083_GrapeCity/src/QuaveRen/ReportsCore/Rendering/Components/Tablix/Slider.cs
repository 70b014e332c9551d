/*
 * Holds a slider's hidden flag and label data; when built from the model, the label data is
 * wrapped in a new LabelData, otherwise both values come from the caller.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;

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
            LabelData= labelData;
        }

        public bool Hidden { get; private set; }

        public ILabelData LabelData { get; private set; }
    }
}
