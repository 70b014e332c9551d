/*
 * Maps check box report items between the page report model and the JSON design model in both
 * directions: each Convert copies the check box specific fields into a new object, then hands the
 * new object and its source to ReportConverter2.ConvertReportItem for the rest.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class CheckBoxMapper
    {
        /// <summary>
        /// Converts a GrapeCity.QuaveRen.PageReportModel.CheckBox to it's JSON counterpart.
        /// </summary>
        /// <param name="checkBox">The checkbox to convert.</param>
        /// <returns>The converted checkbox.</returns>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.CheckBox Convert(GrapeCity.QuaveRen.PageReportModel.CheckBox checkBox)
        {
            // Fields are copied exactly as the model holds them, with no defaulting, so a null on
            // the model side passes straight into the JSON object.
            GrapeCity.QuaveRen.Rdl.Json.Design.CheckBox jsonCheckBox = new GrapeCity.QuaveRen.Rdl.Json.Design.CheckBox()
            {
                DataElementStyle = checkBox.DataElementStyle,
                Checked = checkBox.Checked,
                CheckAlignment = checkBox.CheckAlignment,
                Text = checkBox.Text
            };
            ReportConverter2.ConvertReportItem(jsonCheckBox, checkBox);
            return jsonCheckBox;
        }

        /// <summary>
        /// Converts a GrapeCity.QuaveRen.Rdl.Json.Design.CheckBox to it's ROM counterpart.
        /// </summary>
        /// <param name="checkBox">The checkbox to convert.</param>
        /// <returns>The converted checkbox.</returns>
        public static GrapeCity.QuaveRen.PageReportModel.CheckBox Convert(GrapeCity.QuaveRen.Rdl.Json.Design.CheckBox checkBox)
        {
            // Unset JSON fields fall back to their DefaultValues3 values and a missing Text
            // becomes an empty expression, so none of these four model properties is set to null
            // here.
            GrapeCity.QuaveRen.PageReportModel.CheckBox romCheckBox = new GrapeCity.QuaveRen.PageReportModel.CheckBox()
            {
                DataElementStyle = checkBox.DataElementStyle ?? DefaultValues3.DataElementStyle,
                Checked = checkBox.Checked ?? DefaultValues3.Checked,
                CheckAlignment = checkBox.CheckAlignment ?? DefaultValues3.CheckAlignment,
                Text = checkBox.Text ?? ExpressionInfo.EmptyString
            };
            ReportConverter2.ConvertReportItem(romCheckBox, checkBox);
            return romCheckBox;
        }
    }
}
