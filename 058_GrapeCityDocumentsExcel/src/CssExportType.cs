using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定导出 CSS 文件的方式。</summary>
	public enum CssExportType
	{
		/// <summary>导出到外部 CSS 文件。这是默认导出方式。</summary>
		External,
		/// <summary>导出 CSS 到 Html &lt;style&gt; 元素中。</summary>
		Internal,
		/// <summary>内联导出到每个元素的“样式”属性中。</summary>
		Inline
	}
}
