namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Holds the orientation and the current position of a level.
	/// </summary>
	internal struct LevelInfo
	{
		public bool IsHorizontal;
		public ushort RowNumber;
		public ushort ColumnNumber;
		public LevelInfo(bool isHorizontal)
		{
			IsHorizontal= isHorizontal;
			RowNumber= 0;
			ColumnNumber= 0;
		}

	}
}
