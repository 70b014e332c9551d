using System;
using System.Globalization;
using Infragistics.Documents.Excel.Filtering;
using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.OfficeOpenXml.Excel;

namespace Infragistics.Documents.Excel.Sorting
{
	/// <summary>Orders cells by their values: numbers, text, booleans, errors; empty cells last.</summary>
	public class OrderedSortCondition : SortCondition
	{
		public OrderedSortCondition(SortDirection sortDirection)
			: base(sortDirection)
		{
		}

		internal override SortCondition Clone()
		{
			return new OrderedSortCondition(this.SortDirection);
		}
	}

	/// <summary>
	/// Orders text by its place in a list (such as the names of the months), ignoring case; the values
	/// the list does not hold follow in the order of their values.
	/// </summary>
	public class CustomListSortCondition : SortCondition
	{
		private readonly string[] _list;

		public CustomListSortCondition(SortDirection sortDirection, params string[] list)
			: base(sortDirection)
		{
			if (list == null || list.Length == 0)
				throw new ArgumentNullException("list");

			_list = list;
		}

		/// <summary>The list as a file keeps it: the items separated by commas.</summary>
		internal string GetListString()
		{
			return string.Join(",", _list);
		}

		internal override SortCondition Clone()
		{
			return new CustomListSortCondition(this.SortDirection, _list);
		}

		internal override int CompareValues(Workbook workbook, CultureInfo culture, bool caseSensitive, object x, object y)
		{
			int indexX = this.IndexOf(x, culture), indexY = this.IndexOf(y, culture);
			if (indexX < 0 && indexY < 0)
				return base.CompareValues(workbook, culture, caseSensitive, x, y);

			if (indexX < 0 || indexY < 0)
				return indexX < 0 ? 1 : -1;

			int result = indexX.CompareTo(indexY);
			return this.SortDirection == SortDirection.Descending ? -result : result;
		}

		private int IndexOf(object value, CultureInfo culture)
		{
			string text = value as string;
			for (int i = 0; text != null && i < _list.Length; i++)
			{
				if (string.Compare(_list[i].Trim(), text.Trim(), culture, CompareOptions.IgnoreCase) == 0)
					return i;
			}
			return -1;
		}
	}

	/// <summary>
	/// Puts the cells that pass a filter's test (a fill, a font color, an icon) on top (ascending)
	/// or at the bottom (descending); the others keep their order.
	/// </summary>
	public abstract class FilterSortCondition : SortCondition
	{
		private readonly Filter _filter;

		internal FilterSortCondition(SortDirection sortDirection, Filter filter)
			: base(sortDirection)
		{
			_filter = filter;
		}

		internal Filter Filter { get { return _filter; } }

		internal override object GetSortValue(Worksheet worksheet, WorksheetRow row, int rowIndex, short columnIndex)
		{
			return _filter.MeetsCriteria(worksheet, row, rowIndex, columnIndex) ? 0d : 1d;
		}
	}

	/// <summary>Puts the cells with a fill on top or at the bottom.</summary>
	public class FillSortCondition : FilterSortCondition
	{
		internal FillSortCondition(FillFilter filter, SortDirection sortDirection)
			: base(sortDirection, filter)
		{
		}

		public CellFill Fill { get { return ((FillFilter)this.Filter).Fill; } }

		internal override ST_SortBy SortByValue { get { return ST_SortBy.cellColor; } }

		/// <summary>The condition of the fill of a file's differential format; null where it has none.</summary>
		internal static FillSortCondition CreateFillSortCondition(WorkbookLoadManagerExcel2007 loadManager, uint? dxfId, SortDirection sortDirection)
		{
			FillFilter filter = FillFilter.CreateFillFilter(null, dxfId.HasValue ? loadManager.Dxfs[(int)dxfId.Value] : null);
			return filter != null ? new FillSortCondition(filter, sortDirection) : null;
		}

		internal override SortCondition Clone()
		{
			return new FillSortCondition((FillFilter)this.Filter, this.SortDirection);
		}
	}

	/// <summary>Puts the cells with a font color on top or at the bottom.</summary>
	public class FontColorSortCondition : FilterSortCondition
	{
		internal FontColorSortCondition(FontColorFilter filter, SortDirection sortDirection)
			: base(sortDirection, filter)
		{
		}

		public WorkbookColorInfo FontColorInfo { get { return ((FontColorFilter)this.Filter).FontColorInfo; } }

		internal override ST_SortBy SortByValue { get { return ST_SortBy.fontColor; } }

		/// <summary>The condition of the font color of a file's differential format (automatic where it has none).</summary>
		internal static FontColorSortCondition CreateFontColorSortCondition(WorkbookLoadManagerExcel2007 loadManager, uint? dxfId, SortDirection sortDirection)
		{
			return new FontColorSortCondition(FontColorFilter.CreateFontColorFilter(null, dxfId.HasValue ? loadManager.Dxfs[(int)dxfId.Value] : null), sortDirection);
		}

		internal override SortCondition Clone()
		{
			return new FontColorSortCondition((FontColorFilter)this.Filter, this.SortDirection);
		}
	}

	/// <summary>Puts the cells showing an icon of a conditional format's icon set on top or at the bottom.</summary>
	public class IconSortCondition : FilterSortCondition
	{
		/// <summary>The condition of the icon; sortOnTop gives the ascending order.</summary>
		internal IconSortCondition(bool sortOnTop, ST_IconSetType iconSet, uint? iconIndex)
			: base(sortOnTop ? SortDirection.Ascending : SortDirection.Descending, new IconFilter(null, iconSet, iconIndex))
		{
		}

		internal ST_IconSetType IconSetInternal { get { return ((IconFilter)this.Filter).IconSetInternal; } }

		internal uint? IconIndexInternal { get { return ((IconFilter)this.Filter).IconIndexInternal; } }

		internal override ST_SortBy SortByValue { get { return ST_SortBy.icon; } }

		internal override SortCondition Clone()
		{
			return new IconSortCondition(this.SortDirection == SortDirection.Ascending, this.IconSetInternal, this.IconIndexInternal);
		}
	}
}
