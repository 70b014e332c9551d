/*
 * Maps check box report items both ways between the page report model and the JSON design model.
 * Going to the page model, each missing value is filled with a default; going to the design model,
 * values are copied unchanged. In both directions, ReportConverter.ConvertReportItem copies the
 * properties all report items share after the check box fields are set.
 */
using System;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using ReportDesignModel = GrapeCity.QuaveRen.Rdl.Json.Design;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class CheckBoxConverter
    {
        #region Convert

        public static ReportDesignModel.CheckBox Convert(PageReportModel.CheckBox checkBox)
        {
            ReportDesignModel.CheckBox safeCheckBox = new ReportDesignModel.CheckBox
            {
                DataElementStyle = checkBox.DataElementStyle,
                Checked = checkBox.Checked,
                CheckAlignment = checkBox.CheckAlignment,
                Text = checkBox.Text,
            };
            ReportConverter.ConvertReportItem(safeCheckBox, checkBox);
            return safeCheckBox;
        }

        public static PageReportModel.CheckBox Convert(ReportDesignModel.CheckBox checkBox)
        {
            PageReportModel.CheckBox
                result = new PageReportModel.CheckBox();

            // A null design value falls back to its ReportDefaults2 entry, and a missing Text
            // becomes an empty expression instead of null.
            result.DataElementStyle = checkBox.DataElementStyle ?? ReportDefaults2.DataElementStyle;
            result.Checked = checkBox.Checked ?? ReportDefaults2.Checked;
            result.CheckAlignment = checkBox.CheckAlignment ?? ReportDefaults2.CheckAlignment;
            result.Text = checkBox.Text ?? ExpressionInfo.EmptyString;
            ReportConverter.ConvertReportItem(result, checkBox);
            return result;
        }

        #endregion
    }
}
