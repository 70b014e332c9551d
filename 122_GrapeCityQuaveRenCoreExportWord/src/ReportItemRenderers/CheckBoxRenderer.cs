using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	internal static class CheckBoxRenderer
	{
		/// <summary>
		/// Throws ArgumentException when the report item is not a check box.
		/// </summary>
		public static List<OpenXmlElement> Render(ILayoutItem item, DocxContext context) {
			var reportCheckBox = ((LayoutItem)item).ReportItem as ICheckBox;
			if (reportCheckBox == null)
				throw new ArgumentException($"ReportItem is not an {nameof(ICheckBox)}");

			// to reduce checkbox rendering, we get the rendering result of the textbox 
			// and add the "checked" ("unchecked") symbol.
			var result = TextBoxRenderer.Render(item, context).First(p => p.GetFirstChild<Run>() != null);

			//run with symbol
			var run = new Run
			{
				RunProperties = GetCheckBoxProperties(reportCheckBox.Style)
			};
			run.Append(new Text(reportCheckBox.Checked ? "☑" : "☐"));

			// depending on "CheckAlignment" property, we will add the checked / unchecked mark 
			// before or after the text of the original text box.
			if (reportCheckBox.CheckAlignment == CheckAlignment.TopRight || reportCheckBox.CheckAlignment == CheckAlignment.MiddleRight || reportCheckBox.CheckAlignment == CheckAlignment.BottomRight)
				result.GetFirstChild<Run>().InsertAfterSelf(run);
			else
				result.GetFirstChild<Run>().InsertBeforeSelf(run);
			return new List<OpenXmlElement>{result};
		}

		private static RunProperties GetCheckBoxProperties(IStyle itemStyle) =>
			new RunProperties
			{
				//check box font is Ms Ui Gothic for better display of ☑ and ☐
				RunFonts = new RunFonts
				{
					Ascii = "MS UI Gothic", HighAnsi = "MS UI Gothic", ComplexScript = "MS UI Gothic", EastAsia = "MS UI Gothic",
					Hint = FontTypeHintValues.EastAsia
				},
				FontSize = new FontSize {Val = (Math.Max(0, Convert.ToInt32(14d) + 6)).ToString(CultureInfo.InvariantCulture)},
				Color = new Color {Val = DocxTypes.HexColor(itemStyle.Color)},
				Italic = new Italic {Val = false},
				Bold = new Bold {Val = false},
				Underline = ReportItemHelper.GetUnderline(itemStyle.TextDecoration),
				Strike = new Strike {Val = false},
				Spacing = new Spacing {Val = 0}
			};
	}
}
