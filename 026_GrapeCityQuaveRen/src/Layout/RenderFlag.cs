namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// The modes a section asks a subreport to render with (IExecReport.RenderPage), and the states
	/// the subreport answers with: the run modes and states of <see cref="ProcessReport"/> under
	/// the names the section uses.
	/// </summary>
	internal static class RenderFlag
	{
		public const uint RENDER_INCOMPLETE = ProcessReport.EXECREPORT_INPROGRESS;
		public const uint RENDER_COMPLETE = ProcessReport.EXECREPORT_COMPLETED;
		public const uint RENDER_EMPTY = ProcessReport.EXECREPORT_CANCELLED;
		/// <summary>Kept by the section itself: the subreport printed nothing and asked for a page break.</summary>
		public const uint RENDER_EMPTY_NEW_PAGE_BREAK = 5;
		public const uint RENDER_PARENT_AT_START = ProcessReport.EXECMODE_ISSTARTOFPAGE;
		public const uint RENDER_IS_PAGEFOOTER = ProcessReport.EXECMODE_PARENTDOESNTWRAP;
		public const uint RENDER_USE_FLOWTABLE = ProcessReport.EXECMODE_COMMIT;
	}

	/// <summary>
	/// How the report asks its own layout for a page, and what the layout answers
	/// (<see cref="ProcessReport"/>'s run modes and states under the names SectionReport uses).
	/// </summary>
	internal static class TraverseReport
	{
		internal enum InitFlags : uint
		{
			/// <summary>A report's own page always starts at the top of a new page.</summary>
			Default = ProcessReport.EXECMODE_ISSTARTOFPAGE
		}

		internal enum TraverseState : uint
		{
			AllDone = ProcessReport.EXECREPORT_COMPLETED,
			/// <summary>The layout was cancelled: the page is not kept.</summary>
			NewPage = ProcessReport.EXECREPORT_CANCELLED
		}

		internal enum FixupFlags : uint
		{
			/// <summary>The instance number past every piece: the counts of all groups are final.</summary>
			EndOfReport = 0x70000000
		}
	}
}
