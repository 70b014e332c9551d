using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定文本类被单元格获取的水平方向。</summary>
	public enum CellTypeTextAlign
	{
		/// <summary>向右对齐</summary>
		Right,
		/// <summary>向左对齐</summary>
		Left = 2
	}
}
