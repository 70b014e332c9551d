using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 指定查找表达式类型的枚举。
	/// </summary>
	[GcPublicEnum]
	public enum FindLookIn
	{
		/// <summary>
		/// 使用单元格的公式表达式
		/// </summary>
		Formulas,
		/// <summary>
		/// 使用单元格的文本表达式
		/// </summary>
		Texts,
		/// <summary>
		/// 使用单元格的值
		/// </summary>
		Values,
		/// <summary>
		/// 使用单元格的注释
		/// </summary>
		Comments,
		/// <summary>
		/// 只用单元格的公式表达式
		/// </summary>
		OnlyFormulas,
		/// <summary>
		/// 与Texts一样，但如果值是包含公式的单元格，则不使用单元格的文本表达式。
		/// </summary>
		TextsExcludeFormulaCell
	}
}
