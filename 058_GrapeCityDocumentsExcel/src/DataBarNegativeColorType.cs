using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定要显示的负值的色彩范围。</summary>
	[GcPublicEnum]
	public enum DataBarNegativeColorType
	{
		/// <summary>负值的颜色由 <see cref="P:GrapeCity.Documents.Excel.IDatabar.NegativeBarColor" /> ​​属性确定。</summary>
		Color,
		/// <summary>负值的颜色与正值相同。</summary>
		SameAsPositive
	}
}
