namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	public enum DvChartTemplateType
	{ 
		/// <summary>
		/// Order matters; add new types only before the closing marker comment.
		/// </summary>
		Column,
		ColumnStacked,
		ColumnPercent,
		Bar,
		BarStacked,
		BarPercent,
		Line,
		LineSmooth,
		Area,
		AreaStacked,
		AreaPercent,
		Pie,
		PieStacked,
		Doughnut,
		DoughnutStacked,
		Pyramid,
		PyramidStacked,
		Funnel,
		FunnelStacked,
		Bubble,
		Scatter,
		Gantt,
        Candlestick,
        HighLowClose,
        HighLowOpenClose,
		Spiral,
		SpiralStacked,
		SpiralPercent,
		Polar,
		PolarStacked,
		PolarPercent,
		RadarArea,
		RadarBubble,
		RadarScatter,
		RadarLine,
		RangeArea,
		RangeBar,
		RangeColumn,
		Gauge,
		//THIS IS THE END OF THE ENUM. DO NOT ADD ANY NEW VALUES AFTER THIS LINE
		//NEW ENTRIES SHOULD BE ADDED ABOVE THIS LINE TO AVOID BREAKING THE INTEGRITY OF THE WIZARD LOGIC
	}
}
