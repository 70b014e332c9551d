/*
 * Extension helpers for walking data scopes. Ancestors yields every scope reachable through
 * Parents. The toggle helpers find the scope that owns a toggle item: GetToggleItemKey reads the
 * sending-item index and parent index that the context's ToggleMap holds for an item definition,
 * climbs the scope chain, and keys the result by that scope's Id. IsToggleStateChanged looks up
 * that key in the interactivity toggle states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal static class DataScopExt
    {
        public static IEnumerable<IDataScope> Ancestors(this IDataScope scope)
        {
            if (scope == null)
                throw new ArgumentNullException(nameof(scope));

            // Depth-first and pre-order: each parent comes before its own ancestors. A scope
            // reachable through several parents is yielded once for each path.
            foreach (var child in scope.Parents)
            {
                yield return child;
                foreach (var p in child.Ancestors())
                {
                    yield return p;
                }
            }
        }

        public static bool IsToggleStateChanged(this IDataScopeInternal dataScope, IReportRenderingContext renderingContext, object itemDef, string toggleItem)
        {
            var toggleKey = GetToggleItemKey(dataScope, renderingContext, itemDef, toggleItem);
            return renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(toggleKey);
        }

        public static ReportItemKey GetToggleItemKey(this IDataScopeInternal dataScope, IReportRenderingContext renderingContext, object itemDef, string toggleItem)
        {
            if (!renderingContext.ToggleMap.TryGetValue(itemDef, out var sendingItemIndex, out var parentIndex))
                return ReportItemKey.Null;

            var toggleScope =
                dataScope
                .Flatten(x => x.Parents[Math.Min(x.Parents.Length - 1, parentIndex)])
                .Where(x => !(x is TablixDataMember tablix) || !tablix.IsCollection) //toggle item cannot be on layer that corresponds to repeating row/column
                .Skip(sendingItemIndex).FirstOrDefault() as IDataScopeInternal;

            if (toggleScope == null)
                return ReportItemKey.Null;

            return new ReportItemKey(toggleScope.Id, toggleItem, renderingContext.ReportInternalName);
        }
    }
}
