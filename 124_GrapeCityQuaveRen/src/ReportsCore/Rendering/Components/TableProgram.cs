/*
 * Precomputes a table's column list when no column's visibility depends on data or on toggling, so
 * widths, auto-width settings and hidden flags are fixed at compile time. In every other case
 * Columns stays null.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal sealed class TableProgram : DataRegionProgram<Table>
    {
        public readonly IItemCollection<ITableColumn> Columns;

        public TableProgram(IProgramServices services, Table item, Content dataContent)
            : base(services, item, dataContent)
        {
            // A single non-static column, for example one with a ToggleItem, leaves Columns null
            // for the whole table.
            if (item.TableColumns.All(c => IsStatic(c.Visibility)))
            {
                // A column without Visibility is shown; otherwise its constant Hidden expression
                // is evaluated, with false as the default.
                Columns = item.TableColumns.Cast<TableColumn>()
                    .Select(col => new
                    {
                        col,
                        hidden = col.Visibility != null && EvalConst(col.Visibility.Hidden, false)
                    })
                    .Select(a => (ITableColumn)new ColumnImpl(a.col.Width, a.hidden, a.col.AutoWidth))
                    .ToItemCollection();
            }
        }

        /// <summary>
        /// Null visibility counts as static, a toggle item makes it dynamic, and otherwise only a
        /// constant Hidden expression counts as static.
        /// </summary>
        private static bool IsStatic(Visibility v)
        {
            if (v == null)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(v.ToggleItem))
            {
                return false;
            }

            return v.Hidden.IsConstant;
        }

#pragma warning disable CA1812
        /// <summary>
        /// An immutable column snapshot whose ToggleItem is empty, because only columns without a
        /// toggle item get this far.
        /// </summary>
        private sealed class ColumnImpl : ITableColumn, IToggleReceiver
        {
            public ColumnImpl(Length width, bool hidden, AutoWidth auto)
            {
                AutoWidth = auto;
                Width = width;
                Hidden = hidden;
            }

            public Length Width { get; private set; }

            public bool Hidden { get; private set; }

            public string ToggleItem => string.Empty;

            public AutoWidth AutoWidth { get; private set; }
        }
#pragma warning restore CA1812
    }
}
