using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>用于指定如何在图表上绘制工作表空白单元格。</summary>
	public enum DisplayBlanksAs
	{
		/// <summary>不绘制空白单元格（图表中产生间隙）</summary>
		NotPlotted,
		/// <summary>按值 0 绘制</summary>
		Zero,
		/// <summary>图表线通过空白单元格。</summary>
		Interpolated
	}
}
