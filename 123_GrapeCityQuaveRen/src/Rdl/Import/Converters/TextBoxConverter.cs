/*
 * Builds a FormattedText custom report item from a text box. It copies the box's placement,
 * identity, visibility and style, renders its paragraphs and text runs to HTML, and stores that
 * HTML in a custom property named Html. Each field expression in a run also becomes a custom
 * property named after its field.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import.Models;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Import.Converters
{
	internal static class TextBoxConverter
	{
		public static CustomReportItem ConvertToFormattedText(TextBox textbox, List<Paragraph> paragraphs)
		{
			CustomReportItem formattedText = new CustomReportItem()
			{
				Type = "FormattedText",
				Visibility = textbox.Visibility,
				Bookmark = textbox.Bookmark,
				Label = textbox.Label,
				ToolTip = textbox.ToolTip,
				Top = textbox.Top,
				Left = textbox.Left,
				Width = textbox.Width,
				Height = textbox.Height,
				Name = textbox.Name,
				LayerName = textbox.LayerName,
				DataElementName = textbox.DataElementName,
				DataElementOutput = textbox.DataElementOutput,
				Style = textbox.Style
			};

			HtmlWriter htmlWriter = new HtmlWriter();
			htmlWriter.StartBody(textbox.Style);
			foreach (Paragraph paragraph in paragraphs)
			{
				htmlWriter.WriteParagraph(paragraph);

				foreach (TextRun textRun in paragraph.TextRuns)
				{
					// Only the first run for a field name adds a property. Later runs with the
					// same name are still written to the HTML.
					if (textRun.FieldExpression != null && !formattedText.CustomProperties.Any(prop => prop.Name == textRun.FieldName))
					{
						// A format wraps the expression text in a ToString call. For example,
						// format C2 appends .ToString("C2").
						if (textRun.Style.Format != ExpressionInfo.EmptyString)
						{
							formattedText.CustomProperties.Add(new CustomPropertyDefinition(textRun.FieldName,
								ExpressionInfo.Parse(textRun.FieldExpression.ToString() + $".ToString(\"{textRun.Style.Format}\")")));
						}
						else
						{
							formattedText.CustomProperties.Add(new CustomPropertyDefinition(textRun.FieldName, textRun.FieldExpression));
						}
					}

					htmlWriter.WriteTextRun(textRun);
				}

				htmlWriter.EndParagraph();
			}

			htmlWriter.EndBody();
			formattedText.CustomProperties.Add(new CustomPropertyDefinition("Html", htmlWriter.result.ToString()));

			return formattedText;
		}
	}
}
