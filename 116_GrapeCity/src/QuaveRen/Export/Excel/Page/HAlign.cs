namespace GrapeCity.QuaveRen.Export.Excel.Page
{
	namespace TablesExport
	{
		/// <summary>
		/// Types of horizontal text flow inside table cell.
		/// </summary>
		internal enum HAlign
		{
			/// <summary>
			/// General. Default mode. Numbers are shifted to the right,  strings are shifing to the left.
			/// </summary>
			General,
			/// <summary>
			/// Texts are shifting to the left.
			/// </summary>
			Left,
			/// <summary>
			/// Texts are shifting to the middle.
			/// </summary>
			Center,
			/// <summary>
			/// Texts are shifing to the Right.
			/// </summary>
			Right,
			/// <summary>
			/// Justify and Distributed have no summaries; they follow Right in the same sequence.
			/// </summary>
			Justify,
			Distributed
		}
		/// <summary>
		/// Types of vertical text flow inside table cell.
		/// </summary>
		internal enum VAlign
		{
			/// <summary>
			/// Text are shifting to the Top.
			/// </summary>
			Top,
			/// <summary>
			/// Text are shifting to the middle.
			/// </summary>
			Center,
			/// <summary>
			/// Text are shifting to the Bottom.
			/// </summary>
			Bottom
		}
	}
}
