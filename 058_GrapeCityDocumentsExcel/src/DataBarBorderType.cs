using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定线条集的边框。</summary>
	[GcPublicEnum]
	public enum DataBarBorderType
	{
		/// <summary>数据条没有边框。</summary>
		None,
		/// <summary>数据条有一个单一的，连续的，不变的线。</summary>
		Solid
	}
}
