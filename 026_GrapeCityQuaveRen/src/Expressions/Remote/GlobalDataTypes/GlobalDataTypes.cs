/*
 * Resolves a report item name to ReportItem values for expressions at the current point of
 * processing. Without page information every lookup is empty. With no layout area, or when the
 * area lies in a page section reached only through rectangles, the page information service
 * supplies the items on the current page. Otherwise the code climbs from the layout area, first
 * seeking a visible text box by name among each level's children, then one in hidden table columns
 * of the same data scope.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using ITableRow = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table.ITableRow;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Exposes a reference to the value of a TextBox at the current point of processing in the report.
	/// </summary>
	public sealed class ReportItems
	{
		/// <summary>
		/// Returns ReportItem objects which expose a reference to the specified report item.
		/// </summary>
		public ReportItem[] this[string reportItemName]
		{
			get
			{
				// Without page information nothing can be resolved, so the shared empty array is
				// returned.
				if (_pageInfo != null)
				{
					if (_layoutArea == null)
						return GetPageItems(reportItemName);

					if (InPageSection(_layoutArea))
						return GetPageItems(reportItemName);

					// Hidden-column cells are searched only if no visible text box matches
					// anywhere up the parent chain.
					var textBox = FindTextBox(_layoutArea, reportItemName, GetTextBoxes);

					if (textBox == null)
						textBox = FindTextBox(_layoutArea, reportItemName, GetHiddenTextBoxes);

					if (textBox == null)
						return EmptyItems;

					return new[] {new ReportItem(textBox.Name, textBox.Value)};
				}

				return EmptyItems;
			}
		}

		private static ITextBox FindTextBox(ILayoutArea area, string name, Func<ILayoutArea, IEnumerable<ITextBox>> action)
		{
			do
			{
				// Only the children of each level are searched, not the area itself; the first
				// exact, case-sensitive name match wins.
				var result = area.Children?.SelectMany(action).FirstOrDefault(t => t.Name == name);

				if (result != null)
					return result;

				area = area.Parent;
			} while (area != null);

			return null;
		}

		internal ReportItems(IPageInformationService pageInfo, ILayoutArea layoutArea)
		{
			_pageInfo = pageInfo;
			_layoutArea = layoutArea;
		}
		private readonly IPageInformationService _pageInfo;
		private readonly ILayoutArea _layoutArea;
		private static readonly ReportItem[] EmptyItems = new ReportItem[0];

		private ReportItem[] GetPageItems(string reportItemName)
		{
			var info = _pageInfo.GetReportItemsOnCurrentPage(reportItemName);
			if (info.ValueIsValid)
			{
				// A value that is not enumerable counts as an empty collection, and items that are
				// not text boxes are dropped.
				var items = (info.Value as System.Collections.IEnumerable) ?? new object[] {};
				return items.OfType<ITextBox>().Select(t => new ReportItem(t.Name, t.Value)).ToArray();
			}
			else
				return EmptyItems;
		}

		private static IEnumerable<ITextBox> GetTextBoxes(ILayoutArea area)
		{
			if (area.ReportItem is ITextBox)
				return new[] { area.ReportItem as ITextBox };

			if (area is GridCell3 && (area as GridCell3).Content.ReportItem is ITextBox)
				return new[] { (area as GridCell3).Content.ReportItem as ITextBox };

			// Rectangles act as containers, so their children are searched recursively.
			if (area.ReportItem is IRectangle && area.Children != null)
				return area.Children.SelectMany(GetTextBoxes);

			return Enumerable.Empty<ITextBox>();
		}

		private static IEnumerable<ITextBox> GetHiddenTextBoxes(ILayoutArea area)
		{
			if (area.Parent?.Parent != null)
			{
				// The grandparent's content range owner is checked for a table with at least one
				// hidden column.
				var ancestorTable = area.Parent.Parent.ContentRange.Owner as ITable;
				if (ancestorTable != null && ancestorTable.Columns.Any(c => c.Hidden))
				{
					var ancestorRows = ancestorTable.Details.SelectMany(d => d.Rows).OfType<ITableRow>()
						.Concat(ancestorTable.Header.OfType<ITableRow>())
						.Concat(ancestorTable.Footer.OfType<ITableRow>())
						.Where(d => ((TableRowRenderer)d).DataScope.Id == ((IDataScopeInternal)area.ReportItem).Id);
					var hiddenTextBoxes = ancestorRows.SelectMany(o => o.GetCellsFromHiddenColumns()).SelectMany(o => o.ReportItems).OfType<ITextBox>();
					return hiddenTextBoxes;
				}
			}

			return Enumerable.Empty<ITextBox>();
		}

		private static bool InPageSection(ILayoutArea area)
		{
			while(area != null)
			{
				if (area is ILayoutSection)
					return true;

				if (area.ContentRange is IFixedPageLayoutRange)
					return true;

				// The climb passes only through rectangles; any other item stops it, so sections
				// above it are not seen.
				if (area.ReportItem is IRectangle)
					area = area.Parent;
				else
					break;
			}

			return false;
		}
    }
}
