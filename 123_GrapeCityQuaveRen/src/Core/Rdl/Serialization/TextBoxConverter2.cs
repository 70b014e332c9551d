/*
 * Converts a text box in both directions between the page report model and the design model. It
 * copies the text box's own fields, hands the toggle image and user sort to the partial helpers,
 * then passes both objects to ReportConverter.ConvertReportItem for the remaining report item
 * properties.
 */
using static GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.Enterprise.Data.Expressions;
using PRM = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal static partial class TextBoxConverter2
    {
        public static TextBox Convert(PRM.TextBox textBox)
        {
            var result = new TextBox
            {
                CanGrow = textBox.CanGrow,
                CanShrink = textBox.CanShrink,
                DataElementStyle = textBox.DataElementStyle,
                Value = textBox.Value,
                ToggleImage = ConvertToggleImage(textBox.ToggleImage),
                UserSort = CreateUserSort(textBox.UserSort)
            };
            // Runs only after the text box fields are set on the new design object.
            ReportConverter.ConvertReportItem(result, textBox);
            return result;
        }

        public static PRM.TextBox Convert(TextBox textBox)
        {
            var result = new PRM.TextBox
            {
                CanGrow = textBox.CanGrow ?? false,
                CanShrink = textBox.CanShrink ?? false,
                DataElementStyle = textBox.DataElementStyle ?? ReportDefaults2.DataElementStyle,
                Value = textBox.Value ?? ExpressionInfo.EmptyString,
                ToggleImage = CreateToggleImage(textBox.ToggleImage),
                UserSort = CreateUserSort(textBox.UserSort)
            };
            ReportConverter.ConvertReportItem(result, textBox);
            return result;
        }
    }
}
