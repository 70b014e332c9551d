using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定多选框相对其文本的的位置。</summary>
	public enum CheckBoxAlign
	{
		/// <summary>复选框在文本上方</summary>
		Top,
		/// <summary>复选框在文本下方</summary>
		Bottom,
		/// <summary>复选框在文本左边</summary>
		Left,
		/// <summary>复选框在文本右边</summary>
		Right
	}
}
