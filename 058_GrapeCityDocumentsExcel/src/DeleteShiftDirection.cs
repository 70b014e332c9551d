using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定在删除单元格、行或列的操作时，要移动的其他单元格的方向。</summary>
	public enum DeleteShiftDirection
	{
		/// <summary>自动。</summary>
		Auto,
		/// <summary>上方。</summary>
		Up,
		/// <summary>左侧。</summary>
		Left
	}
}
