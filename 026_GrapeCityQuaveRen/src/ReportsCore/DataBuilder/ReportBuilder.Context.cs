/*
 * Registers a report context's interactive features (cumulative expressions, user sorts and
 * visibility toggles) and works out which data set each region reads. It also turns a custom
 * report item with custom data into a tablix data definition. Contexts form chains through _parent
 * and _secondParent, and most lookups here walk those chains from the current context outward.
 * Results go into the shared ReportStore, UserSorts and DataSetRefs.
 */
namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using GrapeCity.QuaveRen.Core.Rendering.Charts;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.Enterprise.Data.DataEngine;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	using GrapeCity.Enterprise.Data.Expressions;
	using Definitions = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

	public static partial class ReportBuilder
	{
		public sealed partial class Context
		{
			private void RegisterCumulatives(TextBox[] textBoxes)
			{
				// Gathers the cumulative expressions from every text box value into one
				// registration with the store.
				ReportStore.RegisterCumulatives(textBoxes.Select(x => x.Value).SelectMany(x => x.GetCumulativeExprs()));
			}

			internal void RegisterSort(IEnumerable<PageReportModel.TextBox> textBoxes)
			{
				// Only text boxes with a user sort and a non-empty sort expression take part.
				var sortable = textBoxes.Where(t => t.UserSort != null && !t.UserSort.SortExpression.IsNullOrEmpty()).ToArray();
				foreach (var textBox in sortable)
				{
					ReportStore.SortItems.Register(ReportInternalName, textBox);
				}
				ResolveUserSorts(sortable.Select(t => t.UserSort).ToArray());
				if (UserSorts.Any()) ReportStore.IsInteractive = true;
			}

			internal void RegisterToggles(IList<PageReportModel.ReportItem> items)
			{
				// Items that IsRegion accepts are skipped here.
				foreach (var t in items.Where(t => !IsRegion(t)))
				{
					ResolveToggle(t, t.Visibility);
				}
			}

			private void ResolveUserSorts(UserSort[] userSorts)
			{
				// Each context up the _parent chain receives the sorts. After adding them, a sort
				// is dropped when its target is empty or matches this context's name,
				// case-insensitively. So a sort targeting "Table1" climbs until the Table1 context
				// has it, and a sort with no target stays in the current context only.
				for (Context ctx = this; ctx != null && userSorts.Length != 0; ctx = ctx._parent)
				{
					ctx.UserSorts.AddRange(userSorts);
					userSorts = userSorts.Where(u => !string.Equals(u.SortTarget, ctx._name, StringComparison.InvariantCultureIgnoreCase) && !string.IsNullOrEmpty(u.SortTarget)).ToArray();
				}
			}

			internal void ResolveToggle(ReportItem item)
			{
				ResolveToggle(item, item.Visibility);
			}

			internal void ResolveToggle(object key, Visibility visibility)
			{
				if (visibility == null) return;
				if (string.IsNullOrEmpty(visibility.ToggleItem)) return;
				// Searches the _parent chain first and passes 0. Only if no text box is found
				// there does it search the _secondParent chain, passing 1.
				if (AddToggleItem(key, visibility, EnumerableExtensions.Flatten(this, x => x._parent).AsIndexed(), 0)) return;
				AddToggleItem(key, visibility, EnumerableExtensions.Flatten(this, x => x._secondParent).AsIndexed(), 1);
			}

			private static bool AddToggleItem(object item, Visibility visibility, IEnumerable<OrderedItem<Context>> scopes, int parentIndex)
			{
				foreach (var it in scopes)
				{
					// The first context in the chain whose text box matches ToggleItem
					// (case-insensitive) wins. Its position in the chain is stored with the
					// toggle.
					var textBox = it.Item.TextBoxes.FirstOrDefault(t => string.Equals(t.Name, visibility.ToggleItem, StringComparison.InvariantCultureIgnoreCase));
					if (textBox != null)
					{
						it.Item.ReportStore.ToggleMap.AddToggleItem(item, textBox, it.Index, parentIndex);
						return true;
					}
				}
				return false;
			}

			internal IEnumerable<ExpressionInfo> GetAllSortFields(PageReportModel.Grouping grouping)
			{
				// A null or detail grouping maps to the empty scope name, matching sorts with an
				// empty scope.
				var groupName = (grouping == null) ? "" : (IsDetail(grouping)) ? "" : grouping.Name;
				var fields = new List<ExpressionInfo>();
				// Collects fields from this context first, then from each ancestor.
				for (Context ctx = this; ctx != null; ctx = ctx._parent)
				{
					fields.AddRange(ctx.GetSortFields(groupName));
				}
				return fields;
			}

			internal IEnumerable<ExpressionInfo> GetSortFields(PageReportModel.Grouping grouping)
			{
				return GetSortFields((grouping == null) ? "" : (IsDetail(grouping)) ? "" : grouping.Name);
			}

			internal IEnumerable<ExpressionInfo> GetSortFields(string groupName = "")
			{
				return UserSorts.Where(t => string.Equals(t.SortExpressionScope, groupName, StringComparison.InvariantCultureIgnoreCase)).SelectMany(t => Fields(t.SortExpression));
			}

			internal void RequestDataSet(Definitions.Region region, string dataSetName, object component)
			{
				// With no name given, a top-level FixedPage takes the first data set named by its
				// scope items. If none is found and the report defines no data sets, the region is
				// not registered.
				if (string.IsNullOrEmpty(dataSetName) && component is PageReportModel.FixedPage topLevelRegion)
				{
					dataSetName = GetScopeItems(topLevelRegion.ReportItems).Select(GetDataSetName).FirstOrDefault(s => s != null);
					if (string.IsNullOrEmpty(dataSetName) && _dataSets.Count == 0) return;
				}

				if (string.IsNullOrEmpty(dataSetName))
				{
					// Next fallback: the data set of the first body item, if that item is a
					// FixedPage.
					var firstDataRegion = Report.Body.ReportItems.FirstOrDefault() as PageReportModel.FixedPage;
					if (firstDataRegion != null) dataSetName = firstDataRegion.DataSetName;
				}

				if (string.IsNullOrEmpty(dataSetName))
				{
					// The last fallback is the first declared data set; it throws when there are
					// none.
					if (_dataSets.Count == 0) throw DataBuilderException.NoDataSets();
					dataSetName = _dataSets[0].Name;
				}

				// The chosen name must match a declared data set (case-insensitive), or this
				// throws.
				if (_dataSets.FirstOrDefault(t => string.Equals(t.Name, dataSetName, StringComparison.InvariantCultureIgnoreCase)) == null)
					throw DataBuilderException.DataSetNotFound(dataSetName);

				// Regions are grouped in a list per requested data set name.
				if (!DataSetRefs.TryGetValue(dataSetName, out var list))
				{
					list = new List<Definitions.Region>();
					DataSetRefs.Add(dataSetName, list);
				}

				list.Add(region);
			}

			private static string GetDataSetName(ReportItem item)
			{
				switch (item)
				{
					case DataRegion dr:
						return dr.DataSetName;
					case PageReportModel.CustomReportItem cri when cri.CustomData != null:
						return cri.CustomData.DataSetName;
					default:
						return null;
				}
			}

			internal IEnumerable<ExpressionInfo> GetDataSetFields(string dataSetName)
			{
				var ds = _dataSets.FirstOrDefault(t => string.Equals(t.Name, dataSetName, StringComparison.InvariantCultureIgnoreCase));
				if (ds == null) return null;
				// Each field becomes an expression such as "=Fields!Amount.Value". The method
				// returns null when no data set matches.
				return ds.Fields.Select(field => ExpressionInfo.FromString($"=Fields!{field.Name}.Value"));
			}
		}

		private static partial class CustomReportItem
		{
			public static Definitions.Region Build(Context parent, PageReportModel.CustomReportItem item, bool topLevel)
			{
				var data = item.CustomData;
				// A custom item without custom data produces no region.
				if (data == null) return null;
				var ctx = parent.MakeChildContext(item);
				// Header expressions combine the item, its custom properties and its child items,
				// without duplicates.
				var exprs = Concat(Fields(item), CustomPropsFields(item.CustomProperties), Fields(item.ReportItems)).Uniq();

				var columns = data.DataColumnGroupings.SelectMany(g => Members(ctx, g), (g, m) => m);
				var rows = data.DataRowGroupings.SelectMany(g => Members(ctx, g), (g, m) => m);
				var headerCell = new Definitions.Content(exprs, Regions(ctx, GetScopeItems(item.ReportItems), false, true));
				// Each data row becomes a tablix row. Each cell's content merges fields from its
				// report items with fields from every data value's name and value, without
				// duplicates.
				var rowsContent = data.DataRows.Select(row => new Definitions.TablixRow(row.DataCells.Select(cell => new Definitions.Content(Concat(Fields(cell.ReportItems), cell.DataValues.SelectMany(it => Concat(Fields(it.Name), Fields(it.Value)), (it, f) => f)).Uniq(), Regions(ctx, GetScopeItems(cell.ReportItems), false, true)))));
				var result = new Definitions.Tablix(item.Name, Filters(data.Filters), columns, rows, headerCell, rowsContent, null);
				// Only top-level items register their data set request.
				if (topLevel) ctx.RequestDataSet(result, data.DataSetName, item);
				return result;
			}
		}
	}
}
