using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定包含运算符。</summary>
	public enum ContainsOperator
	{
		/// <summary>包含。</summary>
		Contains,
		/// <summary>不含。</summary>
		DoesNotContain,
		/// <summary>以开头。</summary>
		BeginsWith,
		/// <summary>以结束。</summary>
		EndsWith
	}
}
