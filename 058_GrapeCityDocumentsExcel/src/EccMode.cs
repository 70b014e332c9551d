using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>用来指定误的秒校正值。</summary>
	[GcPublicEnum]
	public enum EccMode
	{
		/// <summary>无检错功能。有关数据条码存储了无错误检验功能。</summary>
		ECC000,
		/// <summary>指定最低检错功能；有些代码是用来在数据条码防错。</summary>
		ECC050,
		/// <summary>指定符号字符（8位）的25％恢复能力是专用于数据条码纠错。</summary>
		ECC080,
		/// <summary>指定符号字符（8位）的50％恢复能力是专用于数据条码纠错。</summary>
		ECC100,
		/// <summary>指定符号字符（8位）的70％恢复能力是专用于数据条码纠错。</summary>
		ECC140,
		/// <summary>指定最高的错误检测和纠错，作为矩阵码ECC 000-140概述的尺寸控制。</summary>
		ECC200
	}
}
