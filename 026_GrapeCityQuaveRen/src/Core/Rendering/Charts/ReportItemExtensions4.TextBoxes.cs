using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Model = GrapeCity.QuaveRen.PageReportModel;
using TextBoxProgram = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    // The no-rows and covering text boxes of ReportItemExtensions4, moved unchanged out of
    // ReportItemExtensions4.cs (whose Fork waits on every render component).
    internal static partial class ReportItemExtensions4
    {
        internal static ITextBox CreateTextBox(this ExpressionItem itemInternal, string name, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo value, IDataScopeInternal dataScope)
        {
            var textBox = new Model.TextBox
            {
                Name = name,
                Value = value,
                Left = Model.Length.Zero,
                Top = Model.Length.Zero,
                Width = itemInternal.ReportItemDefinition.Width,
                Height = itemInternal.ReportItemDefinition.Height,
                Style = itemInternal.ReportItemDefinition.Style
            };

            // The text box is built with the data scope passed in, not the item's own scope, so
            // its value is evaluated in that scope.
            return new TextBox((TextBoxProgram)itemInternal.Program.RenderingContext.GetProgram(textBox, dataScope), dataScope);
        }
    
        /// <summary>
        /// The covering text box takes the item's size and style, is named after it with a
        /// "_CoveringTextBox" suffix, and shows the given string as its value.
        /// </summary>
        internal static ITextBox CreateCoveringTextBox(this ExpressionItem itemInternal, string value)
        {
            //New TextBox is created to override the default style since it's not set by clone.
            var textBox = new Model.TextBox
            {
                Name = itemInternal.Name + "_CoveringTextBox",
                Value = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)value,
                Left = Model.Length.Zero,
                Top = Model.Length.Zero,
                Width = itemInternal.ReportItemDefinition.Width,
                Height = itemInternal.ReportItemDefinition.Height,
                Style = itemInternal.ReportItemDefinition.Style 
            };

            return new TextBox((TextBoxProgram)itemInternal.Program.RenderingContext.GetProgram(textBox, itemInternal.DataScope), itemInternal.DataScope);
        }
    }
}
