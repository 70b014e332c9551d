using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定数据条的边框或翻转方向。一般情况下，这由工作表依赖文本，也可以手动指定方向。</summary>
	[GcPublicEnum]
	public enum DataBarDirection
	{
		/// <summary>默认值。基于工作表文本显示的数据条的方向。它是读取数据条属性时返回的值（当数据条使用文本时），并可用于设置数据条属性。（设置此值与将 DataBar 属性设置为 AutomaticDirection 相同。）</summary>
		Context,
		/// <summary>数据条被强制从左到右绘制。一旦设置此属性，读取 <see cref="P:GrapeCity.Documents.Excel.IDatabar.DataBarDirection" /> 属性会报告当前强制方向。</summary>
		LeftToRight,
		/// <summary>数据条被强制从右向左绘制。一旦设置此属性，读取 <see cref="P:GrapeCity.Documents.Excel.IDatabar.DataBarDirection" /> 属性会报告当前强制方向。</summary>
		RightToLeft
	}
}
