namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// _Constants class.
	/// </summary>
	public partial class _Constants
	{
		/// <summary>
		/// Tolerance for treating two doubles as equal; exact comparison fails on rounding noise.
		/// </summary>
		public const double Precision = 0.01;
		/// <summary>
		/// #chart_font_LineSpacing
		/// </summary>
		public const double LabelPadding = 2;
		/// <summary>
		/// Distance threshold for showing a tooltip, in the same units as other layout sizes.
		/// </summary>
		public const double TooltipThreshold = 15;
		public const string BarLineStroke = "#000000";

		/// <summary>
		/// miterSize default value
		/// =4
		/// </summary>
		public const double MiterSize = 4.0;

		/// <summary>
		/// =MajorTick
		/// </summary>
		public const double MajorTick = 4;

		/// <summary>
		/// =MinorTick
		/// </summary>
		public const double MinorTick = 2;

		/// <summary>
		/// logarithmic base
		/// =LogBase
		/// </summary>
		public const double LogBase = 10.0;

		/// <summary>
		/// =AxisOrigin
		/// </summary>
		public const double AxisOrigin = 0.0;

		//barwidth
		public const double BarWidth = 0.7;

		//#说明正负数紧挨的情况
		public const double TextOffset = 0.0;

		/// <summary>
		/// #chart_Slider_Constants_ViewSize
		/// </summary>
		public const double ViewSize = 1.0;

		/// <summary>
		/// #chart_Animation_Highlight_AnimationStay
		/// </summary>
		public const double AnimationStay = 200.0;

		/// <summary>
		/// Symbol default value
		/// =15
		/// </summary>
		public const double SymbolValue = 15;

		/// <summary>
		/// 指针占仪表盘半径的百分比
		/// =NeedleEndOffset
		/// </summary>
		public const double NeedleEndOffset = 10.0;

		/// <summary>
		/// =AnimationDuration
		/// </summary>
		public const double AnimationDuration = 200.0;

		/// <summary>
		/// =AnimationStartDelay
		/// </summary>
		public const double AnimationStartDelay = 0.0;

		/// <summary>
		/// =AnimationEndDelay
		/// </summary>
		public const double AnimationEndDelay = 0.0;
		/// <summary>
		/// #chart_rectangle_Padding
		/// </summary>
		public const double Padding = 0.0;
		/// <summary>
		/// #chart_rectangle_Margin
		/// </summary>
		public const double Margin = 0.0;
		/// <summary>
		/// #style_strokeWidth
		/// </summary>
		public const double StrokeWidth = 0.0;

		/// <summary>
		/// Scope names compared as strings; callers must match this exact casing.
		/// </summary>
		public const string DataPointTextScope = "DataPoint";
		public const string ClusterTextScope = "Cluster";

		/// <summary>
		/// Scale factor per zoom-in step; repeated steps compound, so three steps give 1.1^3 ≈
		/// 1.331.
		/// </summary>
		public const double ZoomInAcceleratedSpeed = 1.1;
		/// <summary>
		/// Scale factor per zoom-out step; one zoom-in then one zoom-out gives 0.99, not 1, so the
		/// two do not cancel.
		/// </summary>
		public const double ZoomOutAcceleratedSpeed = 0.9;

		/// <summary>
		/// 坐标轴边距的最大占比
		/// </summary>
		public const double AxisMaxWidthOrHeight = 0.75;

		/// <summary>
		/// setValue的情况下，坐标轴进行压缩的最大占比
		/// </summary>
		public const double AxisSetValueMaxWidthOrHeight = 0.50;

		/// <summary>
		/// Upper bound on major ticks, which keeps a tiny interval over a wide range from producing
		/// an unbounded tick count.
		/// </summary>
		public const double MaxMajorTickCount = 1000;
		/// <summary>
		/// Minor tick bound is twice the major bound to leave room for subdivisions.
		/// </summary>
		public const double MaxMinorTickCount = 2000;

	}
}
