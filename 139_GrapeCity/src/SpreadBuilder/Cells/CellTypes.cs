using System;

namespace GrapeCity.SpreadBuilder.Cells
{
	#region Types of cells based on value

	/// <summary>Types of <see cref="Cell"/> objects.</summary>
	public enum CellTypes : byte
	{
		/// <summary>Blank cell type.</summary>
		Blank,
		/// <summary>Label (string) cell type.</summary>
		Label,
		/// <summary>Numeric cell type.</summary>
		Number,
		/// <summary>Boolean or error cell type.</summary>
		BoolErr
	}

	#endregion
}
