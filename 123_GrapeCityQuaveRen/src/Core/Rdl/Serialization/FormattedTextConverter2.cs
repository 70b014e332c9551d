/*
 * Turns a text box and its paragraphs into a "FormattedText" custom report item. It copies the
 * text box's position, size, naming, visibility and style onto the result. It renders the
 * paragraphs and their text runs to HTML through an HtmlWriter. Each distinct field name used by a
 * run becomes a custom property holding that field's expression, and the finished HTML is stored
 * last under "Html".
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static class FormattedTextConverter2
    {
       public static CustomReportItem ConvertToFormattedText(TextBox textbox, List<ParagraphSettings> paragraphs)
        {
            var result = new CustomReportItem();
            result.Type = "FormattedText";
            result.Visibility = textbox.Visibility;
            result.Bookmark = textbox.Bookmark;
            result.Label = textbox.Label;
            result.ToolTip = textbox.ToolTip;
            result.Top = textbox.Top;
            result.Left = textbox.Left;
            result.Width = textbox.Width;
            result.Height = textbox.Height;
            result.Name = textbox.Name;
            result.LayerName = textbox.LayerName;
            result.DataElementName = textbox.DataElementName;
            result.DataElementOutput = textbox.DataElementOutput;
            result.Style = textbox.Style;

            HtmlWriter writer = new HtmlWriter();
            writer.StartBody(textbox.Style);

            foreach (var paragraph in paragraphs)
            {
                writer.WriteParagraph(paragraph);
                foreach (var textRun in paragraph.TextRuns)
                {
                    var run = textRun;

                    // Only the first run with a given FieldName is registered, so a later run with
                    // the same name but a different expression or format reuses the first run's
                    // property.
                    if (run.FieldExpression != null && !result.CustomProperties.Any(x => x.Name == run.FieldName))
                    {
                        // When a format is set, the expression's string form gets .ToString("fmt")
                        // appended and the text is parsed again. For example, format "N2" yields
                        // the expression's text followed by .ToString("N2").
                        if (run.Style.Format != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
                           result.CustomProperties.Add(new CustomPropertyDefinition
                                (run.FieldName, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(run.FieldExpression.ToString() + $".ToString(\"{run.Style.Format}\")")));
                        else
                            result.CustomProperties.Add(new CustomPropertyDefinition(run.FieldName, run.FieldExpression));
                    }
                    // Every run is written to the HTML, whether or not it carries a field
                    // expression.
                    writer.WriteTextRun(textRun);
                }
                writer.EndParagraph();
            }

            writer.EndBody();
            // The HTML is read only after EndBody closes the body, and it is added after all the
            // field properties.
            result.CustomProperties.Add(new CustomPropertyDefinition("Html", writer.result.ToString()));

            return result;
        }
    }
}
