/*
 * Creates copies of data scopes and report sections that evaluate expressions in a new rendering
 * context. For a scope, the evaluation context is forked first, and the matching concrete scope
 * type is then rebuilt around it with the original definition, data and parents. For a report
 * section, the work goes to the Fork of its concrete type. Any other type comes back as the same
 * instance.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Data;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Layout
{
    internal static class IDataScopeInternalExtensions
    {
        /// <summary>
        /// The forked context is made before the type switch, so it is created even in the default
        /// case, where it is thrown away. FirstOrDefault gives null when the scope has no parents.
        /// </summary>
        internal static IDataScopeInternal Fork(this IDataScopeInternal scope, RenderingContext renderingContext)
        {
            IEvaluationContext forkedContext = scope.EvaluationContext.Fork(renderingContext);
            IDataScope parent = scope.Parents.FirstOrDefault();

            switch (scope)
            {
                case ListData listScope:
                    return new ListData(listScope.Definition, listScope.Region, forkedContext, parent);
                case TablixData tablixScope:
                    return new TablixData(tablixScope.Definition, tablixScope.Data, forkedContext, parent);
                case TablixDataMember dataScope:
                    // The members factory ignores its argument and returns the original scope's
                    // Members, so the copy gets that collection whenever the factory is called.
                    return new TablixDataMember(dataScope.Definition, dataScope.Data, dataScope.DefIndex, parent, forkedContext, (_) => dataScope.Members);
                case TablixDataCell dataCell:
                    // This case and the Layout hollow scope keep the whole Parents sequence, while
                    // the other cases pass only the first parent.
                    return new TablixDataCell(dataCell.DataContent, dataCell.Scope, forkedContext, dataCell.Parents);
                case SubreportData subreportScope:
                    return new SubreportData(subreportScope.Definition, subreportScope.Region, forkedContext, parent);
                case SimpleRegionData simpleRegionData:
                    return new SimpleRegionData(scope.Name, simpleRegionData.DataContent, simpleRegionData.Scope, forkedContext, parent, null, null);
                case GrapeCity.QuaveRen.Layout.HollowScope hollowScope:
                    return new GrapeCity.QuaveRen.Layout.HollowScope(hollowScope.Name, hollowScope.Parents, forkedContext, hollowScope.DataContent, hollowScope.Scope);
                case GrapeCity.QuaveRen.Rendering.Components.Table.Table.HollowScope _:
                    return new GrapeCity.QuaveRen.Rendering.Components.Table.Table.HollowScope(forkedContext);
                default:
                    return scope;
            }
        }
    }

    internal static class ReportSectionBaseExtensions
    {
        /// <summary>
        /// Returns the result of Fork on ReportSection or ReportSectionAdapter, and the input
        /// itself for any other section type.
        /// </summary>
        public static ReportSectionBase Fork(this ReportSectionBase reportSection, RenderingContext renderingContext)
            => reportSection switch
            {
                ReportSection reportSection1 => reportSection1.Fork(renderingContext),
                ReportSectionAdapter reportSectionAdapter => reportSectionAdapter.Fork(renderingContext),
                _ => reportSection,
            };
    }
}
