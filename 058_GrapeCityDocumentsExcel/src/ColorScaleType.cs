using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>用来指定类型的色彩范围。</summary>
	public enum ColorScaleType
	{
		/// <summary>双色刻度</summary>
		TwoColorScale,
		/// <summary>三色刻度</summary>
		ThreeColorScale
	}
}
