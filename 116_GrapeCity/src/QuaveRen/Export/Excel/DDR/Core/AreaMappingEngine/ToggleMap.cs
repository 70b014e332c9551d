/*
 * Stores, for each top-level report item, the toggle data ToggleMapBuilder computes for its cells,
 * and looks up a cell item's entry across all stored items.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine
{
    internal class ToggleMap
    {
        private readonly Dictionary<IReportItem, Dictionary<IReportItem, ToggleMapItem>>
            _toggleMapItems = new Dictionary<IReportItem, Dictionary<IReportItem, ToggleMapItem>>();

        public bool ContainsItem(IReportItem item)
        {
            return _toggleMapItems.ContainsKey(item);
        }

        public void BuildToggleMap(IReportItem item)
        {
            var buildToggleMap = ToggleMapBuilder.Build(item);
            // Items with no toggled cells are not stored, so ContainsItem stays false for them.
            // Building a stored item a second time throws from Dictionary.Add.
            if (buildToggleMap.Count > 0)
                _toggleMapItems.Add(item, buildToggleMap);
        }

        public bool TryGetToggleItem(IReportItem item, out ToggleMapItem toogleItem)
        {
            toogleItem = null;
            // Searches every stored map in turn and returns the first match.
            foreach (var toggleTableItem in _toggleMapItems.Values)
            {
                if (toggleTableItem.ContainsKey(item))
                {
                    toogleItem = toggleTableItem[item];
                    return true;
                }
            }
            return false;
        }
    }
}
