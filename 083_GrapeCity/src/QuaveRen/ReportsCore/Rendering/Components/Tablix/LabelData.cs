/*
 * Carries a data set name, key and label as strings, copied from the model object or taken
 * directly from the caller; values are stored as given, with no checks.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
    internal class LabelData : ILabelData
    {
        public LabelData(PageReportModel.LabelData labelData)
        {
            DataSetName = labelData.DataSetName;
            Key = labelData.Key;
            Label = labelData.Label;
        }

        public LabelData(string dataSetName, string key, string label)
        {
            DataSetName = dataSetName;
            Key = key;
            Label = label;
        }

        public string DataSetName { get; private set; }

        public string Key { get; private set; }

        public string Label { get; private set; }
    }
}
