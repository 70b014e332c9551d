using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>用来指定格式化条件的运算符。</summary>
	[GcPublicEnum]
	public enum FormatConditionOperator
	{
		/// <summary>
		/// 不可用的
		/// </summary>
		None,
		/// <summary>
		/// 大于或等于最小值和小于或等于最大。
		/// </summary>
		Between,
		/// <summary>
		/// 不进行大于或等于最小值且小于或等于最大的比较。
		/// </summary>
		NotBetween,
		/// <summary>
		/// 进行相等比较。
		/// </summary>
		Equal,
		/// <summary>
		/// 进行不相等比较。
		/// </summary>
		NotEqual,
		/// <summary>
		/// 进行大于比较。
		/// </summary>
		Greater,
		/// <summary>
		/// 进行小于比较。
		/// </summary>
		Less,
		/// <summary>
		/// 进行大于或等于比较。
		/// </summary>
		GreaterEqual,
		/// <summary>
		/// 进行小于或等于比较。
		/// </summary>
		LessEqual
	}
}
