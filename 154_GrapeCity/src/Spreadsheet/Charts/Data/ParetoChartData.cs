namespace GrapeCity.Spreadsheet.Charts.Data
{
	/// <summary>
	/// Pareto圖資料
	/// </summary>
	internal class ParetoChartData : ChartData
	{
		/// <summary>
		/// 柱狀圖序列
		/// </summary>
		private SeriesEx _histogramSeries;
		
		/// <summary>
		///  取得是否可匯出（Pareto圖資料不可匯出）
		/// </summary>
		internal override bool CanExport
		{
			get
			{
				// Pareto data is derived from the histogram series each time, so it is never
				// written to the chart part.
				return false;
			}
		}
		
		public ParetoChartData(SeriesEx histogramSeries)
		{
			_histogramSeries = histogramSeries;
		}
		
		/// <summary>
		/// Pareto圖資料不被其他序列使用
		/// </summary>
		/// <param name="currentSeries">The series.</param>
		/// <returns>
		/// 	<c>true</c> if is used by other; otherwise, <c>false</c>.
		/// </returns>
		internal override bool IsUsedByOther(SeriesEx currentSeries)
		{
			return false;
		}
		
		/// <summary>
		/// 以柱狀圖序列資料處理Pareto圖資料
		/// </summary>
		/// <param name="series">序列</param>
		protected override void ProcessDataCore(SeriesEx series)
		{
			// Only the point count is taken from the histogram's processed data, so the histogram
			// series must be processed before this one.
			ChartData histogramData = _histogramSeries.ProcessedData;
			Count = histogramData.Count;
		}
		
		/// <summary>
		/// 處理Pareto圖資料為空，無需複製
		/// </summary>
		/// <param name="series">SeriesEx</param>
		/// <returns>
		/// 處理Pareto圖資料為空，無需複製
		/// </returns>
		public override ChartData Clone(SeriesEx series, bool duplicate = false)
		{
			// Cloning yields null; a copy has nothing of its own to carry over.
			return null;
		}
	}
}
