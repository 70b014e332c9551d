/*
 * Holds one cell item's toggle state, fixed at construction: its row and column levels, whether it
 * is hidden directly or through an ancestor, and whether its own group or detail is collapsed.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine
{
    internal class ToggleMapItem
    {
        public ToggleMapItem(int rowLevel, int colLevel, bool hidden, bool collapsed)
        {
            RowLevel = rowLevel;
            ColumnLevel = colLevel;
            Hidden = hidden;
            Collapsed = collapsed;
        }

        public int RowLevel { get; }

        public int ColumnLevel { get; }

        public bool Hidden { get; }
        public bool Collapsed { get; }
    }
}
