/*
 * Renders a table's detail section, including recursive details grouped by a parent expression.
 * The constructor builds one RowRenderState per detail row definition. Rows hands these to the
 * table each time rows are created, so per-row state lasts across calls while the row objects
 * themselves are rebuilt on every access. Hidden combines the Visibility expression with
 * interactive toggle states. When a recursive detail is toggled by an item in its own cells, it
 * walks the ParentLevel chain of group members; otherwise it climbs the number of scope levels
 * recorded in the ToggleMap.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// RDL Details class.
    /// </summary>
    internal class TableDetailRenderer : RenderComponentBase, ITableDetail, IToggleReceiver, ISectionRegion, IGroup, IDocumentMapItem
    {
        /// <summary>
        /// Parsed once and shared by all instances; evaluated in a scope, it yields the recursion
        /// level, where 0 marks top-level rows.
        /// </summary>
        private static readonly GrapeCity.Enterprise.Data.Expressions.ExpressionInfo LevelExpression = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("=Level()");
        private readonly GrapeCity.QuaveRen.Rendering.Components.Table.Table parentTable;
        private readonly GrapeCity.QuaveRen.PageReportModel.Details details;
        private readonly bool hasGroupingExpression;
        /// <summary>
        /// One entry per row in details.TableRows, in the same order, built once and reused by
        /// every call to Rows.
        /// </summary>
        private readonly RowRenderState[] rowStates;

        private IDataScopeInternal scope;

        public TableDetailRenderer(GrapeCity.QuaveRen.Rendering.Components.Table.Table table, GrapeCity.QuaveRen.PageReportModel.Details definition, IDataScopeInternal dataScope, bool noRecChild = false)
        {
            parentTable = table;
            details = definition;
            DataScope = dataScope;
            rowStates = definition.TableRows.Select(x => new RowRenderState(x, table.Definition)).ToArray();
            hasGroupingExpression = HasGroupingExpression(details);
            var toggle = this.ToggleItem;
            // Only for a recursive detail with a toggle item that is flagged noRecChild: its
            // toggle key is marked empty. When no key can be built, ReportItemKey.Null comes back
            // and nothing is recorded.
            if (noRecChild && hasGroupingExpression && toggle != null)
            {
                var toggleKey = ScopeExtensions.GetToggleItemKey(dataScope, parentTable.RenderingContext, definition, toggle);
                if (!toggleKey.Equals(ReportItemKey.Null))
                    parentTable.RenderingContext.Interactivity.ToggleStates.SetEmptyToggle(toggleKey);
            }
        }

        public IDataScopeInternal DataScope
        {
            get { return scope; }
            private set { scope = value; }
        }

        /// <summary>
        /// Gets the rows in this detail.
        /// </summary>
        public IItemCollection<ITableRow> Rows => parentTable.CreateRows(details.TableRows, rowStates, DataScope).ToItemCollection();

        /// <inheritdoc cref="GrapeCity.QuaveRen.PageReportModel.Grouping"/>
        public bool PageBreakAtStart => details.Grouping != null && (details.Grouping.PageBreak.BreakLocation is BreakLocation.Start or BreakLocation.StartAndEnd);
        /// <inheritdoc cref="GrapeCity.QuaveRen.PageReportModel.Grouping"/>
        public bool PageBreakAtEnd => details.Grouping != null && (details.Grouping.PageBreak.BreakLocation is BreakLocation.End or BreakLocation.StartAndEnd);
        /// <inheritdoc cref="GrapeCity.QuaveRen.PageReportModel.Details"/>
        public bool KeepTogether => details.KeepTogether;
        /// <inheritdoc cref="GrapeCity.QuaveRen.PageReportModel.Details"/>
        public bool NewSection => details.Grouping != null && details.Grouping.NewSection;

        /// <summary>
        /// Flattens cells row by row in order; because Rows recreates the rows, each enumeration
        /// builds new row and cell objects.
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents =>
            Rows.SelectMany(row => row.Cells, (row, cell) => cell);

        #region IGroup

        /// <summary>
        /// A detail has no group label, name or data element name, so these IGroup members return
        /// null. DataElementOutput is fixed to ContentsOnly, and CustomProperties returns a new
        /// empty collection on each call.
        /// </summary>
        object IGroup.LabelValue => null;

        string IGroup.Custom => null;

        string IGroup.Name => null;

        string IGroup.DataElementName => null;

        public string Label => null;

        GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput IGroup.DataElementOutput => GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;

        string IGroup.DataCollectionName => null;

        GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection IGroup.CustomProperties => new GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection();

        #endregion

        public bool Hidden
        {
            get
            {
                Visibility visibility = details.Visibility;
                if (visibility == null)
                    return false;

                var hidden = DataScope.Evaluate<bool>(visibility.Hidden);
                // True only when Grouping.Parent is a non-empty expression and the toggle item
                // names a report item inside this detail's own cells.
                var recursiveToggle = hasGroupingExpression && ContainsToggleItem(details);

                // Top-level rows of a recursive hierarchy stay visible even when Hidden evaluates
                // true, so the roots are always shown.
                if (hidden && recursiveToggle &&
                    DataScope.Evaluate<int>(LevelExpression) == 0)
                    return false;

                if (string.IsNullOrEmpty(visibility.ToggleItem))
                    return hidden;

                // In the recursive case, visibility depends on every ancestor level's toggle
                // rather than on a fixed number of scope levels.
                if (recursiveToggle)
                    return GetInteractivityToggleStateForRecursiveTables(DataScope as GroupMember, visibility.ToggleItem, hidden);

                return GetInteractivityToggleState(DataScope, details, visibility.ToggleItem) ? !hidden : hidden;
            }
        }

        /// <summary>
        /// Null Details, Grouping or Parent all give false.
        /// </summary>
        internal static bool HasGroupingExpression(Details member)
            => member?.Grouping?.Parent is { IsEmptyString: false };

        internal static bool ContainsToggleItem(Details member)
        {
            if (member == null)
                return false;
            var toggleItem = member.Visibility?.ToggleItem ?? string.Empty;
            // Report item names are compared with the toggle item ignoring case, in the invariant
            // culture.
            return member.TableRows.SelectMany(x => x.TableCells)
                .SelectMany(x => x.ReportItems)
                .Any(x => string.Equals(toggleItem, x.Name, System.StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Climbs ParentLevel one group member at a time and reaches level 0 only if no ancestor
        /// leaves the row hidden. Example with initialHiddenState true and a row at level 2: if
        /// level 1 is toggled, hidden becomes false and the walk moves up to level 1. There, if
        /// level 0 is not toggled, hidden stays true and the method returns true. If level 0 is
        /// toggled as well, the walk reaches level 0 and returns false.
        /// </summary>
        private bool GetInteractivityToggleStateForRecursiveTables(GroupMember dataScope, string toggleItem, bool initialHiddenState)
        {
            if (dataScope == null)
                return initialHiddenState;

            if (dataScope.Evaluate<int>(LevelExpression) == 0)
                return false;

            var parentItem = dataScope.ParentLevel as GroupMember;
            // With no parent group member, the toggle chain cannot be followed, so the evaluated
            // state is kept.
            if (parentItem == null)
                return initialHiddenState;
            // The toggle is looked up on the parent's scope Id, since the toggle item in the
            // parent row controls its children.
            var toggled = parentTable.RenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(((IDataScope)parentItem).Id, toggleItem, parentTable.RenderingContext.ReportInternalName));
            bool hidden;
            if (toggled)
                hidden = !initialHiddenState;
            else
                hidden = initialHiddenState;
            // Hidden at any level ends the walk as hidden; otherwise the parent must also pass the
            // same check.
            return hidden ? true : GetInteractivityToggleStateForRecursiveTables(parentItem, toggleItem, initialHiddenState);
        }

        private bool GetInteractivityToggleState(IDataScopeInternal dataScope, object itemDef, string toggleItem)
        {
            var renderingContext = parentTable.RenderingContext;
            // Same lookup as for columns: with no ToggleMap entry the detail is never treated as
            // toggled, and a scope chain that runs out also gives false.
            if (!renderingContext.ToggleMap.TryGetValue(itemDef, out var levelCount))
                return false;
            while (dataScope != null && levelCount-- > 0)
                dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
            return dataScope != null && renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName));
        }

        /// <summary>
        /// Null when the detail has no Visibility.
        /// </summary>
        public string ToggleItem => details.Visibility.IfNotNull(v => v.ToggleItem);
    }
}
