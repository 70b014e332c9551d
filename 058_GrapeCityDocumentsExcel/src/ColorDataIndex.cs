using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定要应用填充颜色的对象部分。</summary>
	[GcPublicEnum]
	public enum ColorDataIndex
	{
		/// <summary>应用 Fill 颜色。</summary>
		None = -4142,
		/// <summary>使用自动填充以确定填充的颜色。</summary>
		Automatic = -4105
	}
}
