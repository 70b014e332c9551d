using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定要显示的轴位置。</summary>
	[GcPublicEnum]
	public enum DataBarAxisPosition
	{
		/// <summary>轴无显示或不可用。</summary>
		None,
		/// <summary>自适应中间轴。</summary>
		Automatic,
		/// <summary>最大中间轴。</summary>
		Midpoint
	}
}
