/*
 * Stores each text box's user sort under its report id and item name, and looks it up later by a
 * report item key. Registering the same pair again replaces the earlier entry.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class UserSortRegistry
	{
		private readonly IDictionary<ReportItemId, UserSort> _userSorts = new Dictionary<ReportItemId, UserSort>();

		public void Register(string reportId, TextBox item)
		{
			_userSorts[new ReportItemId(reportId, item.Name)] = item.UserSort;
		}

		public UserSort FindUserSort(ReportItemKey key)
		{
			return _userSorts.TryGetValue(new ReportItemId(key.ReportName, key.Name), out var userSort)
				? userSort : null;
		}

		/// <summary>
		/// Default struct equality compares both fields, so equal strings give equal keys.
		/// </summary>
		private struct ReportItemId
		{
			public readonly string ReportId;
			public readonly string ItemName;
			public ReportItemId(string reportId, string itemName)
			{
				ReportId = reportId;
				ItemName = itemName;
			}
		}
	}
}
