using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定要设置、读取或者删除字体属性的语言相关性脚本的语系。</summary>
	[GcPublicEnum]
	public enum FontLanguageIndex
	{
		/// <summary>拉丁语。</summary>
		Latin,
		/// <summary>亚洲语言。</summary>
		EastAsian,
		/// <summary>复杂脚本： 希伯来文以及阿拉伯文之类的语言。</summary>
		ComplexScript
	}
}
