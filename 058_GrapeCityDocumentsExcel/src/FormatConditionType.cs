using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定条件格式的类型。</summary>
	[GcPublicEnum]
	public enum FormatConditionType
	{
		/// <summary>当单元格的值满足指定值时应用格式。</summary>
		CellValue,
		/// <summary>当计算结果为true时应用格式，该条件是一个带条件的公式。</summary>
		Expression,
		/// <summary>应用色标。</summary>
		ColorScale,
		/// <summary>应用完整的数据条。</summary>
		Databar,
		/// <summary>大于\小于等于平均值的10个最大\最小值。</summary>
		Top10,
		/// <summary>应用图集格式。</summary>
		IconSets,
		/// <summary>格式化条件是单独的唯一的，或呈现为重复。</summary>
		UniqueValues,
		/// <summary>单元格的值以包含、不包含、始于或终于指定的字符串从文本匹配的格式化。</summary>
		TextString,
		/// <summary>格式化的条件是空白的单元格。</summary>
		BlanksCondition,
		/// <summary>格式化的条件，指定在一个时间周期。</summary>
		TimePeriod,
		/// <summary>格式化条件，比较相比平均 (AverageConditon) 或带有指定值范围内。</summary>
		AboveAverageCondition,
		/// <summary>格式化条件确定非空白单元格被格式化的非空白单元格格式。</summary>
		NoBlanksCondition,
		/// <summary>格式化条件确定一个错误单元格（一个包含错误值的单元格，错误类型被格式化为错误的单元格和格式化无误差单元格，如果指定单元格格式）。</summary>
		ErrorsCondition,
		/// <summary>格式化条件哪些无误差确定的单元格（是指其中的错误值的单元格不。符合错误时的标题\条件中的 ErrorsCondtion 类型，该值不是一个错误）。</summary>
		NoErrorsCondition
	}
}
