/*
 * Wraps one report-definition details section together with the data scope it renders in. The
 * constructor builds one row program per definition row once, and each read of Rows asks the
 * parent table to build fresh rows from those programs and this scope; RenderComponents flattens
 * them into cells. Hidden evaluates the definition's Hidden expression in the scope and may invert
 * it from interactive toggle state. Recursive details toggled by their own report items take a
 * separate path that walks parent hierarchy levels instead of using the table's ToggleMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Table;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
    /// <summary>
    /// Represents rendering table detail.
    /// </summary>
    /// <remarks>
    /// This class implements <see cref="ITableDetail" />.
    /// </remarks>
    internal class TableDetail : RenderComponent, ITableDetail, ISectionRegion
    {
        private readonly Table                  _table;
        private readonly Details                _definition;
        private readonly bool                   _isRecoursive;
        /// <summary>
        /// One program per definition table row, built once here and reused by every read of Rows.
        /// </summary>
        private readonly TableRowProgram[]      _programs;

        /// <summary>
        /// Initializes a new instance of <see cref="TableDetail"/> type.
        /// </summary>
        /// <param name="table">Table object.</param>
        /// <param name="definition">Report definition details.</param>
        public TableDetail(Table table, Details definition, IDataScopeInternal dataScope, bool noRecChild=false)
        {
            _table = table;
            _definition = definition;
            DataScope = dataScope;
            _programs = definition.TableRows
              .Select(x => new TableRowProgram(x, table.Definition, table.Program))
               .ToArray();
            // True only when the grouping has a non-empty Parent expression, meaning rows nest
            // into a recursive hierarchy.
            _isRecoursive = IsRecurciveHierarchy(_definition);

            var toggleItem = ToggleItem;
            // For a recursive detail with a toggle item, when the caller passes noRecChild, the
            // toggle key of this scope is marked with SetEmptyToggle; a key equal to
            // ReportItemKey.Null is skipped.
            if (noRecChild && _isRecoursive  && toggleItem != null)
            {
                var k=dataScope.GetToggleItemKey(_table.RenderingContext, definition, toggleItem);
                if (!k.Equals(ReportItemKey.Null))
                    _table.RenderingContext.Interactivity.ToggleStates.SetEmptyToggle(k);
            }
        }

        /// <summary>
        /// Shared, parsed once, and evaluated in each scope to get its hierarchy depth; level 0 is
        /// the top-most member.
        /// </summary>
        private static readonly ExpressionInfo LevelExpression = ExpressionInfo.FromString("=Level()");

        public override object GetService(Type serviceType)
        {
            // Service lookups for IDataScopeInternal get this detail's own scope; every other type
            // is handled by the base component.
            if (serviceType == typeof(IDataScopeInternal))
            {
                return DataScope;
            }
            else
            {
                return base.GetService(serviceType);
            }
        }

		public IDataScopeInternal DataScope { get; }

        /// <summary>
        /// Gets rows in the detail section.
        /// </summary>
        public IItemCollection<ITableRow> Rows => _table.CreateRows(this._definition.TableRows, _programs , DataScope).ToItemCollection();

        /// <summary>
        /// Gets page break type.
        /// </summary>
        public PageBreakLocation PageBreak => this._definition.Grouping == null ? PageBreakLocation.None : this._definition.Grouping.PageBreak.BreakLocation;

		/// <summary>
		/// Gets value indicating desired end section layout type.
		/// </summary>
		public EndSection EndSection => this._definition.Grouping == null ? EndSection.PageBreak : this._definition.Grouping.PageBreak.NewPage.ToEndSection();

        /// <inheritdoc />
        public bool KeepTogether => this._definition.KeepTogether;

        /// <inheritdoc />
        public bool NewSection => this._definition.Grouping != null && this._definition.Grouping.NewSection;

        /// <inheritdoc />
        public override IEnumerable<IRenderComponent> RenderComponents => Rows.SelectMany(row => row.Cells, (row, cell) => cell);

        /// <inheritdoc />
        object IGroup.LabelValue => null;

        /// <inheritdoc />
        string IGroup.Custom => null;

        /// <inheritdoc />
        string IGroup.Name => null;

        /// <inheritdoc />
        string IGroup.DataElementName => null;

        /// <inheritdoc />
        public string Label => null;

        /// <inheritdoc />
        DataElementOutput IGroup.DataElementOutput => DataElementOutput.ContentsOnly;

        /// <inheritdoc />
        string IGroup.DataCollectionName => null;

        /// <inheritdoc />
        CustomPropertyCollection IGroup.CustomProperties => new CustomPropertyCollection();

        /// <inheritdoc />
        public bool Hidden
        {
            get
            {
				var visibility = this._definition.Visibility;
				if (visibility == null)
                {
                    return false;
                }

                var originallyHidden = DataScope.Evaluate<bool>(visibility.Hidden);
                // Self-toggle matters only for recursive hierarchies; it selects the parent-level
                // walk below instead of the ToggleMap lookup.
                var isRecoursiveWithSelfToggle = _isRecoursive && IsSelfToggled(this._definition);

                //in recoursive hierarchy the top most member is never hidden
                if (originallyHidden && isRecoursiveWithSelfToggle && DataScope.Evaluate<int>(LevelExpression) == 0)
                {
                    // Top-level members of a self-toggled recursive hierarchy stay visible even
                    // when the Hidden expression is true, so the tree always has a visible root.
                    return false;
                }

                if (!string.IsNullOrEmpty(visibility.ToggleItem))
                {
                    if (!isRecoursiveWithSelfToggle)
                    {
                        // A changed toggle flips the evaluated value: Hidden=true with a changed
                        // toggle gives false, so the row is shown.
                        var isToggleStateChanged = IsToggleStateChanged(DataScope, this._definition, visibility.ToggleItem);
                        return isToggleStateChanged ? !originallyHidden : originallyHidden;
                    }
                    // A scope that is not SimpleRegionData falls back to the evaluated Hidden
                    // value inside IsRecoursiveHidden.
                    return IsRecoursiveHidden(DataScope as SimpleRegionData, visibility.ToggleItem, originallyHidden);
                }
                    
                    return originallyHidden;
                }
            }

        /// <summary>
        /// A null member or a missing grouping gives false through the null-conditional chain.
        /// </summary>
        internal static bool IsRecurciveHierarchy(Details member)
        {
            var parent = member?.Grouping?.Parent;
            return parent != null && !parent.IsEmptyString;
        }

        internal static bool IsSelfToggled(Details member)
        {
            if (null == member)
            {
                return false;
            }

            // Without a toggle item the names are compared with the empty string. The match
            // ignores case and looks at every report item in every cell of every row.
            string toggleItem = member.Visibility?.ToggleItem ?? string.Empty;
            return member.TableRows.SelectMany(x => x.TableCells).SelectMany(x => x.ReportItems).
                        Any(x=>string.Equals(toggleItem, x.Name, StringComparison.InvariantCultureIgnoreCase));
        }        

        // hidden if self is toggled and parents are hidden or 
        // ancester is toggled or hidden
        private bool IsRecoursiveHidden(SimpleRegionData dataScope, string toggleItem, bool initialHiddenState)
        {
            // Each level is hidden if its parent's toggle gives a hidden result or any higher
            // ancestor is hidden. The recursion always stops at level 0, which returns false, or
            // at a scope without a SimpleRegionData parent.
            if (dataScope == null)
            {
                return initialHiddenState;
            }
            if (dataScope.Evaluate<int>(LevelExpression) == 0)
            {
                return false;
            }
            var parentScope = dataScope.ParentLevel as SimpleRegionData;
            if (parentScope == null)
            {
                return initialHiddenState;
            }

            // The key uses the parent's scope id, because the toggle item that controls a child
            // row sits in its parent row. For example, with initialHiddenState=true and a changed
            // parent toggle, the first operand is false and the result depends on the ancestors.
            var toggleStateChanged = _table.RenderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(((IDataScope)parentScope).Id, toggleItem, _table.RenderingContext.ReportInternalName));
            return (toggleStateChanged ? !initialHiddenState : initialHiddenState) || IsRecoursiveHidden(parentScope, toggleItem, initialHiddenState);           
        }

        private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
        {
            var renderingContext = _table.RenderingContext;
            // ToggleMap gives how many ancestor scopes to climb to reach the scope that owns the
            // toggle item; a definition with no entry is treated as unchanged.
            if (!renderingContext.ToggleMap.TryGetValue(itemDef, out var ancestorLevel))
            {
                return false;
            }

            // Each step follows only the first parent; if the chain ends before the count reaches
            // zero, the result is false.
            while (dataScope != null && ancestorLevel-- > 0)
            {
                dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
            }

            return dataScope != null &&
                   renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName));
        }

        /// <summary>
        /// Gets name of the ReportItem from the other Grid which should trigger this table hide-unhide action.
        /// </summary>
        public string ToggleItem => this._definition.Visibility?.ToggleItem;
    }
}
