namespace GrapeCity.SharpCells.Implementation.Biff.ChartBlocks
{
	/// <summary>
	/// Where the text or data of a chart link (Ai record) comes from.
	/// </summary>
	internal enum AiType : byte
	{
		/// <summary>Entered directly, such as a title's text.</summary>
		Title = 1,
		/// <summary>Taken from worksheet cells.</summary>
		CellRange = 2
	}
}
