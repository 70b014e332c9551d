namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// The section engine's side of a running report (ProcessReport): the parent report, or a
	/// section holding a subreport, starts it, moves it between its own pieces and has it lay out
	/// and render pages.
	/// </summary>
	internal interface IExecReport
	{
		bool SE_Initialize(object parentReport, float left, float top, float right, float bottom);
		float SE_QueryPos();
		void SE_Shutdown();
		void SE_SetExecID(uint execID, uint execID2);
		void SE_Cleanup(uint execid);
		void SE_SetRecordSource(object rs);
		object SE_GetParams();
		void RenderPage(Document.Section.Page newPage, float left, float top, float right, float bottom, uint flags, ref uint status);
	}
}
