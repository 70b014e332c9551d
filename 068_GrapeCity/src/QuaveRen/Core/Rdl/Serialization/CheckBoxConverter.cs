/*
 * Converts check boxes between the page report model (GCRom) and the JSON designer model (GCRdl)
 * in both directions. Each direction copies the four check-box properties first, then lets
 * ReportItemConverter copy the properties common to all report items.
 */
using GCRom = GrapeCity.QuaveRen.PageReportModel;
using GCRdl = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class CheckBoxConverter
    {
        public static GCRdl.CheckBox Convert(GCRom.CheckBox checkBox)
        {
            GCRdl.CheckBox designer = new GCRdl.CheckBox()
            {
                DataElementStyle = checkBox.DataElementStyle,
                Checked = checkBox.Checked,
                CheckAlignment = checkBox.CheckAlignment,
                Text = checkBox.Text
            };

            ReportItemConverter.ConvertReportItem(designer, checkBox);
            return designer;
        }

        /// <summary>
        /// Designer values may be null. A missing style, checked state or alignment falls back to
        /// its ReportDefaults value, and a missing Text becomes ExpressionInfo.EmptyString, so none
        /// of these is null in the model.
        /// </summary>
        public static GCRom.CheckBox Convert(GCRdl.CheckBox checkBox)
        {
            GCRom.CheckBox result = new GCRom.CheckBox
            {
                DataElementStyle = checkBox.DataElementStyle ?? ReportDefaults.DataElementStyle,
                Checked = checkBox.Checked ?? ReportDefaults.Checked,
                CheckAlignment = checkBox.CheckAlignment ?? ReportDefaults.CheckAlignment,
                Text = checkBox.Text ?? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString,
            };

            ReportItemConverter.ConvertReportItem(result, checkBox);
            return result;
        }
    }
}
