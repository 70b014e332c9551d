/*
 * Maps a text box between the code-first page report model and its JSON design form, in both
 * directions. Each Convert copies the text box's own flags and value, then converts the toggle
 * image and user sort through private overload pairs. It then passes the result to
 * MapHelper.ConvertReportItem for the shared report item properties. Going to JSON may leave
 * sub-objects null, while going back fills every missing value with a default.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class TextBoxMapper
    {
        /// <summary>
        /// Converts textbox from Code First Object to Json Object
        /// </summary>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.TextBox Convert(GrapeCity.QuaveRen.PageReportModel.TextBox textBox)
        {
            var textBoxInfo = new Design.TextBox();
            textBoxInfo.CanGrow = textBox.CanGrow;
            textBoxInfo.CanShrink = textBox.CanShrink;
            textBoxInfo.DataElementStyle = textBox.DataElementStyle;
            textBoxInfo.Value = textBox.Value;
            textBoxInfo.ToggleImage = ConvertToggleImage(textBox.ToggleImage);
            textBoxInfo.UserSort = ConvertUserSort(textBox.UserSort);
            // Runs after the text box fields are set, filling the shared report item properties on
            // the same instance.
            MapHelper.ConvertReportItem(textBoxInfo, textBox);
            return textBoxInfo;
        }

        /// <summary>
        /// Converts textbox from Json Object to Code First Object
        /// </summary>
        public static GrapeCity.QuaveRen.PageReportModel.TextBox Convert(Design.TextBox textBox)
        {
            var textbox = new GrapeCity.QuaveRen.PageReportModel.TextBox();
            // An absent CanGrow or CanShrink in the JSON is read as false.
            textbox.CanGrow = textBox.CanGrow ?? false;
            textbox.CanShrink = textBox.CanShrink ?? false;
            textbox.DataElementStyle = textBox.DataElementStyle ?? GrapeCity.QuaveRen.Rdl.Json.Mapper.Defaults.DataElementStyle;
            // A missing Value becomes ExpressionInfo.EmptyString, not null.
            textbox.Value = textBox.Value ?? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString;
            textbox.ToggleImage = ConvertToggleImage(textBox.ToggleImage);
            textbox.UserSort = ConvertUserSort(textBox.UserSort);
            MapHelper.ConvertReportItem(textbox, textBox);
            return textbox;
        }  

        private static GrapeCity.QuaveRen.PageReportModel.ToggleImage ConvertToggleImage(Design.ToggleImage toggleImage)
        {
            // A JSON text box with no toggle image still gets a model ToggleImage set to the
            // default initial state, so this method never returns null.
            if (toggleImage == null)
                return new GrapeCity.QuaveRen.PageReportModel.ToggleImage() 
                { 
                    InitialState = GrapeCity.QuaveRen.Rdl.Json.Mapper.Defaults.InitialToggleState
                };

            return new GrapeCity.QuaveRen.PageReportModel.ToggleImage()
            {
                InitialState = toggleImage.InitialState ?? GrapeCity.QuaveRen.Rdl.Json.Mapper.Defaults.InitialToggleState
            };
        }

        private static Design.ToggleImage ConvertToggleImage(GrapeCity.QuaveRen.PageReportModel.ToggleImage toggleImage)
        {
            if (toggleImage == null)
                return null;

            // A state equal to the default is left out of the JSON; the overload above restores
            // that default, so default state in the model becomes null in JSON and then the
            // default again.
            if (GrapeCity.QuaveRen.Rdl.Json.Mapper.Defaults.InitialToggleState.Equals(toggleImage.InitialState))
                return null;

            return new Design.ToggleImage()
            {
                InitialState = toggleImage.InitialState,
            };
        }

        private static GrapeCity.QuaveRen.PageReportModel.UserSort ConvertUserSort(Design.UserSort userSort)
        {
            // A null JSON user sort yields an empty model UserSort whose properties keep their
            // constructor values.
            if (userSort == null)
                return new GrapeCity.QuaveRen.PageReportModel.UserSort();

            return new GrapeCity.QuaveRen.PageReportModel.UserSort() 
            {
                SortExpression = userSort.SortExpression ?? GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString,
                SortExpressionScope = userSort.SortExpressionScope ?? string.Empty,
                SortTarget = userSort.SortTarget ?? string.Empty
            };
        }

        private static Design.UserSort ConvertUserSort(GrapeCity.QuaveRen.PageReportModel.UserSort userSort)
        {
            if (userSort == null)
                return null;

            // Fields are copied as they are, nulls included, and unlike the toggle image there is
            // no default check, so an empty model UserSort is still written out.
            return new Design.UserSort()
            {
                SortExpression = userSort.SortExpression,
                SortExpressionScope = userSort.SortExpressionScope,
                SortTarget = userSort.SortTarget
            };
        }
    }
}
