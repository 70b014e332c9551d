using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定动态过滤器类型。</summary>
	[GcPublicEnum]
	public enum DynamicFilterType
	{
		/// <summary>没有动态过滤器类型。</summary>
		None,
		/// <summary>指定当前日期的数据被过滤。</summary>
		Today,
		/// <summary>指定目前的前一日数据被过滤。</summary>
		Yesterday,
		/// <summary>指定目前的第二日期之前的数据被过滤。</summary>
		Tomorrow,
		/// <summary>指定本周内的数据被过滤。</summary>
		ThisWeek,
		/// <summary>指定数据李当前日期前一周的数据被过滤。</summary>
		LastWeek,
		/// <summary>指定电流后一周数据的数据被过滤。</summary>
		NextWeek,
		/// <summary>指定由这本过滤的数据。</summary>
		ThisMonth,
		/// <summary>指定由前个月的数据被过滤。</summary>
		LastMonth,
		/// <summary>指定上个月以来的数据都被过滤。</summary>
		NextMonth,
		/// <summary>指定本季度内的数据被过滤。</summary>
		ThisQuarter,
		/// <summary>指定由上一季度的数据被过滤。</summary>
		LastQuarter,
		/// <summary>指定上个季度的数据都被过滤。</summary>
		NextQuarter,
		/// <summary>指定本年内的数据被过滤。</summary>
		ThisYear,
		/// <summary>指定数据由前一年被过滤。</summary>
		LastYear,
		/// <summary>指定数据先于今年的被过滤。</summary>
		NextYear,
		/// <summary>指定YTD的数据被过滤。</summary>
		YearToDate,
		/// <summary>指定Q1的数据被过滤。</summary>
		Q1,
		/// <summary>指定Q2的数据被过滤。</summary>
		Q2,
		/// <summary>指定Q3的数据被过滤。</summary>
		Q3,
		/// <summary>指定Q4的数据被过滤。</summary>
		Q4,
		/// <summary>指定1月的数据被过滤。</summary>
		M1,
		/// <summary>指定2月的数据被过滤。</summary>
		M2,
		/// <summary>指定3月的数据被过滤。</summary>
		M3,
		/// <summary>指定4月的数据被过滤。</summary>
		M4,
		/// <summary>指定5月的数据内容被过滤。</summary>
		M5,
		/// <summary>指定6月的数据被过滤。</summary>
		M6,
		/// <summary>7月指定的数据被过滤。</summary>
		M7,
		/// <summary>指定8月份的数据被过滤。</summary>
		M8,
		/// <summary>指定9月的数据被过滤。</summary>
		M9,
		/// <summary>指定10月的数据被过滤。</summary>
		M10,
		/// <summary>指定11月的数据的内容过滤。</summary>
		M11,
		/// <summary>指定12月的数据的内容过滤。</summary>
		M12,
		/// <summary>指定大于平均的所有数值2被过滤。</summary>
		AboveAverage,
		/// <summary>指定低于2所有值的数值是过滤远低于平均。</summary>
		BelowAverage
	}
}
