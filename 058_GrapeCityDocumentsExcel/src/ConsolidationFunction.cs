using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定整体范围的函数。</summary>
	[GcPublicEnum]
	public enum ConsolidationFunction
	{
		/// <summary>指定和。</summary>
		Sum,
		/// <summary>指定总体方差。</summary>
		Varp,
		/// <summary>指定方差的预估计。</summary>
		Var,
		/// <summary>指定总体标准偏差。</summary>
		StdDevp,
		/// <summary>指定标准偏差的预估计。</summary>
		StdDev,
		/// <summary>指定产品。</summary>
		Product,
		/// <summary>指定最小值。</summary>
		Min,
		/// <summary>指定最大值。</summary>
		Max,
		/// <summary>指定计数数量。</summary>
		CountNums,
		/// <summary>指定计数。</summary>
		Count,
		/// <summary>指定平均值。</summary>
		Average,
		/// <summary>指定不同的计数。</summary>
		DistinctCount,
		/// <summary>指定未知。</summary>
		Unknown
	}
}
