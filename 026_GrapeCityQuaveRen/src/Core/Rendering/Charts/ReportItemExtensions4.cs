/*
 * Fork copies a rendered report item so it can render again under a forked evaluation context.
 * ForkDataScope first rebuilds the item's data scope around
 * scope.EvaluationContext.Fork(renderingContext). Fork then rebuilds the item from its existing
 * Program, or from its custom-item definition, bound to that new scope. Both methods branch on
 * runtime type, and the first match wins. Items and scopes of types not listed come back as the
 * same instance.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools.Image;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Components = GrapeCity.QuaveRen.Rendering.Components;
using Model = GrapeCity.QuaveRen.PageReportModel;
using TextBoxProgram = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static partial class ReportItemExtensions4
    {
        public static IReportItem Fork(this ExpressionItem item, RenderingContext renderingContext)
        {
            // The forked scope is built before the type checks so every rebuilt item gets it; for
            // an unmatched item it is left unused.
            var justAddedDataScope = ForkDataScope(item.DataScope, renderingContext);

            // A proxy is rebuilt as a plain TextBox from its program and wrapped again only when
            // the new textbox's font size differs, e.g. a proxy set to 14pt over a textbox giving
            // 10pt yields a new proxy with 14pt reapplied.
            if (item is TextboxProxy textboxProxy)
            {
                var textbox = new TextBox(textboxProxy.Program as TextBoxProgram, justAddedDataScope);
                if (textbox.Style.FontSize != textboxProxy.Style.FontSize)
                {
                    // The evaluator comes from the new textbox, not the source proxy.
                    var expressionEvaluator = (IExpressionEvaluatorService)textbox.GetService(typeof(IExpressionEvaluatorService));

                    var proxy = new TextboxProxy(textbox, expressionEvaluator);

                    proxy.SetFontSizePoints(item.Style.FontSize.ToPoints());

                    return proxy;
                }
                return textbox;
            }
            else if (item is TextBox textbox)
            {
                return new TextBox(textbox.Program, justAddedDataScope);
            }
            else if (item is CheckBox checkbox)
            {
                return new CheckBox(checkbox.Program, justAddedDataScope);
            }
            else if (item is Line line)
            {
                return new Line(line.Program, justAddedDataScope);
            }
            else if (item is Rectangle rectangle)
            {
                // These Program casts, like those for Table and FixedPage, throw
                // InvalidCastException if the source carries another program type.
                return new Rectangle((ContainerProgram)rectangle.Program, justAddedDataScope);
            }
            else if (item is Shape shape)
            {
                return new Shape(shape.Program, justAddedDataScope);
            }
            else if (item is Image image)
            {
                return new Image(image.Program, justAddedDataScope);
            }
            else if (item is Components.Chart.Chart chart)
            {
                // Chart, Matrix and Tablix need a TablixDataScope; the cast throws
                // InvalidCastException unless the forked scope is one.
                return new Components.Chart.Chart(chart.Program, (TablixDataScope)justAddedDataScope);
            }
            else if (item is Components.Map.Map map)
            {
                // The map gets a new image locator built from the report's IImageLocatorService,
                // null for the next argument, and the source map's license banner.
                return new Components.Map.Map(map.Program, justAddedDataScope,
                    new MapImageLocator(map.Program.Report.GetService<Extensibility.Rendering.IImageLocatorService>()),
                    null, map.MapLicenseBanner);
            }
            else if (item is List list)
            {
                return new List(list.Program, justAddedDataScope);
            }
            else if (item is ListContent listContent)
            {
                return new ListContent(listContent.Program, justAddedDataScope);
            }
            else if (item is Components.BandedList.BandedList bandedList)
            {
                return new Components.BandedList.BandedList(bandedList.Program, justAddedDataScope);
            }
            else if (item is Components.Table.Table table)
            {
                return new Components.Table.Table((TableComponent)table.Program, justAddedDataScope);
            }
            else if (item is Components.Matrix.Matrix matrix)
            {
                return new Components.Matrix.Matrix(matrix.Program, (TablixDataScope)justAddedDataScope);
            }
            else if (item is ReportsCore.Rendering.Components.Tablix.Tablix tablix)
            {
                return new ReportsCore.Rendering.Components.Tablix.Tablix(tablix.Program, (TablixDataScope)justAddedDataScope);
            }
            else if (item is FixedPage fixedPage)
            {
                return new FixedPage((FixedPage.ProgramImpl)fixedPage.Program, justAddedDataScope);
            }
            else if (item is Subreport subreport)
            {
                return new Subreport(subreport.Program, (SubreportDataScope)justAddedDataScope, subreport.ErrorMessage);
            }
            else if (item is TableOfContentsRenderItem tableOfContents)
            {
                return new TableOfContentsRenderItem(tableOfContents.Program, justAddedDataScope, tableOfContents.LicenseBannerText);
            }
            else if (item is ContentPlaceHolder contentPlaceHolder)
            {
                return new ContentPlaceHolder(contentPlaceHolder.Program, justAddedDataScope);
            }
            else if (item is Components.Barcode.Barcode barcode)
            {
                // Barcodes, input fields and custom items are recreated from their model
                // definition and Program with the source item's RenderingContext, so the
                // renderingContext parameter reaches them only through the forked scope.
                return RenderReportItemFactory.Instance.CreateCustomReportItem(
                    barcode.RenderingContext, 
                    (Model.CustomReportItem)barcode.ReportItemDefinition, 
                    justAddedDataScope, 
                    barcode.Program);
            }
            else if (item is InputFieldBase inputField)
            {
                return RenderReportItemFactory.Instance.CreateCustomReportItem(
                    inputField.RenderingContext, 
                    (Model.CustomReportItem)inputField.ReportItemDefinition, 
                    justAddedDataScope, 
                    inputField.Program);
            }
            else if (item is CustomReportItemAdapter customReportItemAdapter)
            {
                return customReportItemAdapter.RenderingContext.CreateCustomReportItem(
                    (Model.CustomReportItem)customReportItemAdapter.ReportItemDefinition, 
                    justAddedDataScope, 
                    customReportItemAdapter.Program);
            }

            // Any other item type is returned as the same instance, not a copy.
            IReportItem data = item;
            return data;
        }

        internal static IDataScopeInternal ForkDataScope(IDataScopeInternal scope, RenderingContext renderingContext)
        {
            // Every rebuilt scope below carries this forked context, while definitions and data
            // are reused from the source.
            var context = scope.EvaluationContext.Fork(renderingContext);

            // Most cases keep only the first parent, null when Parents is empty; TablixCellScope
            // and DataScope2 pass the whole Parents collection.
            var parent = scope.Parents.FirstOrDefault();

            switch (scope)
            {
                case GroupDataScope groupScope:
                    return new GroupDataScope(groupScope.Definition, groupScope.Region, context, parent);
                case TablixDataScope tablixScope:
                    return new TablixDataScope(tablixScope.Definition, tablixScope.Data, context, parent);
                case TablixMemberScope memberScope:
                    // The member factory ignores its argument and returns the source scope's
                    // Members, so both scopes read the same members.
                    return new TablixMemberScope(memberScope.Definition, memberScope.Data, memberScope.DefIndex, parent, context,
                        _ => memberScope.Members
                    );
                case TablixCellScope cellScope:
                    return new TablixCellScope(cellScope.DataContent, cellScope.Scope, context, cellScope.Parents);
                case SubreportDataScope subreportScope:
                    return new SubreportDataScope(subreportScope.Definition, subreportScope.Region, context, parent);
                case GroupMember groupMember:
                    // Rebuilt under the source scope's name, with null for the last two arguments.
                    return new GroupMember(scope.Name, groupMember.DataContent, groupMember.Scope, context, parent, null, null);
                case DataScope2 dataScope:
                    return new DataScope2(dataScope.Name, dataScope.Parents, context, dataScope.DataContent, dataScope.Scope);
            }

            // Unlisted scope types keep the original instance, including its unforked evaluation
            // context.
            return scope;
        }
    }
}
