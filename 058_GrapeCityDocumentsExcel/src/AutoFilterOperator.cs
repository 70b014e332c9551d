using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定 AutoFilter 对象的条件。</summary>
	public enum AutoFilterOperator
	{
		/// <summary>无。</summary>
		None,
		/// <summary>AND（与）。此枚举值表示以下关系要与筛选条件匹配，必须满足指定的两个条件。</summary>
		And,
		/// <summary>OR（或）。此枚举值表示要与筛选条件匹配的行必须满足两个指定筛选条件中的任意一个。</summary>
		Or,
		/// <summary>顶部的 10 项。</summary>
		Top10Items,
		/// <summary>底部的 10 项。</summary>
		Bottom10Items,
		/// <summary>顶部的 10%。</summary>
		Top10Percent,
		/// <summary>底部的 10%。</summary>
		Bottom10Percent,
		/// <summary>值。</summary>
		Values,
		/// <summary>CellColor。指定为单元格颜色设置格式。</summary>
		CellColor,
		/// <summary>FontColor。指定为字体颜色设置格式。</summary>
		FontColor,
		/// <summary>图标。对于具有图标集的 Filter，指定图标和筛选器之间的匹配。</summary>
		Icon,
		/// <summary>动态。指定动态筛选器类型。</summary>
		Dynamic,
		/// <summary>对于该单元格属性，将忽略单元格的颜色。</summary>
		NoFill,
		/// <summary>指定自动填充其字体颜色。</summary>
		AutomaticFontColor,
		/// <summary>该单元格属性对单元格没有图标。</summary>
		NoIcon
	}
}
