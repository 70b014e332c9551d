using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>Specifies the calculation mode.</summary>
	[GcPublicEnum]
	public enum CalculationMode
	{
		/// <summary>The workbook is recalculated automatically.</summary>
		Automatic,
		/// <summary>The workbook is recalculated automatically, excluding DataTables.</summary>
		Semiautomatic,
		/// <summary>The workbook is recalculated only when requested.</summary>
		Manual
	}
}
