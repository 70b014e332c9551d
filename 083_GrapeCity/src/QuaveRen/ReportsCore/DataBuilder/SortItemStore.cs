/*
 * Indexes sort text boxes by report id and item name, so that a ReportItemKey can be resolved back
 * to its TextBox. FindItem returns null when nothing matches.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    internal sealed class SortItemStore
    {
        /// <summary>
        /// Default struct equality compares both strings, so the same item name in different
        /// reports stays distinct.
        /// </summary>
        private struct Key
        {
            public readonly string ReportId;
            public readonly string ItemName;

            public Key(string reportId, string itemName)
            {
                ReportId = reportId;
                ItemName = itemName;
            }
        }

        private readonly IDictionary<Key, TextBox> _items = new Dictionary<Key, TextBox>();

        /// <summary>
        /// Registering a name again in the same report replaces the earlier box.
        /// </summary>
        public void Register(string reportId, TextBox item) => _items[new Key(reportId, item.Name)] = item;

        public TextBox FindItem(ReportItemKey key)
        {
            TextBox item;
            if (!_items.TryGetValue(new Key(key.ReportName, key.Name), out item)) return null;
            return item;
        }
    }
}
