using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Documents.Excel
{
	/// <summary>表示值的唯一性。</summary>
	public enum DupeUnique
	{
		/// <summary>唯一</summary>
		Unique,
		/// <summary>可复性</summary>
		Duplicate
	}
}
