using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定数据条填充的类型。</summary>
	[GcPublicEnum]
	public enum DataBarFillType
	{
		/// <summary>数据条填充了单一的颜色。</summary>
		Solid,
		/// <summary>数据条填充了一种颜色渐变。</summary>
		Gradient
	}
}
