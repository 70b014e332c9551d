/*
 * Wraps an RDL table column for rendering, exposing its width, auto-width setting and visibility.
 * Hidden evaluates the column's Hidden expression in the data scope given at construction. When a
 * toggle item is named, it inverts that result if the toggle state recorded for an ancestor scope
 * has changed. The rendering context's ToggleMap says how many scope levels to climb before that
 * lookup.
 */
using System;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// RDL TableColumn class.
    /// </summary>
    internal sealed class TableColumnRenderer : ITableColumn, IToggleReceiver
    {
        private readonly TableColumn column;

        internal TableColumnRenderer(GrapeCity.QuaveRen.Rendering.Components.Table.Table parentTable, TableColumn rdlColumn, IDataScopeInternal dataScope)
        {
            if (rdlColumn == null)
                throw new ArgumentNullException(nameof(rdlColumn));

            column = rdlColumn;
            ParentTable = parentTable;
            DataScope = dataScope;
            // Width is read from the definition once here; its setter is private, so later changes
            // to the definition are not picked up.
            Width = rdlColumn.Width;
        }

        /// <summary>
        /// Gets a column's width in display units.
        /// </summary>
        /// <returns>Width of the <see cref="TableColumnRenderer"/>.</returns>
        public Length Width { get; private set; }

        internal GrapeCity.QuaveRen.Rendering.Components.Table.Table ParentTable { get; private set; }

        public IDataScopeInternal DataScope { get; private set; }

        public AutoWidth AutoWidth => column.AutoWidth;

        public bool Hidden
        {
            get
            {
                Visibility visibility = column.Visibility;
                if (visibility == null)
                    return false;

                var hidden = DataScope.Evaluate<bool>(visibility.Hidden);
                if (string.IsNullOrEmpty(visibility.ToggleItem))
                    return hidden;
                // A changed toggle inverts the evaluated value: Hidden true and toggled gives
                // visible, Hidden false and toggled gives hidden.
                return GetInteractivityToggleState(DataScope, column, visibility.ToggleItem) ? !hidden : hidden;
            }
        }

        private bool GetInteractivityToggleState(IDataScopeInternal dataScope, object itemDef, string toggleItem)
        {
            var renderingContext = ParentTable.RenderingContext;
            // A column that is missing from ToggleMap counts as never toggled, so Hidden falls
            // back to the expression alone.
            if (!renderingContext.ToggleMap.TryGetValue(itemDef, out var levelCount))
                return false;
            // Each step moves to the first parent scope; with levelCount 2 the lookup uses the
            // grandparent. If the chain runs out first, dataScope ends null and the result is
            // false.
            while (dataScope != null && levelCount-- > 0)
                dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
            return dataScope != null && renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName));
        }

        /// <summary>
        /// Null when the column has no Visibility.
        /// </summary>
        public string ToggleItem => column.Visibility.IfNotNull(v => v.ToggleItem);
    }
}
