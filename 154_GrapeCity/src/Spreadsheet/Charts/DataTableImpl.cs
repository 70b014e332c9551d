/*
 * Exposes a chart's data table settings by reading and writing the plot area's data table field on
 * every member access instead of holding a copy. Each setter and Delete changes that model first
 * and then repaints the chart object so the change becomes visible.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class DataTableImpl : IDataTable
	{
		private ChartObject _chartObject;

		public DataTableImpl(ChartObject chartObject)
		{
			_chartObject = chartObject;
		}

		/// <summary>
		/// Looked up again on every access, so all members see whatever data table the plot area
		/// currently holds.
		/// </summary>
		private DataTable DataTable => _chartObject.PlotArea.DataTableField;

#region IDataTable

		/// <summary>
		/// Border, Font and Format each return a new wrapper on every get; the wrappers share this
		/// data table and chart object and hold no state of their own.
		/// </summary>
		public IBorder Border => new ChartBorder(DataTable, _chartObject);
		public IFont Font => new ChartFontStyleImpl(_chartObject, DataTable);
		public IChartFormat Format => new ChartFormatImpl(DataTable, _chartObject);

		public bool HasBorderHorizontal
		{
			get => DataTable.ShowHorizontalBorder;
			set
			{
				DataTable.ShowHorizontalBorder = value;
				NotifyUI();
			}
		}

		public bool HasBorderOutline
		{
			get => DataTable.ShowOutline;
			set
			{
				DataTable.ShowOutline = value;
				NotifyUI();
			}
		}

		public bool HasBorderVertical
		{
			get => DataTable.ShowVerticalBorder;
			set
			{
				DataTable.ShowVerticalBorder = value;
				NotifyUI();
			}
		}

		public bool ShowLegendKey
		{
			get => DataTable.ShowKeys;
			set
			{
				DataTable.ShowKeys = value;
				NotifyUI();
			}
		}

		public void Delete()
		{
			// Removing the data table means nulling the plot area field; the repaint then draws
			// the chart without it.
			_chartObject.PlotArea.DataTableField = null;
			NotifyUI();
		}

		private void NotifyUI()
		{
			_chartObject.Repaint();
		}

#endregion
	}
}
