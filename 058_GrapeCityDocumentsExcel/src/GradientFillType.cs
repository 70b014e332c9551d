using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定渐变填充类型。</summary>
	[GcPublicEnum]
	public enum GradientFillType
	{
		/// <summary>无渐变。</summary>
		None,
		/// <summary>线性渐变。</summary>
		Linear,
		/// <summary>渐变填充路径。</summary>
		Path
	}
}
