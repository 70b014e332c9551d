using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定突出显示单元格的方式。</summary>
	public enum AboveBelow
	{
		/// <summary>单元格将设置为高于该范围的平均值。</summary>
		AboveAverage,
		/// <summary>单元格将设置为低于该范围的平均值。</summary>
		BelowAverage,
		/// <summary>单元格将设置为等于或高于该范围的平均值。</summary>
		EqualAboveAverage,
		/// <summary>单元格将设置为等于或低于该范围的平均值。</summary>
		EqualBelowAverage,
		/// <summary>单元格将设置为高于该范围的平均值的某个标准偏差。</summary>
		AboveStdDev,
		/// <summary>单元格将设置为低于该范围的平均值的某个标准偏差。</summary>
		BelowStdDev
	}
}
