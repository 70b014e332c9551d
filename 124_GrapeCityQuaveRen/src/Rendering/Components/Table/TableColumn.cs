using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Table
{
    /// <summary>
    /// Represents rendering report table column.
    /// </summary>
    /// <remarks>
    /// This class implements <see cref="ITableColumn" />.
    /// </remarks>
    internal sealed class TableColumn : ITableColumn
    {
        private readonly PageReportModel.TableColumn _rdlColumn;

        /// <summary>
        /// Initializes a new instance of <see cref="TableColumn"/> type.
        /// </summary>
        /// <param name="parentTable">Parent table instance.</param>
        /// <param name="rdlColumn">Report definition column.</param>
        /// <param name="dataScope">Data scope.</param>
        internal TableColumn(Table parentTable, PageReportModel.TableColumn rdlColumn, IDataScopeInternal dataScope)
        {
            if (rdlColumn == null)
            {
                throw new System.ArgumentNullException(nameof(rdlColumn));
            }

            this._rdlColumn = rdlColumn;
            Table = parentTable;
            DataScope = dataScope;
            Width     = rdlColumn.Width;
        }

        /// <summary>
        /// Gets the width of this column.
        /// </summary>
        public Length Width { get; }

        internal Table Table { get; }

		public IDataScopeInternal DataScope { get; }

        /// <inheritdoc />
        public bool Hidden
        {
            get
            {
				var visibility = this._rdlColumn.Visibility;
				if (visibility == null)
                {
                    return false;
                }

                // Hidden is evaluated in the column's own data scope, so the same column
                // definition can resolve differently per scope.
                var originallyHidden = DataScope.Evaluate<bool>(visibility.Hidden);

                if (!string.IsNullOrEmpty(visibility.ToggleItem))
                {
                    var isToggleStateChanged = IsToggleStateChanged(DataScope, this._rdlColumn, visibility.ToggleItem);
                    // A changed toggle state inverts the initial visibility: hidden columns show
                    // and shown columns hide.
                    return isToggleStateChanged ? !originallyHidden : originallyHidden;
                }
                    
                    return originallyHidden;
                }
        }

        private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
        {
            var renderingContext = Table.RenderingContext;
            // ToggleMap gives how many scope levels up the toggle item lives; a definition missing
            // from the map is treated as never toggled.
            if (!renderingContext.ToggleMap.TryGetValue(itemDef, out var ancestorLevel))
            {
                return false;
            }

            // Walk up ancestorLevel parents, e.g. a level of 2 moves from the column scope to its
            // grandparent. Running out of parents means no toggle state applies.
            while (dataScope != null && ancestorLevel-- > 0)
            {
                dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
            }

            // The toggle key combines the ancestor scope id, the toggle item name and the report
            // name, so each scope instance toggles independently.
            return dataScope != null &&
                   renderingContext.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, renderingContext.ReportInternalName));
        }

        /// <summary>
        /// Gets name of the ReportItem from the other Grid which should trigger this table hide-unhide action.
        /// </summary>
        public string ToggleItem => this._rdlColumn.Visibility?.ToggleItem;

        /// <summary>
        /// Gets the auto width mode of this column.
        /// </summary>
        public AutoWidth AutoWidth => this._rdlColumn.AutoWidth;
    }
}
