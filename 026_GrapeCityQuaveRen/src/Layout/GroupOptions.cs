namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// How a group's header, body and footer are kept together across pages (LayoutCombinators.Group):
	/// repeated header/footer, orphan prevention with a step-back distance, the footer at the page bottom
	/// (fixed page layout) or moved to the next page, and the degree of parallel stacking.
	/// </summary>
	internal sealed class GroupOptions
	{
		public bool RepeatHeader { get; set; }

		public bool RepeatFooter { get; set; }

		public bool PreventOrphanedHeader { get; set; }

		public bool PreventOrphanedFooter { get; set; }

		/// <summary>
		/// The distance stepped back to keep a header or footer with its rows; 0 takes the default.
		/// </summary>
		public int PreventOrphanStepback { get; set; }

		public int ParallelismDegree { get; set; }

		public bool PrintFooterAtBottom { get; set; }

		public bool MoveFooterToNextPage { get; set; }
	}
}
