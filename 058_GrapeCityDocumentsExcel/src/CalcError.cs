using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定当前工作簿的值相关的计算误差。</summary>
	[GcPublicEnum]
	public enum CalcError
	{
		/// <summary>无误差。</summary>
		None,
		/// <summary>无效的单元格引用或交集操作。</summary>
		Null,
		/// <summary>非法的分母值。</summary>
		Div0,
		/// <summary>错误的参数或操作数。</summary>
		Value,
		/// <summary>无效单元格引用。</summary>
		Ref,
		/// <summary>无法识别的公式文本。</summary>
		Name,
		/// <summary>无效数字值。</summary>
		Num,
		/// <summary>无法使用的计算结果。</summary>
		NA,
		/// <summary>正在获取数据。</summary>
		GettingData,
		/// <summary>分散的数组公式区域包含数据。</summary>
		Spill,
		/// <summary>计算错误。</summary>
		Calc,
		/// <summary>忙碌的公式计算。</summary>
		Busy,
		/// <summary>外部数据连接失败。</summary>
		Connect,
		/// <summary>计算链循环引用。</summary>
		Blocked
	}
}
