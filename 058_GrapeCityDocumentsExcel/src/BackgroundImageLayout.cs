using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定后台图象的存放位置。</summary>
	public enum BackgroundImageLayout
	{
		/// <summary>拉伸</summary>
		Stretch,
		/// <summary>居中</summary>
		Center,
		/// <summary>按比例</summary>
		Zoom,
		/// <summary>无</summary>
		None
	}
}
