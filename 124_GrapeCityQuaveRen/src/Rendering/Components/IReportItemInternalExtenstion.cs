/*
 * Extension methods on IReportItemInternal that build render-time items. They either make a
 * covering text box that takes an item's size and style, or copy an item onto a forked data scope.
 * A covering text box starts as a new PageReportModel.TextBox definition placed at the origin. The
 * rendering context turns that definition into a TextBoxProgram for a data scope, and the program
 * is wrapped in a TextBox. Fork first forks the data scope, then checks the item's concrete type
 * and rebuilds the item from its existing program on the new scope.
 */
using ettype = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal static class IReportItemInternalExtenstion
    {
        /// <summary>
        /// Creates a textbox for covering the hollow tablix cells.
        /// </summary>
        /// <param name="itemInternal">The item internal.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="dataScope">The data scope.</param>
        internal static ITextBox CreateCoveringTextBox(this IReportItemInternal itemInternal, string name, ettype value, IDataScopeInternal dataScope)
        {
            // Left and Top are zero and the size comes from the item's definition, so the text box
            // fills exactly the area the item occupies, using the item's own style.
            var textBoxDefinition = new PageReportModel.TextBox() { Name = name, Value = value, Left = Length.Zero, Top = Length.Zero, Width = itemInternal.ReportItemDefinition.Width, Height = itemInternal.ReportItemDefinition.Height, Style = itemInternal.ReportItemDefinition.Style };
            // The result of GetProgram is cast to TextBoxProgram; if the context returns another
            // program type for a TextBox definition, the cast throws InvalidCastException.
            var textBoxProgram = (TextBoxProgram)itemInternal.Program.RenderingContext.GetProgram(textBoxDefinition, dataScope);
            return new TextBox(textBoxProgram, dataScope);
        }

        /// <summary>
        /// Creates a textbox for covering the hollow tablix cells.
        /// </summary>
        /// <param name="itemInternal">The item internal.</param>
        /// <param name="value">The value.</param>
        internal static ITextBox CreateCoveringTextBox(this IReportItemInternal itemInternal, string value)
        {
            // The name is derived from the item, so an item named "Cell1" gives
            // "Cell1_CoveringTextBox". The string becomes an expression through the explicit
            // conversion to ExpressionInfo.
            var textBoxDefinition = new PageReportModel.TextBox() { Name = itemInternal.Name + "_CoveringTextBox", Value = (ettype)value, Left = Length.Zero, Top = Length.Zero, Width = itemInternal.ReportItemDefinition.Width, Height = itemInternal.ReportItemDefinition.Height, Style = itemInternal.ReportItemDefinition.Style };
            // Unlike the other overload, the scope is the item's own DataScope rather than one
            // passed in by the caller.
            var textBoxProgram = (TextBoxProgram)itemInternal.Program.RenderingContext.GetProgram(textBoxDefinition, itemInternal.DataScope);
            return new TextBox(textBoxProgram, itemInternal.DataScope);
        }

        /// <summary>
        /// Creates a copy of the item bound to a fork of its data scope.
        /// Items of unknown types are returned as they are.
        /// </summary>
        public static IReportItem Fork(this IReportItemInternal item, RenderingContext renderingContext)
        {
            // The scope is forked once, before any type check, and every rebuilt item below gets
            // this new scope; it is discarded when the item is returned unchanged.
            var dataScope = item.DataScope.Fork(renderingContext);
            // The branches are tested in order and the first match wins, so TextboxProxy is
            // handled before the plain TextBox case.
            if (item is TextboxProxy textboxProxy)
            {
                var textbox = new TextBox(textboxProxy.Program as TextBoxProgram, dataScope);
                var targetStyle = textboxProxy.Style;
                //the proxy will override the property individually with the value set in the proxy,
                //instead of the original textbox style in the definition
                if (textbox.Style.FontSize != targetStyle.FontSize)
                {
                    // The evaluator service is taken from the new text box, so the new proxy works
                    // with the forked scope rather than the original one.
                    var expressionEvaluatorService = (IExpressionEvaluatorService)textbox.GetService(typeof(IExpressionEvaluatorService));
                    var textboxProxyCopy = new TextboxProxy(textbox, expressionEvaluatorService);
                    // The proxy's font size is passed on in points, so a proxy set to 12pt calls
                    // SetFontSizePoints(12).
                    textboxProxyCopy.SetFontSizePoints(targetStyle.FontSize.ToPoints());
                    return textboxProxyCopy;
                }
                else
                {
                    // When the sizes match, the plain text box is returned and no proxy is needed.
                    return textbox;
                }
            }
            else if (item is TextBox item0) return new TextBox(item0.Program, dataScope);
            else if (item is CheckBox item1) return new CheckBox(item1.Program, dataScope);
            else if (item is Line item2) return new Line(item2.Program, dataScope);
            else if (item is Rectangle item3) return new Rectangle((ContainerProgram)item3.Program, dataScope);
            else if (item is Shape item4) return new Shape(item4.Program, dataScope);
            else if (item is Image item5) return new Image(item5.Program, dataScope);
            else if (item is Chart.Chart item6) return new Chart.Chart(item6.Program, (TablixData)dataScope);
            else if (item is Map.Map item7) return new Map.Map(item7.Program, dataScope, new Tools.Image.MapImageLocator(item7.Program.Report.GetService<GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService>()), null, item7.MapLicenseBanner);
            else if (item is List item8) return new List(item8.Program, dataScope);
            else if (item is ListContent item9) return new ListContent(item9.Program, dataScope);
            else if (item is BandedList.BandedList item10) return new BandedList.BandedList(item10.Program, dataScope);
            else if (item is Table.Table item11) return new Table.Table((TableProgram)item11.Program, dataScope);
            else if (item is Matrix.Matrix item12) return new Matrix.Matrix(item12.Program, (TablixData)dataScope);
            else if (item is ReportsCore.Rendering.Components.Tablix.Tablix item13) return new ReportsCore.Rendering.Components.Tablix.Tablix(item13.Program, (TablixData)dataScope);
            else if (item is FixedPage item14) return new FixedPage((FixedPage.ProgramImpl)item14.Program, dataScope);
            else if (item is Subreport item15) return new Subreport(item15.Program, (SubreportData)dataScope, item15.ErrorMessage);
            else if (item is ReportsCore.Rendering.Components.ToC.TocList item16) return new ReportsCore.Rendering.Components.ToC.TocList(item16.Program, dataScope, item16.LicenseBannerText);
            else if (item is ContentPlaceHolder item17) return new ContentPlaceHolder(item17.Program, dataScope);
            else if (item is Barcode.Barcode item18) return RenderReportItemFactory.Instance.CreateCustomReportItem(item18.RenderingContext, (PageReportModel.CustomReportItem)item18.ReportItemDefinition, dataScope, item18.Program);
            else if (item is InputField.InputField item19) return RenderReportItemFactory.Instance.CreateCustomReportItem(item19.RenderingContext, (PageReportModel.CustomReportItem)item19.ReportItemDefinition, dataScope, item19.Program);
            else if (item is CustomReportItemAdapter item20) return item20.RenderingContext.CreateCustomReportItem((PageReportModel.CustomReportItem)item20.ReportItemDefinition, dataScope, item20.Program);
            else if (item is Table.Table.HollowItem item21) return item21.Fork(dataScope);
            else return item;
        }
    }
}
