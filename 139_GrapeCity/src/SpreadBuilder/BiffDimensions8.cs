namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// Spreadsheet dimensions structure
	/// </summary>
	internal struct BiffDimensions8
	{
		/// <summary>First row number</summary>
		internal uint firstRow;
		/// <summary>Last row number plus one</summary>
		internal uint lastRowPlus1;
		/// <summary>First column number</summary>
		internal ushort firstCol;
		/// <summary>Last column number plus one</summary>
		internal ushort lastColPlus1;
		/// <summary>Reserved. Must be 0.</summary>
		internal ushort reserved;
	}
}
