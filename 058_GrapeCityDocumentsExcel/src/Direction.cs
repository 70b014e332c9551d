using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定单元格布局。</summary>
	[GcPublicEnum]
	public enum Direction
	{
		/// <summary>往上。</summary>
		Up = -4162,
		/// <summary>往右。</summary>
		ToRight = -4161,
		/// <summary>往左（Excel09 未使用）。</summary>
		ToLeft = -4159,
		/// <summary>往下。</summary>
		Down = -4121
	}
}
