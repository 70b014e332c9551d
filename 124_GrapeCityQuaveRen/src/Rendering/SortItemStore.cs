/*
 * Stores each text box's user sort under its report id and item name, and finds it again by report
 * item key.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using System.Collections.Generic;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.Rendering
{
	internal sealed class SortItemStore
	{
		/// <summary>
		/// Registering the same report id and name again replaces the earlier user sort.
		/// </summary>
		public void Register(string reportId, TextBox item) => _items[new Key(reportId, item.Name)] = item.UserSort;

		/// <summary>
		/// Null means there is no entry or a null sort was registered.
		/// </summary>
		public UserSort? FindUserSort(ReportItemKey key) => _items.TryGetValue(new Key(key.ReportName, key.Name), out var userSort) ? userSort : default;

		readonly IDictionary<Key, UserSort?> _items = new Dictionary<Key, UserSort?>();

		struct Key
		{
			public readonly string ReportId;
			public readonly string ItemName;
			public Key(string reportId, string itemName) => (ReportId, ItemName) = (reportId, itemName);
		}
	}
}
