namespace GrapeCity.SharpCells.Implementation.ExternalData
{
	/// <summary>
	/// This is a reference to a cell in another sheet.
	/// </summary>
	class ExternalReference 
	{
		/// <summary>
		/// The ExternalSheet containing this 
		/// </summary>
		public ExternalSheet ExternalSheet;
		/// <summary>
		/// The cell in another sheet that we're referencing.
		/// </summary>
		public CellReference CellReference = Implementation.CellReference.Empty;
		/// <summary>
		/// Gives the quoted external part, then '!', then the cell, e.g. "'My Sheet'!A1".
		/// </summary>
		public string ToString(ReferenceStyle rs, CellReference.Cell baseCell)
		{
			// Throws if ExternalSheet is unset, because the field has no default.
			return ExternalSheet.ExternalPart.ToString() + '!' + CellReference.ToString(rs, baseCell);
		}

		public override string ToString()
		{
			return ExternalSheet.ExternalPart.ToString() + '!' + CellReference.ToString();
		}
		
	}
}
