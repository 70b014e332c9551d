/*
 * Converts check boxes both ways between the page report model and the designer model. Each
 * direction copies four properties, then hands the shared report-item properties to
 * MapHelper.ConvertReportItem.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using CheckBox = GrapeCity.QuaveRen.PageReportModel.CheckBox;
namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
	internal static class CheckBoxMapper
	{
		public static Design.CheckBox Convert(CheckBox checkBox)
		{
			var designerCheckBox = new Design.CheckBox()
			{
				DataElementStyle = checkBox.DataElementStyle,
				Checked = checkBox.Checked,
				CheckAlignment = checkBox.CheckAlignment,
				Text = checkBox.Text
			};
			MapHelper.ConvertReportItem(designerCheckBox, checkBox);
			return designerCheckBox;
		}

		public static CheckBox Convert(Design.CheckBox checkBox)
		{
			// Toward the report model, null designer values fall back to Defaults. A missing
			// Checked becomes the parsed false expression, and a missing Text becomes an empty
			// expression.
			var checkBoxRom = new CheckBox()
			{
				DataElementStyle = checkBox.DataElementStyle ?? Defaults.DataElementStyle,
				Checked = checkBox.Checked ?? Defaults.Checked,
				CheckAlignment = checkBox.CheckAlignment ?? Defaults.CheckAlignment,
				Text = checkBox.Text ?? ExpressionInfo.EmptyString
			};
			MapHelper.ConvertReportItem(checkBoxRom, checkBox);
			return checkBoxRom;
		}
	}
}
