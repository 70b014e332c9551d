using System;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定编辑器回调的值类型。</summary>
	public enum EditorValueType
	{
		/// <summary>原始显示文本</summary>
		Text,
		/// <summary>统计索引</summary>
		Index,
		/// <summary>原始单元值</summary>
		Value
	}
}
