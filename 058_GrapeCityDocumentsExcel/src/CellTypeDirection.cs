using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定文本类被单元格获取的方向。</summary>
	public enum CellTypeDirection
	{
		/// <summary>水平</summary>
		Horizontal,
		/// <summary>垂直</summary>
		Vertical
	}
}
