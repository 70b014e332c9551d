using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定提交数据到服务器时的表单数据格式。</summary>
	[GcPublicEnum]
	public enum FormFieldSubmitFormatType
	{
		/// <summary>HTML表单。</summary>
		HtmlForm,
		/// <summary>FDF（表单数据格式）。</summary>
		FDF,
		/// <summary>XFDF（XML表单数据格式）。</summary>
		XFDF,
		/// <summary>标准PDF文件。</summary>
		PDF
	}
}
