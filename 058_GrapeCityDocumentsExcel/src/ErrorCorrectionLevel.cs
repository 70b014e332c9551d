using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>指定QR码或 MicroQR码的容限水平。</summary>
	[GcPublicEnum]
	public enum ErrorCorrectionLevel
	{
		/// <summary>L级别：大约7％的码字可以被恢复。</summary>
		L,
		/// <summary>M级别：大约15％的码字可以被恢复。</summary>
		M,
		/// <summary>Q级别：约25％码字可以被恢复。</summary>
		Q,
		/// <summary>H级别：大约30％的码字可以被恢复。</summary>
		H
	}
}
