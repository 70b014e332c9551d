using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定边框的线型。</summary>
	[GcPublicEnum]
	public enum BorderLineStyle
	{
		/// <summary>没有线条。</summary>
		None,
		/// <summary>极细线。</summary>
		Hair,
		/// <summary>极细虚线。</summary>
		DashDotDot,
		/// <summary>极细虚点线。</summary>
		DashDot,
		/// <summary>圆点。</summary>
		Dotted,
		/// <summary>虚线。</summary>
		Dashed,
		/// <summary>细线。</summary>
		Thin,
		/// <summary>中等粗细的虚线。</summary>
		MediumDashDotDot,
		/// <summary>2 点虚线。</summary>
		SlantDashDot,
		/// <summary>中等粗细的虚点线。</summary>
		MediumDashDot,
		/// <summary>中等粗细的点线。</summary>
		MediumDashed,
		/// <summary>中等粗细的线。</summary>
		Medium,
		/// <summary>粗线。</summary>
		Thick,
		/// <summary>双线。</summary>
		Double
	}
}
